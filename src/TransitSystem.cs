/*
 * Keeps a single scene-wide list of transit destinations, each with start, end and leave points, a
 * rotation and an active flag, all looked up by id. Saving writes an id and flag for each
 * destination in list order. Loading reads as many pairs as the save's format version defines and
 * matches each pair by id. Turning an inactive destination on also increments the achievement
 * counter.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal class TransitSystem : MonoBehaviour
{
	public List<TransitDestination> destinations;

	public static TransitSystem instance;

	public void Serialize(BinaryWriter writer)
	{
		foreach (TransitDestination dest in destinations)
		{
			writer.Write((int)dest.id);
			writer.Write(dest.isActive);
		}
	}
	
	public void Deserialize(BinaryReader reader, Save.FormatVersion formatVersion)
	{
		Debug.Log($"Deserializing transit system, format version {formatVersion}");

		// The count comes from the format version, not the list, so saves with fewer destinations
		// still read correctly.
		int destinationsCount = DestinationsExtensions.DestinationsInVersion(formatVersion).Length;

		for (int i = 0; i < destinationsCount; i++)
		{
			Destinations destId = (Destinations)reader.ReadInt32();
			bool destIsActive = reader.ReadBoolean();

			TransitDestination dest = destinations.Find(x => x.id == destId);

			// The pair is already consumed, so skipping an unknown id keeps the stream aligned.
			if (dest == null)
			{
				Debug.LogWarning($"Couldn't find destination {destId}");
				continue;
			}

			dest.isActive = destIsActive;
			Debug.Log($"Destination {destId}{(destIsActive ? " active" : " not active")}");
		}

		Debug.Log("Transit system deserialized");
	}

	private void Awake()
	{
		// A later instance destroys only its own component and leaves the first one in place.
		if (TransitSystem.instance)
		{
			Object.Destroy(this);
			return;
		}
		TransitSystem.instance = this;
	}

	public Vector3 GetStartPoint(Destinations dest)
	{
		// The destination must be in the list; Find returns null otherwise and reading its field
		// throws.
		return this.destinations.Find((TransitDestination x) => x.id == dest).startPoint;
	}

	public Vector3 GetEndPoint(Destinations dest)
	{
		return this.destinations.Find((TransitDestination x) => x.id == dest).endPoint;
	}

	public Vector3 GetLeavePoint(Destinations dest)
	{
		return this.destinations.Find((TransitDestination x) => x.id == dest).leavePoint;
	}

	public Vector3 GetRotation(Destinations dest)
	{
		return this.destinations.Find((TransitDestination x) => x.id == dest).rotation;
	}

	public void SetActive(Destinations dest, bool state)
	{
		// Only counts a change from inactive to active, so calling with true again adds nothing.
		if (!this.isActive(dest) && state)
		{
			SteamAchievements.ActiveDestinations++;
		}
		this.destinations.Find((TransitDestination x) => x.id == dest).isActive = state;
	}

	public bool isActive(Destinations dest)
	{
		return this.destinations.Find((TransitDestination x) => x.id == dest).isActive;
	}
}
