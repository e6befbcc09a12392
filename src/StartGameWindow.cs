/*
 * Main-menu window that switches between a start screen, a multiplayer screen and a load-game
 * screen, and tracks which is shown in CurrentScreen. Each Open method first tears down the screen
 * that CurrentScreen names, then sets the localized header, activates the new screen object and
 * records it. A MultiplayerManager is instantiated on demand for multiplayer or a single game, and
 * is disconnected and destroyed on returning to the start screen. PressEscape steps back one
 * level, depending on the current screen and any open dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartGameWindow : MainMenuWindow
{
    [SerializeField]
    private Text labelText;
    [SerializeField]
    private GameObject escBackObject;

    [SerializeField]
    private MultiplayerManager multiplayerManagerPrefab;

    [SerializeField]
    private GameObject startScreenObject;
    [SerializeField]
    private GameObject multiplayerScreenObject;
    [SerializeField]
    private GameObject loadGameScreenObject;

    /// <summary>
    /// Null until CreateMultiplayerManager runs. Its presence is what keeps a second manager from
    /// being created.
    /// </summary>
    MultiplayerManager mManager;
    MultiplayerScreen mpScreen;
    LoadGameScreen lgScreen;

    public enum Screen
    {
        StartGame,
        Multiplayer,
        LoadGame,
        Personalization
    }

    /// <summary>
    /// Starts as StartGame, the first enum value, which is what makes Init show the start screen.
    /// </summary>
    public Screen CurrentScreen { get; private set; }

    #region Init

    void DestroyMultiplayerManager()
    {
        if (mManager != null)
        {
            mManager.Disconnect(false);
            Destroy(mManager.gameObject);
        }
    }

    void CreateMultiplayerManager()
    {
        if (mManager == null)
        {
            mManager = Instantiate(multiplayerManagerPrefab);
        }
    }

    /// <summary>
    /// Clears Save state, caches both screen components and makes sure the start screen is active.
    /// It also hooks the lobby events so the back/Esc object is hidden while a lobby is open.
    /// </summary>
    protected override void Init()
    {
        Save.Clear();

        mpScreen = multiplayerScreenObject.GetComponent<MultiplayerScreen>();
        lgScreen = loadGameScreenObject.GetComponent<LoadGameScreen>();

        if (CurrentScreen == Screen.StartGame)
        {
            if (!startScreenObject.activeInHierarchy)
                startScreenObject.SetActive(true);
        }

        // Makes this window the second child of its parent, which fixes its draw order among
        // sibling UI.
        transform.SetSiblingIndex(1);

        mpScreen.OnLobbyOpen += () =>
        {
            ShowBack(false);
        };

        mpScreen.OnLobbyClose += () =>
        {
            ShowBack(true);
        };
    }
    #endregion

    /// <summary>
    /// Only Multiplayer and LoadGame need teardown. From StartGame the switch does nothing and the
    /// screen is shown again.
    /// </summary>
    public void OpenStartScreen()
    {
        switch (CurrentScreen)
        {
            case Screen.Multiplayer:
                mpScreen.CloseCurrentTab();
                multiplayerScreenObject.SetActive(false);
                break;
            case Screen.LoadGame:
                lgScreen.SetToDefaults();
                loadGameScreenObject.SetActive(false);
                break;
        }

        DestroyMultiplayerManager();
        // The header key is stored on the label's SimpleLocalization and is also translated and
        // upper-cased into the text right away.
        labelText.GetComponent<SimpleLocalization>().locID = "MainMenu:StartGame:StartGameScreen";
        labelText.text = "MainMenu:StartGame:StartGameScreen".T().ToUpper();

        startScreenObject.SetActive(true);
        CurrentScreen = Screen.StartGame;
    }

    /// <summary>
    /// The manager is created before the screen appears. screenId chooses a tab to open; when it is
    /// null, the server browser opens instead.
    /// </summary>
    public void OpenMultiplayerScreen(string screenId = null)
    {
        CreateMultiplayerManager();

        switch (CurrentScreen)
        {
            case Screen.StartGame:
                startScreenObject.SetActive(false);
                break;
            case Screen.LoadGame:
                lgScreen.SetToDefaults();
                loadGameScreenObject.SetActive(false);
                break;
        }

        labelText.GetComponent<SimpleLocalization>().locID = "MainMenu:StartGame:MultiplayerScreen";
        labelText.text = "MainMenu:StartGame:MultiplayerScreen".T().ToUpper();

        multiplayerScreenObject.SetActive(true);
        CurrentScreen = Screen.Multiplayer;

        if (screenId != null)
            mpScreen.OpenNewTab(screenId);
        else
            mpScreen.OpenServerBrowser();
    }

    /// <summary>
    /// Opens the multiplayer screen on its server browser, then hands the invite to that screen.
    /// </summary>
    public void JoinByInvite(ConnInfo info)
    {
        OpenMultiplayerScreen();
        mpScreen.JoinByInvite(info);
    }

    /// <summary>
    /// A single-player game runs as a host of its own, on the same manager as multiplayer.
    /// </summary>
    public void StartSingleGame()
    {
        CreateMultiplayerManager();
        mManager.CreateSingleGame();
    }

    /// <summary>
    /// This path always ends on the single-player tab of the load-game screen.
    /// </summary>
    public void OpenLoadGame()
    {
        switch (CurrentScreen)
        {
            case Screen.StartGame:
                startScreenObject.SetActive(false);
                break;
            case Screen.Multiplayer:
                mpScreen.CloseCurrentTab();
                multiplayerScreenObject.SetActive(false);
                break;
        }

        labelText.GetComponent<SimpleLocalization>().locID = "MainMenu:StartGame:LoadGameScreen";
        labelText.text = "MainMenu:StartGame:LoadGameScreen".T().ToUpper();

        loadGameScreenObject.SetActive(true);
        CurrentScreen = Screen.LoadGame;

        lgScreen.OpenSinglePlayer(true);
    }

    /// <summary>
    /// Goes through the start screen first, so the previous screen is torn down. Then it opens
    /// load-game, switches to tab index 2 and starts loading that tab's current save.
    /// </summary>
    public void LoadCurrentSave()
    {
        OpenStartScreen();
        OpenLoadGame();
        var tab = GetComponentInChildren<LoadGameScreen>();
        tab.OpenTabClick(2);
        tab.currentSave.Loading();
    }

    /// <summary>
    /// In Multiplayer, an active input field swallows the key, an open message is cancelled, and
    /// inside a lobby nothing happens; otherwise it goes back to the start screen. In LoadGame, an
    /// open delete dialog closes before the screen does. Save.Clear runs on every press, even when
    /// the key is swallowed.
    /// </summary>
    public void PressEscape()
    {
        Save.Clear();

        switch (CurrentScreen)
        {
            case Screen.StartGame:
                BackgroundSound.instance.PlaySound("MouseClick");
                Close();
                break;
            case Screen.Multiplayer:
                if (mpScreen.isInput) // dont close window if input is active
                    return;
                if (mpScreen.isMessage)
                    mpScreen.CancelMessageWindow();
                else if (!mpScreen.isLobby)
                {
                    BackgroundSound.instance.PlaySound("MouseClick");
                    OpenStartScreen();
                }
                break;
            case Screen.LoadGame:
                BackgroundSound.instance.PlaySound("MouseClick");
                if (lgScreen.deleteWindowActive)
                    lgScreen.CloseDeleteWindow(lgScreen.currentLoadGameTab);
                else
                    OpenStartScreen();
                break;
        }
    }


    public void ShowBack(bool _isShow)
    {
        escBackObject.SetActive(_isShow);
    }
}
