/*
 * Counts matching quest events until a required number is reached. RegisterEvent matches on both
 * type and value and raises the count. Unless the event came from outside, it sends the increase
 * to the multiplayer connection. Reset clears the count and the completed flag.
 */
using UnityEngine;

public class TaskDependency : QuestSys.IDependencyCompletionCounter
{
    public enum DependencyType
    {
        /// <summary>
        /// Members after PickUp count up from 1, so BringRandom is 17. The name, not the number, is
        /// sent over the network.
        /// </summary>
        NONE = -1,
        PickUp = 1,
        LevelUp,
        Kill, 
        Build,
        Research,
        Craft,
        Drop,
        CompleteTask,
        Start,
        Reached,
        Use,
        Collect,
        MouseAction,
        QuestEvent,
        Equip,
        Roast,
        BringRandom
    }

    public TaskDependency(DependencyType type, string value)
    {
        Type = type;
        Value = value;
    }
    public DependencyType Type { get; protected set; }
    public string Value { get; protected set; }
    public bool IsComplete { get; protected set; }

    /// <summary>
    /// Incremented past the target too, since matching events keep counting after completion.
    /// </summary>
    protected ushort m_CurrentTimes = 0;
    protected int timesToCompleteDependency = 1;

    public int TimesToComplete { get { return timesToCompleteDependency;} set { timesToCompleteDependency = value; } }
    public ushort TimesCompleted { get { return m_CurrentTimes; } set { m_CurrentTimes = value; } }

    /// <summary>
    /// Example with TimesToComplete 3: the first two matching events return false and the third
    /// returns true and sets IsComplete. Non-matching events return false without counting.
    /// </summary>
    public bool RegisterEvent(DependencyType type, string value, bool outside)
    {
        if (Type == type && Value == value)
        {
            m_CurrentTimes++;
            Debug.Log("TaskDependency.TryComplete current times after check: " + m_CurrentTimes + " required: " + timesToCompleteDependency);
            // Events that came from outside are not sent back, so a received increase is not
            // re-sent.
            if(!outside)
                SendCopletionTimesIncrease();

            if (m_CurrentTimes < timesToCompleteDependency)
                return false;

            IsComplete = true;
            return true;
        }

        return false;
    }

    public virtual void Reset()
    {
        IsComplete = false;
        m_CurrentTimes = 0;
    }

    /// <summary>
    /// Sends the type name and value; without a MultiplayerManager nothing is sent.
    /// </summary>
    private void SendCopletionTimesIncrease()
    {
        if (MultiplayerManager.instance)
        {
            QuestSys.Transport.DependencyMessage dependencyMessage = new QuestSys.Transport.DependencyMessage();
            dependencyMessage.connId = MultiplayerManager.instance.InfoConnId;
            dependencyMessage.typeId = Type.ToString();
            dependencyMessage.value = Value;
            MultiplayerManager.instance.LocalConnection.Send((short)CustomMsgType.RequestNotifyEvent, dependencyMessage);
        }
    }
}
