/*
 * A controls tab that, on Init, builds one KeyOption and one line UI per assignable action. It
 * exposes the lines so the window can track key detection, and disposes the options when
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionsControlTab : OptionsTab
{
    [SerializeField]
    private KeyOptionLine keyOptionLinePrefab;

    [SerializeField]
    private Transform list;

    private List<KeyOption> options = new List<KeyOption>();

    private List<KeyOptionLine> optionLines = new List<KeyOptionLine>();

    public override string Name
    {
        get
        {
            return "Options:Head:Controls".T();
        }
    }

    public override TabType TabType
    {
        get
        {
            return OptionsWindow.ControlTab;
        }
    }

    public override IEnumerable<Option> AllOptions
    {
        get
        {
            // Empty, so the window's Apply, reset and change tracking skip key bindings;
            // KeyOption.Selected writes those at once.
            return new List<Option>();
        }
    }

    public IEnumerable<KeyOptionLine> AllOptionLines
    {
        get
        {
            return optionLines;
        }
    }

    public override void Init()
    {
        foreach (InputAction action in KeyBindManager.GetAssignableActions())
        {
            KeyOption option = new KeyOption(action);
            options.Add(option);
            KeyOptionLine optionLine = Instantiate(keyOptionLinePrefab, list);
            optionLine.Init(option);
            optionLines.Add(optionLine);
        }
    }

    private void OnDestroy()
    {
        // Disposing unsubscribes each option from KeyBindManager.MappingUpdated.
        foreach (KeyOption option in options)
        {
            option.Dispose();
        }
    }
}
