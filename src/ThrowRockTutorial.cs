/*
 * Slides the throw-rock tip in from the left. Awake parks animatedRect its own width off to the
 * left, and Start sets the main and shadow texts to the upper-cased localized "Tip:10" before
 * easing the panel in. A click plays a sound and asks QuestPanelUI to close the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ThrowRockTutorial : MonoBehaviour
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
        mainText.text = fakeText.text = "Tip:10".T().ToUpper();
        animatedRect.anchoredPosition = startPosition;
        StartCoroutine(MovePosition());
    }

    IEnumerator MovePosition()
    {
        // The gap shrinks by a deltaTime×10 share of what remains each frame, and the loop stops
        // once x is no longer negative; at 30 fps an offset of −300 becomes −200 after one frame.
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
        QuestPanelUI.Instance.CloseThrowRockTutorial();
    }
}
