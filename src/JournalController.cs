/*
 * Drives a journal window with four tabs: current quests, completed quests, quest items and stats.
 * Start subscribes to the canvas close event, registers with QuestPanelUI, clears the icon's
 * notification count and opens the first tab. Each tab click closes the previous tab's screen,
 * then destroys the instantiated lines it owns and rebuilds them from QuestSystem data. ShowQuest
 * takes a quest line and fills the objective list on the right, and PressToggleActive moves the
 * priority mark between lines. Scrollbars become interactable only at the end of the frame, once
 * content height can be compared with the mask height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JournalController : MonoBehaviour
{
    /// <summary>
    /// Values 1 to 4 are the tab numbers the UI passes in, and the tab arrays are indexed by value
    /// minus one. None (0) means no tab is open yet.
    /// </summary>
    public enum JournalTab
    {
        None = 0,
        Current = 1,
        Completed = 2,
        QuestItems = 3,
        Stats = 4,
    }

    // serialized fields
    [SerializeField]
    private GameObject[] tabSelector = new GameObject[4];

    /// <summary>
    /// Indexed by tab number minus one. The selected tab shows white and the others lightgrey.
    /// </summary>
    [SerializeField]
    private Text[] tabText = new Text[4];

    /// <summary>
    /// Greyed, non-interactable and blocking no raycasts while QuestSystem holds no completed
    /// quests.
    /// </summary>
    [SerializeField]
    private CanvasGroup tabCompletedCanvasGroup;

    [SerializeField]
    private GameObject screenQuests;

    [SerializeField]
    private GameObject toggleActiveButton;

    [SerializeField]
    private GameObject screenItems;

    [SerializeField]
    private GameObject screenStats;

    [SerializeField]
    private RectTransform questListMaskRect;

    [SerializeField]
    private RectTransform questListRect;

    [SerializeField]
    private RectTransform listSeparatorRect;

    [SerializeField]
    private RectTransform listSecondaryRect;

    [SerializeField]
    private RectTransform descriptionRect;

    [SerializeField]
    private RectTransform toggleActiveRect;

    [SerializeField]
    private RectTransform objectiveListRect;

    [SerializeField]
    private RectTransform objectiveListMaskRect;

    [SerializeField]
    private RectTransform questInventoryRect;

    [SerializeField]
    private Text currentQuestName;

    [SerializeField]
    private Text currentQuestDesc;

    [SerializeField]
    private GameObject questListLine;

    [SerializeField]
    private GameObject objectiveListLine;

    // hidden fields
    private GUICanvasSoul canvassoul;

    /// <summary>
    /// Every line instantiated into the left list, including non-active quest lines, so that
    /// FillQuestList can destroy them all before it rebuilds.
    /// </summary>
    private List<GameObject> questList = new List<GameObject>();

    private List<GameObject> objectiveList = new List<GameObject>();

    /// <summary>
    /// Line last passed to ShowQuest. It is Unclicked when another line is shown.
    /// </summary>
    private QuestListLine currentQuestListLine = null;

    /// <summary>
    /// Line carrying the priority mark. It is set while FillQuestList runs and swapped by
    /// PressToggleActive.
    /// </summary>
    private QuestListLine currentPriorityQuestListLine = null;

    /// <summary>
    /// Vertical gap left between the bottom edge of the description and the toggle button.
    /// </summary>
    [SerializeField]
    private float toggleActiveOffset = 12.275f;

    [SerializeField]
    private Text toggleActiveButtonText;

    [SerializeField]
    private Scrollbar questListScrollbar;

    [SerializeField]
    private Scrollbar objectiveListScrollbar;

    [SerializeField]
    private QuestItem questItemObject;

    /// <summary>
    /// Holds both filled and empty item slots, so that ClearQuestItemsList removes all of them.
    /// </summary>
    private List<QuestItem> questItemsList = new List<QuestItem>();

    /// <summary>
    /// False only until the first OnClickTab, which comes from Start. That call sets it and plays
    /// no click sound.
    /// </summary>
    private bool isInit = false;

    [SerializeField]
    private string myID = "journal";

    /// <summary>
    /// Defaults to None, so the first OnClickTab has no previous tab to close.
    /// </summary>
    public JournalTab currentJournalTab;

    /// <summary>
    /// Remembers the enabled state, so the Completed tab is re-enabled only when it moves from no
    /// completed quests to some.
    /// </summary>
    private bool haveCompletedQuests;

    #region Unity callbacks

    /// <summary>
    /// canvassoul is cached here because OnDestroy and CloseWindowButton use it later.
    /// </summary>
    private void Start()
    {
        canvassoul = GUICanvasSoul.Instance;
        canvassoul.closeWindowEvent += CloseWindow;

        QuestPanelUI.Instance.MyJournal = this;

        QuestPanelUI.Instance.JournalIcon.ClearNotification();

        CheckCompletedQuests();
        // Opens the Current tab. isInit is still false, so no click sound plays.
        OnClickTab(1);
    }

    #region Tabs

    public void OnPointerEnterTab(int _tab)
    {
        // The selected tab is already white, so hover leaves it alone.
        if ((int)currentJournalTab == _tab)
        {
            return;
        }

        tabText[_tab - 1].color = Color.white;
    }

    public void OnPointerExitTab(int _tab)
    {
        if ((int)currentJournalTab == _tab)
        {
            return;
        }

        // Restores lightgrey, the same unselected colour that CloseTab applies.
        tabText[_tab - 1].color = Singleton<ColorSystem>.GetInstance().GetColor("lightgrey");
    }

    public void OnClickTab(int _tab)
    {
        // Clicking the tab that is already open does nothing, so its lists are not rebuilt.
        if (_tab == (int)currentJournalTab)
        {
            return;
        }

        else if (currentJournalTab != JournalTab.None)
        {
            // Hides the old tab's screen and resets its visuals first. Tabs 1 and 2 share
            // screenQuests, so switching between them hides the screen and the case below shows it
            // again.
            CloseTab((int)currentJournalTab);
        }

        currentJournalTab = (JournalTab)_tab;

        if (!isInit)
        {
            isInit = true;
        }
        else
        {
            BackgroundSound.instance.PlaySound("MouseClick");
        }

        tabSelector[_tab - 1].SetActive(true);
        tabText[_tab - 1].color = Color.white;

        // Tabs 1 and 2 show the same screen and differ only in whether active or completed quests
        // fill it. Tab 4 only shows its screen.
        switch (_tab)
        {
            case 1:
                screenQuests.SetActive(true);
                // The right-hand objectives are emptied before the left list is rebuilt, because
                // the rebuild may select a line again.
                ClearObjectiveList();
                FillQuestList(true);
                break;

            case 2:
                screenQuests.SetActive(true);
                ClearObjectiveList();
                FillQuestList(false);
                break;

            case 3:
                screenItems.SetActive(true);
                // Old slots are destroyed before filling, so repeated visits do not stack extra
                // slots.
                ClearQuestItemsList();
                FillQuestItemsList();
                break;

            case 4:
                screenStats.SetActive(true);
                break;

            default:
                Debug.LogError("Journal - Tab - OnClick - wrong tab id");
                break;
        }
    }

    /// <summary>
    /// With no completed quests the tab is always disabled. With some, it is enabled only if the
    /// flag was false, and the flag starts false, so the first call enables it.
    /// </summary>
    private void CheckCompletedQuests()
    {
        if (Singleton<QuestSystem>.GetInstance().completedQuests.Count == 0)
        {
            tabCompletedCanvasGroup.GetComponentInChildren<Text>().color = Singleton<ColorSystem>.GetInstance().GetColor("grey");
            tabCompletedCanvasGroup.interactable = false;
            tabCompletedCanvasGroup.blocksRaycasts = false;
            haveCompletedQuests = false;
        }
        else if (!haveCompletedQuests)
        {
            tabCompletedCanvasGroup.GetComponentInChildren<Text>().color = Singleton<ColorSystem>.GetInstance().GetColor("lightgrey");
            tabCompletedCanvasGroup.interactable = true;
            tabCompletedCanvasGroup.blocksRaycasts = true;
            haveCompletedQuests = true;
        } 
    }

    /// <summary>
    /// Reverses the selection visuals that OnClickTab applied and hides the screen of the tab being
    /// left.
    /// </summary>
    private void CloseTab(int _tab)
    {
        tabSelector[_tab - 1].SetActive(false);
        tabText[_tab - 1].color = Singleton<ColorSystem>.GetInstance().GetColor("lightgrey");

        switch (_tab)
        {
            case 1:
                screenQuests.SetActive(false);
                break;

            case 2:
                screenQuests.SetActive(false);
                break;

            case 3:
                screenItems.SetActive(false);
                break;

            case 4:
                screenStats.SetActive(false);
                break;
        }
    }

    #endregion

    #region Left List

    /// <summary>
    /// Rebuilds the left list in this order: primary quests, then the separator and the secondary
    /// header, then secondary quests, then, on the current tab only, non-active secondary quests.
    /// Calling SetAsLastSibling after the primary lines are added puts the separator and header
    /// after everything already in their parent.
    /// </summary>
    public void FillQuestList(bool _isActiveQuests)
    {
        // Both are hidden first and shown again only when a secondary section is built below.
        listSeparatorRect.gameObject.SetActive(false);

        listSecondaryRect.gameObject.SetActive(false);

        if (questList.Count != 0)
        {
            foreach (GameObject item in questList)
            {
                Destroy(item);
            }
            questList.Clear();
        }

        // The header is reset to a placeholder. It keeps that text unless a line selected below
        // shows its quest.
        currentQuestName.text = "Interface:Journal:QuestName".T().ToUpper();
        currentQuestDesc.text = string.Empty;

        // Stays hidden until ShowQuest on the Current tab places and shows it.
        toggleActiveButton.SetActive(false);

        // Disabled here. WaitForRefreshScrollbarQuest enables it again if the content overflows.
        questListScrollbar.interactable = false;

        List<Quest> dummy = new List<Quest>();

        if (_isActiveQuests)
        {
            dummy = Singleton<QuestSystem>.GetInstance().GetPrimaryActiveQuests();
        }
        else
        {
            dummy = Singleton<QuestSystem>.GetInstance().GetPrimaryCompletedQuests();
        }

        for (int i = 0; i < dummy.Count; i++)
        {
            // SetParent keeps the world transform by default, so the local scale is reset to 1
            // after reparenting.
            GameObject dummyObject = Instantiate(questListLine, questListRect.anchoredPosition, Quaternion.identity);
            RectTransform dummyRect = dummyObject.GetComponent<RectTransform>();
            dummyRect.SetParent(questListRect);
            dummyRect.localScale = Vector3.one;

            QuestListLine line = dummyObject.GetComponent<QuestListLine>();
            line.SetQuest(this, dummy[i]);

            if (_isActiveQuests)
            {
                // On the current tab, each priority quest line is clicked and marked. If several
                // quests are priority, the last one processed stays in
                // currentPriorityQuestListLine.
                if (dummy[i].priority)
                {
                    line.OnClick();
                    line.SetPriority(true);
                    currentPriorityQuestListLine = line;
                }
            }
            else
            {
                // On the completed tab, the first primary quest is selected. If there are no
                // primary completed quests, nothing is selected.
                if (i == 0)
                {
                    line.OnClick();
                }
            }

            questList.Add(dummyObject);
        }

        List<Quest> dummySecondary = new List<Quest>();

        if (_isActiveQuests)
        {
            dummySecondary = Singleton<QuestSystem>.GetInstance().GetSecondaryActiveQuests();
        }
        else
        {
            dummySecondary = Singleton<QuestSystem>.GetInstance().GetSecondaryCompletedQuests();
        }

        bool toggledSeparator = false;

        // On the completed tab, the separator appears only when secondary quests exist.
        if (dummySecondary.Count > 0)
        {
            listSeparatorRect.SetAsLastSibling();
            listSeparatorRect.gameObject.SetActive(true);

            listSecondaryRect.SetAsLastSibling();
            listSecondaryRect.gameObject.SetActive(true);

            toggledSeparator = true;
        }

        // No secondary line is auto-selected on the completed tab. On the current tab, priority is
        // handled as for primary quests.
        for (int i = 0; i < dummySecondary.Count; i++)
        {
            GameObject dummyObject = Instantiate(questListLine, questListRect.anchoredPosition, Quaternion.identity);
            RectTransform dummyRect = dummyObject.GetComponent<RectTransform>();
            dummyRect.SetParent(questListRect);
            dummyRect.localScale = Vector3.one;

            QuestListLine line = dummyObject.GetComponent<QuestListLine>();
            line.SetQuest(this, dummySecondary[i]);

            if (_isActiveQuests)
            {
                if (dummySecondary[i].priority)
                {
                    line.OnClick();
                    line.SetPriority(true);
                    currentPriorityQuestListLine = line;
                }
            }

            questList.Add(dummyObject);
        }

        // Non-active quests are set up with SetNonActiveQuest only, with no reference to this
        // controller, and they never take part in priority.
        if (_isActiveQuests)
        {
            List<Quest> dummyActivateQuests = Singleton<QuestSystem>.GetInstance().GetSecondaryNonActiveQuests();

            // On the current tab, the separator and header are always shown, even with no
            // secondary quests. The flag keeps them from being moved twice.
            if (!toggledSeparator)
            {
                listSeparatorRect.SetAsLastSibling();
                listSeparatorRect.gameObject.SetActive(true);

                listSecondaryRect.SetAsLastSibling();
                listSecondaryRect.gameObject.SetActive(true);

                toggledSeparator = true;
            }

            for (int i = 0; i < dummyActivateQuests.Count; i++)
            {
                GameObject dummyObject = Instantiate(questListLine, questListRect.anchoredPosition, Quaternion.identity);
                RectTransform dummyRect = dummyObject.GetComponent<RectTransform>();
                dummyRect.SetParent(questListRect);
                dummyRect.localScale = Vector3.one;

                QuestListLine line = dummyObject.GetComponent<QuestListLine>();
                line.SetNonActiveQuest(dummyActivateQuests[i]);

                questList.Add(dummyObject);
            }
        }

        // Re-evaluates the Completed tab on every rebuild.
        CheckCompletedQuests();

        StartCoroutine(WaitForRefreshScrollbarQuest());
    }

    /// <summary>
    /// Waits for the end of the frame, then compares content height with mask height. For example,
    /// a 620-high list in a 480-high mask enables scrolling, while a 300-high list leaves the
    /// scrollbar disabled from FillQuestList.
    /// </summary>
    private IEnumerator WaitForRefreshScrollbarQuest()
    {
        yield return YieldContainer.EndOfFrame;

        Vector2 dummyVector = questListRect.sizeDelta;

        if (dummyVector.y > questListMaskRect.sizeDelta.y)
        {
            questListScrollbar.interactable = true;
        }
    }

    /// <summary>
    /// Rebuilds whichever quest tab is open. On the items or stats tab it only logs a warning.
    /// </summary>
    public void RefreshQuestList()
    {
        switch (currentJournalTab)
        {
            case JournalTab.Current:
                FillQuestList(true);
                break;

            case JournalTab.Completed:
                FillQuestList(false);
                break;

            default:
                Debug.LogWarning("JournalController - trying to refresh wrong tab!");
                break;
        }
    }

    #endregion

    #region Right List

    /// <summary>
    /// Destroys every objective line and disables the scrollbar until
    /// WaitForRefreshScrollbarObjective enables it again.
    /// </summary>
    private void ClearObjectiveList()
    {
        if (objectiveList.Count != 0)
        {
            foreach (GameObject item in objectiveList)
            {
                Destroy(item);
            }
            objectiveList.Clear();
        }

        objectiveListScrollbar.interactable = false;
    }

    /// <summary>
    /// Unclicks the previous line and records the new one before filling. Title and description
    /// keys are built from the quest id, for example id q7 gives "Quest:q7_title" and
    /// "Quest:q7_info", and each key is passed through T().
    /// </summary>
    public void ShowQuest(QuestListLine _line, Quest _quest)
    {
        ClearObjectiveList();

        if (currentQuestListLine != null)
        {
            currentQuestListLine.Unclicked();
        }

        currentQuestListLine = _line;

        currentQuestName.text = ("Quest:" + _quest.id + "_title").T().ToUpper();
        currentQuestDesc.text = ("Quest:" + _quest.id + "_info").T();

        // Only the Current tab shows the priority toggle. On the Completed tab it stays hidden
        // from FillQuestList.
        if (currentJournalTab == JournalTab.Current)
        {
            StartCoroutine(ToggleActiveButtonPosition());
        }

        // Completed tasks come first, flagged true, then activated tasks flagged false. Each key
        // uses the quest id stored on the task itself, as "Quest:<quest id>:<task Id>_info".
        foreach (Task item in _quest.completedTasks)
        {
            GameObject dummyObject = Instantiate(objectiveListLine, objectiveListRect.anchoredPosition, Quaternion.identity);
            RectTransform dummyRect = dummyObject.GetComponent<RectTransform>();
            dummyRect.SetParent(objectiveListRect);
            dummyRect.localScale = Vector3.one;

            ObjectiveListLine line = dummyObject.GetComponent<ObjectiveListLine>();
            line.SetObjective(("Quest:" + item.quest.id + ":" + item.Id + "_info").T().ToUpper(), true);

            objectiveList.Add(dummyObject);
        }

        if(_quest.activatedTasks.Count != 0)
        {
            foreach (Task item in _quest.activatedTasks)
            {
                GameObject dummyObject = Instantiate(objectiveListLine, objectiveListRect.anchoredPosition, Quaternion.identity);
                RectTransform dummyRect = dummyObject.GetComponent<RectTransform>();
                dummyRect.SetParent(objectiveListRect);
                dummyRect.localScale = Vector3.one;

                ObjectiveListLine line = dummyObject.GetComponent<ObjectiveListLine>();
                line.SetObjective(("Quest:" + item.quest.id + ":" + item.Id + "_info").T().ToUpper(), false);

                objectiveList.Add(dummyObject);
            }
        }

        StartCoroutine(WaitForRefreshScrollbarObjective());
    }

    private IEnumerator WaitForRefreshScrollbarObjective()
    {
        yield return YieldContainer.EndOfFrame;

        Vector2 dummyVector = objectiveListRect.sizeDelta;

        if (dummyVector.y > objectiveListMaskRect.sizeDelta.y)
        {
            objectiveListScrollbar.interactable = true;
        }
    }

    /// <summary>
    /// Hides the button and waits a frame so the description rect matches its new text, then places
    /// the button below it. For example, description y -40, height 120 and offset 12.275 give y
    /// -172.275.
    /// </summary>
    private IEnumerator ToggleActiveButtonPosition()
    {
        toggleActiveButton.SetActive(false);

        yield return YieldContainer.EndOfFrame;

        toggleActiveRect.anchoredPosition = new Vector2(toggleActiveRect.anchoredPosition.x, descriptionRect.anchoredPosition.y - descriptionRect.sizeDelta.y - toggleActiveOffset);

        toggleActiveButton.SetActive(true);
    }

    /// <summary>
    /// Hover colours are the reverse of the tabs: lightgrey on enter, white on exit.
    /// </summary>
    public void OnPointerEnterToggle()
    {
        toggleActiveButtonText.color = Singleton<ColorSystem>.GetInstance().GetColor("lightgrey");
    }

    public void OnPointerExitToggle()
    {
        toggleActiveButtonText.color = Color.white;
    }

    /// <summary>
    /// Works only on the Current tab. The click sound plays even when the selected line already
    /// holds priority. Otherwise the mark moves to the selected line and QuestPanelUI is asked to
    /// re-check priority.
    /// </summary>
    public void PressToggleActive()
    {
        if (currentJournalTab == JournalTab.Current)
        {
            if (currentPriorityQuestListLine != null)
            {
                BackgroundSound.instance.PlaySound("MouseClick");

                if (currentPriorityQuestListLine != currentQuestListLine)
                {
                    currentPriorityQuestListLine.SetPriority(false);
                    currentQuestListLine.SetPriority(true);
                    currentPriorityQuestListLine = currentQuestListLine;

                    QuestPanelUI.Instance.PriorityQuestCheck();
                }
            }
            else
            {
                Debug.LogWarning("JournalController - current priority quest is null?");
            }
        }
    }

    #endregion

    #region Inventory List

    /// <summary>
    /// Always shows 32 slots when there are at most 32 quest items: one per item, with the rest
    /// empty. For example, 5 items leave 27 empty slots, whose PopUpController is disabled. With
    /// more than 32 items the count goes negative, so no empty slots are added.
    /// </summary>
    private void FillQuestItemsList()
    {
        int fillQuestItems = 32;

        if (Singleton<QuestSystem>.GetInstance().questItems.Count != 0)
        {
            foreach (Item item in Singleton<QuestSystem>.GetInstance().questItems)
            {
                QuestItem dummy = Instantiate(questItemObject);
                dummy.transform.SetParent(questInventoryRect);
                dummy.transform.localScale = Vector3.one;
                dummy.SetItem(item);
                questItemsList.Add(dummy);
                fillQuestItems--;
            }
        }

        for (int i = 0; i < fillQuestItems; i++)
        {
            QuestItem dummy = Instantiate(questItemObject);
            dummy.transform.SetParent(questInventoryRect);
            dummy.transform.localScale = Vector3.one;
            dummy.SetEmpty();
            questItemsList.Add(dummy);
            dummy.gameObject.GetComponent<PopUpController>().enabled = false;
        }
    }

    private void ClearQuestItemsList()
    {
        if (questItemsList.Count != 0)
        {
            foreach (QuestItem item in questItemsList)
            {
                Destroy(item.gameObject);
            }
        }
        questItemsList.Clear();
    }

    #endregion

    /// <summary>
    /// Only asks the canvas to close this window by ID. Destruction happens in CloseWindow, which
    /// is subscribed to closeWindowEvent.
    /// </summary>
    public void CloseWindowButton()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        canvassoul.CloseWindow(myID);
    }

    /// <summary>
    /// Every subscriber receives the event, so the ID check keeps other windows' closes from
    /// destroying the journal.
    /// </summary>
    public void CloseWindow(string _id)
    {
        if (_id == myID)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Clearing MyJournal lets JournalIcon count notifications again. Unsubscribing stops the
    /// canvas event from reaching a destroyed window.
    /// </summary>
    private void OnDestroy()
    {
        QuestPanelUI.Instance.MyJournal = null;
        canvassoul.closeWindowEvent -= CloseWindow;
    }

    #endregion
}
