/*
 * Slides a tip banner in from the left. Awake parks animatedRect one width to the left, Start
 * fills both texts with the localized "Tip:09" text in upper case and starts the slide, and a
 * click plays a sound and asks QuestPanelUI to close and destroy the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class SkillTutorial : MonoBehaviour
{
    [SerializeField] private RectTransform animatedRect;
    [SerializeField] private Text mainText;
    [SerializeField] private Text fakeText;
    private Vector2 startPosition;

    private void Awake()
    {
        animatedRect.anchoredPosition = startPosition = new Vector2(-animatedRect.sizeDelta.x, 0.0f);
    }

    private void Start()
    {
        mainText.text = fakeText.text = "Tip:09".T().ToUpper();
        animatedRect.anchoredPosition = startPosition;
        StartCoroutine(MovePosition());
    }

    IEnumerator MovePosition()
    {
        // Each frame moves a deltaTime×10 share of the remaining offset; at 60 fps that is about a
        // sixth, so −300 becomes −250. A deltaTime of 0.1 s or more clamps the step and lands at
        // zero at once.
        while (animatedRect.anchoredPosition.x < 0)
        {
            animatedRect.anchoredPosition = Vector2.Lerp(animatedRect.anchoredPosition, Vector2.zero, Time.deltaTime * 10.0f);
            yield return YieldContainer.EndOfFrame;
        }
    }

    public void Click()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0);
        StopAllCoroutines();
        QuestPanelUI.Instance.CloseSkillTutorial();
    }
}
