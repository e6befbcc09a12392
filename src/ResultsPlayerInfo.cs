/*
 * Serializable per-player results record holding counters and whether the end was reached.
 */
using System;
using UnityEngine;

[Serializable]
public class ResultsPlayerInfo
{
	public string character;
	public string name;
	public int daysCount;
	public int deathsCount;
	public int totalDaysCount;
	public int skillsCount;
	public bool endReached;
}
