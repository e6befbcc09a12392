/*
 * Shows a HUD entry for a quest's current task, or its completion, and slides it in from the left
 * after creation. SetText or SetCompletionText fills the localized title and text and plays the
 * matching sound. The stored quest and task IDs record what the entry currently shows, and
 * GetTaskID exposes the task ID. PressHide collapses or expands the body without removing the
 * entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class QuestObjectController : MonoBehaviour {
    [SerializeField]
    private GameObject questBody;

    [SerializeField]
    private Text questNameText;

    [SerializeField]
    private Text questObjectiveText;

    private RectTransform thisRect;
    private Vector2 startPosition;
    private bool isHidden;

    /// <summary>
    /// These IDs start empty until one of the setters runs.
    /// </summary>
    public string myQuestID = string.Empty;
    public string myTaskID  = string.Empty;

    private void Awake()
    {
        thisRect = GetComponent<RectTransform>();
        // Starts one panel width to the left so the slide-in is visible.
        thisRect.anchoredPosition = startPosition = new Vector2(-thisRect.sizeDelta.x, 0);
    }

    private void Start()
    {
        // The off-screen start is re-applied right before the slide begins.
        thisRect.anchoredPosition = startPosition;
        StartCoroutine(MovePosition());
    }

    public void SetText(string _questid, string _taskid)
    {
        BackgroundSound.instance.PlaySound("QuestAppend");
        myQuestID = _questid;
        myTaskID  = _taskid;

        LocalizationSystem i = LocalizationSystem.GetInstance();
        questNameText.text      = i.GetText("Quest:" + myQuestID + "_title").ToUpper();
        // Task text keys follow the pattern "Quest:<quest>:<task>_info".
        questObjectiveText.text = i.GetText("Quest:" + myQuestID + ":" + myTaskID + "_info").ToUpper();
        // For this one quest and task pair, the objective text is taken through the T() extension
        // instead of the direct lookup.
        if(myQuestID == "IRIS816Flight" && myTaskID == "TryToFind")
        {
            KeyBindManager bindManager = KeyBindManager.Instance;
            string temp = "Quest:IRIS816Flight:TryToFind_info".T().ToUpper();

            

            questObjectiveText.text = temp;
        }

    }

    public void SetCompletionText(string _questid)
    {
        myQuestID = _questid;
        // The task ID is derived from the quest ID, so "Q1" becomes "Q1_completion" and GetTaskID
        // can tell a completion entry apart from a task entry.
        myTaskID  = _questid + "_completion";

        LocalizationSystem i = LocalizationSystem.GetInstance();
        questNameText.text      = i.GetText("Quest:" + myQuestID + "_title").ToUpper();
        questObjectiveText.text = i.GetText("Interface:QuestCompleted").ToUpper();
        BackgroundSound.instance.PlaySound("QuestCompletion");
    }

    public string GetTaskID()
    {
        return myTaskID;
    }

    private IEnumerator MovePosition()
    {
        while (thisRect.anchoredPosition.x < 0)
        {
            // Each frame covers the fraction deltaTime*10 of the remaining distance to the
            // anchored origin.
            thisRect.anchoredPosition = Vector2.Lerp(thisRect.anchoredPosition, Vector2.zero, Time.deltaTime * 10);
            yield return YieldContainer.EndOfFrame;
        }
    }

    public void PressHide()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        // The flag toggles on each press and the body's visibility follows its inverse.
        isHidden = !isHidden;
        questBody.SetActive(!isHidden);
    }
}
