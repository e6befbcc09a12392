/*
 * Toolbar button that opens the journal window and shows a count of unseen task notifications. It
 * stays grey and non-interactable until GUICanvasSoul reports the controls tutorial is over.
 * Notifications are counted only while no journal is open, each task ID at most once, and
 * JournalController clears the count when it starts. Pointer handlers tint the icon while pressed
 * and play a click or refusal sound on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class JournalIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    // public fields
    public string myWindowID;

    public GameObject journalWindow;

    public Image myIcon;

    public Text myKey;

    public Button myButton;

    private bool active;

    private bool pointerIn;

    private bool pressed;

    public GameObject notifIcon;

    public GameObject letterObject;

    public Text notifText;

    private int curNotifCount;

    /// <summary>
    /// Tint applied only while an active icon is held down.
    /// </summary>
    private Color pressedColor = new Color(0.9f, 0.9f, 0.9f);

    /// <summary>
    /// Task IDs already counted. ClearNotification leaves it intact, so a task raises the count at
    /// most once for the icon's lifetime.
    /// </summary>
    private List<string> notifiedTasks = new List<string>();

    private void Start()
    {
        if (GUICanvasSoul.Instance.controlsTutorialIsOver)
        {
            SetActive(true);
        }
        else
        {
            SetActive(false);
        }
    }

    public void SetActive(bool _isActive)
    {
        if (_isActive)
        {
            active = true;
            myIcon.color = Color.white;
            myButton.interactable = true;
        }
        else
        {
            active = false;
            myIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            myButton.interactable = false;
        }
    }

    /// <summary>
    /// Inactive icons open nothing. The window is parented without keeping world position, so it
    /// lands in the interface rect's local space.
    /// </summary>
    public void InstantiateJournal()
    {
        if (active)
        {
            if (GUICanvasSoul.Instance.CanOpenWindow(myWindowID, 1))
            {
                GameObject dummy = Instantiate(journalWindow, Vector3.zero, Quaternion.identity);
                dummy.transform.SetParent(GUICanvasSoul.Instance.GameInterface.Rect, false);
                dummy.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Marks a task as seen without raising the count, so NotificationPlusTask later ignores it.
    /// </summary>
    public void AddTaskToAlreadyNotified(string _taskID)
    {
        foreach (string item in notifiedTasks)
        {
            if (item == _taskID)
            {
                return;
            }
        }
                
        notifiedTasks.Add(_taskID);
    }

    public void NotificationPlusTask(string _taskID)
    {
        if (QuestPanelUI.Instance.MyJournal == null)
        {
            foreach (string item in notifiedTasks)
            {
                if (item == _taskID)
                {
                    return;
                }
            }

            notifiedTasks.Add(_taskID);

            curNotifCount++;

            notifIcon.SetActive(true);
            letterObject.SetActive(false);
            notifText.text = curNotifCount.ToString();
        }
    }

    public void ClearNotification()
    {
        curNotifCount = 0;

        notifIcon.SetActive(false);
        letterObject.SetActive(true);
        notifText.text = curNotifCount.ToString();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerIn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerIn = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;

        if (active)
        {
            myIcon.color = pressedColor;
        }
    }

    /// <summary>
    /// Sound plays only if the pointer is still over the icon on release. An inactive icon plays
    /// the refusal sound instead.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (pressed)
        {
            pressed = false;

            if (active)
            {
                myIcon.color = Color.white;
                
                if (pointerIn)
                {
                    BackgroundSound.instance.PlaySound("MouseClick");
                }
            }
            else
            {
                if (pointerIn)
                {
                    BackgroundSound.instance.PlaySound("NoResources");
                }
            }
        }
    }

}
