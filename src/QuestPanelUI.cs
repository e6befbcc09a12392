/*
 * Drives the on-screen quest tracker: tasks reported to it go into a list, and one frame later
 * either the first priority task is shown as the single tracked quest object under
 * questObjectAnchor or the journal icon is told about the new tasks. When a task finishes it
 * leaves the list and its tracked object is destroyed. A completed quest also shows a completion
 * banner for three seconds, during which questCompletionOn holds back the priority check; the next
 * priority task is shown after that. currentQuestObject and its controller are shared by all these
 * paths and are cleared together by DestroyCurrentQuestObject. New-quest notifications and
 * tutorial popups are spawned under questNotifAnchor, and each popup is kept at most once through
 * its own field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestPanelUI : MonoBehaviour
{
    public RectTransform questObjectAnchor;
    public RectTransform questNotifAnchor;
    public GameObject questObject;
    public GameObject newQuestNotification;
    /// <summary>
    /// The one quest object on screen, either a tracked task or a completion banner; null when
    /// nothing is shown.
    /// </summary>
    private GameObject currentQuestObject;

    private QuestObjectController currentQuestObjectController;

    public JournalIcon JournalIcon;

    /// <summary>
    /// True while the three-second completion banner is up; while it is set, PriorityQuestCheck
    /// does nothing, so a new priority task cannot replace the banner.
    /// </summary>
    private bool questCompletionOn;
    /// <summary>
    /// Active tasks in the order they were added; PriorityQuestCheck shows the first priority task
    /// in this order, and AddTask refuses duplicates.
    /// </summary>
    private List<Task> taskList = new List<Task>();
    /// <summary>
    /// Quest id of the tracked task; tasks of this quest are marked as already notified instead of
    /// raising a plus notification. Reset to empty when the completion banner ends.
    /// </summary>
    private string currentQuestID = string.Empty;

    /// <summary>
    /// Set to the last instance that ran Awake; tutorial popups call back through it to close
    /// themselves.
    /// </summary>
    public static QuestPanelUI Instance { get; private set; }
    public JournalController MyJournal { get; set; }

    private void Awake()
    {
        Instance = this;

        // Saved quest state is restored only when a save is loaded and its version is supported,
        // using the save's own format version.
        if (Save.current != null && Save.current.SupportedSaveVersion)
        {
            QuestSystem.GetInstance().Deserialize(Save.current.questReader, Save.current.deserializedFormatVersion);
            // Runs through OnPlayerLoaded because it reads Player.local's inventory; every item of
            // type Quest is handed to the quest system.
            Save.current.OnPlayerLoaded(() =>
            {
                List<Item> questItemsInBackpack = Player.local.inventory.PopAll(i => i.type == ItemType.Quest);
                Debug.Log("Converting quest items from inventory to quest system, got " + questItemsInBackpack.Count);
                foreach (var questItem in questItemsInBackpack)
                    QuestSystem.GetInstance().AddQuestItem(questItem);
            }
            );
        }
    }

    private void Start()
    {
        // The game has started, new or loaded: quests that wait for it (the tutorial) activate now.
        QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.Start, "Main_tutor");
    }

    /// <summary>
    /// Registers the task once and defers the display decision by a frame to TaskAppearWaiter; a
    /// duplicate only logs a warning.
    /// </summary>
    public void AddTask(Task _task)
    {
        Debug.Log("add task: " + _task.Id);
        if (!taskList.Contains(_task))
        {
            taskList.Add(_task);
            StartCoroutine(TaskAppearWaiter(_task));
        }
        else
            Debug.LogWarning("QuestPanel - trying to add task that already exists! ID = " + _task.Id);
    }

    /// <summary>
    /// Waiting for the end of the frame lets every task added in the same frame reach the list
    /// before notifications are decided.
    /// </summary>
    private IEnumerator TaskAppearWaiter(Task _task)
    {
        yield return YieldContainer.EndOfFrame;
        // TaskDone may have removed the task during the wait, and then nothing is shown.
        if (taskList.Contains(_task))
        {
            // With no banner up, a priority task goes to PriorityQuestCheck, which shows the first
            // priority task in the list, not necessarily this one.
            if (!questCompletionOn && _task.quest.priority)
            {
                PriorityQuestCheck();
            }
            else
            {
                // Every listed task is re-reported. If quest A is tracked and a task of
                // non-priority quest B arrives, B's tasks get a plus notification and A's tasks
                // are marked already notified; priority tasks of other quests get neither.
                foreach (var task in taskList)
                    if (task.quest.id != currentQuestID)
                    {
                        if (!task.quest.priority)
                            JournalIcon.NotificationPlusTask(task.Id);
                    }
                    else
                        JournalIcon.AddTaskToAlreadyNotified(task.Id);

                if (MyJournal != null)
                    MyJournal.RefreshQuestList();
            }
        }
    }

    /// <summary>
    /// init suppresses the chat message and the banner, so loading saved progress does not announce
    /// completions again.
    /// </summary>
    public void TaskDone(Task _task, bool init)
    {
        // An unknown task is ignored, so a repeated TaskDone for the same task has no effect.
        if (!taskList.Contains(_task))
            return;
        taskList.Remove(_task);
        // Only the tracked object of this very task is removed; other tasks finishing leave the
        // display alone.
        if (currentQuestObjectController != null)
        {
            if (_task.Id == currentQuestObjectController.GetTaskID())
                DestroyCurrentQuestObject();
        }
        // On quest completion any object still shown is dropped and, unless init is set, the chat
        // line and the banner appear. The next priority quest is requested either way.
        if (_task.quest.IsComplete())
        {
            if (!init)
                ("Interface:QuestCompleted".T() + ": " + ("Quest:" + _task.quest.id + "_title").T().ToUpper()).ToChat();
            if (currentQuestObjectController != null)
                DestroyCurrentQuestObject();
            if (!init)
                QuestCompleteAppear(_task.quest);
            StartCoroutine(NextPriorityQuestWaiter(_task.quest));
        }

        if (MyJournal != null)
            MyJournal.RefreshQuestList();
    }
    /// <summary>
    /// Defers QuestSystem.NextPriorityQuest to the end of the frame, after TaskDone and the journal
    /// refresh have run.
    /// </summary>
    private IEnumerator NextPriorityQuestWaiter(Quest _quest)
    {
        yield return YieldContainer.EndOfFrame;
        QuestSystem.GetInstance().NextPriorityQuest(_quest);
    }

    /// <summary>
    /// Makes the task the tracked one. The caller must clear any previous object first, as
    /// PriorityQuestCheck does; otherwise the old object stays on screen without a reference.
    /// </summary>
    private void TaskAppear(Task _task)
    {
        currentQuestID = _task.quest.id;
        GameObject taskObj = Instantiate(questObject, Vector2.zero, Quaternion.identity) as GameObject;
        RectTransform taskRT = taskObj.GetComponent<RectTransform>();
        taskRT.SetParent(questObjectAnchor);
        // SetParent keeps the world scale by default, so the local scale is reset to one after
        // reparenting.
        taskRT.localScale = Vector3.one;
        currentQuestObjectController = taskObj.GetComponent<QuestObjectController>();
        currentQuestObjectController.SetText(_task.quest.id, _task.Id);
        if (_task.quest.id == "IRIS816Flight" && _task.Id == "TryToFind")
            MindSystem.Think("FindAirplaneTail", Player.local);
        currentQuestObject = taskObj;
    }

    /// <summary>
    /// If a banner is already up, its timer is stopped and the old banner is destroyed, so the new
    /// banner gets the full three seconds.
    /// </summary>
    public void QuestCompleteAppear(Quest _quest)
    {
        if (questCompletionOn)
        {
            StopCoroutine("QuestCompleteDisappear");
            DestroyCurrentQuestObject();
        }
        // StartCoroutine runs the coroutine up to its first yield at once, so questCompletionOn is
        // already true before the banner is built.
        StartCoroutine("QuestCompleteDisappear");
        GameObject taskObj = Instantiate(questObject, Vector2.zero, Quaternion.identity) as GameObject;
        RectTransform taskRT = taskObj.GetComponent<RectTransform>();
        taskRT.SetParent(questObjectAnchor);
        taskRT.localScale = Vector3.one;
        currentQuestObjectController = taskObj.GetComponent<QuestObjectController>();
        currentQuestObjectController.SetCompletionText(_quest.id);
        currentQuestObject = taskObj;
    }

    /// <summary>
    /// Holds the banner for three seconds. It then clears the flag, the banner and currentQuestID,
    /// and shows the next priority task, if there is one.
    /// </summary>
    private IEnumerator QuestCompleteDisappear()
    {
        questCompletionOn = true;
        yield return YieldContainer.Get(3f);
        questCompletionOn = false;
        DestroyCurrentQuestObject();
        currentQuestID = string.Empty;
        PriorityQuestCheck();
    }

    /// <summary>
    /// Replaces the current object with the first priority task in taskList. It does nothing during
    /// the banner, and if no task is a priority task the current object stays.
    /// </summary>
    public void PriorityQuestCheck()
    {
        if (!questCompletionOn)
        {
            foreach (var task in taskList)
            {
                if (task.quest.priority)
                {
                    if (currentQuestObject != null)
                        DestroyCurrentQuestObject();
                    TaskAppear(task);

                    if (MyJournal != null)
                        MyJournal.RefreshQuestList();

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Both references are nulled so the null checks in TaskDone and PriorityQuestCheck see that no
    /// object is tracked.
    /// </summary>
    private void DestroyCurrentQuestObject()
    {
        Destroy(currentQuestObject);
        currentQuestObject = null;
        currentQuestObjectController = null;
    }

    /// <summary>
    /// Each call adds a new notification that this class does not keep track of.
    /// </summary>
    public void ShowNewQuestNotification(Quest _quest, string userName)
    {
        GameObject newQuestObj = Instantiate(newQuestNotification, Vector2.zero, Quaternion.identity) as GameObject;
        RectTransform newQuestRT = newQuestObj.GetComponent<RectTransform>();
        newQuestRT.SetParent(questNotifAnchor);
        newQuestRT.localScale = Vector3.one;
        var questNitification = newQuestObj.GetComponent<NewQuestNotification>();
        questNitification.SetQuest(userName, _quest);
    }

    [SerializeField] GameObject skillTutorial;
    [SerializeField] GameObject grabShelterTutorial;
    [SerializeField] GameObject buildShelterTutorial;
    [SerializeField] GameObject buildWorkshopTutorial;
    [SerializeField] GameObject craftStoneAxeTutorial;
    [SerializeField] GameObject buildCampfireTutorial;
    [SerializeField] GameObject enterCellarTutorial;
    [SerializeField] GameObject throwRockTutorial;

    /// <summary>
    /// Live instances of the tutorial prefabs above; each is null while its popup is not shown.
    /// </summary>
    GameObject skillTutorialObject;
    GameObject grabShelterTutorialObject;
    GameObject buildShelterTutorialObject;
    GameObject buildWorkshopTutorialObject;
    GameObject craftStoneAxeTutorialObject;
    GameObject buildCampfireTutorialObject;
    GameObject enterCellarTutorialObject;
    GameObject throwRockTutorialObject;

    /// <summary>
    /// A popup is created only when none is showing, so repeated calls do not stack copies; the
    /// Show and Close pairs below all follow this pattern.
    /// </summary>
    public void ShowSkillTutorial()
    {
        if (skillTutorialObject == null)
            skillTutorialObject = Show(skillTutorial);
    }

    public void CloseSkillTutorial()
    {
        if (skillTutorialObject != null)
        {
            Destroy(skillTutorialObject);
            skillTutorialObject = null;
        }
    }

    public void ShowThrowRockTutorial()
    {
        if (throwRockTutorialObject == null)
            throwRockTutorialObject = Show(throwRockTutorial);
    }

    public void CloseThrowRockTutorial()
    {
        if (throwRockTutorialObject != null)
        {
            Destroy(throwRockTutorialObject);
            throwRockTutorialObject = null;
        }
    }

    public void ShowGrabShelterTutorial()
    {
        if (grabShelterTutorialObject == null)
            grabShelterTutorialObject = Show(grabShelterTutorial);
    }

    public void CloseGrabShelterTutorial()
    {
        if (grabShelterTutorialObject != null)
        {
            Destroy(grabShelterTutorialObject);
            grabShelterTutorialObject = null;
        }
    }

    public void ShowBuildShelterTutorial()
    {
        if (buildShelterTutorialObject == null)
            buildShelterTutorialObject = Show(buildShelterTutorial);
    }

    public void CloseBuildShelterTutorial()
    {
        if (buildShelterTutorialObject != null)
        {
            Destroy(buildShelterTutorialObject);
            buildShelterTutorialObject = null;
        }
    }

    public void ShowBuildWorkshopTutorial()
    {
        if (buildWorkshopTutorialObject == null)
            buildWorkshopTutorialObject = Show(buildWorkshopTutorial);
    }

    public void CloseBuildWorkshopTutorial()
    {
        if (buildWorkshopTutorialObject != null)
        {
            Destroy(buildWorkshopTutorialObject);
            buildWorkshopTutorialObject = null;
        }
    }
    
    public void ShowCraftStoneAxeTutorial()
    {
        if (craftStoneAxeTutorialObject == null)
            craftStoneAxeTutorialObject = Show(craftStoneAxeTutorial);
    }

    public void CloseCraftStoneAxeTutorial()
    {
        if (craftStoneAxeTutorialObject != null)
        {
            Destroy(craftStoneAxeTutorialObject);
            craftStoneAxeTutorialObject = null;
        }
    }

    public void ShowBuildCampfireTutorial()
    {
        if (buildCampfireTutorialObject == null)
            buildCampfireTutorialObject = Show(buildCampfireTutorial);
    }
    
    public void CloseBuildCampfireTutorial()
    {
        if (buildCampfireTutorialObject != null)
        {
            Destroy(buildCampfireTutorialObject);
            buildCampfireTutorialObject = null;
        }
    }

    public void ShowEnterCellarTutorial()
    {
        if (enterCellarTutorialObject == null)
            enterCellarTutorialObject = Show(enterCellarTutorial);
    }
    
    public void CloseEnterCellarTutorial()
    {
        if (enterCellarTutorialObject != null)
        {
            Destroy(enterCellarTutorialObject);
            enterCellarTutorialObject = null;
        }
    }

    /// <summary>
    /// Each Close call does nothing when its popup is not open, so this can be called at any time.
    /// </summary>
    public void CloseAllTutorials()
    {
        CloseSkillTutorial();
        CloseBuildCampfireTutorial();
        CloseBuildShelterTutorial();
        CloseBuildWorkshopTutorial();
        CloseCraftStoneAxeTutorial();
        CloseEnterCellarTutorial();
        CloseGrabShelterTutorial();
        CloseThrowRockTutorial();
    }

    /// <summary>
    /// Instantiates the prefab directly under questNotifAnchor and resets its scale to one.
    /// </summary>
    GameObject Show(GameObject prefab)
    {
        var skillObject = Instantiate(prefab, questNotifAnchor) as GameObject;
        var skillRect = skillObject.GetComponent<RectTransform>();
        skillRect.localScale = Vector3.one;
        return skillObject;
    }
}
