/*
 * A sound volume setting saved under "Sound". Apply stores it and sets AudioListener.volume, the
 * global level for all audio.
 */
using UnityEngine;

public class SoundVolumeOption : PercentOption
{
    public SoundVolumeOption() : base("Sound")
    {

    }

    public override string Name
    {
        get
        {
            return "Options:Audio:SoundVolume".T();
        }
    }

    public override float GetNativeValue()
    {
        return AudioListener.volume;
    }

    public override void Apply()
    {
        base.Apply();
        AudioListener.volume = Selected;
    }
}
