/*
 * A modal window that sets the canvas's moveBlocker while open, hides mpText when no multiplayer
 * manager exists, and on Enter teleports through the terminal passed to SetTerminal before asking
 * the canvas to close it.
 */
using TwilightZone;
using UnityEngine;

public class ComplexEntranceWindow : MonoBehaviour
{
    private GUICanvasSoul canvassoul;
    public GameObject mpText;
    DoorLabTerminal terminal;

    public string myID = "complexentrance";

    void Start()
    {
        canvassoul = GUICanvasSoul.Instance;
        canvassoul.closeWindowEvent += CloseWindow;
        canvassoul.moveBlocker = true;

        if(!MultiplayerManager.instance)
        {
            mpText.SetActive(false);
        }
    }

    public void SetTerminal(DoorLabTerminal terminal)
    {
        this.terminal = terminal;
    }

    public void PressEnter()
    {
        // SetTerminal must have been called first, or terminal is still null here.
        terminal.Teleport();
        CloseWindowButton();
    }

    public void CloseWindowButton()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        canvassoul.CloseWindow(myID);
    }

    /// <summary>
    /// The close event carries a window id, so only a matching myID clears moveBlocker and destroys
    /// this window.
    /// </summary>
    public void CloseWindow(string _id)
    {
        if (_id == myID)
        {
            canvassoul.moveBlocker = false;
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        canvassoul.closeWindowEvent -= CloseWindow;
    }
}
