/*
 * A windowed or fullscreen setting. Unlike the base, it defaults to fullscreen rather than the
 * current state when nothing is saved. On Apply it also sets how the cursor is held.
 */
using UnityEngine;

public class WindowModeOption : MultichoiceOption
{
    protected override string[] Names
    {
        get
        {
            return new[] { "Options:Video:Windowed", "Options:Video:Fullscreen" };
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
            return "WindowMode";
        }
    }

    public override string Name
    {
        get
        {
            return "Options:Video:WindowMode".T();
        }
    }

    public override void Load()
    {
        SelectedIndex = PlayerPrefs.GetInt(SaveKey, 1 /* Fullscreen */);
        lastSavedIndex = SelectedIndex;
    }

    public override void Apply()
    {
        base.Apply();
        bool fullScreen = SelectedIndex == 1 /* Fullscreen */;
        Screen.fullScreen = fullScreen;
        // Windowed mode confines the cursor to the window, and fullscreen releases the lock.
        Cursor.lockState = !fullScreen ? CursorLockMode.Confined : CursorLockMode.None;
    }

    public override int GetNativeValue()
    {
        return Screen.fullScreen ? 1 : 0;
    }
}
