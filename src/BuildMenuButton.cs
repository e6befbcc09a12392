/*
 * Toolbar button that opens or closes the build window. While enabled, a coroutine waits for a
 * local player and then, every quarter second, enables the button only when the player has the
 * "Build" ability. SetInvisible hides the button and blocks that polling from changing its state
 * until it is shown again. InstantiateBuild opens a window next to the button when no other window
 * is open, closes the existing one otherwise, or plays a refusal sound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildMenuButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    private RectTransform myRect;
    private RectTransform myUIPositionRect;
    public CanvasGroup myCanvasGroup;
    public GameObject buildWindow;
    private GameObject myWindow;
    public Image myIcon;
    public Text myKey;
    private bool pressed;
    private bool block;

    private bool active = true;
    private Color pressedColor = new Color(0.9f, 0.9f, 0.9f);
    private WaitForSeconds waitUpdate = new WaitForSeconds(0.25f);

    public Button myButton { get; set; }
    public UIHint Hint { get; set; }

    private void Awake() {
        myRect = GetComponent<RectTransform>();
        myUIPositionRect = transform.parent.GetComponent<RectTransform>();
        myButton = GetComponent<Button>();
    }

    private void OnEnable() {
        StartCoroutine(Updating());
    }

    private IEnumerator Updating() {
        // The loop exits at its next check after the component is disabled; OnEnable starts it
        // again.
        while (enabled) {
            while (Player.local == null) {
                yield return new WaitForEndOfFrame();
            }
            Active(Player.local.abilities.Contains("Build"));
            yield return waitUpdate;
        }
    }

    private void Active(bool active) {
        // Returning when the state is unchanged avoids reassigning the colour and interactable on
        // every poll. block freezes the state while the button is hidden.
        if (this.active == active || block) {
            return;
        }
        this.active = active;
        myIcon.color = active ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1);
        myButton.interactable = active;
    }

    public void SetInvisible(bool _isInvisible)
    {
        // Active runs while block still holds its old value. On hiding, the inactive state is
        // applied before blocking. On showing, this call returns early and the next poll restores
        // the state.
        Active(!_isInvisible);
        block = _isInvisible;

        myCanvasGroup.alpha = _isInvisible ? 0 : 1;
    }

    public void InstantiateBuild() {
        if (active) {
            GUICanvasSoul interFace = GUICanvasSoul.Instance;
            if (interFace.IsNoOpenWindows() && !interFace.buildOpen && Player.local.builder.canBuild) {
                Vector3 position = transform.localPosition;
                // The window is offset by half the button's size, e.g. a 100×60 button places it
                // 50 right and 30 up from the button's local position.
                position.y += myRect.sizeDelta.y / 2;
                position.x += myRect.sizeDelta.x / 2;
                myWindow = Instantiate(buildWindow, position, Quaternion.identity);
                myWindow.transform.SetParent(myUIPositionRect, false);
                myWindow.transform.localScale = Vector3.one;
                BackgroundSound.instance.PlaySound("MouseClick");
            } else if (myWindow) {
                myWindow.GetComponent<BuildMenu>().CloseWindow();
                BackgroundSound.instance.PlaySound("MouseClick");
            } else {
                BackgroundSound.instance.PlaySound("NoResources");
            }
        }     
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (active) {
            myIcon.color = pressedColor;
            pressed = true;
        }           
    }

    public void OnPointerUp(PointerEventData eventData) {      
        if (active && pressed) {
            myIcon.color = Color.white;
        }
    }

}
