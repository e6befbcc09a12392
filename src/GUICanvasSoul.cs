/*
 * Acts as the in-game UI hub. Awake and Init publish it through the static Instance and bind it to
 * the local player. Init subscribes to player and key-binding events, Start subscribes to
 * pause-menu events, and OnDestroy releases them. Game windows go through CanOpenWindow, which
 * uses a numeric layer to decide whether a request opens, replaces or toggles off a window.
 * OpenWindow and CloseWindow then keep windowSystem and curOpenWindows in step while blocking or
 * restoring the Selector and the player's attack and rotation. Back resolves one back step in a
 * fixed priority, and the rest handles pause, screen fades, save-and-quit, and spawning UI prefabs
 * under GameInterface.Rect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TwilightZone;

using UnityEngine;
using UnityEngine.UI;

using UnityStandardAssets.ImageEffects;

public class GUICanvasSoul : MonoBehaviour
{

    public List<ResultsPlayerInfo> playersResultInfo;

    public delegate void EndDelegate();
    public event EndDelegate endEvent;
    [HideInInspector]
    public GameObject PlayerObject;

    [SerializeField]
    private GameObject endScreen;
    [SerializeField]
    private LoadingController loadingControl;

    /// <summary>
    /// Backing field for the player property; Init fills it from the object passed in.
    /// </summary>
    private Player guiCanvasPlayerLogic;
    /// <summary>
    /// Set in Awake and again at the end of Init, so other objects can reach this class before Init
    /// has run.
    /// </summary>
    public static GUICanvasSoul Instance { get; private set; }
    /// <summary>
    /// Static, so its value outlives this object and scene changes; SetPause is its only writer.
    /// </summary>
    public static bool IsPause { get; private set; }

    [SerializeField]
    private GameInterfaceHolder _gameInterface;
    public GameObject cutSceneInterface;

    [HideInInspector]
    public BuildMenu GUICanvasBuildWindow;
    [SerializeField]
    private Image m_BlackScreen;

    public Image blackScreen
    {
        get { return m_BlackScreen; }
    }

    /// <summary>
    /// Stays false until ControlsTutorialShow finishes its two-second wait; until then Back ignores
    /// every request.
    /// </summary>
    public bool controlsTutorialIsOver;
    /// <summary>
    /// While true, CloseSpecialWindow leaves an open console in place.
    /// </summary>
    public bool textInput;
    /// <summary>
    /// Set by InstResults; while true, OpenWindow hides the results window and CloseWindow shows it
    /// again.
    /// </summary>
    public bool resultsOpen;

    public Player player
    {
        get { return guiCanvasPlayerLogic; }
        set { guiCanvasPlayerLogic = value; }
    }

    public GameInterface GameInterface
    {
        // Cast from the serialized holder on each access.
        get { return (GameInterface)_gameInterface; }
    }

    public QuestMessageWindow questMessageWindow;
    public TheDoorCombination combinationWindow;
    public TheDoorLOWPOLYROID lowpolyroidWindow;
    public AutoKitchen kitchenWindow;
    public TransitWindow transitWindow;
    public HUBReactorWindow reactorWindow;
    public WorkbenchWindow workbenchWindow;
    public TrainingProgressWindow trainingProgressWindow;
    public NavigationTerminal navigationTerminalWindow;
    public ControlHintWindow controlHintWindow;
    public AssembleWindow assembleWindow;
    public ComplexEntranceWindow complexEntranceWindow;
    public LauraChatWindow lauraChatWindow;
    /// <summary>
    /// Points at the assemble window most recently spawned by either assemble method; nothing here
    /// clears it.
    /// </summary>
    [HideInInspector]
    public AssembleWindow curAssembleWindow;

    /// <summary>
    /// Open window ids mapped to their layer. A higher layer pushes aside a lower one in
    /// CanOpenWindow, and an empty map means control goes back to the player.
    /// </summary>
    private Dictionary<string, int> windowSystem = new Dictionary<string, int>();
    /// <summary>
    /// Holds the same ids as windowSystem in opening order; CloseLastOpenedWindow pops its last
    /// entry. Serialized so the stack shows in the Inspector.
    /// </summary>
    [SerializeField]
    private List<string> curOpenWindows = new List<string>();

    //prefabs
    public GameObject deathMessageObject;
    public GameObject statBarObject;
    public GameObject endingObject;
    public GameObject messageBubbleObject;
    public GameObject mindObject;
    public GameObject itemPopUpObject;
    public GameObject popUpWorldObject;
    public GameObject resultsObject;
    public GameObject domesticateButtonObject;
    public GameObject creatureNameWindowObject;
    public GameObject exceptionObject;
    public GameObject lockOnIconObject;
    public GameObject otherPlayerConnectingMessageObject;
    public GameObject skipTutorialWindowObject;

    public bool equipmentOpen;
    public bool buildOpen;
    public bool playerListOpen;
    public bool consoleOpen;

    public bool gameChatOpen;
    public bool chatMessageOn;

    public bool windowWithInputOpen;
    public bool cutSceneOn;
    public bool moveBlocker;
    /// <summary>
    /// While true, CanOpenWindow skips a registered "Building" entry, and Back may wake the player
    /// instead of closing a window.
    /// </summary>
    public bool isSleeping;
    /// <summary>
    /// When true, CloseWindow and CloseLastOpenedWindow return at once, so the stack cannot shrink.
    /// </summary>
    public bool blockCloseWindow;
    public bool isEnding;
    /// <summary>
    /// Read whenever the stack empties: the Selector stays disabled while the pointer is over the
    /// GUI.
    /// </summary>
    public bool isMouseEnteredGUI;
    #region Backpack reset on drag
    [SerializeField]
    private PauseUIHolder pauseUIHolder;
    
    /// <summary>
    /// While true, Back does nothing.
    /// </summary>
    private bool inDrag;

    public bool InDrag
    {
        get { return inDrag; }
        set { inDrag = value; }
    }

    public delegate void DragToPDownCheck();
    public event DragToPDownCheck dragToPDownCheckEvent;

    /// <summary>
    /// Raises the event only when something has subscribed; with no subscribers the event field is
    /// null and the call does nothing.
    /// </summary>
    public void RunDragToPDownCheckEvent()
    {
        if (dragToPDownCheckEvent != null)
        {
            dragToPDownCheckEvent();
        }
    }
    #endregion
    #region PopUp
    public PopUpUIWindow popUpWindow;

    public delegate void PopUpInstantiation();
    public event PopUpInstantiation popUpInstantiationEvent;

    /// <summary>
    /// Only raises popUpInstantiationEvent; any closing is done by its subscribers.
    /// </summary>
    public void CloseExistingPopUp()
    {
        if (popUpInstantiationEvent != null)
        {
            popUpInstantiationEvent();
        }
    }



    public delegate void PopUpItemChange(string _itemid);
    public event PopUpItemChange popUpItemChangedEvent;

    /// <summary>
    /// Forwards the item id to popUpItemChangedEvent subscribers; any comparison against the shown
    /// item is theirs.
    /// </summary>
    public void PopUpCheckIfItemChange(string _itemid)
    {
        if (popUpItemChangedEvent != null)
        {
            popUpItemChangedEvent(_itemid);
        }
    }



    public delegate void BackpackClick();
    public event BackpackClick backpackClickEvent;

    public void PopUpCloseWhenBackpackClicked()
    {
        if (backpackClickEvent != null)
        {
            backpackClickEvent();
        }
    }



    public delegate void CloseWindowMessage(string id);
    /// <summary>
    /// Raised with the window id by CloseWindow and CloseLastOpenedWindow after the id has left
    /// both collections.
    /// </summary>
    public event CloseWindowMessage closeWindowEvent;

    #endregion

    /// <summary>
    /// Raises endEvent only when it has subscribers.
    /// </summary>
    public void CallEndEvent()
    {
        if (endEvent != null)
            endEvent();
    }

    /// <summary>
    /// Counts only windowSystem, so a death message or results window, which are never registered,
    /// still reads as no open window.
    /// </summary>
    public bool IsNoOpenWindows()
    {
        if (windowSystem.Count == 0)
            return true;
        return false;
    }

    /// <summary>
    /// Decides whether window _id at _layer may open, and opens it through OpenWindow when it may.
    /// It returns true only when the window was registered, so callers instantiate the prefab only
    /// then.
    /// </summary>
    public bool CanOpenWindow(string _id, int _layer)
    {
        // Only one entry is ever decided. Every path inside the loop returns except the skipped
        // shelter entry, so the result rests on the first non-skipped entry the dictionary yields.
        foreach (KeyValuePair<string, int> entry in windowSystem)
        {
            // While sleeping, the shelter entry is skipped so another window can open over it.
            // E.g. with only "Building" at layer 2 registered, CanOpenWindow("workbench", 1) falls
            // through and opens, leaving two entries.
            if (entry.Key == "Building")
            {
                if (isSleeping)
                {
                    continue;
                }
            }

            if (_layer >= entry.Value)
            {
                // Asking again for the window under check closes it and reports false, so a
                // repeated request toggles the window off instead of spawning a second copy.
                if (_id == entry.Key)
                {
                    CloseWindow(entry.Key);
                    return false;
                }
                else
                {
                    // Replaces the lower or equal window. The method returns right after, so the
                    // enumeration never advances over the changed dictionary.
                    CloseWindow(entry.Key);
                    OpenWindow(_id, _layer);

                    return true;
                }
            }

            // A higher layer already open refuses the request. E.g. with a layer-2 entry open and
            // the player awake, a layer-1 request returns false and nothing opens.
            return false;
        }

        // Reached when nothing is registered, or when only a skipped shelter entry is.
        OpenWindow(_id, _layer);
        return true;

    }

    /// <summary>
    /// Puts a window on the stack and takes input away from the world.
    /// </summary>
    public void OpenWindow(string _id, int _layer)
    {
        // A death message or results window stays alive under the new window but is hidden;
        // CloseWindow shows it again.
        if (player.isDead && GameInterface.DeathMessage != null)
        {
            GameInterface.DeathMessage.Hide();
        }

        if (resultsOpen && GameInterface.ResultsWindow != null)
        {
            GameInterface.ResultsWindow.Hide();
        }
        
        // World selection, attack and rotation stay blocked while any window is up; the close
        // methods undo this once the stack is empty.
        Selector.instance.enabled = false;
        Player.local.control.SetBlockAttackAndRotation(true);

        // Death and results never enter the stack, so Back and CloseLastOpenedWindow cannot pop
        // them. Dictionary.Add throws if _id is already registered.
        if (_id != "death" && _id != "results")
        {
            windowSystem.Add(_id, _layer);
            curOpenWindows.Add(_id);
        }

        // The build menu and console give way to a newly opened window.
        CloseSpecialWindow();
    }

    public void CloseWindow(string _id)
    {
        if (blockCloseWindow)
        {
            return;
        }

        // Linear search in enumeration order. i holds the count taken before the loop, and the
        // break after Remove stops the loop from indexing past the shrunk dictionary.
        for (int i = windowSystem.Count, j = 0; j < i; j++)
        {
            if (windowSystem.Keys.ElementAt(j) == _id)
            {
                // Re-shows a hidden death message or results window whenever a registered window
                // closes, even if other windows remain open.
                if (player.isDead && GameInterface.DeathMessage != null)
                {
                    GameInterface.DeathMessage.Show();
                }

                if (resultsOpen && GameInterface.ResultsWindow != null)
                {
                    GameInterface.ResultsWindow.Show();
                }

                windowSystem.Remove(_id);
                curOpenWindows.Remove(_id);

                if (closeWindowEvent != null)
                {
                    closeWindowEvent(_id);
                }
                break;
            }
        }

        // Runs even when _id was not registered, so closing an unknown id still restores control
        // if the stack is empty.
        if (IsNoOpenWindows())
        {
            if (!isMouseEnteredGUI)
            {
                Selector.instance.enabled = true;
            }
            Player.local.control.SetBlockAttackAndRotation(false);
        }
    }

    /// <summary>
    /// Pops the window opened last, the last entry of curOpenWindows. The callers shown here call it
    /// only after IsNoOpenWindows() returned false.
    /// </summary>
    public void CloseLastOpenedWindow()
    {
        if (blockCloseWindow)
        {
            return;
        }

        // Indexes curOpenWindows with windowSystem's count. Every change in this class adds or
        // removes the same id in both, so the last list entry is the newest window. An empty stack
        // gives -1, and the list indexer throws.
        int i = windowSystem.Count - 1;

        string _id = curOpenWindows[i];
        windowSystem.Remove(_id);
        curOpenWindows.Remove(_id);

        if (closeWindowEvent != null)
        {
            closeWindowEvent(_id);
        }

        if (IsNoOpenWindows())
        {
            if (!isMouseEnteredGUI)
            {
                Selector.instance.enabled = true;
            }
            Player.local.control.SetBlockAttackAndRotation(false);
        }
    }

    /// <summary>
    /// Only the build menu and console count as special windows; neither lives in windowSystem.
    /// </summary>
    public bool IsNoOpenSpecialWindows()
    {
        if (!buildOpen && !consoleOpen)
            return true;
        else
            return false;
    }


    /// <summary>
    /// Closes the build menu through its own CloseWindow and the console through ConsoleController.
    /// While textInput is true the console stays open, so opening a window while typing leaves it
    /// in place.
    /// </summary>
    public void CloseSpecialWindow()
    {
        if (buildOpen)
        {
            GUICanvasBuildWindow.CloseWindow();
        }
        if (consoleOpen)
        {
            if (!textInput)
            {
                GameInterface.ConsoleController.CloseConsole();
            }
        }
    }

    /// <summary>
    /// True only when the "Building" entry is registered together with at least one other window; j
    /// ends equal to windowSystem.Count. E.g. {"Building", "workbench"} gives true, and
    /// {"Building"} alone gives false.
    /// </summary>
    public bool AreThereWindowsOverShelter()
    {
        bool isShelterCounted = false;
        int j = 0;

        foreach (KeyValuePair<string, int> entry in windowSystem)
        {
            if (entry.Key == "Building")
            {
                isShelterCounted = true;
            }
            j++;
        }

        if (isShelterCounted && j > 1)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Tries each case in order and acts on the first that applies, so one press does exactly one
    /// thing.
    /// </summary>
    public void Back()
    {
        // Ignored mid-drag and before the controls tutorial wait ends, so a press then can neither
        // pause the game nor close windows.
        if (InDrag || !controlsTutorialIsOver)
        {
            return;
        }

        // The build menu and console take precedence over pause and the window stack.
        if (!IsNoOpenSpecialWindows())
        {
            CloseSpecialWindow();
        }
        else if (IsPause)
        {
            // While paused, back first steps through the pause menu's own windows and unpauses
            // only when none are left.
            if (PauseUI.HasOpenWindows())
            {
                PauseUI.Back();
            }
            else
            {
                SetPause(false);
            }
        }
        else if (IsNoOpenWindows())
        {
            // With nothing open, back opens the pause menu.
            SetPause(true);
        }
        else if (isSleeping && !AreThereWindowsOverShelter())
        {
            // If the player is asleep with only the shelter window open, back wakes the player
            // instead of closing the shelter. A window over the shelter is popped first by the
            // last branch.
            GameInterface.WakeWindow.WakeButton();
        }
        else
        {
            BackgroundSound.instance.PlaySound("MouseClick", 0f);
            // Every remaining case pops the most recently opened window with a click sound.
            CloseLastOpenedWindow();
        }
    }


    private void Awake()
    {
        // Awake runs before Start on scene objects, so Instance is set before their Start code
        // looks it up.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // AudioListener.pause is global and SetPause sets it while paused, so it is cleared here
        // in case it was left set.
        AudioListener.pause = false;
        // The pause menu starts hidden; SetPause shows it.
        PauseUI.gameObject.SetActive(false);
        PauseUI.PressedContinue += PauseUI_PressedContinue;
        PauseUI.PressedSaveAndQuit += PauseUI_PressedQuitAndSave;
    }

    void OnDestroy()
    {
        // Unity's bool conversion is false for an unset or destroyed player, so the player
        // unsubscriptions are skipped then.
        if ((bool)player)
        {
            player.onEnter -= InstBuildingWindow;
            player.onDie -= InstDeathMessage;
        }
        PauseUI.PressedContinue -= PauseUI_PressedContinue;
        PauseUI.PressedSaveAndQuit -= PauseUI_PressedQuitAndSave;
        KeyBindManager.Instance.MappingUpdated -= AssignVisibleKeys;
    }

    private void PauseUI_PressedQuitAndSave()
    {
        // Runs as a coroutine because waiting for clients and saving span several frames.
        StartCoroutine(QuittingYes());
    }

    IEnumerator QuittingYes()
    {
        PauseUI.HideUIShowSaving();

        // Fades to black with a fixed step of 0.1 per frame. From alpha 0 that takes ten frames,
        // and it does not depend on Time.timeScale.
        Fade(1f, 0f, .1f, null);

        if ((bool)Player.local)
        {
            if (Player.local.isDead)
            {
                Player.local.Resurrect();
            }

            // Pause may have set timeScale to 0; it is restored to 1 before waiting on clients and
            // saving.
            Time.timeScale = 1f;

            if (MultiplayerManager.instance != null)
            {
                yield return MultiplayerManager.instance.WaitForClientsQuit();
            }

            // Save.Saving reports back through SaveSuccess or SaveFail.
            yield return Save.Saving(SaveSuccess, SaveFail, true);
        }
    }

    void SaveSuccess()
    {
        Fade(0f, 0f, .1f, null);

        CloseWindow("Saving");
        if (MultiplayerManager.instance)
        {
            // quitTrigger is set on the manager before Disconnect is called.
            MultiplayerManager.instance.quitTrigger = true;
            MultiplayerManager.instance.Disconnect(false);
        }

        // ChangeScene only starts a coroutine whose first step is a wait, so the database unload
        // and shutdown below run before the loading controller is created.
        ChangeScene(Scenes.MainMenu, 0f);
        Singleton<InitializeScene>.GetInstance().UnloadAllDataBases();
        Singleton<InitializeScene>.ShutDown();
    }

    void SaveFail(List<Exception> excList)
    {
        // Clears the black screen and brings the pause menu back in place of the saving display.
        Fade(0f, 0f, .1f, null);

        PauseUI.ShowUIHideSaving();
        CloseWindow("Saving");

        // With no exception list, the player is left on the restored pause menu. Only a non-null
        // list unpauses, logs each exception and shows the error window.
        if (excList == null)
        {
            return;
        }

        foreach (Exception e in excList)
        {
            Debug.LogError($"SaveException! (Exc:{e}; Msg:{e.Message}; Stask:{e.StackTrace})");
        }

        SetPause(false);
        ShowExceptionWindow("Interface:SaveError:Title".T());
        Save.lastSave = false;
    }

    void PauseUI_PressedContinue()
    {
        SetPause(false);
    }

    /// <summary>
    /// The object passed in must carry a Player component; its events drive the building window and
    /// death message.
    /// </summary>
    public void Init(GameObject localPlayer)
    {
        PlayerObject = localPlayer;

        player = PlayerObject.GetComponent<Player>();

        // Creates an unnamed GameObject carrying GUICanvas3D; each call to Init makes another.
        new GameObject().AddComponent<GUICanvas3D>();

        player.onEnter -= InstBuildingWindow; //bumps windowsystem when if shelter after save
        player.onDie -= InstDeathMessage;
        // Each handler is removed before it is added, so repeated Init calls leave a single
        // subscription; the key-binding handler below follows the same pattern.
        player.onEnter += InstBuildingWindow;
        player.onDie += InstDeathMessage;

        cutSceneInterface.SetActive(true);
        GameInterface.gameObject.SetActive(true);
        KeyBindManager.Instance.MappingUpdated -= AssignVisibleKeys;
        KeyBindManager.Instance.MappingUpdated += AssignVisibleKeys;
        // Fills the key hints now; later remaps arrive through MappingUpdated.
        AssignVisibleKeys();

        // Starts the two-second wait that ends with controlsTutorialIsOver set.
        StartCoroutine(ControlsTutorialShow());

        // Returns at once unless a pause is active, since SetPause ignores a call that matches
        // IsPause.
        SetPause(false);
        Instance = this;
    }

    public void toBlack()
    {
        StartCoroutine(blackScreenFade());
    }

    /// <summary>
    /// Sets alpha to 0, raises it to 1, then lowers it back to 0. Lerp starts from the current
    /// alpha with t = elapsed/1.6, so each frame covers a growing share of what remains. Once
    /// elapsed reaches 1.6 s, t is clamped to 1, Lerp returns the target exactly and the loop ends,
    /// so each half takes at most 1.6 s of scaled time. With Time.timeScale at 0, neither half
    /// advances.
    /// </summary>
    IEnumerator blackScreenFade()
    {
        float alltime = 1.6f;
        float time = 0;

        Color c = blackScreen.color;
        c.a = 0;

        blackScreen.color = c;

        while (blackScreen.color.a != 1)
        {
            time += Time.deltaTime;
            c.a = Mathf.Lerp(c.a, 1, time / (alltime));
            blackScreen.color = c;
            yield return null;
        }
        
        // Reset so the fade-out gets its own 1.6 s.
        time = 0;

        while (blackScreen.color.a != 0)
        {
            time += Time.deltaTime;
            c.a = Mathf.Lerp(c.a, 0f, time / (alltime));
            blackScreen.color = c;
            yield return null;
        }
    }

    /// <summary>
    /// Callback of the fade in progress; Fade runs it early if a new fade interrupts.
    /// </summary>
    private Action m_CurrentFadeEndAction;
    /// <summary>
    /// Handle of the coroutine started by Fade, used to stop it when another Fade begins.
    /// </summary>
    private Coroutine m_CurrentFadeCoroutine;

    /// <summary>
    /// Returns the enumerator for a caller to run itself, with a step of Time.deltaTime read once
    /// at the call. It does not stop a fade started by Fade.
    /// </summary>
    public IEnumerator Fading(float targetAlpha)
    {
        return Fading(targetAlpha, 0f, Time.deltaTime);
    }

    /// <summary>
    /// The step is twice the frame time at the call and stays fixed. E.g. at 0.02 s per frame the
    /// step is 0.04, so going from 0 to 1 takes 25 frames.
    /// </summary>
    public void Fade(float targetAlpha)
    {
        Fade(targetAlpha, 0f, Time.deltaTime * 2f, null);
    }

    /// <summary>
    /// A fade already running is stopped, and its pending onFinished runs at once so it is not
    /// lost; the new callback then waits for this fade to reach targetAlpha.
    /// </summary>
    public void Fade(float targetAlpha, float startDelay, float delta, Action onFinished = null)
    {
        if (m_CurrentFadeCoroutine != null)
        {
            StopCoroutine(m_CurrentFadeCoroutine);
        }

        if (m_CurrentFadeEndAction != null)
        {
            // Cleared before it is invoked, so a Fade called from inside the callback finds no
            // stale callback.
            var action = m_CurrentFadeEndAction;
            m_CurrentFadeEndAction = null;

            action();
        }

        m_CurrentFadeEndAction = onFinished;
        m_CurrentFadeCoroutine = StartCoroutine(Fading(targetAlpha, startDelay, delta));
    }

    /// <summary>
    /// MoveTowards lands exactly on targetAlpha, so the != test ends the loop; delta must be
    /// positive for the alpha to get there.
    /// </summary>
    private IEnumerator Fading(float targetAlpha, float startDelay, float delta)
    {
        if (startDelay > 0f)
        {
            yield return YieldContainer.Get(startDelay);
        }

        // c is copied once and only its alpha changes, so the colour keeps the RGB it had when the
        // fade began.
        Color c = blackScreen.color;
        while (blackScreen.color.a != targetAlpha)
        {
            c.a = Mathf.MoveTowards(c.a, targetAlpha, delta);
            blackScreen.color = c;
            yield return null;
        }

        // Clears the callback before running it, so a Fade started by the callback neither calls
        // it again nor loses its own callback.
        if (m_CurrentFadeEndAction != null)
        {
            var action = m_CurrentFadeEndAction;
            m_CurrentFadeEndAction = null;

            action();
        }
    }

    #region player presentation
    /// <summary>
    /// Adds a player to the list UI. If that UI does not exist yet, the request is deferred until
    /// it does.
    /// </summary>
    public void AddPlayerPlayerList(string _name, uint netId, int _days = 0, bool _isDead = false, int connId = 0)
    {
        if (GameInterface.PlayerListUI == null)
        {
            StartCoroutine(waitPlayerListToAddPlayer(_name, netId, _days, _isDead, connId));
        }
        else
        {
            GameInterface.PlayerListUI.AddPlayer(_name, netId, _days, _isDead, connId);
        }
    }

    /// <summary>
    /// Polls once per fixed update until the list UI exists, then retries through
    /// AddPlayerPlayerList, which now takes the direct path.
    /// </summary>
    IEnumerator waitPlayerListToAddPlayer(string _name, uint netId, int _days = 0, bool _isDead = false, int connId = 0)
    {
        while (GameInterface.PlayerListUI == null)
        {
            yield return YieldContainer.FixedUpdate;
        }
        AddPlayerPlayerList(_name, netId, _days, _isDead, connId);
    }

    public void SetDayCount(int days)
    {
        StartCoroutine(SetDayCountCoroutine(days));
    }

    /// <summary>
    /// Deferred the same way, so a day count set before the list UI exists is applied once it
    /// appears.
    /// </summary>
    IEnumerator SetDayCountCoroutine(int days)
    {
        while (GameInterface.PlayerListUI == null)
        {
            yield return YieldContainer.FixedUpdate;
        }
        GameInterface.PlayerListUI.SetDayCount(days);
    }

    /// <summary>
    /// Starts true, so the first SetPlayersVisibility call hides players.
    /// </summary>
    private bool playersVisibility = true;

    /// <summary>
    /// Flips the flag and applies it to every player reached through MultiplayerManager's
    /// transports, or to the local player alone when there is no MultiplayerManager.
    /// </summary>
    public void SetPlayersVisibility()
    {
        playersVisibility = !playersVisibility;

        if (MultiplayerManager.instance)
        {
            foreach (Transport transport in MultiplayerManager.instance.allTransports.Values)
            {
                if (playersVisibility)
                {
                    transport.Player.SetVisible();
                }
                else
                {
                    transport.Player.SetInvisible();
                }
            }
        }
        else
        {
            if (playersVisibility)
            {
                player.SetVisible();
            }
            else
            {
                player.SetInvisible();
            }
        }
    }
    #endregion

    public void InstEndScreen()
    {
        // After the end screen appears, death no longer opens a death message.
        player.onDie -= InstDeathMessage;

        player.ToggleGodeMode();

        // The field is replaced by the instance, so a second call would clone that instance rather
        // than the prefab.
        endScreen = Instantiate(endScreen);
        // Setting parent keeps the world position, so the local position and scale are reset right
        // after.
        endScreen.transform.parent = transform;
        endScreen.transform.localPosition = Vector3.zero;
        endScreen.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void ChangeScene(string p_Scenename, float p_WaitTime = 0.0f)
    {
        StartCoroutine(ChangingScene(p_Scenename, p_WaitTime));
    }

    /// <summary>
    /// Waits p_WaitTime seconds of scaled time, then creates the loading controller that loads
    /// SceneName. As with endScreen, the field is replaced by the instance.
    /// </summary>
    IEnumerator ChangingScene(string SceneName, float p_WaitTime)
    {
        yield return new WaitForSeconds(p_WaitTime);

        loadingControl = Instantiate(loadingControl);
        loadingControl.SetLoadingScene(SceneName, false);
    }

    /// <summary>
    /// Returns selection and attack control to the player and clears the death icon. The window
    /// stack is untouched because "death" is never registered.
    /// </summary>
    public void Ressurection()
    {
        if (!isMouseEnteredGUI)
        {
            Selector.instance.enabled = true;
        }
        Player.local.control.SetBlockAttackAndRotation(false);
        GameInterface.WindowIconsController.SetDeath(false);
    }

    /// <summary>
    /// Layer 3 lets the death message push aside a layer 1 or 2 window. Since "death" is not
    /// registered, it never blocks later windows.
    /// </summary>
    public void InstDeathMessage()
    {

        if (CanOpenWindow("death", 3))
        {
            GameInterface.WindowIconsController.SetDeath(true);

            GameObject _deathMessage = Instantiate(deathMessageObject, Vector3.zero, Quaternion.identity);

            _deathMessage.transform.SetParent(GameInterface.Rect, false);
            _deathMessage.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Layer 4 is the highest layer used here, and resultsOpen lets later windows hide and re-show
    /// the results. SetDeath(true) is reused for the results screen.
    /// </summary>
    public void InstResults()
    {
        if (CanOpenWindow("results", 4))
        {
            resultsOpen = true;
            GameInterface.WindowIconsController.SetDeath(true);

            GameObject _results = Instantiate(resultsObject, Vector3.zero, Quaternion.identity);

            _results.transform.SetParent(GameInterface.Rect, false);
            _results.transform.localScale = Vector3.one;

        }
    }

    /// <summary>
    /// Layer 2 sits above the layer-1 windows, so while this window is under check and the player
    /// is awake, layer-1 requests are refused. The prefab comes from the entered building.
    /// </summary>
    public void InstBuildingWindow(Building building)
    {
        if (CanOpenWindow(BuildingWindow.ID, 2))
        {
            BuildingWindow _buildingWindow = Instantiate(building.windowPrefab);

            _buildingWindow.transform.SetParent(GameInterface.Rect, false);
            _buildingWindow.transform.localScale = Vector3.one;
            _buildingWindow.Show(building);
        }
    }

    /// <summary>
    /// Shows a fixed dialog text key as a quest-item message with an empty name.
    /// </summary>
    public void InstQuestMessageSample(Sprite _itemPic)
    {
        InstQuestMessageWindow("Dialog:M3MilitaryTown:PC1_text", _itemPic, true, string.Empty);
    }

    /// <summary>
    /// _id is a text key passed through T() before display, and a null id leaves the text unset.
    /// _isQuestItem decides whether the sprite goes to SetQuestItem or SetSprite.
    /// </summary>
    public void InstQuestMessageWindow(string _id, Sprite _sprite, bool _isQuestItem = false, string _name = "")
    {
        if (CanOpenWindow("questmessage", 1))
        {
            QuestMessageWindow _questMessageWindow = Instantiate(questMessageWindow, Vector3.zero, Quaternion.identity);
            _questMessageWindow.transform.SetParent(GameInterface.Rect, false);
            _questMessageWindow.transform.localScale = Vector3.one;

            if (_id != null)
            {
                _questMessageWindow.SetText(_id.T());
            }
            if (_sprite != null)
            {

                if (!_isQuestItem)
                {
                    _questMessageWindow.SetSprite(_sprite);
                }
                else
                {
                    _questMessageWindow.SetQuestItem(_sprite);
                }
            }
            _questMessageWindow.SetName(_name);
        }
    }

    public void InstTheDoorCombinationWindow(int[] _code, SideQuest11.GatesTerminal _gatesTerminal)
    {
        if (CanOpenWindow("combination", 1))
        {
            TheDoorCombination _theDoorCombinationWindow = Instantiate(combinationWindow, Vector3.zero, Quaternion.identity);
            _theDoorCombinationWindow.transform.SetParent(GameInterface.Rect, false);
            _theDoorCombinationWindow.transform.localScale = Vector3.one;
            _theDoorCombinationWindow.SetCode(_code, _gatesTerminal);
        }
    }
    public void InstTheDoorLOWPOLYROIDWindow(ScreenCapture _screenCapture, Terminal _terminal)
    {
        if (CanOpenWindow("lowpolyroid", 1))
        {
            TheDoorLOWPOLYROID _theDoorLOWPOLYROIDWindow = Instantiate(lowpolyroidWindow, Vector3.zero, Quaternion.identity);
            _theDoorLOWPOLYROIDWindow.transform.SetParent(GameInterface.Rect, false);
            _theDoorLOWPOLYROIDWindow.transform.localScale = Vector3.one;
            _theDoorLOWPOLYROIDWindow.SetData(_screenCapture, _terminal);
        }
    }

    public void InstAutoKitchen()
    {
        if (CanOpenWindow("autokitchen", 1))
        {
            AutoKitchen _autoKitchenWindow = Instantiate(kitchenWindow, Vector3.zero, Quaternion.identity);
            _autoKitchenWindow.transform.SetParent(GameInterface.Rect, false);
            _autoKitchenWindow.transform.localScale = Vector3.one;
        }
    }

    public void InstTransitWindow(Destinations _location)
    {
        if (CanOpenWindow("transit", 1))
        {
            TransitWindow _transitWindow = Instantiate(transitWindow, Vector3.zero, Quaternion.identity);
            _transitWindow.transform.SetParent(GameInterface.Rect, false);
            _transitWindow.transform.localScale = Vector3.one;
            _transitWindow.SetLocation(_location);
        }
    }

    public void InstReactorWindow(Hub.HubMainGeneratorTerminal _terminal)
    {
        if (CanOpenWindow("reactor", 1))
        {
            HUBReactorWindow _reactorWindow = Instantiate(reactorWindow, Vector3.zero, Quaternion.identity);
            _reactorWindow.transform.SetParent(GameInterface.Rect, false);
            _reactorWindow.transform.localScale = Vector3.one;
            _reactorWindow.SetData(_terminal);
        }
    }

    public void InstWorkbenchWindow()
    {
        if (CanOpenWindow("workbench", 1))
        {
            WorkbenchWindow _workbenchWindow = Instantiate(workbenchWindow, Vector3.zero, Quaternion.identity);
            _workbenchWindow.transform.SetParent(GameInterface.Rect, false);
            _workbenchWindow.transform.localScale = Vector3.one;
        }
    }

    public void InstTrainingProgressWindow()
    {
        if (CanOpenWindow("trainingprogress", 1))
        {
            TrainingProgressWindow _trainingProgressWindow = Instantiate(trainingProgressWindow, Vector3.zero, Quaternion.identity);
            _trainingProgressWindow.transform.SetParent(GameInterface.Rect, false);
            _trainingProgressWindow.transform.localScale = Vector3.one;
        }
    }

    public void InstNavigationTerminalWindow(bool _greenhouse, bool _transit, bool _fitness, bool _recreation, bool _cafeteria, bool _administration)
    {
        if (CanOpenWindow("navigationterminal", 1))
        {
            NavigationTerminal _navigationTerminalWindow = Instantiate(navigationTerminalWindow, Vector3.zero, Quaternion.identity);
            _navigationTerminalWindow.transform.SetParent(GameInterface.Rect, false);
            _navigationTerminalWindow.transform.localScale = Vector3.one;
            _navigationTerminalWindow.SetMapData(_greenhouse, _transit, _fitness, _recreation, _cafeteria, _administration);

        }
    }

    public void InstControlHintWindow(bool _isBlockMoving = true)
    {
        if (CanOpenWindow("controlhint", 1))
        {
            ControlHintWindow _controlHintWindow = Instantiate(controlHintWindow, Vector3.zero, Quaternion.identity);
            _controlHintWindow.transform.SetParent(GameInterface.Rect, false);
            _controlHintWindow.transform.localScale = Vector3.one;
            _controlHintWindow.SetBlockMoving(_isBlockMoving);
        }
    }

    /// <summary>
    /// Both assemble variants share the id "assemble", so a second request toggles rather than
    /// stacks; curAssembleWindow records whichever was spawned last.
    /// </summary>
    public void InstAssembleWindowCar(Q14CarTerminal _terminal)
    {
        if (CanOpenWindow("assemble", 1))
        {
            AssembleWindow _assembleWindow = Instantiate(assembleWindow, Vector3.zero, Quaternion.identity);
            _assembleWindow.transform.SetParent(GameInterface.Rect, false);
            _assembleWindow.transform.localScale = Vector3.one;
            curAssembleWindow = _assembleWindow;
            _assembleWindow.SetCar(_terminal);
        }
    }

    public void InstAssembleWindowTeleport(M4Lab.ChamberRoomTerminal _terminal)
    {
        if (CanOpenWindow("assemble", 1))
        {
            AssembleWindow _assembleWindow = Instantiate(assembleWindow, Vector3.zero, Quaternion.identity);
            _assembleWindow.transform.SetParent(GameInterface.Rect, false);
            _assembleWindow.transform.localScale = Vector3.one;
            curAssembleWindow = _assembleWindow;
            _assembleWindow.SetTeleport(_terminal);
        }
    }

    public void InstComplexEntrance(DoorLabTerminal terminal)
    {
        if (CanOpenWindow("complexentrance", 1))
        {
            ComplexEntranceWindow _complexEntranceWindow = Instantiate(complexEntranceWindow, Vector3.zero, Quaternion.identity);
            _complexEntranceWindow.SetTerminal(terminal);
            _complexEntranceWindow.transform.SetParent(GameInterface.Rect, false);
            _complexEntranceWindow.transform.localScale = Vector3.one;
        }
    }

    public void InstLauraChat()
    {
        if (CanOpenWindow("laurachat", 1))
        {
            LauraChatWindow _lauraChatWindow = Instantiate(lauraChatWindow, Vector3.zero, Quaternion.identity);
            _lauraChatWindow.transform.SetParent(GameInterface.Rect, false);
            _lauraChatWindow.transform.localScale = Vector3.one;
        }
    }

    #region UIMessages

    /// <summary>
    /// Not routed through CanOpenWindow, so it neither blocks input nor joins the stack.
    /// SetAsFirstSibling draws it behind the other children of GameInterface.Rect.
    /// </summary>
    public void InstEndingText()
    {
        GameObject ending = Instantiate(endingObject, Vector3.zero, Quaternion.identity);
        ending.transform.SetParent(GameInterface.Rect, false);
        ending.transform.SetAsFirstSibling();
        ending.transform.localScale = Vector3.one;
    }

    [HideInInspector]
    public List<string> LauraChatlog = new List<string>();

    /// <summary>
    /// Spawns only for positions within about 31.6 units of the local player, since the squared
    /// distance must stay under 1000. Nothing is shown before Init sets PlayerObject.
    /// </summary>
    public void InstPopUpWorld(Vector3 _position, string _text, float _transformOffsetY = 0f, int _res = -1, float _offsetPositionY = 30f, float _timeToLive = 2f)
    {
        if (PlayerObject)
        {
            if (Vector3.SqrMagnitude(_position - PlayerObject.transform.position) < 1000.0f)
            {
                StartCoroutine(PopUpWorldWork(_position, _text, _transformOffsetY, _res, _offsetPositionY, _timeToLive));
            }
        }
    }

    IEnumerator PopUpWorldWork(Vector3 _position, string _text, float _transformOffsetY, int _res, float _offsetPositionY, float _timeToLive)
    {
        Vector3 transformOffset = new Vector3(0, _transformOffsetY, 0);
        Vector3 offsetPosition = new Vector3(0.0f, _offsetPositionY, 0);
        GameObject popUpWorld = Instantiate(popUpWorldObject, Vector2.zero, Quaternion.identity);
        RectTransform popUpRect = popUpWorld.GetComponent<RectTransform>();
        popUpRect.SetParent(GameInterface.PopUpItemBay);
        popUpRect.localScale = Vector3.one;
        popUpWorld.GetComponent<PopUpWorldUI>().SetText(_text, _res, _timeToLive);

        float time = 0;
        while (time < _timeToLive)
        {
            // Re-projected each frame so the pop-up follows its world point as the camera moves;
            // offsetPosition is added in screen pixels.
            popUpRect.position = Camera.main.WorldToScreenPoint(_position + transformOffset) + offsetPosition;

            // Counts scaled time, so following stops after _timeToLive seconds; the pop-up object
            // is not destroyed here.
            time += Time.deltaTime;

            yield return YieldContainer.EndOfFrame;
        }
    }

    /// <summary>
    /// Dialogs use a wider radius than pop-ups: a squared distance under 3000, about 54.8 units.
    /// The sender must carry a DialogCreator, and with _useCutScene the bubble goes under the
    /// cut-scene interface instead of the message bubble bay.
    /// </summary>
    public void InstDialog(GameObject _sender, string _text, bool _timerActive = true, float _timerToDestroy = 5f, float _offsetPositionY = 30f, float _transformOffsetY = 0f, bool _useCutScene = false)
    {
        if (PlayerObject)
        {
            if (Vector3.SqrMagnitude(_sender.transform.position - PlayerObject.transform.position) < 3000.0f)
            {
                if (!_useCutScene)
                {
                    _sender.GetComponent<DialogCreator>().InstantiateDialog(_text, _timerActive, _timerToDestroy, _offsetPositionY, _transformOffsetY, GameInterface.MessageBubbleBay);
                }
                else
                {
                    _sender.GetComponent<DialogCreator>().InstantiateDialog(_text, _timerActive, _timerToDestroy, _offsetPositionY, _transformOffsetY, cutSceneInterface.transform);
                }
            }
            else
            {
                Debug.Log("object that creates dialog is too far: " + _sender);
            }
        }
    }

    /// <summary>
    /// The three mind-object methods share the 1000 squared-distance limit, about 31.6 units, and
    /// differ only in which MindCreator method they call.
    /// </summary>
    public void InstMindObjectMind(GameObject _player, string _text, float _timerToDestroy = 5f, float _offsetPositionY = 30f, float _transformOffsetY = 2f)
    {
        if (PlayerObject)
        {
            if (Vector3.SqrMagnitude(_player.transform.position - PlayerObject.transform.position) < 1000.0f)
            {
                _player.GetComponent<MindCreator>().InstantiateMind(_text, _timerToDestroy, _offsetPositionY, _transformOffsetY);
            }
            else
            {
                Debug.Log("player that creates mindobject is too far: " + _player);
            }
        }
    }

    public void InstMindObjectSpeech(GameObject _player, string _text, float _timerToDestroy = 5f, float _offsetPositionY = 30f, float _transformOffsetY = 2f)
    {
        if (PlayerObject)
        {
            if (Vector3.SqrMagnitude(_player.transform.position - PlayerObject.transform.position) < 1000.0f)
            {
                _player.GetComponent<MindCreator>().InstantiateSpeech(_text, _timerToDestroy, _offsetPositionY, _transformOffsetY);
            }
            else
            {
                Debug.Log("player that creates mindobject is too far: " + _player);
            }
        }
    }

    public void InstMindObjectChat(GameObject _player, string _text, float _timerToDestroy = 5f, float _offsetPositionY = 30f, float _transformOffsetY = 2f)
    {
        if (PlayerObject)
        {
            if (Vector3.SqrMagnitude(_player.transform.position - PlayerObject.transform.position) < 1000.0f)
            {
                _player.GetComponent<MindCreator>().InstantiateChat(_text, _timerToDestroy, _offsetPositionY, _transformOffsetY);
            }
            else
            {
                Debug.Log("player that creates mindobject is too far: " + _player);
            }
        }
    }

    #endregion

    public void SetPause(bool _isPause)
    {
        // A call that matches the current state does nothing, so nothing below is reapplied.
        if (IsPause == _isPause)
        {
            return;
        }

        IsPause = _isPause;

        Selector.instance.enabled = !_isPause;

        Camera _mainCam = Camera.main;

        AudioListener.pause = _isPause;
        // Time is frozen only in single player (no MultiplayerManager, or one hosting no room). In
        // multiplayer the simulation keeps running during pause.
        Time.timeScale = _isPause && (MultiplayerManager.instance == null || MultiplayerManager.instance.roomName == null) ? 0.0f : 1.0f;

        if (!cutSceneOn)
        {
            // During a cut scene the game interface's canvas group is left as it is; the cut-scene
            // interface is hidden and shown either way.
            GameInterface.GetComponent<CanvasGroup>().alpha = !_isPause ? 1 : 0;
            GameInterface.GetComponent<CanvasGroup>().blocksRaycasts = !_isPause;
            GameInterface.GetComponent<CanvasGroup>().interactable = !_isPause;
        }

        cutSceneInterface.GetComponent<CanvasGroup>().alpha = !_isPause ? 1 : 0;
        cutSceneInterface.GetComponent<CanvasGroup>().blocksRaycasts = !_isPause;
        cutSceneInterface.GetComponent<CanvasGroup>().interactable = !_isPause;

        if (_mainCam != null)
        {
            // The main camera must carry both effect components; blur and vignette are on only
            // while paused.
            _mainCam.GetComponent<VignetteAndChromaticAberration>().enabled = _isPause;
            _mainCam.GetComponent<BlurOptimized>().enabled = _isPause;
        }

        PauseUI.gameObject.SetActive(_isPause);
        if (_isPause)
        {
            // Selects the pause menu in the EventSystem so keyboard or gamepad navigation starts
            // there.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(PauseUI.gameObject);
        }
    }

    IEnumerator ControlsTutorialShow()
    {
        #region waitStart
        bool waited = false;
        // The loop body runs once: it sets waited and yields a two-second wait in scaled time, so
        // a pause with timeScale 0 holds it.
        while (!waited)
        {
            waited = true;
            yield return new WaitForSeconds(2f);
        }
        #endregion
        Player.local.control.SetStanding();
        // From here on Back is accepted and world selection is enabled.
        controlsTutorialIsOver = true;
        Selector.instance.enabled = true;

        GameInterface.WindowIconsController.SetStart();

        // New players, and saves that began the tutorial, go on with it; otherwise the skip
        // window (AnimationHealper.Standed) asks first.
        if (TutorialHintSystem.Instance.FirstStep.IsComplete || Save.GetSaves().Count == 0)
        {
            TutorialHintSystem.Instance.StartTutorial();
        }
    }

    private ShuteyeWindow shuteyeWindow;

    public void ShowShuteyeWindow(bool show)
    {
        if (show)
        {
            if (shuteyeWindow == null)
            {
                // Loaded from Resources on the first show and parented while keeping its local
                // layout.
                shuteyeWindow = Instantiate(Resources.Load<ShuteyeWindow>("Prefabs/UI/ShuteyeWindow"));
                shuteyeWindow.transform.SetParent(transform, false);
            }
        }
        else
        {
            if (shuteyeWindow != null)
            {
                // Unity's null check reports a destroyed object as null, so the next show creates
                // a new window.
                Destroy(shuteyeWindow.gameObject);
            }
        }
    }

    public void ToggleGameChat()
    {
        // gameChatOpen is only read here and picks the direction of the toggle.
        if (gameChatOpen)
        {
            GameInterface.GameChat.Toggle(false);
        }
        else
        {
            GameInterface.GameChat.Toggle(true);
        }
    }

    public void AssignVisibleKeys()
    {
        // Checks through the static Instance and returns quietly when the icons controller is
        // missing.
        if (GUICanvasSoul.Instance.GameInterface.WindowIconsController == null)
        {
            return;
        }

        var km = KeyBindManager.Instance;

        GameInterface.WindowIconsController.GetJournalIcon.myKey.text = km.ShortKeyHint(InputAction.Journal);
        GameInterface.WindowIconsController.GetMapIcon.myKey.text = km.ShortKeyHint(InputAction.Map);
        GameInterface.WindowIconsController.GetEquipmentIcon.myKey.text = km.ShortKeyHint(InputAction.Equipment);
        GameInterface.WindowIconsController.GetBuildIcon.myKey.text = km.ShortKeyHint(InputAction.Build);
        GameInterface.WindowIconsController.GetBackpackIcon.myKey.text = km.ShortKeyHint(InputAction.OpenInventory);
    }

    /// <summary>
    /// Closes at most one thing: the special windows if any are open, otherwise the last regular
    /// window. It then hides the map icon and timer while _isSummer is true and shows them when it
    /// is false.
    /// </summary>
    public void SetSummerUI(bool _isSummer)
    {
        if (!IsNoOpenSpecialWindows())
        {
            CloseSpecialWindow();
        }
        else if (!IsNoOpenWindows())
        {
            CloseLastOpenedWindow();
        }

        GameInterface.WindowIconsController.GetMapIcon.SetActive(!_isSummer);
        GameInterface.TimerUI.SetInvisible(_isSummer);
    }

    public void SetFinalUI(bool _isFinal)
    {
        // Final mode is summer mode plus hiding the compass.
        SetSummerUI(_isFinal);
        GameInterface.Compas.SetInvisible(_isFinal);
    }

    public void SetEndingUI(bool _isEnding)
    {
        isEnding = _isEnding;

        // Closes one level of UI the same way SetSummerUI does.
        if (!IsNoOpenSpecialWindows())
        {
            CloseSpecialWindow();
        }
        else if (!IsNoOpenWindows())
        {
            CloseLastOpenedWindow();
        }

        // Turns every interface canvas group off for the ending and back on when it ends.
        GameInterface.ActivateCanvasGroups(!_isEnding, GameInterfaceGroup.All);

        if (_isEnding)
        {
            CameraMovement.instance.ResetRotation();
            QuestPanelUI.Instance.CloseAllTutorials();
        }
    }

    PauseUI PauseUI
    {
        get
        {
            // Cast from the serialized holder on each access, like GameInterface.
            return (PauseUI)pauseUIHolder;
        }
    }

    public void OnApplicationQuit()
    {
        // Without a local player the quit proceeds. Otherwise the quit is cancelled and the pause
        // menu shown, so leaving goes through save and quit.
        if (Player.local == null)
        {
            return;
        }

        Application.CancelQuit();
        SetPause(true);
    }

    public void ShowExceptionWindow(string title)
    {
        // Spawned under GameInterface.Rect outside the window stack, so it neither blocks input
        // nor appears in Back.
        var exceptionMessage = Instantiate(exceptionObject, GameInterface.Rect).GetComponent<SaveExceptionMessage>();
        exceptionMessage.Init(title);
    }

    public void ShowOtherPlayerConnectingMessage(string name)
    {
        // Only the newest message is kept in _otherPlayerConnectingMessage, so Hide destroys that
        // one.
        _otherPlayerConnectingMessage = Instantiate(otherPlayerConnectingMessageObject, transform);
        _otherPlayerConnectingMessage.GetComponentInChildren<OtherPlayerConnectingMessage>().Init(name);
    }
    public void HideOtherPlayerConnectingMessage()
    {
        if (_otherPlayerConnectingMessage != null)
        {
            Destroy(_otherPlayerConnectingMessage);
        }
    }
    GameObject _otherPlayerConnectingMessage;
    public void ShowSkipTutorialWindow()
    {
        // Also spawned outside the window stack; Init is called right after instantiation.
        var skipTutorialWindow = Instantiate(skipTutorialWindowObject, GameInterface.Rect).GetComponent<SkipTutorialWindow>();
        skipTutorialWindow.Init();
    }
}
