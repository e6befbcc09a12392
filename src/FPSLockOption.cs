/*
 * A frame-rate cap setting that maps five list positions onto Application.targetFrameRate. When
 * nothing is saved, GetNativeValue turns the current rate into an index. Apply lets the base class
 * persist the index, then writes the matching rate back.
 */
using UnityEngine;

public class FPSLockOption : MultichoiceOption
{
    public override string Name
    {
        get
        {
            return "Options:Video:FPSLock".T();
        }
    }

    protected override string[] Names
    {
        get
        {
            // The prefix keeps these numbers from being translated; SelectedName strips it before
            // display. The last entry, no cap, is translated.
            return new[] { "[notloc]30", "[notloc]60", "[notloc]120", "[notloc]240", "Simple:Off" };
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
            return "FPSLock";
        }
    }

    /// <summary>
    /// Index 4 means no listed cap, shown as Off.
    /// </summary>
    public override int GetNativeValue()
    {
        // Only exact matches pick a listed cap; any other rate, such as 0 or 75, falls to index 4.
        switch (Application.targetFrameRate)
        {
            case 30:
                return 0;
            case 60:
                return 1;
            case 120:
                return 2;
            case 240:
                return 3;
            default:
                return 4;
        }
    }

    public override void Apply()
    {
        base.Apply();
        // The base setter keeps SelectedIndex within 0..4, so the default branch is reached only
        // if Names and these cases fall out of step. A saved index of 2 gives 120, and index 4
        // writes 0.
        switch (SelectedIndex)
        {
            case 0:
                Application.targetFrameRate = 30;
                break;
            case 1:
                Application.targetFrameRate = 60;
                break;
            case 2:
                Application.targetFrameRate = 120;
                break;
            case 3:
                Application.targetFrameRate = 240;
                break;
            case 4:
                Application.targetFrameRate = 0;
                break;
            default:
                Debug.LogError("Unknown FPSLock option: " + SelectedIndex);
                break;
        }
    }
}
