using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Days the hub reactor holds out once the hub has electricity (task S12Electricity of
/// S12HomeSweetHome). The count starts on the first new day after that and runs once: each new day
/// advances DayCount, and on MaxDay TimeUp is raised and MustCount turns false for good.
/// </summary>
public class HubDayCounter : MonoBehaviour
{
	public static HubDayCounter Instance { get; private set; }

	public event Action<int> DayChanged = delegate { };
	public event Action TimeUp = delegate { };

	[SerializeField]
	private int maxDay = 10;

	public int DayCount { get; private set; }
	public bool MustCount { get; private set; }

	public int MaxDay
	{
		get { return maxDay; }
	}

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		DayNightControl.Instance.DayCounted += OnDayCounted;
	}

	private void OnDestroy()
	{
		if (DayNightControl.Instance != null)
			DayNightControl.Instance.DayCounted -= OnDayCounted;
		if (Instance == this)
			Instance = null;
	}

	private void OnDayCounted()
	{
		if (!MustCount)
		{
			QuestSystem quests = Singleton<QuestSystem>.GetInstance();
			MustCount = DayCount < MaxDay && quests.GetQuestById("S12HomeSweetHome") != null &&
				quests.IsTaskCompleted("S12HomeSweetHome", "S12Electricity");
			return;
		}
		DayCount++;
		DayChanged(DayCount);
		if (DayCount >= MaxDay)
		{
			MustCount = false;
			TimeUp();
		}
	}

	/// <summary>
	/// Share of the days left, 1 when the count starts and 0 on the last day.
	/// </summary>
	public float DayPercent()
	{
		return Mathf.Clamp01((float)(MaxDay - DayCount) / MaxDay);
	}

	public string DaysText()
	{
		return (MaxDay - DayCount) + "/" + MaxDay;
	}

	public void Serialize(BinaryWriter writer)
	{
		writer.Write(MustCount);
		writer.Write(DayCount);
	}

	public void Deserialize(BinaryReader reader)
	{
		MustCount = reader.ReadBoolean();
		DayCount = reader.ReadInt32();
		DayChanged(DayCount);
	}
}
