/*
 * An options window hosting the video, game and control tabs. Init sets up the tabs, enables the
 * Apply button whenever an option changes, and counts key lines waiting for a key so Escape cannot
 * close the window mid-capture. Apply saves and applies every option, while Close and reset reload
 * them, dropping unapplied edits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionsWindow : MainMenuWindow
{
    public static readonly TabType VideoTab = new TabType("Video");

    public static readonly TabType GameTab = new TabType("Game");

    public static readonly TabType ControlTab = new TabType("Control");

    [SerializeField]
    private Button applyButton;

    [SerializeField]
    private TabSwitcher tabSwitcher;

    [SerializeField]
    private TabHeader tabHeader;

    [SerializeField]
    private OptionsTab videoTab;

    [SerializeField]
    private OptionsTab gameTab;

    [SerializeField]
    private OptionsControlTab controlTab;

    [SerializeField]
    private GameObject controlButtons;

    /// <summary>
    /// The number of key lines currently capturing a key; Escape closes the window only when this
    /// is zero.
    /// </summary>
    private int keyLineDetectors;

    private IEnumerable<Option> AllOptions
    {
        get
        {
            // Built fresh on each call. The control tab adds nothing, so key bindings stay outside
            // Apply and reset.
            List<Option> l = new List<Option>();
            l.AddRange(videoTab.AllOptions);
            l.AddRange(gameTab.AllOptions);
            l.AddRange(controlTab.AllOptions);
            return l;
        }
    }

    protected override void Init()
    {
        // Tabs must initialize first, because controlTab.AllOptionLines is empty until its Init
        // creates the lines.
        foreach (OptionsTab tab in new OptionsTab[] {videoTab, gameTab,controlTab})
        {
            tab.Init();
        }

        foreach (Option option in AllOptions)
        {
            // The options live on the persistent OptionsMaster, so OnDestroy removes these
            // handlers.
            option.OnValueChange += Option_OnValueChange;
        }

        foreach (KeyOptionLine keyLine in controlTab.AllOptionLines)
        {
            keyLine.OnDetectStart += KeyLine_OnDetectStart;
            keyLine.OnDetectEnd += KeyLine_OnDetectEnd;
        }

        tabSwitcher.Init(new List<ITabController> {videoTab, gameTab, controlTab});
        tabHeader.Init(tabSwitcher);
        tabSwitcher.TabChanged += TabSwitcher_TabChanged;

        applyButton.interactable = false;
    }

    private void KeyLine_OnDetectEnd()
    {
        // Each detection start must be matched by an end, or Escape stays blocked.
        StartCoroutine(DetectEndCoroutine());     
    }

    // coroutine wait an end of frame to prevent ESC detection
    private IEnumerator DetectEndCoroutine()
    {
        yield return new WaitForEndOfFrame();
        keyLineDetectors--;
    }

    private void KeyLine_OnDetectStart()
    {
        keyLineDetectors++;
    }

    public void PressEscape()
    {
        if (keyLineDetectors == 0)
        {
            Close();
        }
    }

    private void OnDestroy()
    {
        foreach (Option option in AllOptions)
        {
            option.OnValueChange -= Option_OnValueChange;
        }

        foreach (KeyOptionLine keyLine in controlTab.AllOptionLines)
        {
            keyLine.OnDetectStart -= KeyLine_OnDetectStart;
            keyLine.OnDetectEnd -= KeyLine_OnDetectEnd;
        }

        tabSwitcher.TabChanged -= TabSwitcher_TabChanged;
    }

    private void TabSwitcher_TabChanged(TabChangedArgs obj)
    {
        controlButtons.SetActive(obj.CurrentTab.TabType != ControlTab);
    }

    private void Option_OnValueChange()
    {
        applyButton.interactable = true;
    }

    public void ResetAllOptions()
    {
        foreach (Option option in AllOptions)
        {
            // Load raises OnValueChange, which re-enables the button, so the button is disabled
            // only after the loop.
            option.Load();
        }

        applyButton.interactable = false;
    }

    public void ApplyAllOptions()
    {
        foreach (Option option in AllOptions)
        {
            option.Apply();
        }

        applyButton.interactable = false;
    }

    public override void Close()
    {
        // Closing reverts any unapplied edits to their saved values.
        ResetAllOptions();
        base.Close();
    }
}
