using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Host-server tab of the multiplayer screen: room name, optional password, game mode and friendly
/// fire. A loaded multiplayer save brings its own room name, mode and friendly fire.
/// </summary>
public class MultiplayerHostServer : MonoBehaviour
{
    [SerializeField]
    private InputField serverNameInput;
    [SerializeField]
    private InputField passwordInput;
    [SerializeField]
    private Text modeText;
    [SerializeField]
    private Text friendlyFireText;

    private MultiplayerScreen mpScreen;
    private GameMode mode = GameMode.Norm;
    private bool friendlyFire = true;

    private void OnEnable()
    {
        mpScreen = GetComponentInParent<MultiplayerScreen>();
        // A multiplayer save always overrides the name, mode and friendly fire shown on the tab.
        if (Save.current != null && Save.current.isMultiplayer)
        {
            serverNameInput.text = Save.current.roomName;
            mode = (GameMode)Save.current.gameMode;
            friendlyFire = Save.current.friendlyFire;
        }
        else if (string.IsNullOrEmpty(serverNameInput.text))
        {
            // Falls back to the player's net nick when the screen has no default server name.
            serverNameInput.text = string.IsNullOrEmpty(mpScreen.defaultServerName) ? Profile.netNick : mpScreen.defaultServerName;
        }
        ShowSettings();
    }

    private void ShowSettings()
    {
        modeText.text = (mode == GameMode.EZ ? "MainMenu:Mode:Easy" : "MainMenu:Mode:Classic").T().ToUpper();
        friendlyFireText.text = (friendlyFire ? "Simple:On" : "Simple:Off").T().ToUpper();
    }

    /// <summary>
    /// A loaded save keeps the mode and friendly fire it was played with.
    /// </summary>
    public void PressMode()
    {
        if (Save.current != null && Save.current.isMultiplayer)
        {
            return;
        }
        BackgroundSound.instance.PlaySound("MouseClick");
        mode = mode == GameMode.EZ ? GameMode.Norm : GameMode.EZ;
        ShowSettings();
    }

    public void PressFriendlyFire()
    {
        if (Save.current != null && Save.current.isMultiplayer)
        {
            return;
        }
        BackgroundSound.instance.PlaySound("MouseClick");
        friendlyFire = !friendlyFire;
        ShowSettings();
    }

    public void PressCreate()
    {
        // A blank or whitespace-only name does nothing, not even the click sound; the trimmed name
        // is what gets sent.
        string serverName = serverNameInput.text.Trim();
        if (serverName.Length == 0)
        {
            return;
        }
        BackgroundSound.instance.PlaySound("MouseClick");
        mpScreen.createServerName = serverName;
        // The password is passed exactly as typed, untrimmed, here and to CreateGame.
        mpScreen.CreateServerPassword = passwordInput.text;
        mpScreen.InstMessageWindow("creatingserver");
        MultiplayerManager.instance.CreateGame(serverName, passwordInput.text, OnCreated, (int)mode, friendlyFire);
    }

    private void OnCreated(bool success)
    {
        // The waiting window closes on failure too; only success moves on to the host lobby tab.
        mpScreen.CloseMessageWindow();
        if (success)
        {
            mpScreen.OpenNewTab("lobby host");
        }
    }
}
