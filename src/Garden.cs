using System.Collections.Generic;
using System.IO;

/// <summary>
/// Planted garden plots by place id. A plot is grown once dayCount (GardenSystem) day cycles have
/// passed on the DayNightControl clock since planting; Plants poll GetStatus and are told of
/// plantings and harvests through OnChange.
/// </summary>
public class Garden
{
	public delegate void VegetableChanged();

	private static Garden _instance;

	private Dictionary<string, Vegetable> vegetables = new Dictionary<string, Vegetable>();
	private Dictionary<string, VegetableChanged> listeners = new Dictionary<string, VegetableChanged>();

	public static Garden instance
	{
		get { return _instance ?? (_instance = new Garden()); }
	}

	public void OnChange(string placeId, VegetableChanged onChange)
	{
		listeners[placeId] = onChange;
	}

	public void UnSubChange(string placeId)
	{
		listeners.Remove(placeId);
	}

	private void Changed(string placeId)
	{
		VegetableChanged onChange;
		if (listeners.TryGetValue(placeId, out onChange))
		{
			onChange();
		}
	}

	public bool Has(string placeId)
	{
		return vegetables.ContainsKey(placeId);
	}

	public Vegetable Get(string placeId)
	{
		Vegetable vegetable;
		vegetables.TryGetValue(placeId, out vegetable);
		return vegetable;
	}

	public float GetTime(string placeId)
	{
		return vegetables[placeId].time;
	}

	public VegetableStatus GetStatus(string placeId)
	{
		Vegetable vegetable = Get(placeId);
		if (vegetable == null)
		{
			return VegetableStatus.NotPlanted;
		}
		float grown = vegetable.time + GardenSystem.instance.GetDayCount(vegetable.id) * DayNightControl.Instance.dayCycleLength;
		return DayNightControl.Instance.time >= grown ? VegetableStatus.Growed : VegetableStatus.Growing;
	}

	public void Add(string placeId, string vegetableId, float time, bool sync)
	{
		vegetables[placeId] = new Vegetable(vegetableId, time);
		Changed(placeId);
		if (sync && WorldSync.sync)
		{
			WorldSync.sync.CallCmd_GardenAdd(placeId, vegetableId, time);
		}
	}

	/// <summary>
	/// Empties the plot after its harvest, so it can be planted again. The plot's plant is not told:
	/// its change handler shows vegetables, of which an empty plot has none; it sees the reset through
	/// GetStatus.
	/// </summary>
	public void ResetStatus(string placeId, bool sync)
	{
		vegetables.Remove(placeId);
		if (sync && WorldSync.sync)
		{
			WorldSync.sync.CallCmd_GarderReset(placeId);
		}
	}

	/// <summary>
	/// Sets the vegetables left on a plot (a harvest by another player).
	/// </summary>
	public void SetItemCount(string placeId, int count)
	{
		Vegetable vegetable = Get(placeId);
		if (vegetable == null)
		{
			return;
		}
		vegetable.count = count;
		Changed(placeId);
	}

	public void Serialize(BinaryWriter writer)
	{
		writer.Write(vegetables.Count);
		foreach (KeyValuePair<string, Vegetable> pair in vegetables)
		{
			writer.Write(pair.Key);
			writer.Write(pair.Value.id);
			writer.Write(pair.Value.time);
			writer.Write(pair.Value.count);
		}
	}

	public void Deserialize(BinaryReader reader)
	{
		vegetables.Clear();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			string placeId = reader.ReadString();
			Vegetable vegetable = new Vegetable(reader.ReadString(), reader.ReadSingle());
			vegetable.count = reader.ReadInt32();
			vegetables[placeId] = vegetable;
			Changed(placeId);
		}
	}

	/// <summary>
	/// Forgets every plot and plant before another game is loaded.
	/// </summary>
	public void Unload()
	{
		vegetables.Clear();
		listeners.Clear();
	}
}
