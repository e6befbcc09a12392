/*
 * Static registry built lazily from PrefabStorage.instance on first use. It maps ids to pooled
 * prefabs, ids to named model variants, group ids to their item ids, and id hashes back to ids.
 * PrefabStorage.instance must already be assigned, as SystemStorage.Load does, before any lookup
 * that triggers Load. GetId never loads on its own, so it depends on an earlier lookup having done
 * so.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class Prefab
{
	static Dictionary<int, string> ids;
	static Dictionary<string, PoolObject> prefabs;
	static Dictionary<string, Dictionary<string, GameObject>> models;
	static Dictionary<string, List<string>> groups;

	/// <summary>
	/// Deterministic hash: it starts at 23 and folds in each char as result * 31 + char, wrapping
	/// on overflow in the default unchecked context. For example, "A" (65) gives 23 * 31 + 65 =
	/// 778.
	/// </summary>
	public static int GetHash( string id )
	{
		int result = 23;
		foreach( var character in id )
			result = ( result * 31 ) + character;

		return result;
	}

	/// <summary>
	/// Any missing prefab id or model id throws inside the try. The exception is caught and logged,
	/// and null is returned.
	/// </summary>
	public static GameObject GetModel( string id, ObjectModel model )
	{
		if( models == null )
			Load();
		
		try
		{
			return models[id][model.id];
		}
		catch
		{
			Debug.LogError( "Couldn't load model " + model.id + " for prefab " + id );
			return null;
		}
	}

	/// <summary>
	/// Logs and returns null for an empty or unknown id. It also returns null, without a log, when
	/// the stored prefab is not a T.
	/// </summary>
	public static T Get<T>( string id ) where T : PoolObject
	{
		if( prefabs == null )
			Load();

		if( string.IsNullOrEmpty( id ) )
		{
			Debug.LogError( "Invalid id: " + id );
			return null;
		}
		if( !prefabs.ContainsKey( id ) )
		{
			Debug.LogError( "Prefab not found: " + id );
			return null;
		}

		return prefabs[id] as T;
	}

	public static string GetGroup( string id )
	{
		if( groups == null )
			Load();

		// When no group contains the id, the default pair's null key is returned. Because Load
		// rejects repeated ids, at most one group can match.
		return groups.FirstOrDefault( g => g.Value.Contains( id ) ).Key;
	}

	public static bool SaveItemOnWorldRegen( string id )
	{
		// True when the item's group id is listed in the storage's worldRegenGroups.
		return PrefabStorage.instance.worldRegenGroups.Contains( GetGroup( id ) );
	}

	public static List<string> GetIds( string groupId )
	{
		if( groups == null )
			Load();

		// The indexer throws KeyNotFoundException for an unknown group id.
		return groups[groupId];
	}

	/// <summary>
	/// Unlike the other lookups, this method does not call Load.
	/// </summary>
	public static string GetId( int idHash )
	{
		if( ids == null )
		{
			Debug.LogError( "id dictionary is not initialized!" );
			return null;
		}
		if( !ids.ContainsKey( idHash ) )
		{
			Debug.LogError( "Unknown key: " + idHash );
			return null;
		}

		return ids[idHash];
	}

	/// <summary>
	/// Replaces all four tables with fresh ones on each call and fills them in group order.
	/// </summary>
	private static void Load()
	{
		ids = new Dictionary<int, string>();
		prefabs = new Dictionary<string, PoolObject>();
		groups = new Dictionary<string, List<string>>();
		models = new Dictionary<string, Dictionary<string, GameObject>>();
		var list = PrefabStorage.instance.groups;
		foreach( var group in list )
		{
			// This local list shadows the static ids table, which is why the hash table is reached
			// as Prefab.ids below.
			var ids = new List<string>();
			foreach( var item in group.items )
			{
				try
				{
					// On a hash collision or a repeated id, the first mapping is kept and the
					// clash is only logged.
					Prefab.ids.Add( GetHash( item.id ), item.id );
				}
				catch
				{
					Debug.Log( GetHash( item.id ) + " " + item.id + " already exists" );
				}
				// Dictionary.Add throws on a repeated id, so each id may appear only once across
				// all groups.
				prefabs.Add( item.id, item.obj );
				ids.Add( item.id );
				foreach( var itemModel in item.models )
				{
					// Items with no models get no models entry, so GetModel logs an error for
					// them.
					if( !models.ContainsKey( item.id ) )
						models[item.id] = new Dictionary<string, GameObject>();
					models[item.id][itemModel.modelId] = itemModel.model;
				}
			}
			groups.Add( group.id, ids );
		}
	}
}
