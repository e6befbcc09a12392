using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The buildings a player owns, standing or packed. A packed building (no world object) can be
/// unpacked again for free at its level; a standing one cannot be built a second time.
/// </summary>
public class PlayerBuildings : IEnumerable<BuildingInfo>
{
    private List<BuildingInfo> buildings = new List<BuildingInfo>();

    public bool CanBuild(string id)
    {
        return !buildings.Exists(b => b.id == id && !b.isPacked);
    }

    public bool CanUnpack(string id)
    {
        return buildings.Exists(b => b.id == id && b.isPacked);
    }

    /// <summary>
    /// A standing building wins over a packed one with the same id; null when none is owned.
    /// </summary>
    public BuildingInfo GetById(string id)
    {
        return buildings.Find(b => b.id == id && !b.isPacked) ?? buildings.Find(b => b.id == id);
    }

    public BuildingInfo GetShelter()
    {
        return GetById("Shelter");
    }

    public BuildingInfo GetWorkshop()
    {
        return GetById("Workshop");
    }

    /// <summary>
    /// Records a finished building. Unpacking replaces the packed record of the same id, so the
    /// building keeps one record; other ids (traps, fires) add one record per building.
    /// </summary>
    public void Build(BuildingInfo info)
    {
        int index = buildings.FindIndex(b => b.uid == info.uid);
        if (index < 0)
        {
            index = buildings.FindIndex(b => b.id == info.id && b.isPacked);
        }
        if (index < 0)
        {
            buildings.Add(info);
        }
        else
        {
            buildings[index] = info;
        }
    }

    /// <summary>
    /// Once the world is loaded, gives the standing buildings their saved level. A level the world
    /// already holds is left as it is (a param of 0 or less is level 1, as Buildable.Load reads it),
    /// so a fire keeps the burning state it saves in the same param.
    /// </summary>
    public void RestoreLocalBuildings()
    {
        foreach (var info in buildings)
        {
            var data = ObjectData.Get(info.uid);
            if (data == null || Mathf.Max(data.param, 1) == info.level)
            {
                continue;
            }
            data.param = info.level;
            var buildable = data.model as Buildable;
            if (buildable != null)
            {
                buildable.SetInfo(info);
            }
        }
    }

    public void Reset()
    {
        buildings.Clear();
    }

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(buildings.Count);
        foreach (var info in buildings)
        {
            writer.Write(info.uid);
            writer.Write(info.id);
            writer.Write(info.level);
            writer.Write(info.isShared);
            writer.Write((byte)info.owner);
        }
    }

    public void Deserialize(BinaryReader reader, Save.FormatVersion formatVersion)
    {
        buildings.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            var info = new BuildingInfo();
            info.uid = reader.ReadUInt32();
            info.id = reader.ReadString();
            info.level = reader.ReadInt32();
            info.isShared = reader.ReadBoolean();
            info.owner = (PlayerCharacter)reader.ReadByte();
            buildings.Add(info);
        }
        Debug.Log("Player buildings: " + count);
    }

    public IEnumerator<BuildingInfo> GetEnumerator()
    {
        return buildings.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
