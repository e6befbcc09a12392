/*
 * On use, sends a quest event for each pair of task id and dependency type at the same index;
 * unlike QuestTrigger it stays, so each use sends again.
 */
using UnityEngine;

public class QuestTriggerBehaviour : UsableBehaviors
{
    public string[] m_TaskToCompleteID;
    public TaskDependency.DependencyType[] m_DependencyTypes;

    public override void Perform(ObjectModel p_Sender)
    {
        Complete ();
    }

    /// <summary>
    /// Both overloads behave the same; the sender is not used.
    /// </summary>
    public override void Perform()
    {
        Complete ();
    }

    private void Complete()
    {
        for (int i = 0; i < m_TaskToCompleteID.Length; i++) 
        {
            // An entry with an empty id or type NONE only logs an error; the remaining entries
            // still run.
            if (!string.IsNullOrEmpty (m_TaskToCompleteID [i]) && m_DependencyTypes [i] != TaskDependency.DependencyType.NONE)
                Singleton<QuestSystem>.GetInstance().NotifyEvent (m_DependencyTypes [i], m_TaskToCompleteID [i], false);
            else
                Debug.LogError("Cannot Notify QuestSystem, TaskID is null or TaskDependency is NONE in trigger on " + gameObject.name);
        }
    }
}
