using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window of the hub's main generator. While the reactor is Active its start button performs it,
/// which powers the hub; afterwards the window only shows that it runs. Only one player at a time
/// has it open ("reactor" through WorldSync.UniqWindowAction).
/// </summary>
public class HUBReactorWindow : MonoBehaviour
{
    public string myID = "reactor";

    [SerializeField]
    private Button startButton;

    private GUICanvasSoul canvassoul;
    private Hub.HubMainGeneratorTerminal terminal;

    public void SetData(Hub.HubMainGeneratorTerminal _terminal)
    {
        terminal = _terminal;
        startButton.interactable = terminal.State == TerminalState.Active;
    }

    private void Start()
    {
        canvassoul = GUICanvasSoul.Instance;
        canvassoul.closeWindowEvent += CloseWindow;
    }

    public void StartReactor()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        terminal.Perform();
        canvassoul.CloseWindow(myID);
    }

    public void CloseButton()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        canvassoul.CloseWindow(myID);
    }

    private void CloseWindow(string _id)
    {
        if (_id == myID)
        {
            canvassoul.closeWindowEvent -= CloseWindow;
            WorldSync.UniqWindowAction(myID, false);
            Destroy(gameObject);
        }
    }
}
