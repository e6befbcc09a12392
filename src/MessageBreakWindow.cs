using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu notice of why a network game ended or could not start (host quit, kicked, timeout).
/// The manager only sets the reason; the notice shows it until OK clears it.
/// </summary>
public class MessageBreakWindow : MonoBehaviour
{
    public static MessageBreakType CurrentType { get; set; } = MessageBreakType.None;

    [SerializeField]
    private GameObject window;
    [SerializeField]
    private Text messageText;

    private void Update()
    {
        if (CurrentType == MessageBreakType.None || window.activeSelf)
        {
            return;
        }
        switch (CurrentType)
        {
            case MessageBreakType.HostQuit:
                messageText.text = "MainMenu:Multiplayer:Message:ConnectionLost".T().ToUpper();
                break;
            case MessageBreakType.KickedByHost:
                messageText.text = "MainMenu:Multiplayer:Message:Kicked".T().ToUpper();
                break;
            default:
                messageText.text = "MainMenu:Multiplayer:Message:Timeout".T().ToUpper();
                break;
        }
        window.SetActive(true);
    }

    public void PressOK()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        CurrentType = MessageBreakType.None;
        window.SetActive(false);
    }
}
