/*
 * Holds the serialized list of achievements as a ScriptableObject asset and filters it by
 * achievement type. The static Instance is only a holder, and stays null until something else
 * assigns it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Achievement
{
    public SteamAchievements.AchievementEnum Type;
    public string ID;
    public int Count;

    /// <summary>
    /// Name, Description and Achieved are left out of the asset, so they hold default values until
    /// they are set at runtime.
    /// </summary>
    [System.NonSerialized]
    public string Name;
    [System.NonSerialized]
    public string Description;
    [System.NonSerialized]
    public bool Achieved;
}

[CreateAssetMenu(fileName = "AchievementData", menuName = "Data/Achievement data")]
public class AchievementData : ScriptableObject
{
    private static AchievementData _instance;
    const string SYSTEM_PATH = "Assets/Data/AchievementData.asset";

    [SerializeField]
    private List<Achievement> achievements;

    public static AchievementData Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }


    public IEnumerable<Achievement> GetAchievementsByType(SteamAchievements.AchievementEnum type) 
    {
        // Where is lazy, so the filter runs when the result is enumerated, against the list as it
        // is at that moment.
        return achievements.Where(a => a.Type == type);
    }

    public List<Achievement> GetAchievements()
    {
        // Returns the stored list itself rather than a copy, so changes made by callers alter the
        // asset's list.
        return achievements;
    }
}
