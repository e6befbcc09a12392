/*
 * Slides a quest-start notification in from the left edge and removes it after timeToShow seconds
 * unless it is clicked first. SetQuest fills the localized text, posts the same message to chat
 * and plays a sound. Awake and Start both place the panel one width off-screen, and Start then
 * runs the slide and the timed destroy in parallel. A click makes the notified quest the priority
 * quest and destroys the notification at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class NewQuestNotification : MonoBehaviour {
    [SerializeField]
    private RectTransform animatedRect;

    [SerializeField]
    private Text mainText;

    [SerializeField]
    private Text fakeText;

    [SerializeField]
    private float timeToShow = 5f;

    private Quest quest;
    private Vector2 startPosition;

    private void Awake()
    {
        animatedRect.anchoredPosition = startPosition = new Vector2(-animatedRect.sizeDelta.x, 0);
    }

    private void Start()
    {
        animatedRect.anchoredPosition = startPosition;
        StartCoroutine(MovePosition());
        StartCoroutine(ClickWaiter());
    }

    public void SetQuest(string _username, Quest _quest)
    {
        quest = _quest;

        Dictionary<string, string> replace = new Dictionary<string, string>() {
            {"[username]", _username },
            {"[quest]",  ("Quest:" + quest.id + "_title").T() }
        };
        // The decorator is passed so the substituted username and quest title come out highlighted
        // in orange.
        string showedText = "Message:PlayerStartedQuest".T(replace, StringExtention.ColorOrangeDecorator);
        showedText += "\n" + "Interface:ClickToActivate".T();
        showedText = showedText.ToUpper();

        // Both text components get identical content.
        fakeText.text = mainText.text = showedText;

        "Message:PlayerStartedQuest".T(replace).ToChat();
        BackgroundSound.instance.PlaySound("QuestAppend");
    }


    private IEnumerator MovePosition()
    {
        while (animatedRect.anchoredPosition.x < 0)
        {
            // Each frame covers the fraction deltaTime*10 of the remaining gap, so at 60 fps it is
            // about a sixth, which eases the slide out as it nears zero.
            animatedRect.anchoredPosition = Vector2.Lerp(animatedRect.anchoredPosition, Vector2.zero, Time.deltaTime * 10);
            yield return YieldContainer.EndOfFrame;
        }
    }

    private IEnumerator ClickWaiter()
    {
        yield return YieldContainer.Get(timeToShow);
        Destroy(gameObject);
    }

    public void Click()
    {

        BackgroundSound.instance.PlaySound("MouseClick");

        // The priority is only reassigned, and the quest panel refreshed, when this quest is not
        // already the active priority quest.
        if (Singleton<QuestSystem>.GetInstance().GetActivePriorityQuest() != quest)
        {
            Singleton<QuestSystem>.GetInstance().SetPriorityQuest(quest);
            QuestPanelUI.Instance.PriorityQuestCheck();
        }


        // Stops the pending timed destroy and any unfinished slide before the object is removed.
        StopAllCoroutines();
        Destroy(gameObject);
    }
}
