using UnityEngine;

/// <summary>
/// Main-menu counterpart of GUICanvasSoul. Its menu lines open the start-game, how-to-play and
/// options windows, the credits and quit; one window is open at a time, and Escape steps back in
/// the open one. While not Available (a modal window or the nickname prompt is up) the menu takes
/// no input. It also plays the menu theme.
/// </summary>
public class MainMenuCanvasSoul : MonoBehaviour
{
    public static MainMenuCanvasSoul Instance { get; private set; }

    [SerializeField]
    private MenuLine startGameLine;
    [SerializeField]
    private MenuLine howToPlayLine;
    [SerializeField]
    private MenuLine optionsLine;
    [SerializeField]
    private MenuLine creditsLine;
    [SerializeField]
    private MenuLine quitLine;

    [SerializeField]
    private StartGameWindowHolder startGameWindowHolder;
    [SerializeField]
    private ModeSelectWindowHolder modeSelectWindowHolder;
    [SerializeField]
    private HowToPlayWindowHolder howToPlayWindowHolder;
    [SerializeField]
    private OptionsWindowHolder optionsWindowHolder;

    [SerializeField]
    private AudioSource music;

    public bool Available { get; set; } = true;

    private StartGameWindow StartGameWindow { get { return startGameWindowHolder; } }
    private ModeSelectWindow ModeSelectWindow { get { return modeSelectWindowHolder; } }
    private HowToPlay HowToPlay { get { return howToPlayWindowHolder; } }
    private OptionsWindow OptionsWindow { get { return optionsWindowHolder; } }

    private MainMenuWindow[] Windows
    {
        get { return new MainMenuWindow[] { StartGameWindow, ModeSelectWindow, HowToPlay, OptionsWindow }; }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        startGameLine.Clicked += SwitchStartGameWindow;
        howToPlayLine.Clicked += SwitchHowToPlay;
        optionsLine.Clicked += SwitchOptions;
        creditsLine.Clicked += OpenCredits;
        quitLine.Clicked += Quit;

        // A line stays slid out while its window is open.
        StartGameWindow.Opened += startGameLine.Open;
        StartGameWindow.Closed += startGameLine.Close;
        HowToPlay.Opened += howToPlayLine.Open;
        HowToPlay.Closed += howToPlayLine.Close;
        OptionsWindow.Opened += optionsLine.Open;
        OptionsWindow.Closed += optionsLine.Close;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        if (!Available || !Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }

        if (StartGameWindow.IsOpen)
        {
            StartGameWindow.PressEscape();
        }
        else if (OptionsWindow.IsOpen)
        {
            OptionsWindow.PressEscape();
        }
        else if (ModeSelectWindow.IsOpen)
        {
            ModeSelectWindow.Close();
        }
        else if (HowToPlay.IsOpen)
        {
            HowToPlay.Close();
        }
    }

    /// <summary>
    /// Closes every other window, then opens this one if it is not open yet.
    /// </summary>
    private void Show(MainMenuWindow window)
    {
        foreach (MainMenuWindow other in Windows)
        {
            if (other != window && other.IsOpen)
            {
                other.Close();
            }
        }

        if (!window.IsOpen)
        {
            window.Open();
        }
    }

    private void Switch(MainMenuWindow window)
    {
        if (!Available)
        {
            return;
        }

        if (window.IsOpen)
        {
            window.Close();
        }
        else
        {
            Show(window);
        }
    }

    private void SwitchStartGameWindow()
    {
        Switch(StartGameWindow);
    }

    private void SwitchHowToPlay()
    {
        Switch(HowToPlay);
    }

    private void SwitchOptions()
    {
        Switch(OptionsWindow);
    }

    private void OpenCredits()
    {
        if (!Available)
        {
            return;
        }

        Available = false;
        StopSound();
        LoadingController loading = Instantiate(Resources.Load<LoadingController>("Prefabs/UI/LoadingCanvas"));
        loading.SetLoadingScene(Scenes.Credits);
    }

    private void Quit()
    {
        if (Available)
        {
            Application.Quit();
        }
    }

    public void CloseStartGameWindow()
    {
        StartGameWindow.Close();
    }

    public void OpenMultiplayerScreen(string screenId)
    {
        Show(StartGameWindow);
        StartGameWindow.OpenMultiplayerScreen(screenId);
    }

    public void JoinByInvite(ConnInfo info)
    {
        Show(StartGameWindow);
        StartGameWindow.JoinByInvite(info);
    }

    public void OpenLoadGame()
    {
        Show(StartGameWindow);
        StartGameWindow.OpenLoadGame();
    }

    public void StartSingleGame()
    {
        StartGameWindow.StartSingleGame();
    }

    public void InstModeSelect()
    {
        Show(ModeSelectWindow);
    }

    /// <summary>
    /// Modal windows sit on the menu canvas itself, above its windows.
    /// </summary>
    public GameObject InstModalWindow(GameObject windowPrefab)
    {
        return Instantiate(windowPrefab, transform, false);
    }

    public void SetMusicVolume(float volume)
    {
        music.volume = volume;
    }

    /// <summary>
    /// Called several times by the intro; a playing theme is left as it is.
    /// </summary>
    public void ActivateSound()
    {
        if (!music.isPlaying)
        {
            music.volume = BackgroundMusic.Volume;
            music.Play();
        }
    }

    public void StopSound()
    {
        music.Stop();
    }
}
