/*
 * Asset listing prefab groups, where each item carries an id, a pooled prefab and optional named
 * models. Prefab reads it through the static instance that SystemStorage.Load assigns.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "Prefabs", menuName = "Data/Prefabs", order = 2 )]
public class PrefabStorage : ScriptableObject
{
	[SerializeField]
	public string[] worldRegenGroups = new string[3] { "Buildables", "Items", "Players" };

	private static PrefabStorage _instance;

	/// <summary>
	/// The order of this list decides the order in which Prefab.Load fills its tables.
	/// </summary>
	public List<PrefGroup> groups;

	public static PrefabStorage instance
	{
		get { return _instance; }
		set { _instance = value; }
	}
}

[System.Serializable]
public class PrefGroup
{
	public string id;
	public PrefabItem[] items;
}

[System.Serializable]
public class PrefabItem
{
	public string id;
	public PoolObject obj;
	public PrefabItemModel[] models;
}

[System.Serializable]
public class PrefabItemModel
{
	public string modelId;
	public GameObject model;
}
