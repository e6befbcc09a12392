/*
 * Base for settings chosen from a fixed list of labels. The selected index wraps around the list
 * when stepped and fires the change event. Apply stores it in PlayerPrefs under SaveKey, and Load
 * falls back to GetNativeValue when no save exists.
 */
using System;
using UnityEngine;

public abstract class MultichoiceOption : Option
{
    protected abstract string[] Names { get; }

    protected abstract bool Localize { get; }

    protected abstract string SaveKey { get; }

    public abstract int GetNativeValue();

    /// <summary>
    /// Stays -1 until Load, so an Apply before any Load always writes.
    /// </summary>
    protected int lastSavedIndex = -1;

    private int selectedIndex;

    private const string NO_LOC = "[notloc]";

    protected MultichoiceOption()
    {
        Load();
    }

    public int SelectedIndex
    {
        get
        {
            return selectedIndex;
        }
        set
        {
            if (value == selectedIndex)
            {
                return;
            }

            // Select
            selectedIndex = value;
            // With three names, 3 becomes 0, and -1 stays -1 here, then becomes 2 below. An empty
            // Names makes this modulo throw.
            selectedIndex %= Names.Length;
            if (selectedIndex < 0)
            {
                selectedIndex += Names.Length;
            }

            // Fire evet
            UpdateValue();
        }
    }

    public override void Increase()
    {
        SelectedIndex += 1;
    }

    public override void Decrease()
    {
        SelectedIndex -= 1;
    }

    public string SelectedName
    {
        get
        {
            var name = Names[SelectedIndex];
            return Localize ? (name.StartsWith(NO_LOC) ? name.Replace(NO_LOC, string.Empty) : name.T()).ToUpper() : name;
        }
    }

    public override void Apply()
    {
        // Skips the disk write when nothing changed since the last save or load.
        if (SelectedIndex == lastSavedIndex)
        {
            return;
        }

        PlayerPrefs.SetInt(SaveKey, SelectedIndex);
        PlayerPrefs.Save();
        lastSavedIndex = SelectedIndex;
    }

    public override void Load()
    {
        SelectedIndex = !PlayerPrefs.HasKey(SaveKey) ? GetNativeValue() : PlayerPrefs.GetInt(SaveKey);
        lastSavedIndex = SelectedIndex;
    }
}
