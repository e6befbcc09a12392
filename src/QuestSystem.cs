/*
 * Keeps the full quest list, parsed once when the object is built, and answers queries on it by
 * filtering on quest state, priority and the secondary flag. Gameplay events reach every quest not
 * yet complete through NotifyEvent. Quest items are merged by id, announced in chat and mirrored
 * through WorldSync. Periodic quests, time-limited tasks, random dependency values and completion
 * counters are packed into a transport message for the world bridge and applied back from one.
 * Serialize and Deserialize share one ordered binary layout, and in multiplayer most saved values
 * are applied only when this side is host.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class QuestSystem : Singleton<QuestSystem>
{
    /// <summary>
    /// Master list of every parsed quest. All lookups, filters and the save format go through it,
    /// and quests are never added to or removed from it after construction.
    /// </summary>
    private List<Quest> m_Quests;
    private List<Item> m_QuestItems = new List<Item>();
    /// <summary>
    /// The three lists below hold only the latest result of the matching property getter. Each read
    /// of that property overwrites them, so they are not kept up to date between reads.
    /// </summary>
    private List<Quest> m_NonActiveQuests = new List<Quest>();
    private List<Quest> m_ActivatedQuests = new List<Quest>();
    private List<Quest> m_CompletedQuests = new List<Quest>();

    public QuestSystem() {
        // Filled once from the QuestParse singleton. Every later lookup by id depends on the
        // parsed ids matching the ids used in saves and network messages.
        m_Quests = Singleton<QuestParse>.GetInstance().Parse();
    }

    public List<Item> questItems {
        get { return m_QuestItems; }
        set { m_QuestItems = value; }
    }
    /// <summary>
    /// Builds a new list on each read, holding the quests whose state is still None. Callers get a
    /// snapshot, so quest state can change while they iterate it.
    /// </summary>
    public List<Quest> nonActiveQuests {
        get {
            m_NonActiveQuests = m_Quests.FindAll(delegate(Quest quest) {
                    return quest.state == Quest.State.None;
                });
            return m_NonActiveQuests;
        }
    }
    /// <summary>
    /// Filters the master list again on every read. A method that reads this property twice, such
    /// as Serialize taking the count and then looping, runs the filter twice.
    /// </summary>
    public List<Quest> activatedQuests {
        get
        {
            m_ActivatedQuests = m_Quests.FindAll(delegate(Quest quest) {
                    return (quest.state == Quest.State.Active);
                });
            return m_ActivatedQuests;
        }
    }
    public List<Quest> completedQuests {
        get
        {
            m_CompletedQuests = m_Quests.FindAll(delegate(Quest quest) {
                    return (quest.state == Quest.State.Complete);
                });
            return m_CompletedQuests;
        }
    }
    /// <summary>
    /// Expects questId to exist. Find returns null for an unknown id, and the call on that null
    /// throws.
    /// </summary>
    public void ActivateQuest(string questId, uint senderId) {
        m_Quests.Find(x => x.id == questId).Activate(false, senderId);
    }

    public void ResetQuest(string questId, uint senderId) {
              m_Quests.Find(x => x.id == questId).Reset(false, senderId);
    }

    /// <summary>
    /// Builds two parallel arrays in which each index pairs a quest id with one completed task id.
    /// For example, quest A with completed tasks t1 and t2 gives questId [A, A] and taskId [t1,
    /// t2]. Quests that are still active are included as well as completed ones. The quest with id
    /// Tutorial is skipped in both loops.
    /// </summary>
    public TaskMessage GetAllTasks() {
        List<string> questIds = new List<string>();
        List<string> taskIds = new List<string>();

        foreach (Quest q in completedQuests)
        {
            if (q.id == "Tutorial") continue ;
            foreach (Task t in q.completedTasks)
            {
                questIds.Add(q.id);
                taskIds.Add(t.Id);
            }
        }
        foreach (Quest q in activatedQuests)
        {
            if (q.id == "Tutorial") continue ;
            foreach (Task t in q.completedTasks)
            {
                questIds.Add(q.id);
                taskIds.Add(t.Id);
            }
        }

        TaskMessage ret = new TaskMessage();
        ret.questId = questIds.ToArray();
        ret.taskId = taskIds.ToArray();

        // Each quest item is flattened to id, a pipe, then count. An item with id X and count 3
        // becomes "X|3".
        ret.questItems = questItems.Select(t => t.id + "|" + t.count).ToArray();

        return ret;
    }

    /// <summary>
    /// Forwards the event to every quest whose state is not Complete, so quests that are not yet
    /// active also receive it. Each quest decides for itself whether the type and value matter to
    /// it.
    /// </summary>
    public void NotifyEvent(TaskDependency.DependencyType type, string value, bool init = false, bool outside = false)
    {
        Debug.Log("NotifyEvent " + type + " value: " + value + " outside: " + outside);
        foreach (Quest quest in m_Quests) {
            if (quest.state != Quest.State.Complete) {
                quest.NotifyEvent(type, value, init, outside);
            }
        }
    }
    /// <summary>
    /// Looks for the current priority quest only among active quests. If p_Quest already holds
    /// priority nothing changes; otherwise the old holder is cleared before p_Quest is flagged, so
    /// at most one active quest is left with the flag.
    /// </summary>
    public void SetPriorityQuest(Quest p_Quest)
    {
        Quest activePriorityQuest = GetPriorityQuest(activatedQuests);
        if (activePriorityQuest != p_Quest)
        {
            if (activePriorityQuest != null)
                activePriorityQuest.priority = false;
            p_Quest.priority = true;
        }
    }

    /// <summary>
    /// Falls back to the Tutorial quest only when no quest at all holds priority. A quest with that
    /// id must exist, or setting the flag throws.
    /// </summary>
    public void SetFirstPriorityQuest()
    {
        if (!m_Quests.Exists(quest => quest.priority))
        {
            Quest tutorial = GetQuestById("Tutorial");
            tutorial.priority = true;
        }
    }

    public Quest GetQuestById(string p_Id)
    {
        Quest quest = m_Quests.Find(x => x.id == p_Id);
        if (quest != null)
        {
            return quest;
        }

        return null;
    }

    /// <summary>
    /// Checks a fresh completed-quests snapshot, so the answer reflects quest state at the moment
    /// of the call.
    /// </summary>
    public bool IsQuestCompleted(string p_Id)
    {
        Quest quest =  completedQuests.Find(x => x.id == p_Id);
        if (quest != null)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Expects the quest id to exist, since completedTasks is read from the result of Find without
    /// a null check. It returns true only when the task is in the quest's completed list.
    /// </summary>
    public bool IsTaskCompleted(string p_QuestId, string p_TaskId)
    {
        Quest quest = m_Quests.Find(x => x.id == p_QuestId);
        Task task = quest.completedTasks.Find(x => x.Id == p_TaskId);

        if (task != null)
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Clears the given quest's flag first. Then, only if no active quest holds priority, it passes
    /// priority to the first active primary quest, or failing that the first active secondary
    /// quest. The given quest can be picked again if it is still active and first in its group.
    /// </summary>
    public void NextPriorityQuest(Quest _quest)
    {
        _quest.priority = false;

        if (GetActivePriorityQuest() == null)
        {
            List<Quest> activePrimaryQuests = GetPrimaryQuests(activatedQuests);
            if (activePrimaryQuests.Count > 0)
            {
                activePrimaryQuests[0].priority = true;
                return;
            }

            List<Quest> activeSecondaryQuests = GetSecondaryQuests(activatedQuests);
            if (activeSecondaryQuests.Count > 0)
            {
                activeSecondaryQuests[0].priority = true;
                return;
            }
        }
    }

    public bool CheckQuestItem(string p_ItemID)
    {
        foreach (Item qItem in questItems)
        {
            if (qItem.id == p_ItemID)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Merges by item id. A new id stores the passed object itself, while a known id adds its count
    /// to the stored item. count ends as the resulting total, so adding 3 to a stored 2 announces
    /// "(5)".
    /// </summary>
    public void AddQuestItem(Item _item, bool sync = true, bool init = false)
    {
        var it = questItems.FirstOrDefault(i => i.id == _item.id);
        ObscuredInt count = _item.count;

        if(it == null) {
            questItems.Add(_item);
        } else {
            it.count += _item.count;
            count = it.count;
        }

        // The init path is used while loading a save, so restored items are not announced in chat
        // again.
        if(!init) {
            string message = "Message:NewQuestItem".T() + ": " + Item.Title(_item.id);
            if(count > 1) message += " (" + count + ")";
            message.ToChat();
        }

        // sync is passed as false when the change came from the network or the save, which keeps
        // the change from being sent back out.
        if(sync)
            WorldSync.AddQuestItem(_item.id);
    }

    /// <summary>
    /// Removes one unit at a time and drops the entry once its count reaches zero or below. An id
    /// that is not held returns before the achievement counters or WorldSync are touched.
    /// </summary>
    public void RemoveQuestItem(string _item, bool sync = true)
    {
        var it = questItems.FirstOrDefault(x => x.id == _item);
        if(it == null) return;
        it.count -= 1;
        if(it.count <= 0)
            questItems.Remove(it);

        // The achievement counters are chosen by a substring of the item id, and Seed is checked
        // before HUB. An id containing both counts only as a seed.
        if (_item.Contains("Seed")) {
            SteamAchievements.TotalSeedPlanted++;
        } else if (_item.Contains("HUB")) {
            SteamAchievements.TotalHubRooms++;
        }
        
        if(sync)
            WorldSync.RemoveQuestItem(_item);
    }

    /// <summary>
    /// Returns the first quest in the given list with the priority flag set, or null if there is
    /// none.
    /// </summary>
    public Quest GetPriorityQuest(List<Quest> p_Quests)
    {
        return p_Quests.Find(quest => quest.priority == true);
    }

    public Quest GetActivePriorityQuest()
    {
        return GetPriorityQuest(activatedQuests);
    }

    /// <summary>
    /// Primary means the secondary flag is false. The two filters split any list into disjoint
    /// parts that keep its original order.
    /// </summary>
    public List<Quest> GetPrimaryQuests(List<Quest> p_Quests)
    {
        return p_Quests.FindAll(quests => quests.secondary == false);
    }

    public List<Quest> GetSecondaryQuests(List<Quest> p_Quests)
    {
        return p_Quests.FindAll(quests => quests.secondary == true);
    }

    public List<Quest> GetPrimaryActiveQuests()
    {
        return GetPrimaryQuests(activatedQuests);
    }

    public List<Quest> GetSecondaryActiveQuests()
    {
        return GetSecondaryQuests(activatedQuests);
    }

    public List<Quest> GetPrimaryCompletedQuests()
    {
        return GetPrimaryQuests(completedQuests);
    }

    public List<Quest> GetSecondaryCompletedQuests()
    {
        return GetSecondaryQuests(completedQuests);
    }

    public List<Quest> GetSecondaryNonActiveQuests()
    {
        return GetSecondaryQuests(nonActiveQuests);
    }

    /// <summary>
    /// Gathers state that the plain quest and task ids do not carry. Most of the query below is
    /// lazy and runs again for each Count and ToArray call. The message is created only when at
    /// least one group is non-empty, so the result is null when there is nothing to send.
    /// </summary>
    internal QuestSys.Transport.AdditionalQuestSystemDataMessage GetSpecialQuestDataForWorldBridge()
    {
        var periodicQuests = m_Quests
            .Where(q => q is QuestSys.IPeriodicQuest)
            .Cast<QuestSys.IPeriodicQuest>()
            .Select(q => new QuestSys.Transport.PeriodicQuestMessage()
                    {
                        questId = q.Id,
                        daysPassed = q.CurrentDaysPassed,
                    });

        // Flattens the tasks of every quest in every state, not only active ones.
        var tasks = m_Quests.SelectMany(q => q.tasks);

        var timeLimitedTasks = tasks
            .Where(t => t is QuestSys.ITimeLimitedTask)
            .Cast<QuestSys.ITimeLimitedTask>()
            .Select(tlt => new QuestSys.Transport.TimeLimitedTaskDataMessage()
                    {
                        taskId = tlt.Id,
                        daysPassed = tlt.DaysPassed,
                        timeStamp = tlt.TaskStartTimeStamp
                    });

        // Pairs each complete dependency with the id of its task, so a task with several
        // dependencies gives several pairs that share one key.
        var taskDependencies = tasks.SelectMany(t => t.CompleteDependencies.Select(d => new KeyValuePair<string, TaskDependency>(t.Id, d)));

        var taskWithDependencyValues = taskDependencies
            .Where(d => d.Value.Type == TaskDependency.DependencyType.BringRandom);

        var dependencyValues = taskWithDependencyValues
            .Select(d => new QuestSys.Transport.TaskDependencyValueMessage()
                    {
                        dependencyValue = d.Value.Value, //no need to cast to IDependencyValueSet because BringRandom has such interface.
                        taskId = d.Key
                    });

        // Any dependency that must be completed more than once is cast directly to
        // IDependencyCompletionCounter below. Such dependencies are therefore expected to
        // implement that interface.
        var taskWithCounters = taskDependencies
            .Where(d => d.Value.TimesToComplete > 1);

        var dependenciesWithCounters = taskWithCounters
            .Select(d => new QuestSys.Transport.DependencyCompletionCounterMessage()
                    {
                        timesCompleted = ((QuestSys.IDependencyCompletionCounter)d.Value).TimesCompleted,
                        taskId = d.Key
                    });



        QuestSys.Transport.AdditionalQuestSystemDataMessage msg = null;

        if (periodicQuests.Count() > 0) {
            if (msg == null)
                msg = new QuestSys.Transport.AdditionalQuestSystemDataMessage();
            msg.periodicQuests = periodicQuests.ToArray();
        }

        if (timeLimitedTasks.Count() > 0) {
            if (msg == null)
                msg = new QuestSys.Transport.AdditionalQuestSystemDataMessage();
            msg.timeLimitedTasks = timeLimitedTasks.ToArray();
        }

        if (dependenciesWithCounters.Count() > 0) {
            if (msg == null)
                msg = new QuestSys.Transport.AdditionalQuestSystemDataMessage();
            msg.dependencyCompletionCounters = dependenciesWithCounters.ToArray();
        }

        if (dependencyValues.Count() > 0) {
            if (msg == null)
                msg = new QuestSys.Transport.AdditionalQuestSystemDataMessage();
            msg.completeDependencyValues = dependencyValues.ToArray();
        }

        return msg;
    }

    /// <summary>
    /// Applies a message made by GetSpecialQuestDataForWorldBridge on the receiving side. Each
    /// entry is matched by quest or task id. Entries that cannot be matched, or whose target has
    /// the wrong type, are logged and skipped while the other entries are still applied.
    /// </summary>
    internal void SetSpecialQuestDataFromWorldBridge(QuestSys.Transport.AdditionalQuestSystemDataMessage msg)
    {
        if (msg == null) {
            Debug.LogWarning("SetSpecialQuestDataFromWorldBridge: message is null and souldn't been transmitted");
            return;
        }

        foreach (QuestSys.Transport.PeriodicQuestMessage pqData in msg.periodicQuests)
        {
            var q = m_Quests.FirstOrDefault(q_ => q_.id == pqData.questId) as QuestSys.IPeriodicQuest;
            if (q != null) {
                q.CurrentDaysPassed = pqData.daysPassed;
            } else {
                Debug.LogError("Couldn't find quest or convert it to IPeriodicQuest; QuestId: " + pqData.questId);
            }
        }

        var tasks = m_Quests.SelectMany(q => q.tasks);

        foreach (QuestSys.Transport.TimeLimitedTaskDataMessage tltData in msg.timeLimitedTasks)
        {
            var tlt = tasks.FirstOrDefault(t => t.Id == tltData.taskId) as QuestSys.ITimeLimitedTask;
            if (tlt != null) {
                tlt.TaskStartTimeStamp = tltData.timeStamp;
                tlt.DaysPassed = tltData.daysPassed;
            } else {
                Debug.LogError("Couldn't find task or convert it to ITimeLimitedTask; TaskId: " + tltData.taskId);
            }
        }

        var taskDependencies = tasks.SelectMany(t => t.CompleteDependencies.Select(d => new KeyValuePair<string, TaskDependency>(t.Id, d)));

        foreach (QuestSys.Transport.TaskDependencyValueMessage dvData in msg.completeDependencyValues)
        {
            // Matches on task id only, so the value goes to the first complete dependency of that
            // task. When no task matches, FirstOrDefault returns a default pair whose Value is
            // null, and the error branch below is taken.
            var dependency = taskDependencies.FirstOrDefault(d => d.Key == dvData.taskId);
            var dvs = dependency.Value as QuestSys.IDependencyValueSet;
            if (dvs != null) {
                dvs.SetValue(dvData.dependencyValue);
            } else {
                Debug.LogError("Couldn't find task or convert its complete dependency to IDependencyValueSet; TaskId: " + dvData.taskId);
            }
        }

        foreach (QuestSys.Transport.DependencyCompletionCounterMessage ctData in msg.dependencyCompletionCounters)
        {
            var ct = (taskDependencies.FirstOrDefault(d => d.Key == ctData.taskId).Value as QuestSys.IDependencyCompletionCounter);
            if (ct != null) {
                ct.TimesCompleted = ctData.timesCompleted;
            } else {
                Debug.LogError("Couldn't find task or convert its complete dependency to IDependencyCompletionCounter; TaskId: " + ctData.taskId);
            }
        }

    }

    /// <summary>
    /// Applies the value only when the sender is the local player. A message about another player
    /// is dropped here.
    /// </summary>
    internal void SetRandomCompleteDependencyValue(string taskId, int dependencyId, string value, uint senderId)
    {
        if (Player.localId.Value != senderId)
            return ;
        SetRandomCompleteDependencyValue(taskId, dependencyId, value);
    }

    /// <summary>
    /// A dependencyId at or past the end of the task's dependency list is ignored without a log,
    /// and so is a dependency that does not take a set value. Only a missing task is logged.
    /// </summary>
    internal void SetRandomCompleteDependencyValue(string taskId, int dependencyId, string value)
    {
        Task task = m_Quests.SelectMany(q => q.tasks).FirstOrDefault(t => t.Id == taskId);
        if (task == null) {
            Debug.LogError("Can't find task with id: " + taskId);
            return;
        } else if (task.CompleteDependencies.Count <= dependencyId) {
            return;
        }

        var d = task.CompleteDependencies[dependencyId] as QuestSys.IDependencyValueSet;
        if (d == null) {
            return ;
        }

        d.SetValue(value);
    }

    /// <summary>
    /// Reuses the normal event path with outside set to true. Each quest, through its own
    /// NotifyEvent, handles counting that started elsewhere.
    /// </summary>
    internal void IncrementCounterOutside(TaskDependency.DependencyType type, string value) {
        NotifyEvent(type, value, outside: true);
    }

    /// <summary>
    /// The quest must both exist and implement IPeriodicQuest. Either failure is logged as not
    /// found.
    /// </summary>
    internal void IncrementPeriodicQuestDayPassed(string questId)
    {
        var quest = m_Quests.FirstOrDefault(q => q.id == questId) as QuestSys.IPeriodicQuest;
        if (quest == null) {
            Debug.LogError("IncrementPeriodicQuestDayPassed: quest not found; quest id: " + questId);
        } else {
            quest.IncrementDaysPassed();
        }
    }

    internal void IncrementTimeLimitedTaskDayPassed(string taskId)
    {
        var task = m_Quests.SelectMany(q => q.tasks)
            .FirstOrDefault(t => t.Id == taskId) as QuestSys.ITimeLimitedTask;
        if (task == null) {
            Debug.LogError("SetTimeLimitedTaskTimeStamp: task not found; task id: " + taskId);
        } else {
            task.IncrementDaysPassed();
        }
    }

    internal void SetTimeLimitedTaskTimeStamp(string taskId, uint startCycleTime)
    {
        var task = m_Quests.SelectMany(q => q.tasks)
            .FirstOrDefault(t => t.Id == taskId) as QuestSys.ITimeLimitedTask;
        if (task == null) {
            Debug.LogError("SetTimeLimitedTaskTimeStamp: task not found; task id: " + taskId);
        } else {
            task.SetTimeStamp(startCycleTime);
        }
    }

    internal void ResetTimeLimitedTaskTimeData(string taskId)
    {
        var task = m_Quests.SelectMany(q => q.tasks)
            .FirstOrDefault(t => t.Id == taskId) as QuestSys.ITimeLimitedTask;
        if (task == null) {
            Debug.LogError("ResetTimeLimitedTaskTimeData: task not found; task id: " + taskId);
        } else {
            task.ResetTimeLimitData();
        }
    }

    #region Serialization
    /// <summary>
    /// Layout: active quest count, then for each active quest its header, its active tasks and its
    /// completed tasks. Next come the completed quest count with each header and its completed
    /// tasks, then the item count with id and count per item. Deserialize must read in exactly this
    /// order. Any exception is logged and handed to exceptionHandler instead of being thrown.
    /// </summary>
    public void Serialize(System.IO.BinaryWriter writer, Action<Exception> exceptionHandler) {
        try {
            writer.Write(activatedQuests.Count);
            foreach (Quest q in activatedQuests) {
                SerializeQuest(writer,q);
                SerializeTasks(writer,q.activatedTasks);
                SerializeTasks(writer,q.completedTasks);
            }

            writer.Write(completedQuests.Count);
            foreach (Quest q in completedQuests) {
                SerializeQuest(writer, q);
                Debug.Log( "Serialize: completed quest id = " + q.id );
                SerializeTasks(writer,q.completedTasks);
            }
            
            writer.Write(questItems.Count);
            foreach(Item item in questItems) {
                writer.Write(item.id);
                writer.Write(item.count);
            }
        } catch (Exception except) {
            Debug.LogException(except);
            exceptionHandler(except);
        }
    }
    /// <summary>
    /// Reads the layout written by Serialize. Every field is read even when its quest or task
    /// cannot be found, so the stream position stays aligned for the records that follow.
    /// </summary>
    public void Deserialize(System.IO.BinaryReader reader, Save.FormatVersion saveFormat) {
        Debug.Log("Quest system deserialize");
        int c = reader.ReadInt32();
        Debug.Log("Activated quest count: " + c);
        for(int i = 0; i < c; i ++) {
            Quest quest = DeserializeQuest(reader, saveFormat);

            Debug.Log("Deserializing activated tasks...");
            List<Task> tasksWithVoidType = DeserializeTasks(reader, quest, saveFormat);
            // Activation from the save runs for the Tutorial quest in every case, and otherwise
            // only when there is no multiplayer manager or this side is host.
            if ((quest != null && quest.id == "Tutorial") || MultiplayerManager.instance == null || MultiplayerManager.instance.isHost) {
                foreach (var t in tasksWithVoidType) {
                    t.Activate(true);
                }
            }

            Debug.Log("Deserializing complete tasks...");
            tasksWithVoidType = DeserializeTasks(reader, quest, saveFormat);
            if ((quest != null && quest.id == "Tutorial") || MultiplayerManager.instance == null || MultiplayerManager.instance.isHost) {
                foreach (var t in tasksWithVoidType) {
                    t.CompleteWithoutCheckin(true, true);
                }
            }
        }
        
        int cq = reader.ReadInt32();
        Debug.Log("Complete quest count: " + cq);
        for(int i = 0; i < cq; i ++) {
            Quest quest = DeserializeQuest(reader, saveFormat);
            if (quest != null) {
                Debug.Log("Deserialize: completed quest id = " + quest.id );
                List<Task> tasksWithVoidType = DeserializeTasks(reader, quest, saveFormat);
                if (quest.id == "Tutorial" || MultiplayerManager.instance == null || MultiplayerManager.instance.isHost) {
                    foreach (var t in tasksWithVoidType) {
                        t.CompleteWithoutCheckin(true, true);
                    }
                }
            } else {
                // The quest is unknown, but its task list is still read and thrown away so the
                // next record starts at the right position.
                DeserializeTasks(reader, quest, saveFormat);
            }
        }
        
        int ic = reader.ReadInt32();
        for(int i = 0; i < ic; i ++) {
            // Saves older than ExtendedTaskData store only an id per item, so the count starts at
            // 1. Items go through AddQuestItem with sync off and init on, so they merge with
            // existing entries without chat or network traffic.
            Item item = new Item( reader.ReadString(), 1);
            if (saveFormat >= Save.FormatVersion.ExtendedTaskData) {
                item.count = reader.ReadInt32();
            }
            AddQuestItem(item, false, true);
        }

        if (Save.current != null) Save.current.questsLoaded = true;

        // After loading, priority goes to the first active primary quest, or to the first active
        // quest if all of them are secondary, and the quest panel is asked to check it.
        if (activatedQuests.Count > 0) {
            Quest priorityQuest = GetPrimaryQuests(activatedQuests).FirstOrDefault() ?? activatedQuests[0];
            SetPriorityQuest(priorityQuest);
            QuestPanelUI.Instance.PriorityQuestCheck();
        }
    }
    #region Quest&Task serialize
    /// <summary>
    /// Quest header: its id followed by the periodic flag and, when that flag is set, the
    /// days-passed value.
    /// </summary>
    void SerializeQuest(System.IO.BinaryWriter writer, Quest quest)
    {
        writer.Write(quest.id);
        SerializeIfPeriodicQuest(writer, quest);
    }

    void SerializeTasks(System.IO.BinaryWriter writer, List<Task> tasks)
    {
        writer.Write(tasks.Count);
        foreach (var t in tasks)
        {
            SerializeTask(writer, t);
        }
    }

    /// <summary>
    /// Task record, in order: id, time-limited block, generated value block, then the completion
    /// count of CompleteDependency. DeserializeTask reads these fields in the same order.
    /// </summary>
    void SerializeTask(System.IO.BinaryWriter writer, Task task)
    {
        writer.Write(task.Id);
        SerializeIfTimeLimitedTask(writer, task);
        TrySerializeGeneratedDependency(writer, task.CompleteDependency);
        writer.Write(task.CompleteDependency.TimesCompleted);
    }

    void SerializeIfTimeLimitedTask(System.IO.BinaryWriter writer, Task task)
    {
        var tlt = task as QuestSys.ITimeLimitedTask;
        // A boolean marker comes before the optional fields so the reader knows whether to expect
        // them. This reader checks the marker, not the runtime type of the task.
        writer.Write(tlt != null);
        if (tlt != null) {
            writer.Write(tlt.DaysPassed);
            writer.Write(tlt.TaskStartTimeStamp);
        }
    }

    void TrySerializeGeneratedDependency(System.IO.BinaryWriter writer, TaskDependency dependency)
    {
        writer.Write(dependency is QuestSys.IDependencyValueSet);
        if (dependency is QuestSys.IDependencyValueSet) {
            writer.Write(dependency.Value);
        }
    }

    void SerializeIfPeriodicQuest(System.IO.BinaryWriter writer, Quest quest)
    {
        var pq = quest as QuestSys.IPeriodicQuest;
        bool isPeriodic = pq != null;
        writer.Write(isPeriodic);
        if (isPeriodic) {
            Debug.Log("current day passsed " + pq.CurrentDaysPassed);
            writer.Write(pq.CurrentDaysPassed);
        }
    }

    /// <summary>
    /// Before ExtendedQuestData a save holds only the quest id, so nothing else is read. A missing
    /// quest is logged and returned as null, and callers must handle that.
    /// </summary>
    Quest DeserializeQuest(System.IO.BinaryReader reader, Save.FormatVersion saveFormat)
    {
        string questId = reader.ReadString();
        Debug.Log("Quest id: " + questId);

        Quest quest = m_Quests.Find(x => x.id == questId);
        if (quest == null) {
            Debug.LogError("Quest id " + questId + " not found!");
        }

        if (saveFormat < Save.FormatVersion.ExtendedQuestData)
            return quest;

        bool isPeriodic = reader.ReadBoolean();
        Debug.Log("Quest is periodic: " + isPeriodic);
        if (isPeriodic) {
            DeserializePeriodicQuest(reader, saveFormat, quest);
        }

        return quest;
    }

    List<Task> DeserializeTasks(System.IO.BinaryReader reader, Quest quest, Save.FormatVersion saveFormat)
    {
        int taskCount = reader.ReadInt32();
        Debug.Log("Task count: " + taskCount);

        var tasksWithVoidType = new List<Task>();

        for(int i = 0; i < taskCount; i ++) {
            Task task = DeserializeTask(reader, quest, saveFormat);
            if (task != null)
                tasksWithVoidType.Add(task);
        }

        return tasksWithVoidType;
    }

    Task DeserializeTask(System.IO.BinaryReader reader, Quest quest, Save.FormatVersion saveFormat)
    {
        string taskId = reader.ReadString();
        Debug.Log("Task id: " + taskId);

        Task task = null;

        // Only the lookup depends on the quest and task being present. Every read after it still
        // runs, which keeps the stream in step even when task is null.
        if (quest == null) {
            Debug.LogError("Ignoring task for missing quest");
        } else if (quest.tasks == null) {
            Debug.LogError("Quest " + quest.id + " has no tasks!");
        } else {
            task = quest.tasks.FirstOrDefault(x => x.Id == taskId);
            if (task == null) {
                Debug.LogError("Can't find task with id " + taskId);
            }
        }

        if (saveFormat < Save.FormatVersion.ExtendedQuestData)
            return task ;

        bool isTimeLimited = reader.ReadBoolean();
        Debug.Log("Time limited: " + isTimeLimited);
        if (isTimeLimited)
        {
            DeserializeTimeLimitedTask(reader, task);
        }

        bool isValueSet = reader.ReadBoolean();
        Debug.Log("Value set: " + isValueSet);
        if (isValueSet)
        {
            DeserializeDependency(reader, task == null ? null : task.CompleteDependency);
        }

        // The completion count is always read, but it is applied only when there is no multiplayer
        // manager or this side is host.
        ushort timesComplete = reader.ReadUInt16();
        Debug.Log("Times complete: " + timesComplete);
        if (task != null) {
            if (MultiplayerManager.instance == null || MultiplayerManager.instance.isHost) {
                task.CompleteDependency.TimesCompleted = timesComplete;
            }
        }

        return task;
    }

    /// <summary>
    /// Reads both values before checking the task, because the bytes must be consumed whatever the
    /// result. They are applied only to a matching time-limited task when this side is host or
    /// there is no multiplayer manager.
    /// </summary>
    void DeserializeTimeLimitedTask(System.IO.BinaryReader reader, Task task)
    {
        ushort daysPassed = reader.ReadUInt16();
        Debug.Log("Days passed: " + daysPassed);
        uint startTimestamp = reader.ReadUInt32();
        Debug.Log("Start timestamp: " + startTimestamp);

        var tlt = task as QuestSys.ITimeLimitedTask;
        if (task == null) {
            Debug.LogError("Ignoring data for empty task");
        } else if (tlt == null) {
            Debug.LogError("Task type mismatch: " + task.Id);
        } else if (MultiplayerManager.instance == null || MultiplayerManager.instance.isHost) {
            Debug.Log("Applying task values for host");
            tlt.DaysPassed = daysPassed;
            tlt.TaskStartTimeStamp = startTimestamp;
        } else {
            Debug.Log("Ignoring task values for client");
        }
    }

    /// <summary>
    /// The string is read first and then dropped if there is no dependency, if it does not take a
    /// set value, or if this side is a multiplayer client.
    /// </summary>
    void DeserializeDependency(System.IO.BinaryReader reader, TaskDependency dependency)
    {
        string depValue = reader.ReadString();
        Debug.Log("Dependency value: " + depValue);

        if (dependency == null) {
            Debug.LogError("Ignoring dependency data for empty dependency");
            return;
        }

        var dvs = dependency as QuestSys.IDependencyValueSet;
        if (dvs == null) {
            Debug.LogError("Dependency type mismatch: " + dependency.Type);
            return;
        }

        if (MultiplayerManager.instance == null || MultiplayerManager.instance.isHost) {
            Debug.Log("Applying dependency data on the server");
            dvs.SetValue(depValue);
        } else {
            Debug.Log("Skipping dependency data on the client");
        }
    }

    /// <summary>
    /// Days passed are consumed before the null check for the same alignment reason, and applied
    /// only on the host or with no multiplayer manager.
    /// </summary>
    void DeserializePeriodicQuest(System.IO.BinaryReader reader, Save.FormatVersion saveFormat, Quest quest)
    {
        ushort daysPassed = reader.ReadUInt16();
        Debug.Log("Days passed: " + daysPassed);
        if (quest == null) {
            Debug.LogError("Ignoring quest data for empty quest");
            return;
        }

        var pq = quest as QuestSys.IPeriodicQuest;
        if (pq == null) {
            Debug.LogError("Quest periodic type mismatch id: " + quest.id);
        } else if (MultiplayerManager.instance == null || MultiplayerManager.instance.isHost) {
            Debug.Log("Periodic quest data applied for host");
            pq.CurrentDaysPassed = daysPassed;
        } else {
            Debug.Log("Periodic quest data not applied for client");
        }
    }
    #endregion
    #endregion
}
