/*
 * A game tab that binds its three prebuilt lines to the sound, music and language options held by
 * OptionsMaster.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionsGameTab : OptionsTab
{
    [SerializeField]
    private PercentOptionLine soundVolumeLine;

    [SerializeField]
    private PercentOptionLine musicVolumeLine;

    [SerializeField]
    private MultichoiceOptionLine languageLine;

    public override string Name
    {
        get
        {
            return "Options:Head:Game".T();
        }
    }

    public override TabType TabType
    {
        get
        {
            return OptionsWindow.GameTab;
        }
    }

    public override IEnumerable<Option> AllOptions
    {
        get
        {
            // A new list is built on each call, but it holds the same shared instances, so
            // subscribing and unsubscribing through it reach the same objects.
            var l =  new List<Option>();
            l.Add(OptionsMaster.Instance.SoundVolumeOption);
            l.Add(OptionsMaster.Instance.MusicVolumeOption);
            l.Add(OptionsMaster.Instance.LocalizationOption);
            return l;
        }
    }

    public override void Init()
    {
        // Reading OptionsMaster.Instance creates the master if none exists yet.
        soundVolumeLine.Init(OptionsMaster.Instance.SoundVolumeOption);
        musicVolumeLine.Init(OptionsMaster.Instance.MusicVolumeOption);
        languageLine.Init(OptionsMaster.Instance.LocalizationOption);
    }
}
