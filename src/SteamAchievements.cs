/*
 * Tracks progress counters and one-shot flags for the whole game, turns them into Steam
 * achievement unlocks, and keeps the unlocked state in step with Steam. Each counter and flag
 * lives in a static field behind a property. Its setter stores the value and then unlocks every
 * not-yet-achieved entry of the matching type whose condition is met, so gameplay code only has to
 * assign the property. Quest-based and combined achievements are checked instead by a coroutine
 * that polls once Steam is ready. Serialize and Deserialize move the same static fields in one
 * fixed order, and the Steam callbacks refresh the shared AchievementData entries from Steam's own
 * record.
 */
using Steamworks;
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Makes Unity add a SteamManager alongside this component when one is not already on the object.
/// </summary>
[RequireComponent(typeof(SteamManager))]
public class SteamAchievements : MonoBehaviour
{
    /// <summary>
    /// The setters and the polling pass pick entries from AchievementData by these values. Several
    /// setters use a value whose name differs from the property: RepairedCritical checks MINT,
    /// TotalRessurections checks RESTART and ActiveDestinations checks TRANSIT.
    /// </summary>
    public enum AchievementEnum
    {
        ALLTROPHIES,
        ANIMALSKILLED,
        BESTPLACE,
        DAYS,
        DIAMOND,
        DOCTOR,
        ENDING1,
        ENDING2,
        ENDING3,
        ENDING4,
        ENDINGALL,
        ENDINGDIFFICULTYHARD,
        ENDINGNODEATHS,
        ENDINGPEOPLE8,
        GUN,
        HUB,
        LAURA,
        MAINQUEST1,
        MAINQUEST2,
        MEAT,
        MEATHUMAN,
        MINT,
        MUTANTBEAR,
        MUTANTWOLF,
        PHOTO,
        PLANTED,
        QUESTHOMESWEETHOME,
        QUESTTHECAR,
        QUESTTHEDOOR,
        RABBITTRAP,
        REPAIRED,
        RESTART,
        SIDEQUESTALL,
        SKILL,
        STONE,
        THEWALK,
        TILE,
        TRANSIT,
        VAPOR3,
        WOLF,
        WOLFLEADER,
        WOOD,
        ZOMBIE
    }

    /// <summary>
    /// Steam's app ID wrapped as a game ID and set in Start. Each callback handler compares it with
    /// the callback's m_nGameID and ignores anything that does not match.
    /// </summary>
    private CGameID m_GameID;

    /// <summary>
    /// Holding the Callback objects in fields keeps the handlers registered in Start reachable for
    /// as long as this component exists.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    /// <summary>
    /// Counters are static, so they are shared across the process rather than per component and
    /// outlive scene loads. Serialize writes them in this order and Deserialize reads them back in
    /// it.
    /// </summary>
    private static int _rabbitsKilledWithTrap;
    private static int _totalStone = 0;
    private static int _zombiesKilled = 0;
    private static int _wolfLeadersKilled = 0;
    private static int _wolfMutantsKilled = 0;
    private static int _wolfsKilled = 0;
    private static int _bearMutantsKilled = 0;
    private static int _skillLearned = 0;
    private static int _animalsKilled = 0;
    private static int _totalMeatCooked = 0;
    private static int _dayCount = 0;
    private static int _totalRessurections = 0;
    private static int _totalTilesOpened = 0;
    private static int _totalWood = 0;
    private static int _totalSeedPlanted = 0;
    private static int _totalHubRooms = 0;
    private static int _humanMeatEaten = 0;
    private static int _activeDestinations = 0;

    /// <summary>
    /// One-shot flags, each feeding one achievement type in its setter. Both medicine flags feed
    /// the same type. They are serialized after all counters.
    /// </summary>
    private static bool _gun = false;
    private static bool _lauraPositive = false;
    private static bool _repairedCritical = false;
    private static bool _theWalk = false;
    private static bool _takePhoto = false;
    private static bool _diamond = false;
    private static bool _annaMedicine1 = false;
    private static bool _annaMedicine2 = false;
    private static bool _vapor3 = false;
    private static bool _ending1 = false;
    private static bool _ending2 = false;
    private static bool _ending3 = false;
    private static bool _ending4 = false;

    /// <summary>
    /// Writes 18 Int32 counters and then 13 booleans with no header or count. With BinaryWriter's 4
    /// bytes per int and 1 per bool, that is 18*4 + 13 = 85 bytes. A new field has to go at the
    /// same position here, in Deserialize and in ResetCountersAndTriggers, or every later value is
    /// read from the wrong offset.
    /// </summary>
    public static void Serialize(BinaryWriter writer)
    {
        writer.Write(_rabbitsKilledWithTrap);
        writer.Write(_totalStone);
        writer.Write(_zombiesKilled);
        writer.Write(_wolfLeadersKilled);
        writer.Write(_wolfMutantsKilled);
        writer.Write(_wolfsKilled);
        writer.Write(_bearMutantsKilled);
        writer.Write(_skillLearned);
        writer.Write(_animalsKilled);
        writer.Write(_totalMeatCooked);
        writer.Write(_dayCount);
        writer.Write(_totalRessurections);
        writer.Write(_totalTilesOpened);
        writer.Write(_totalWood);
        writer.Write(_totalSeedPlanted);
        writer.Write(_totalHubRooms);
        writer.Write(_humanMeatEaten);
        writer.Write(_activeDestinations);

        // The booleans follow the last counter directly, in the same order Deserialize reads them.
        writer.Write(_gun);
        writer.Write(_lauraPositive);
        writer.Write(_repairedCritical);
        writer.Write(_theWalk);
        writer.Write(_takePhoto);
        writer.Write(_diamond);
        writer.Write(_annaMedicine1);
        writer.Write(_annaMedicine2);
        writer.Write(_vapor3);
        writer.Write(_ending1);
        writer.Write(_ending2);
        writer.Write(_ending3);
        writer.Write(_ending4);
    }

    /// <summary>
    /// Reads straight into the backing fields rather than through the properties, so loading a save
    /// never triggers an unlock. A threshold that the loaded values already cross only unlocks on
    /// the next assignment to that property.
    /// </summary>
    public static void Deserialize(BinaryReader reader, Save.FormatVersion formatVersion)
    {
        Debug.Log("Deserializing steam achievements");
        
        // For the v0_7 format a leading boolean comes first. False means no block follows, and the
        // method returns with every static field still holding what it held before the call. Other
        // format versions read the 85-byte block directly.
        if (formatVersion == Save.FormatVersion.v0_7)
        {
            var result = reader.ReadBoolean();

            if(result == false)
            {
                return;
            }
        }

        // Order must mirror Serialize field for field; a single swapped line shifts every value
        // after it.
        _rabbitsKilledWithTrap = reader.ReadInt32();
        Debug.Log("_rabbitsKilledWithTrap: " + _rabbitsKilledWithTrap);
        _totalStone = reader.ReadInt32();
        Debug.Log("_totalStone: " + _totalStone);
        _zombiesKilled = reader.ReadInt32();
        Debug.Log("_zombiesKilled: " + _zombiesKilled);
        _wolfLeadersKilled = reader.ReadInt32();
        Debug.Log("_wolfLeadersKilled: " + _wolfLeadersKilled);
        _wolfMutantsKilled = reader.ReadInt32();
        Debug.Log("_wolfMutantsKilled: " + _wolfMutantsKilled);
        _wolfsKilled = reader.ReadInt32();
        Debug.Log("_wolfsKilled: " + _wolfsKilled);
        _bearMutantsKilled = reader.ReadInt32();
        Debug.Log("_bearMutantsKilled: " + _bearMutantsKilled);
        _skillLearned = reader.ReadInt32();
        Debug.Log("_skillLearned: " + _skillLearned);
        _animalsKilled = reader.ReadInt32();
        Debug.Log("_animalsKilled: " + _animalsKilled);
        _totalMeatCooked = reader.ReadInt32();
        Debug.Log("_totalMeatCooked: " + _totalMeatCooked);
        _dayCount = reader.ReadInt32();
        Debug.Log("_dayCount: " + _dayCount);
        _totalRessurections = reader.ReadInt32();
        Debug.Log("_totalRessurections: " + _totalRessurections);
        _totalTilesOpened = reader.ReadInt32();
        Debug.Log("_totalTilesOpened: " + _totalTilesOpened);
        _totalWood = reader.ReadInt32();
        Debug.Log("_totalWood: " + _totalWood);
        _totalSeedPlanted = reader.ReadInt32();
        Debug.Log("_totalSeedPlanted: " + _totalSeedPlanted);
        _totalHubRooms = reader.ReadInt32();
        Debug.Log("_totalHubRooms: " + _totalHubRooms);
        _humanMeatEaten = reader.ReadInt32();
        Debug.Log("_humanMeatEaten: " + _humanMeatEaten);
        _activeDestinations = reader.ReadInt32();
        Debug.Log("_activeDestinations: " + _activeDestinations);

        // The boolean reads begin right after the 18th Int32, matching where Serialize switches
        // types.
        _gun = reader.ReadBoolean();
        Debug.Log("_gun: " + _gun);
        _lauraPositive = reader.ReadBoolean();
        Debug.Log("_lauraPositive: " + _lauraPositive);
        _repairedCritical = reader.ReadBoolean();
        Debug.Log("_repairedCritical: " + _repairedCritical);
        _theWalk = reader.ReadBoolean();
        Debug.Log("_theWalk: " + _theWalk);
        _takePhoto = reader.ReadBoolean();
        Debug.Log("_takePhoto: " + _takePhoto);
        _diamond = reader.ReadBoolean();
        Debug.Log("_diamond: " + _diamond);
        _annaMedicine1 = reader.ReadBoolean();
        Debug.Log("_annaMedicine1: " + _annaMedicine1);
        _annaMedicine2 = reader.ReadBoolean();
        Debug.Log("_annaMedicine2: " + _annaMedicine2);
        _vapor3 = reader.ReadBoolean();
        Debug.Log("_vapor3: " + _vapor3);
        _ending1 = reader.ReadBoolean();
        Debug.Log("_ending1: " + _ending1);
        _ending2 = reader.ReadBoolean();
        Debug.Log("_ending2: " + _ending2);
        _ending3 = reader.ReadBoolean();
        Debug.Log("_ending3: " + _ending3);
        _ending4 = reader.ReadBoolean();
        Debug.Log("_ending4: " + _ending4);

        Debug.Log("Steam achievemtns deserialized");
    }

    /// <summary>
    /// Assigns the fields directly, bypassing the setters, so no unlock check runs. Entries already
    /// marked Achieved stay achieved; only local progress is cleared.
    /// </summary>
    public static void ResetCountersAndTriggers()
    {
        _rabbitsKilledWithTrap = 0;
        _totalStone = 0;
        _zombiesKilled = 0;
        _wolfLeadersKilled = 0;
        _wolfMutantsKilled = 0;
        _wolfsKilled = 0;
        _bearMutantsKilled = 0;
        _skillLearned = 0;
        _animalsKilled = 0;
        _totalMeatCooked = 0;
        _dayCount = 0;
        _totalRessurections = 0;
        _totalTilesOpened = 0;
        _totalWood = 0;
        _totalSeedPlanted = 0;
        _totalHubRooms = 0;
        _humanMeatEaten = 0;
        _activeDestinations = 0;

        _gun = false;
        _lauraPositive = false;
        _repairedCritical = false;
        _theWalk = false;
        _takePhoto = false;
        _diamond = false;
        _annaMedicine1 = false;
        _annaMedicine2 = false;
        _vapor3 = false;
        _ending1 = false;
        _ending2 = false;
        _ending3 = false;
        _ending4 = false;
    }
    #region TRIGGERS

    /// <summary>
    /// Every counter property follows this pattern. The value is stored first, then each entry of
    /// the type is unlocked if it is not yet achieved and its Count is at most the new value.
    /// Several entries of one type act as tiers. With RABBITTRAP entries at Count 1 and 10, setting
    /// 5 unlocks only the first, and a later 12 unlocks the second. Lowering the value never
    /// relocks anything.
    /// </summary>
    public static int RabbitsKilledWithTrap
    {
        get { return _rabbitsKilledWithTrap; }
        set
        {
            _rabbitsKilledWithTrap = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.RABBITTRAP))
            {
                // Skipping achieved entries avoids repeat Steam calls. An unlock that Steam
                // refused left Achieved false, so it is retried on the next assignment.
                if (a.Achieved == false && _rabbitsKilledWithTrap >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int TotalStone
    {
        get { return _totalStone; }
        set
        {
            _totalStone = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.STONE))
            {
                if (a.Achieved == false && _totalStone >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    /// <summary>
    /// Counters are independent: setting this or any kill counter does not change AnimalsKilled,
    /// which callers must set on its own.
    /// </summary>
    public static int ZombiesKilled
    {
        get { return _zombiesKilled; }
        set
        {
            _zombiesKilled = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.ZOMBIE))
            {
                if (a.Achieved == false && _zombiesKilled >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int WolfLeadersKilled
    {
        get { return _wolfLeadersKilled; }
        set
        {
            _wolfLeadersKilled = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.WOLFLEADER))
            {
                if (a.Achieved == false && _wolfLeadersKilled >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int WolfMutantsKilled
    {
        get { return _wolfMutantsKilled; }
        set
        {
            _wolfMutantsKilled = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.MUTANTWOLF))
            {
                if (a.Achieved == false && _wolfMutantsKilled >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int WolfsKilled
    {
        get { return _wolfsKilled; }
        set
        {
            _wolfsKilled = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.WOLF))
            {
                if (a.Achieved == false && _wolfsKilled >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int BearMutantsKilled
    {
        get { return _bearMutantsKilled; }
        set
        {
            _bearMutantsKilled = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.MUTANTBEAR))
            {
                if (a.Achieved == false && _bearMutantsKilled >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int SkillsLearned
    {
        get { return _skillLearned; }
        set
        {
            _skillLearned = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.SKILL))
            {
                if (a.Achieved == false && _skillLearned >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    /// <summary>
    /// Checks ANIMALSKILLED only from its own field; other kill counters play no part in it.
    /// </summary>
    public static int AnimalsKilled
    {
        get { return _animalsKilled; }
        set
        {
            _animalsKilled = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.ANIMALSKILLED))
            {
                if (a.Achieved == false && _animalsKilled >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int TotalMeatCooked
    {
        get { return _totalMeatCooked; }
        set
        {
            _totalMeatCooked = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.MEAT))
            {
                if (a.Achieved == false && _totalMeatCooked >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    /// <summary>
    /// Compared against each DAYS entry's Count. For example, a DAYS entry with Count 30 unlocks on
    /// the first assignment of 30 or more, even if the value jumps from 10 straight to 45.
    /// </summary>
    public static int DayCount
    {
        get { return _dayCount; }
        set
        {
            _dayCount = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.DAYS))
            {
                if (a.Achieved == false && _dayCount >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    /// <summary>
    /// Drives the RESTART achievement type despite the property's name.
    /// </summary>
    public static int TotalRessurections
    {
        get { return _totalRessurections; }
        set
        {
            _totalRessurections = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.RESTART))
            {
                if (a.Achieved == false && _totalRessurections >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int TotalTilesOpened
    {
        get { return _totalTilesOpened; }
        set
        {
            _totalTilesOpened = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.TILE))
            {
                if (a.Achieved == false && _totalTilesOpened >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int TotalWood
    {
        get { return _totalWood; }
        set
        {
            _totalWood = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.WOOD))
            {
                if (a.Achieved == false && _totalWood >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int TotalSeedPlanted
    {
        get { return _totalSeedPlanted; }
        set
        {
            _totalSeedPlanted = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.PLANTED))
            {
                if (a.Achieved == false && _totalSeedPlanted >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int TotalHubRooms
    {
        get { return _totalHubRooms; }
        set
        {
            _totalHubRooms = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.HUB))
            {
                if (a.Achieved == false && _totalHubRooms >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static int HumanMeatEaten
    {
        get { return _humanMeatEaten; }
        set
        {
            _humanMeatEaten = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.MEATHUMAN))
            {
                if (a.Achieved == false && _humanMeatEaten >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    /// <summary>
    /// Drives the TRANSIT achievement type; the value is compared as a current total, so setting it
    /// back down does not undo an unlock.
    /// </summary>
    public static int ActiveDestinations
    {
        get { return _activeDestinations; }
        set
        {
            _activeDestinations = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.TRANSIT))
            {
                if (a.Achieved == false && _activeDestinations >= a.Count)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }

    /// <summary>
    /// Every boolean property follows this pattern: unlocking happens only while the stored flag is
    /// true. Setting false changes the stored flag but never relocks, and setting true again
    /// retries only entries still unachieved.
    /// </summary>
    public static bool Gun
    {
        get { return _gun; }
        set
        {
            _gun = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.GUN))
            {
                if (a.Achieved == false && _gun)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static bool LauraPositive
    {
        get { return _lauraPositive; }
        set
        {
            _lauraPositive = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.LAURA))
            {
                if (a.Achieved == false && _lauraPositive)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    /// <summary>
    /// Drives the MINT achievement type.
    /// </summary>
    public static bool RepairedCritical
    {
        get { return _repairedCritical; }
        set
        {
            _repairedCritical = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.MINT))
            {
                if (a.Achieved == false && _repairedCritical)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static bool TheWalk
    {
        get { return _theWalk; }
        set
        {
            _theWalk = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.THEWALK))
            {
                if (a.Achieved == false && _theWalk)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static bool TakePhoto
    {
        get { return _takePhoto; }
        set
        {
            _takePhoto = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.PHOTO))
            {
                if (a.Achieved == false && _takePhoto)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static bool Diamond
    {
        get { return _diamond; }
        set
        {
            _diamond = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.DIAMOND))
            {
                if (a.Achieved == false && _diamond)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    /// <summary>
    /// DOCTOR needs both medicine flags, so the condition reads both fields. Whichever of the two
    /// setters runs second finds both true and unlocks; the first one to run does nothing.
    /// </summary>
    public static bool AnnaMedicine1
    {
        get { return _annaMedicine1; }
        set
        {
            _annaMedicine1 = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.DOCTOR))
            {
                if (a.Achieved == false && _annaMedicine1 && _annaMedicine2)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    /// <summary>
    /// Mirror of AnnaMedicine1 with the operands swapped; the result is the same.
    /// </summary>
    public static bool AnnaMedicine2
    {
        get { return _annaMedicine2; }
        set
        {
            _annaMedicine2 = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.DOCTOR))
            {
                if (a.Achieved == false && _annaMedicine2 && _annaMedicine1)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static bool Vapor3
    {
        get { return _vapor3; }
        set
        {
            _vapor3 = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.VAPOR3))
            {
                if (a.Achieved == false && _vapor3)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    /// <summary>
    /// Each ending setter unlocks only its own type. ENDINGALL is left to the polling pass, which
    /// reads the ending entries' Achieved flags.
    /// </summary>
    public static bool Ending1
    {
        get { return _ending1; }
        set
        {
            _ending1 = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.ENDING1))
            {
                if (a.Achieved == false && _ending1)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static bool Ending2
    {
        get { return _ending2; }
        set
        {
            _ending2 = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.ENDING2))
            {
                if (a.Achieved == false && _ending2)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static bool Ending3
    {
        get { return _ending3; }
        set
        {
            _ending3 = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.ENDING3))
            {
                if (a.Achieved == false && _ending3)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }
    public static bool Ending4
    {
        get { return _ending4; }
        set
        {
            _ending4 = value;
            foreach (var a in AchievementData.Instance.GetAchievementsByType(AchievementEnum.ENDING4))
            {
                if (a.Achieved == false && _ending4)
                {
                    UnlockAchievement(a);
                }
            }
        }
    }

    #endregion
    /// <summary>
    /// Runs as a coroutine, checking once per frame end until SteamManager reports initialization,
    /// so no Steam call is made before the client is ready.
    /// </summary>
    IEnumerator Start()
    {
        while (!SteamManager.Initialized)
        {
            yield return new WaitForEndOfFrame();
        }

        // The handlers are registered before RequestCurrentStats, so the stats-received response
        // has a handler when it is dispatched.
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // Cache the GameID for use in the Callbacks
        SteamUserStats.RequestCurrentStats();
        // Assigned in the same step as the request, before the coroutine yields again, so handlers
        // comparing against it see this app's ID.
        m_GameID = new CGameID(SteamUtils.GetAppID());

        // Polling starts only after the wait above has seen an initialized client.
        StartCoroutine(Updating());
    }

    /// <summary>
    /// Loops without end while the coroutine runs. Each pass does one quest check and then yields
    /// the object YieldContainer.Get returns for 1.0f. Unity stops it when this component's
    /// GameObject is deactivated or destroyed.
    /// </summary>
    private IEnumerator Updating()
    {
        // Exits at once if Steam is not ready, so the loop never starts without a client.
        if (!SteamManager.Initialized)
            yield break;

        // No exit condition; the loop ends only when Unity stops the coroutine.
        while (true)
        {
            CheckQuestsComplited();
            yield return YieldContainer.Get(1.0f);
        }
    }

    /// <summary>
    /// Walks every achievement and skips those already achieved. For quest-driven types it asks the
    /// quest system about named quests or tasks. Types not listed in the switch fall through with
    /// no action and are handled by the property setters. A failed unlock leaves Achieved false, so
    /// the same entry is tried again on the next pass.
    /// </summary>
    private void CheckQuestsComplited()
    {
        foreach (var a in AchievementData.Instance.GetAchievements())
        {
            // Fetched once per achievement inside the loop, before the Achieved check.
            var system = QuestSystem.GetInstance();

            if (a.Achieved)
                continue;

            switch (a.Type)
            {
                case AchievementEnum.QUESTHOMESWEETHOME:
                    {
                        if (system.IsQuestCompleted("S12HomeSweetHome"))
                        {
                            UnlockAchievement(a);
                        }

                        break;
                    }
                case AchievementEnum.QUESTTHEDOOR:
                    {
                        if (system.IsQuestCompleted("S11TheDoor"))
                        {
                            UnlockAchievement(a);
                        }

                        break;
                    }
                case AchievementEnum.QUESTTHECAR:
                    {
                        if (system.IsQuestCompleted("S14Car"))
                        {
                            UnlockAchievement(a);
                        }

                        break;
                    }
               // MAINQUEST1 and MAINQUEST2 test single tasks inside the same quest, not completion
               // of the quest itself.
               case AchievementEnum.MAINQUEST1:
                    {
                        if (system.IsTaskCompleted("IRIS816Flight", "UseGenerator"))
                        {
                            UnlockAchievement(a);
                        }

                        break;
                    }
                case AchievementEnum.MAINQUEST2:
                    {
                        if(system.IsTaskCompleted("IRIS816Flight", "ActivateTheHydraRadioStation"))
                        {
                            UnlockAchievement(a);
                        }

                        break;
                    }
                // All thirteen listed quests must report completed. The && chain stops at the
                // first incomplete one, so the later quests are not queried on that pass.
                case AchievementEnum.SIDEQUESTALL:
                    {
                        if(system.IsQuestCompleted("S1Prisoners") &&
                            system.IsQuestCompleted("S2MassGrave") &&
                            system.IsQuestCompleted("S3LostFuture") &&
                            system.IsQuestCompleted("S4Laura") &&
                            system.IsQuestCompleted("S5OOPOOT") &&
                            system.IsQuestCompleted("S7Shadows") &&
                            system.IsQuestCompleted("S8DarkMatter") &&
                            system.IsQuestCompleted("S910YOW") &&
                            system.IsQuestCompleted("S10Treasures") &&
                            system.IsQuestCompleted("S11TheDoor") &&
                            system.IsQuestCompleted("S12HomeSweetHome") &&
                            system.IsQuestCompleted("S13LairOfBeast") &&
                            system.IsQuestCompleted("S14Car"))
                        {
                            UnlockAchievement(a);
                        }

                        break;
                    }
                // Looks at the Achieved flags of the four ending entries, not at the _ending
                // fields. Endings unlocked locally by the setters, or reported as achieved by
                // Steam in OnUserStatsReceived, both count, and ENDINGALL then unlocks on a later
                // pass.
                case AchievementEnum.ENDINGALL:
                    {
                        if(AchievementData.Instance.GetAchievements().FirstOrDefault(x=> x.Type == AchievementEnum.ENDING1).Achieved
                            && AchievementData.Instance.GetAchievements().FirstOrDefault(x=> x.Type == AchievementEnum.ENDING2).Achieved
                            && AchievementData.Instance.GetAchievements().FirstOrDefault(x=> x.Type == AchievementEnum.ENDING3).Achieved
                            && AchievementData.Instance.GetAchievements().FirstOrDefault(x=> x.Type == AchievementEnum.ENDING4).Achieved)
                        {
                            UnlockAchievement(a);
                        }

                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Static so that both the static setters and the instance polling pass can call it. Before
    /// Steam is ready it does nothing, but the setters have still stored their values, so a later
    /// assignment or pass can retry.
    /// </summary>
    private static void UnlockAchievement(Achievement achievement)
    {
        if(!SteamManager.Initialized)
        {
            return;
        }
           
        // Achieved is set locally only when SetAchievement and StoreStats both return true; &&
        // skips StoreStats when SetAchievement fails. A true from StoreStats means the upload was
        // requested, and its outcome arrives later in OnUserStatsStored. Each unlock issues its
        // own StoreStats call.
        if (SteamUserStats.SetAchievement(achievement.ID) && SteamUserStats.StoreStats())
        {
            achievement.Achieved = true;
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: We have stats data from Steam. It is authoritative, so update
    //			our data with those results now.
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        // Also reached directly from OnUserStatsStored, so the guard covers that path too.
        if(!SteamManager.Initialized)
        {
            return;
        }
           
        // The game ID has to match before any local flag is touched; this is also how the
        // synthetic callback from OnUserStatsStored gets through.
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                // Overwrites each local Achieved with Steam's value. An entry unlocked in an
                // earlier session therefore shows as achieved here, and local marks Steam does not
                // hold are replaced.
                foreach (var a in AchievementData.Instance.GetAchievements())
                {
                    // Passing Achieved as an out argument requires it to be a field. The method
                    // assigns it even when it returns false.
                    bool ret = SteamUserStats.GetAchievement(a.ID, out a.Achieved);
                    if (ret)
                    {
                        // Name and Description are replaced with Steam's display strings only for
                        // IDs Steam recognises; otherwise they keep their earlier values.
                        a.Name = SteamUserStats.GetAchievementDisplayAttribute(a.ID, "name");
                        a.Description = SteamUserStats.GetAchievementDisplayAttribute(a.ID, "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + a.ID + "\nIs it registered in the Steam Partner site?");
                    }
                }
            }
            else
            {
                // A failed request leaves every local flag and string as it was.
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: Our stats data was stored!
    //-----------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // Only this app's results reach this point, thanks to the game ID check above.
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("StoreSteamUserStats - success");
            }
            else if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
            {
                //One goes wrong or achievement complete not granted does not prohibit others to pass
                Debug.Log("StoreStats - some failed to validate");
                // One rule that can cause this is "stat XYZ updated while also incrementing win streak".
                // When you have rules of that nature, and some are not passed, you will get this error.
                // So, we will resend our request with the latest data (which contains both stats).
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // The synthetic callback carries OK and this app's ID, so it passes both checks in
                // OnUserStatsReceived. It then reloads every Achieved flag from Steam's current
                // data, replacing local marks Steam did not accept.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback); // we can just call the stats-rcvd function directly because we've got the latest data.
            }
            else
            {
                // Other failures are only logged. Local Achieved flags that UnlockAchievement set
                // to true stay true.
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: An achievement was stored
    //-----------------------------------------------------------------------------
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // We may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A zero maximum marks the notification of a full unlock. A nonzero maximum means
            // Steam reported partial progress, which is logged with its current and maximum
            // values.
            if (pCallback.m_nMaxProgress == 0u)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }
}
