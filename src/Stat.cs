/*
 * Holds one numeric stat as an ObscuredFloat. Writes through value go through the optional onDelta
 * filter, can be clamped at zero and then raise onChange. Fix freezes the stat so writes and
 * Changed do nothing, while direct writes to pure skip all of this.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class Stat
{
    public delegate float DeltaDelegate(Stat stat, float delta);

    public event Action<Stat> onChange;
    public DeltaDelegate onDelta;

    public StatType type;
    public ObscuredFloat pure;

    public static float baseSpeed = 0.035f;
    bool isFixed = false;
    bool isAllowZero = true;

    public Stat(StatType type)
    {
        this.type = type;
    }

    public float value
    {
        get { return pure; }
        set
        {
            if(isFixed)return;
            float delta = value - pure;
            // Setting 70 on 50 gives a delta of 20, which onDelta may shrink; a resulting delta of
            // 0 changes nothing and raises no event.
            if(onDelta != null) delta = onDelta(this, delta);
            if(delta != 0)
            {
                pure += delta;
                // Negative values are kept unless AllowZero(false) has been called.
                if(pure < 0 && !isAllowZero) pure = 0;
                Changed();
            }
        }
    }

    public void Changed()
    {
        if(isFixed)return;
        if(onChange != null) onChange(this);
    }

    public void AllowZero(bool allow)
    {
        isAllowZero = allow;
    }

    public void Fix(bool isFixed = true)
    {
        this.isFixed = isFixed;
    }

    /// <summary>
    /// Parses the enum member name, so a name that is not in StatType makes Enum.Parse throw.
    /// </summary>
    public static StatType Type (string type)
    {
        return (StatType)Enum.Parse(typeof(StatType), type);
    }
}
