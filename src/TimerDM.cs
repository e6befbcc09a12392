/*
 * A terminal version of the countdown. Entering NonActive starts a per-second countdown with
 * subtitles and player thoughts, and entering Active stops it. When the count finishes, it raises
 * the quest event, activates the hall dark matter, and sets each listed activator to NonActive and
 * performs it. Finally it marks itself Broken.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimerDM : ActivatableTerminal
{
    [SerializeField, Header("Timer's fields")]
    private SubtitlesArea _subtitlesArea;
    [SerializeField]
    private float _time;
    [SerializeField]
    private DarkMatter _hallDarkMatter;
    [SerializeField]
    private List<Activator> _activators;

    protected override TerminalState StateOFF
    {
        get { return TerminalState.NonActive; }
    }
    protected override TerminalState StateON
    {
        get { return TerminalState.Active; }
    }

    protected override void ActivateActive()
    {
        // StopAllCoroutines cancels a running countdown, so none of its end-of-count steps happen.
        StopAllCoroutines();
    }

    public override void ActivateNonActive()
    {
        if (_subtitlesArea == null)
        {
            Debug.LogError("TimerDM wrong set up, SubtitlesArea is null");
            return;
        }
        StartCoroutine(Timer());
    }

    private IEnumerator Timer()
    {
        // Each thought is skipped when no player is set, but the countdown itself still runs.
        if (m_Player != null) MindSystem.Think("S8TimeStart", m_Player);

        // Rounds _time, then counts down to 0 inclusive. For example, 45.6 becomes 46 and gives 47
        // one-second steps.
        for (int i = Mathf.RoundToInt(_time); i >= 0; i--)
        {
            if (i == 30 && m_Player != null) MindSystem.Think("S8TimeIsUp", m_Player);

            if (_subtitlesArea.showSubtitles)
            {
                GUICanvasSoul.Instance.GameInterface.SubtitlesController.ShowSubtitles("Dialog:S1Prisoners:Speaker".T(), "Dialog:S8DarkMatter:Timer".T() + " " + i.ToString() + "...", 1f);
            }

            yield return YieldContainer.Get(1);
        }

        if (m_Player != null) MindSystem.Think("S8TimeIsUp", m_Player);

        Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S8TimerIsEnded");
        if (_hallDarkMatter != null) _hallDarkMatter.Activate(true);
        if (_activators != null)
        {
            foreach (var activator in _activators)
            {
                activator.State = TerminalState.NonActive;
                activator.Perform(true);
            }
        }
        // Broken is set directly, without a Perform call.
        State = TerminalState.Broken;
    }
}
