/*
 * Renders one quest row in the journal list and tracks three states: normal, current and
 * non-active. Normal rows react to hover with white or light grey text. Clicking a normal row
 * makes it current, colors it orange and passes both the row and its quest to the journal's
 * ShowQuest, so the journal can later call Unclicked on it. Non-active rows are grey and
 * non-interactable, ignore hover and only play a refusal sound when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuestListLine : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    private JournalController     myJournal;
    [SerializeField]
    private Text     questNameText;

    [SerializeField]
    private Image    priorityFlag;

    private Quest    myQuest;
    private bool     isCurrent;
    private bool     isNonActive;

    public void SetQuest(JournalController _journal, Quest _quest)
    {
        myJournal   = _journal;
        myQuest     = _quest;
        questNameText.text = ("Quest:" + myQuest.id + "_title").T().ToUpper();
        priorityFlag.enabled = false;
        Unclicked();
    }

    /// <summary>
    /// The journal reference is not set here, because a non-active row never reaches ShowQuest.
    /// </summary>
    public void SetNonActiveQuest(Quest _quest)
    {
        myQuest = _quest;
        questNameText.text = ("Quest:" + myQuest.id + "_title").T().ToUpper();
        questNameText.color = Singleton<ColorSystem>.GetInstance().GetColor("grey");
        priorityFlag.enabled = false;
        isCurrent = false;
        GetComponent<Button>().interactable = false;
        isNonActive = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isCurrent && !isNonActive)
            questNameText.color = Color.white;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isCurrent && !isNonActive)
            questNameText.color = Singleton<ColorSystem>.GetInstance().GetColor("lightgrey");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isNonActive)
            BackgroundSound.instance.PlaySound("NoResources");
    }

    /// <summary>
    /// A row that is already current is not shown again, so repeated clicks do not re-trigger
    /// ShowQuest.
    /// </summary>
    public void OnClick()
    {
        if (!isCurrent && !isNonActive)
        {
            isCurrent = true;
            questNameText.color = Singleton<ColorSystem>.GetInstance().GetColor("orange");
            myJournal.ShowQuest(this, myQuest);
        }
    }

    /// <summary>
    /// Adds the click sound in front of the shared OnClick logic.
    /// </summary>
    public void ClickCatcher()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        OnClick();
    }

    public void Unclicked()
    {
        isCurrent = false;
        questNameText.color = Singleton<ColorSystem>.GetInstance().GetColor("lightgrey");
    }

    /// <summary>
    /// Passing true also registers the quest as the priority quest. Passing false only hides the
    /// flag and does not clear the priority in QuestSystem.
    /// </summary>
    public void SetPriority(bool _isPriority)
    {
        priorityFlag.enabled = _isPriority;
        if (_isPriority)
            Singleton<QuestSystem>.GetInstance().SetPriorityQuest(myQuest);
    }
}
