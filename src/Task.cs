/*
 * A quest step that moves from None to Active to Complete, driven by one activation dependency and
 * one completion dependency. QuestSystem events reach it through CanBeActivated, TryComplete and
 * MarkedAsEarlyCompleted. MarkedAsEarlyCompleted lets a dangerous task count its goal before
 * activation, so Activate completes it at once. CompleteWithoutCheckin marks the task and its
 * quest done and updates the quest panel. It raises a CompleteTask event with this id for
 * dependent tasks and, in multiplayer, asks the connection to confirm completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Task : QuestSys.ISerializedTask
{
    public enum State
    {
        None,
        Active,
        Complete
    }

    public TaskDependency ActivationDependency { get; set; }
    public TaskDependency CompleteDependency { get; set; }

    [System.Obsolete("Only one activation dependency supported, use ActivationDependency")]
    public IList<TaskDependency> ActivationDependencies => new List<TaskDependency> { ActivationDependency };
    [System.Obsolete("Only one complete dependency supported, use CompleteDependency")]
    public IList<TaskDependency> CompleteDependencies => new List<TaskDependency> { CompleteDependency };

    bool IsDangerous;
    public bool isDangerous { get { return IsDangerous; } set { IsDangerous = value; } }

    bool IsEarlyCompleted = false;
    public bool isEarlyCompleted { get { return IsEarlyCompleted; } set { IsEarlyCompleted = value; } }

    State m_State = State.None;
    public State state { get { return m_State; } set { m_State = value; } }

    Quest m_Quest;
    public Quest quest { get { return m_Quest; } set { m_Quest = value; } }

    public QuestSys.IReward Reward { get; set; }

    public bool IsHint { get; set; }
    string hintId;
    /// <summary>
    /// Setting a hint id also marks the task as a hint.
    /// </summary>
    public string HintId { get { return hintId; } set { IsHint = true; hintId = value; }}

    float m_Timer;
    public float timer { get { return m_Timer; } set { m_Timer = value; } }
    public bool timerLapsed;

    public string Id { get; set; }

    /// <summary>
    /// Only a dangerous task that is still None and not yet flagged counts events here. Once its
    /// completion dependency is complete, Activate finishes it at once.
    /// </summary>
    public void MarkedAsEarlyCompleted(TaskDependency.DependencyType type, string value, bool outside)
    {
        if (isEarlyCompleted == false && state == State.None && isDangerous == true)
        {
            CompleteDependency.RegisterEvent(type, value, outside);
            if (CompleteDependency.IsComplete)
            {
                isEarlyCompleted = true;
            }
        }
    }

    public virtual void Activate(bool quiet = false)
    {
        if (state == State.None)
        {
            state = State.Active;
            // The return value tells whether the quest became active by this call; only then does
            // it become the priority quest.
            bool quest_activated = quest.Activate(true, Player.localId.Value, quiet);
            QuestPanelUI.Instance.AddTask(this);
            if (quest_activated)
            {
                Singleton<QuestSystem>.GetInstance().SetPriorityQuest(quest);
                QuestPanelUI.Instance.PriorityQuestCheck();
            }
            // The early flag is cleared before completing.
            if (isEarlyCompleted)
            {
                isEarlyCompleted = false;
                CompleteWithoutCheckin();
            }
        }
    }

    /// <summary>
    /// Waits timer seconds, activates the task, then tries to complete it with the same event that
    /// triggered it.
    /// </summary>
    System.Collections.IEnumerator ActivateAndCompleteWithTimer(TaskDependency.DependencyType type, string value)
    {
        yield return new WaitForSeconds(timer);
        if (type == TaskDependency.DependencyType.Start && value == "Main_tutor")
            Singleton<QuestSystem>.GetInstance().SetFirstPriorityQuest();
        // Captured before Activate, which clears the flag and completes the task when it was None.
        // The flag can survive only if Activate did nothing, and then the task is completed here.
        bool wasEarlyCompleted = IsEarlyCompleted;
        Activate();
        if (wasEarlyCompleted)
        {
            if (IsEarlyCompleted)
            {
                IsEarlyCompleted = false;
                CompleteWithoutCheckin();
            }
            yield break;
        }

        // Events on the Tutorial quest count as outside, so they are not sent over the network.
        bool isTutorial = quest.id == "Tutorial";
        if (TryComplete(type, value, isTutorial))
            CompleteWithoutCheckin();

        if (quest.IsComplete())
            quest.state = Quest.State.Complete;
    }

    public void LateActivationAndCompletion(TaskDependency.DependencyType type, string value)
    {
        // Task is not a MonoBehaviour, so the coroutine runs on the JobMaker.
        JobMaker.jobMaker.StartCoroutine(ActivateAndCompleteWithTimer(type, value));
    }

    /// <summary>
    /// The init flag is passed to quest activation, the panel and the CompleteTask event.
    /// outsideOrTutorial, no MultiplayerManager, or the Tutorial quest suppresses the completion
    /// request.
    /// </summary>
    public void CompleteWithoutCheckin(bool outsideOrTutorial = false, bool init = false)
    {
        Debug.Log("complete without checkin: task: " + Id + "  outsideOrTutorial: " + outsideOrTutorial + "  Init: " + init);
        state = State.Complete;
        Debug.Log("Complete quest: " + quest.id);
        quest.Activate(true, 0, init);
        quest.Complete();
        QuestPanelUI.Instance.TaskDone(this, init);

        // Lets other tasks whose dependency is CompleteTask with this id react.
        Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.CompleteTask, Id, init);

        if (!outsideOrTutorial && MultiplayerManager.instance && quest.id != "Tutorial")
        {
            TaskMessage tm = new TaskMessage();
            tm.connId = MultiplayerManager.instance.InfoConnId;
            tm.questId = new string[1] { quest.id };
            tm.taskId = new string[1] { Id };
            Debug.Log("Send RequestTaskComplete + Quest = " + quest.id + "  Task = " + Id);
            MultiplayerManager.instance.LocalConnection.Send((short)CustomMsgType.RequestTaskComplete, tm);
        }
        MainAnalytic.QuestTaskComplete(this);
    }

    public bool TryComplete(TaskDependency.DependencyType type, string value, bool outside)
    {
        Debug.Log("Task.TryComplete quest: " + quest.id + " task: " + Id + " type: " + type + "  value: " + value + " outside: " + outside);
        CompleteDependency.RegisterEvent(type, value, outside);
        // Returns true whenever the dependency is complete, including when it was already complete
        // before this event.
        return CompleteDependency.IsComplete;
    }

    public bool CanBeActivated(TaskDependency.DependencyType type, string value)
    {
        // Only a task in None can be activated; Tutorial quest events count as outside.
        if (state != State.None) return false;
        bool IsTutorial = quest.id == "Tutorial";
        ActivationDependency.RegisterEvent(type, value, IsTutorial);
        return ActivationDependency.IsComplete;
    }

    /// <summary>
    /// Returns the task to None and clears both dependency counters.
    /// </summary>
    public virtual void Reset()
    {
        state = State.None;
        timerLapsed = false;
        isEarlyCompleted = false;
        ActivationDependency.Reset();
        CompleteDependency.Reset();
    }
}
