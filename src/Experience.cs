/*
 * Tracks one experience track's progress through levels set by a threshold array. The stored value
 * is unscaled; value and next multiply it by Bonus, so the UI reads scaled numbers while level-ups
 * compare unscaled ones. Each set and each load runs CheckPoints, which carries overflow through
 * as many levels as it covers and grants one point per level.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Experience
{
    public readonly int[] levels;
    public readonly ExperienceType type;

    private float _realValue;
    /// <summary>
    /// Must stay positive because value divides by it; a zero or negative assignment is logged and
    /// ignored.
    /// </summary>
    private float _bonus = 1f;

    public ObscuredInt level;
    public ObscuredInt points;

    public Experience(ExperienceType type, int[] levels, float bonus)
    {
        Bonus = bonus;
        this.type = type;
        this.levels = levels;
    }

    public float Bonus
    {
        get { return _bonus; }
        set
        {
            if (value > 0f)
            {
                _bonus = value;
            }
            else
            {
                Debug.LogErrorFormat("Bonus can't be {0}. Must be > 0f", value);
            }
        }
    }

    private ObscuredFloat realValue
    {
        get { return (ObscuredFloat)_realValue; }
        set
        {
            _realValue = value;
            CheckPoints();
        }
    }

    public ObscuredFloat value
    {
        get { return (ObscuredFloat)(_realValue * Bonus); }
        // Stores the value divided by Bonus: with Bonus 2, setting 10 stores 5, and reading gives
        // 10 again.
        set { realValue = value / Bonus; }
    }

    public float progress
    {
        // Both value and next carry Bonus, so the ratio equals the unscaled progress.
        get { return (float)value / next; }
    }

    public string name
    {
        get
        {
            switch (type)
            {
                case ExperienceType.Attack: return "Experience:Attack".T();
                case ExperienceType.Defence: return "Experience:Defence".T();
                case ExperienceType.Economics: return "Experience:Economics".T();
                case ExperienceType.Hunt: return "Experience:Hunt".T();
                case ExperienceType.Mobility: return "Experience:Mobility".T();
                default: return string.Empty;                
            }
        }
    }

    private float realNext
    {
        get { return RequiredToReach(level + 1); }
    }

    public float next
    {
        get { return realNext * Bonus; }
    }

    public float RequiredToReach(int level)
    {
        // Levels count from 1: reaching level 1 costs levels[0]. Out of range gives 0, which
        // CheckPoints treats as the cap.
        if (level <= levels.Length && level > 0)
        {
            return levels[level - 1];
        }

        return 0f;
    }

    private void CheckPoints()
    {
        // With thresholds {10, 20}, level 0 and 35 stored, it reaches level 1 with 25 left, then
        // level 2 with 5 left, then stops because no level 3 exists.
        while (realNext > 0f && _realValue >= realNext)
        {
            (string.Format("{0}: {1}", ("Experience:" + type.ToString()).T(), "Message:NewSkill".T())).ToChat();
            _realValue -= realNext;
            level++;
            points++;
            Debug.Log(type + " exp level up, lvl:" + level + " points:" + points + " real exp:" + _realValue + " ui exp:" + value);
        }
    }

    public void Clear()
    {
        realValue = 0f;
        level = 0;
        points = 0;
    }

    public void Serialize(BinaryWriter writer)
    {
        // Saves the unscaled value, so a later Bonus change alters the displayed value but not the
        // saved one.
        writer.Write(_realValue);
        writer.Write((int)level);
        writer.Write((int)points);
    }

    public void Deserialize(BinaryReader reader)
    {
        _realValue = reader.ReadSingle();
        level = reader.ReadInt32();
        points = reader.ReadInt32();
        Debug.Log(type + " exp deserialized, value: " + value + " level: " + level + " points: " + points);
        // Runs level-ups again in case the loaded value already meets a threshold.
        CheckPoints();
    }
}
