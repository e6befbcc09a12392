using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game clock. time is the in-game seconds since the world began and only runs forward while
/// enabled; a day lasts dayCycleLength seconds and starts at dawn. Each new day raises DayCounted
/// and runs the daily respawn; each in-game hour rolls the weather. In the bunker and in summer the
/// phase is held by LightingController until SetPhaseByTime.
/// </summary>
public class DayNightControl : MonoBehaviour
{
	public enum DayPhase
	{
		Dawn,
		Day,
		Dusk,
		Night,
		Bunker,
		Summer
	}

	public static DayNightControl Instance { get; private set; }

	public float dayCycleLength = 1440f;
	public float hoursPerDay = 24f;

	// Start of each phase as a fraction of the day; night lasts until the next dawn.
	[SerializeField]
	private float dayStart = 0.1f;
	[SerializeField]
	private float duskStart = 0.6f;
	[SerializeField]
	private float nightStart = 0.7f;

	private float m_Time;

	/// <summary>
	/// Setting the clock (a load or a sync from the host) counts no days or hours.
	/// </summary>
	public float time
	{
		get { return m_Time; }
		set
		{
			m_Time = value;
			ResetCounters();
		}
	}

	public int DayCount { get; set; }
	public bool InBunker { get; set; }
	public bool InSummer { get; set; }
	public DayPhase currentPhase { get; private set; }

	public event Action DayCounted = () => { };

	private readonly List<Action<float>> dayTimeCallbacks = new List<Action<float>>();
	private int lastDay;
	private int lastHour;
	private bool? ambientNight;

	/// <summary>
	/// Seconds since the start of the current day.
	/// </summary>
	public float currentCycleTime
	{
		get { return Mathf.Repeat(m_Time, dayCycleLength); }
	}

	private float SecondsPerHour
	{
		get { return dayCycleLength / hoursPerDay; }
	}

	private void Awake()
	{
		Instance = this;
		ResetCounters();
		SetPhaseByTime();
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	private void Update()
	{
		m_Time += Time.deltaTime;

		int day = Mathf.FloorToInt(m_Time / dayCycleLength);
		while (lastDay < day)
		{
			lastDay++;
			DayCount++;
			DayCounted();
			if (Respawner.Instance != null)
				Respawner.Instance.DailyRespawn();
		}

		int hour = Mathf.FloorToInt(m_Time / SecondsPerHour);
		if (hour != lastHour)
		{
			lastHour = hour;
			if (WeatherController.instance != null && Player.local != null)
				WeatherController.instance.ChangeWeather(Player.local, (int)SecondsPerHour);
		}

		if (!InBunker && !InSummer)
		{
			currentPhase = PhaseAt(currentCycleTime);
			FollowAmbient();
		}

		float cycleTime = currentCycleTime;
		foreach (var callback in dayTimeCallbacks.ToArray())
			callback(cycleTime);
	}

	private void ResetCounters()
	{
		lastDay = Mathf.FloorToInt(m_Time / dayCycleLength);
		lastHour = Mathf.FloorToInt(m_Time / SecondsPerHour);
	}

	private DayPhase PhaseAt(float cycleTime)
	{
		float part = cycleTime / dayCycleLength;
		if (part < dayStart)
			return DayPhase.Dawn;
		if (part < duskStart)
			return DayPhase.Day;
		if (part < nightStart)
			return DayPhase.Dusk;
		return DayPhase.Night;
	}

	/// <summary>
	/// Night has its own ambient; every other phase plays the day one, as LightingController does.
	/// The first frame of the world starts the ambient of its phase.
	/// </summary>
	private void FollowAmbient()
	{
		bool isNight = currentPhase == DayPhase.Night;
		if (ambientNight == isNight || BackgroundSound.instance == null)
			return;
		if (ambientNight.HasValue)
			BackgroundSound.instance.StopAmbient(ambientNight.Value ? "night" : "day", true, 1.5f);
		BackgroundSound.instance.PlayAmbient(isNight ? "night" : "day", true, 1.5f, false);
		ambientNight = isNight;
	}

	/// <summary>
	/// Moves the clock forward to the next start of the phase; passing midnight counts the day.
	/// </summary>
	private void SkipTo(float phaseStart)
	{
		float delta = phaseStart * dayCycleLength - currentCycleTime;
		if (delta <= 0f)
			delta += dayCycleLength;
		m_Time += delta;
	}

	public void SetDawn()
	{
		SkipTo(0f);
	}

	public void SetDay()
	{
		SkipTo(dayStart);
	}

	public void SetDusk()
	{
		SkipTo(duskStart);
	}

	public void SetNight()
	{
		SkipTo(nightStart);
	}

	public void SetBunkerPhase()
	{
		currentPhase = DayPhase.Bunker;
	}

	public void SetSummerPhase()
	{
		currentPhase = DayPhase.Summer;
	}

	public void SetPhaseByTime()
	{
		currentPhase = PhaseAt(currentCycleTime);
	}

	/// <summary>
	/// Registers a callback called every frame with the time of day. The returned stamp is the
	/// time of day to watch for: the previous stamp if one was recorded (uint.MaxValue = none),
	/// else now.
	/// </summary>
	public uint RegisterCallbackToCallAtTheSameDaytime(Action<float> callback, uint previousStamp)
	{
		if (!dayTimeCallbacks.Contains(callback))
			dayTimeCallbacks.Add(callback);
		return previousStamp != uint.MaxValue ? previousStamp : (uint)currentCycleTime;
	}

	public void RemoveCallback(Action<float> callback)
	{
		dayTimeCallbacks.Remove(callback);
	}

	/// <summary>
	/// The day count belongs to the local player's life, so only a save file carries it.
	/// </summary>
	public void Serialize(BinaryWriter writer, bool saving)
	{
		writer.Write(time);
		if (saving)
			writer.Write(DayCount);
	}

	public void Deserialize(BinaryReader reader, bool saving)
	{
		time = reader.ReadSingle();
		if (saving)
			DayCount = reader.ReadInt32();
		if (!InBunker && !InSummer)
			SetPhaseByTime();
	}
}
