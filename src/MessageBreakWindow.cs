using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu notice of why the last network game ended. The manager sets the reason before it
/// returns to the menu; the window shows it once and clears it.
/// </summary>
public class MessageBreakWindow : MonoBehaviour
{
    public static MessageBreakType CurrentType { get; set; } = MessageBreakType.None;

    [SerializeField]
    private Text messageText;

    private void Start()
    {
        switch (CurrentType)
        {
            case MessageBreakType.HostQuit:
                messageText.text = "MainMenu:Multiplayer:Message:ConnectionLost".T().ToUpper();
                break;
            case MessageBreakType.KickedByHost:
                messageText.text = "MainMenu:Multiplayer:Message:Kicked".T().ToUpper();
                break;
            case MessageBreakType.Timeout:
                messageText.text = "MainMenu:Multiplayer:Message:Timeout".T().ToUpper();
                break;
            default:
                gameObject.SetActive(false);
                return;
        }
    }

    public void PressOK()
    {
        BackgroundSound.instance.PlaySound("MouseClick");
        CurrentType = MessageBreakType.None;
        gameObject.SetActive(false);
    }
}
