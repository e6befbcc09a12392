/*
 * A video tab that creates one line per video option held by OptionsMaster, in the master's list
 * order. It reports those same options to the window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OptionsVideoTab : OptionsTab
{
    [SerializeField]
    private MultichoiceOptionLine linePrefab;

    public override string Name
    {
        get
        {
            return "Options:Head:Video".T();
        }
    }

    public override TabType TabType
    {
        get
        {
            return OptionsWindow.VideoTab;
        }
    }

    public override IEnumerable<Option> AllOptions
    {
        get
        {
            return OptionsMaster.Instance.VideoOptions.Cast<Option>();
        }
    }

    public override void Init()
    {
        foreach (MultichoiceOption var in OptionsMaster.Instance.VideoOptions)
        {
            InstantiateLine(var);
        }
    }

    private void InstantiateLine(MultichoiceOption option) 
    {
        // Lines become children of the tab itself, so their on-screen order follows VideoOptions.
        MultichoiceOptionLine line = Instantiate(linePrefab, transform);
        line.Init(option);
    }
}
