/*
 * A vertical sync switch whose index is written straight to QualitySettings.vSyncCount, so Off is
 * 0 and On is 1.
 */
using UnityEngine;

public class VSyncOption : MultichoiceOption
{
    protected override string[] Names
    {
        get
        {
            return new[] { "Simple:Off", "Simple:On" };
        }
    }

    protected override bool Localize
    {
        get
        {
            return true;
        }
    }

    protected override string SaveKey
    {
        get
        {
            return "vSync";
        }
    }

    public override string Name
    {
        get
        {
            return "Options:Video:VerticalSync".T();
        }
    }

    public override void Apply()
    {
        base.Apply();
        QualitySettings.vSyncCount = SelectedIndex;
    }

    public override int GetNativeValue()
    {
        // A count of 2 or more wraps under modulo 2 on load, so 2 reads as Off and 3 as On.
        return QualitySettings.vSyncCount;
    }
}
