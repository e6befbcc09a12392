/*
 * Drives the map button in the HUD. The button is enabled only after the controls tutorial is
 * over, and when clicked it opens the map window if the window system allows it. Pointer handlers
 * track hover and press so the icon is tinted while held. On release inside the icon it plays a
 * click sound, or a refusal sound when inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public CanvasGroup myCanvasGroup;
    public string myWindowID;
    public Image myIcon;
    public Text myKey;
    public Button myButton;
    private bool active = false;
    private bool pointerIn = false;
    private bool pressed = false;
    private Color pressedColor = new Color(0.9f, 0.9f, 0.9f);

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

    /// <summary>
    /// Inactive means a half-grey icon and a non-interactable button, and OpenMap checks the same
    /// active flag, so a greyed icon never opens the map.
    /// </summary>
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
            myIcon.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            myButton.interactable = false;
        }
    }

    /// <summary>
    /// Invisible icons are also made inactive; only the canvas group alpha changes, so the object
    /// stays enabled and keeps receiving pointer events.
    /// </summary>
    public void SetInvisible(bool _isInvisible)
    {
        SetActive(!_isInvisible);
        myCanvasGroup.alpha = _isInvisible ? 0 : 1;
    }

    public void OpenMap()
    {
        if(
            active && GUICanvasSoul.Instance.CanOpenWindow(myWindowID, 1)
        )
        {
            GUICanvasSoul.Instance.GameInterface.Map.OpenMapWindow();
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
        if (active)
        {
            myIcon.color = pressedColor;
        }
    }

    /// <summary>
    /// A release counts only after a press on this icon. Sound plays only while the pointer is
    /// still over it, so pressing and dragging out stays silent.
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
