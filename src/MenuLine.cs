/*
 * Main menu row that slides horizontally between an open and a closed x offset, keeping its y. It
 * forwards clicks, with a click sound, to subscribers of Clicked.
 */
using System;
using UnityEngine;

public class MenuLine : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty delegate so Click can invoke it even when nothing has subscribed.
    /// </summary>
    public event Action Clicked = delegate {};
    private RectTransform rectTransform;
    /// <summary>
    /// Looked up lazily on first use, so Open and Close work whenever they are called.
    /// </summary>
    private RectTransform RectTransform => rectTransform ?? (rectTransform = GetComponent<RectTransform>());
    [SerializeField] private float openOffset = -85F;
    [SerializeField] private float closedOffset;
    private MainMenuCanvasSoul canvassoul;


    private void Start() 
    {
        canvassoul = GetComponentInParent<MainMenuCanvasSoul>();
    }

    public void Click()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        Clicked();
    }

    public void Open()
    {
        RectTransform.anchoredPosition = new Vector2(openOffset, RectTransform.anchoredPosition.y);
    }

    public void Close()
    {
        RectTransform.anchoredPosition = new Vector2(closedOffset, RectTransform.anchoredPosition.y);
    }
}
