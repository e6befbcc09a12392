/*
 * A music volume setting stored under "Music". Apply saves the value, sets BackgroundMusic.Volume
 * and, when a main menu canvas exists, also sets its music volume.
 */
using UnityEngine;

public class MusicVolumeOption : PercentOption
{
    public const string prefsKey = "Music";

    public MusicVolumeOption() : base(prefsKey)
    {

    }

    public override string Name
    {
        get
        {
            return "Options:Audio:MusicVolume".T();
        }
    }

    public override float GetNativeValue()
    {
        return BackgroundMusic.Volume;
    }

    public override void Apply()
    {
        base.Apply();
        BackgroundMusic.Volume = Selected;
        if (MainMenuCanvasSoul.Instance != null)
        {
            MainMenuCanvasSoul.Instance.SetMusicVolume(Selected);
        }
    }
}
