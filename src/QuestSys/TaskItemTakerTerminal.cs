/*
 * A terminal building that takes a full stack of the item a task's random dependency asks for. The
 * Quest and Task properties look up the serialized ids in QuestSystem on every access. Perform
 * sets the terminal state from the quest and task state before the base runs it. The inventory
 * checker accepts only a full stack in slot 0 whose id is in the required category. After that,
 * ProcessInventory empties the inventory, notifies QuestSystem for the task's completion
 * dependencies and raises the item events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace QuestSys
{
  [RequireComponent(typeof(Building))]
  public class TaskItemTakerTerminal : Terminal, IBuildingInventoryChecker, IRelatedToQuest, IRelatedToTask
  {

    /// <summary>
    /// Looked up anew on each access and logs an error when absent, so each use of Quest or Task
    /// repeats the lookup.
    /// </summary>
    private Quest Quest
    {
      get
      {
        var quest = Singleton<QuestSystem>.GetInstance().GetQuestById(QuestId);

        if (quest == null)
        {
          Debug.LogError("Quest not found: QuestId = " + QuestId + ". Check QuestList.xml and this prefab.");
        }

        return quest;
      }
    }

    private Task Task
    {
      get
      {
        var quest = Quest;
        if (quest == null)
          return null;

        var task = quest.GetTaskById(TaskId);
        if (task == null)
        {

          Debug.LogError("Task not found: TaskId = " + TaskId + ". Check QuestList.xml and this prefab.");
        }

        return task;
      }
    }

    [SerializeField]
    private string QuestId;

    [SerializeField]
    private string TaskId;


    [SerializeField]
    private string OkMessageKey;

    [SerializeField]
    private string WrongMessageKey;

    [SerializeField]
    private string NotEnoughMessageKey;

    /// <summary>
    /// The empty lambdas make raising these events safe without a subscriber check. The last-valid
    /// event fires only when the take completes the task.
    /// </summary>
    public event Action<Task, List<ushort>> OnTakeLastValidItems = (task, list) => { };
    public event Action<Task, List<ushort>> OnTakeValidItems = (task, list) => { };

    public override bool CanBeUsedBy(Player sender)
    {
      return base.CanBeUsedBy(sender) && Task != null;
    }

    public override bool Perform(bool sync = true)
    {
      SetStateBasingOnQuestState();
      return base.Perform(sync);
    }

    void SetStateBasingOnQuestState()
    {
      if (Task == null)
        return;

      // Used unless both the quest and the task are Active.
      State = Quest.state != global::Quest.State.Active || Task.state != global::Task.State.Active
          ? TerminalState.Used
          : TerminalState.Active;
    }

    protected override void ActivateActive()
    {
      base.ActivateActive();
      // Only a use opens the window; a replayed state (a load, another player's use) does not.
      if (m_Player != null)
      {
        m_Player.Open(this.GetComponent<Building>());
        m_Player = null;
      }
    }

    /// <summary>
    /// Empties every slot, then reports each completion dependency by its own type and value, so
    /// QuestSystem counts the delivery toward the task.
    /// </summary>
    private void TakeItems(Inventory inventory, List<ushort> tiers)
    {
      if (Task == null) return;

      inventory.PopAll(null);

      foreach (var dependency in Task.CompleteDependencies)
        Singleton<QuestSystem>.GetInstance().NotifyEvent(dependency.Type, dependency.Value, false);

      OnTakeValidItems(Task, tiers);

      // Checked after the notifications, so it sees the state they produced.
      if (Task.state == global::Task.State.Complete)
        OnTakeLastValidItems(Task, tiers);
    }



    /// <summary>
    /// Starts with the wrong-item key and tiers set to {0}, so every early return reports a wrong
    /// item. The item in slot 0 must be in the category of every random dependency; tiers[0] ends
    /// with the tier of the last match.
    /// </summary>
    bool IBuildingInventoryChecker.CheckInventory(Inventory inventory, out string messageKey, out List<ushort> tiers)
    {
      messageKey = WrongMessageKey;
      tiers = new List<ushort> { 0 };
      if (Task == null) return false;

      var item = inventory.slots[0];
      if (item == null) return false;

      // A stack counts as full only when count equals max.
      bool isFull = item.max == item.count;

      var randomTaskDependencies = Task.CompleteDependencies
          .Where(d => d is RandomTaskDependency)
          .Cast<RandomTaskDependency>();

      ushort tier;
      int count = 0;
      foreach (var randomDependency in randomTaskDependencies)
        if (randomDependency.RequiredCategoryContainsItemType(item.id, out tier))
        {
          tiers[0] = tier;
          ++count;
        }

      // Every random dependency must match. With none present, count and the total are both 0, so
      // the match check passes.
      if (randomTaskDependencies.Count() != count) return false;


      // A matching but partial stack returns false with the not-enough message.
      if (isFull)
      {
        messageKey = OkMessageKey;
        return true;
      }
      else
      {
        messageKey = NotEnoughMessageKey;
        return false;
      }
    }

    void IBuildingInventoryChecker.ProcessInventory(Inventory inventory, List<ushort> tiers)
    {
      TakeItems(inventory, tiers);
    }

    public string GetQuestId()
    {
      return this.QuestId;
    }

    public string GetTaskId()
    {
      return this.TaskId;
    }

    /// <summary>
    /// Builds a key from the first random dependency's chosen category, or returns an empty string
    /// when there is none.
    /// </summary>
    string IBuildingInventoryChecker.GetRequiredItemTypeKey()
    {
      if (Task == null) return string.Empty;

      for (var i = 0; i < Task.CompleteDependencies.Count; i++)
        if (Task.CompleteDependencies[i] is RandomTaskDependency)
          return "Interface:Fetch:" + Task.CompleteDependencies[i].Value;

      return string.Empty;
    }

    string IBuildingInventoryChecker.GetDefaultMessageKey()
    {
      return OkMessageKey;
    }

    bool IBuildingInventoryChecker.IsAvailable()
    {
      if( Task == null) return false;
      return Task.state == global::Task.State.Active;
    }
    //test
    private void Update()
    {
      // Pressing K logs the day counters when the quest is periodic and the task is time limited.
      if (Input.GetKeyDown(KeyCode.K))
      {
        IPeriodicQuest q = Quest as IPeriodicQuest;
        ITimeLimitedTask t = Task as ITimeLimitedTask;
        if (q != null && t != null)
        {
          Debug.Log("Quest days passed " + q.CurrentDaysPassed);
          Debug.Log("Task time stamp " + t.TaskStartTimeStamp);
          Debug.Log("Current time stamp " + DayNightControl.Instance.currentCycleTime);
        }
      }
    }
  }
 }
