/*
 * Toolbar icon that opens a craft window and greys itself out while the local player lacks the
 * "Craft" ability. A coroutine started on enable waits for the local player, then checks the
 * ability every quarter second. A click spawns the window under the game interface if the canvas
 * allows it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CraftIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public string myWindowID;

    public GameObject craftWindow;
    public Image myIcon;
    public Button myButton;

    bool pointerIn;
    bool pressed;

    /// <summary>
    /// Starts true, so the icon keeps its prefab look until a check first reports the ability as
    /// missing.
    /// </summary>
    private bool active = true;
    private Color normalColor = new Color(1f, 1f, 1f);
    private Color pressedColor = new Color(0.9f, 0.9f, 0.9f);
    private Color disabledColor = new Color(0.5f, 0.5f, 0.5f);
    private WaitForSeconds waitUpdate = new WaitForSeconds(0.25f);

    private void OnEnable()
    {
        StartCoroutine(Updating());
    }

    private IEnumerator Updating()
    {
        while (Player.local == null)
            yield return null;
        // The loop ends once this component is disabled; OnEnable then starts a fresh one.
        while (enabled == true)
        {
            Active(Player.local.abilities.Contains("Craft"));
            yield return waitUpdate;
        }
    }

    private void Active(bool active)
    {
        // Only a change of state touches the icon color and the button.
        if (this.active == active)
            return;

        this.active = active;
        if (active == true)
        {
            myIcon.color = normalColor;
            myButton.interactable = true;
        }
        else
        {
            myIcon.color = disabledColor;
            myButton.interactable = false;
        }
    }

    public void InstantiateCraft()
    {
        // CanOpenWindow with this ID and 1 decides whether the window may open; the spawned copy
        // keeps its local layout under the interface rect.
        if (active == true && GUICanvasSoul.Instance.CanOpenWindow(myWindowID, 1))
        {
            GameObject tmp = Instantiate(craftWindow, Vector3.zero, Quaternion.identity) as GameObject;
            tmp.transform.SetParent(GUICanvasSoul.Instance.GameInterface.Rect, false);
            tmp.transform.localScale = Vector3.one;
        }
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
        if (active == true)
            myIcon.color = pressedColor;
    }

    /// <summary>
    /// A sound plays only if the release happens over the icon: a click when the icon is active,
    /// the NoResources sound otherwise.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (pressed == true)
        {
            pressed = false;
            if (active == true)
            {
                myIcon.color = Color.white;
                if (pointerIn == true)
                    BackgroundSound.instance.PlaySound("MouseClick", 0);
            }
            else
            {
                if (pointerIn == true)
                    BackgroundSound.instance.PlaySound("NoResources", 0);
            }
        }
    }
}
