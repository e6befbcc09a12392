/*
 * A resolution setting listing each distinct width-by-height the screen reports. It defaults to
 * the largest area and saves the list position. Apply sets that size and keeps the current
 * fullscreen flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ScreenResolutionOption : MultichoiceOption
{
    private readonly List<Resolution> resolutions;

    public ScreenResolutionOption()
    {
        // Resolutions that differ only in refresh rate collapse to the first entry of each size.
        var grouped = Screen.resolutions.GroupBy((r) =>
        {
            return r.width + "x" + r.height;
        }).Select( v => v.First());

        resolutions = new List<Resolution>(grouped);
    }

    protected override string[] Names
    {
        get
        {
            return resolutions.Select((r) => r.width + "x" + r.height).ToArray();
        }
    }

    protected override bool Localize
    {
        get
        {
            return false;
        }
    }

    protected override string SaveKey
    {
        get
        {
            return "ScreenResolution";
        }
    }

    public override string Name
    {
        get
        {
            return "Options:Video:WindowResolution".T();
        }
    }

    private int MaxResolutionIndex
    {
        get
        {
            // The largest area wins, for example 1920x1080 (2,073,600 pixels) over 1280x720
            // (921,600); ties keep the earlier entry.
            var maxResolution = resolutions.OrderByDescending((r) => r.height * r.width).FirstOrDefault();
            return resolutions.IndexOf(maxResolution);
        }
    }

    public override void Load()
    {
        // The base constructors call Load before resolutions is set, so the first real load comes
        // from a later explicit call, such as in OptionsMaster.Awake.
        if (resolutions == null)
        {
            return;
        }

        int defaultResolution = MaxResolutionIndex;
        Debug.LogFormat("Max resolution index is {0}, resolution {1}", defaultResolution, resolutions[defaultResolution]);
        // The saved value is a position in this deduplicated list. An out-of-range value wraps, so
        // 7 with five sizes becomes 2.
        SelectedIndex = PlayerPrefs.GetInt(SaveKey, defaultResolution);
        lastSavedIndex = SelectedIndex;
        string res = "Supported Resolutions";
        foreach (var resolution in resolutions)
            res += "\n" + string.Format("{0}x{1}", resolution.width, resolution.height);

        Debug.Log(res);
    }

    public override void Apply()
    {
        base.Apply();
        var resolution = resolutions[SelectedIndex];
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }

    public override int GetNativeValue()
    {
        var cur = Screen.currentResolution;
        // Returns -1 when the current size is not in the list.
        return resolutions.FindIndex( r => r.width == cur.width && r.height == cur.height );
    }
}
