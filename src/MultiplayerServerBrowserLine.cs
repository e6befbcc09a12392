/*
 * Draws one server row and turns a double click into a join. The browser instantiates the row,
 * calls SetAttributes with the ServerLine and sets the version, match description and connection
 * info; the row finds its parent MultiplayerScreen in Start. A double click within doubleClickTime
 * runs EnterServer, which checks the version and hands a MatchSettings built from these fields to
 * the screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking.Match;
using UnityEngine.UI;

public class MultiplayerServerBrowserLine : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerClickHandler
{
    private MultiplayerScreen mpScreen;

    [SerializeField]
    private Text serverStateText;

    [SerializeField]
    private Text serverNameText;

    [SerializeField]
    private Text modeText;

    [SerializeField]
    private Text pingText;

    [SerializeField]
    private Text playersText;

    [SerializeField]
    private Image selectionBG;

    [SerializeField]
    private Image clearedIcon;

    [SerializeField]
    private Image pingIcon;

    [SerializeField]
    private Image passwordIcon;

    [SerializeField]
    private Sprite pingBad;

    [SerializeField]
    private Sprite pingNormal;

    [SerializeField]
    private Sprite pingGood;

    public bool isStarted;

    public string serverName = string.Empty;

    public bool isPassword;

    private bool clickCatcher;

    private bool doubleClickWaiterOn;

    private float clickTime;

    public float doubleClickTime = 0.3f;

    public string serverVersion;

    private ServerLine serverLine;

    public MatchInfoSnapshot matchDesc { get; set; }

    public ConnInfo ConnInfo { get; set; }

    private void Start()
    {
        this.mpScreen = GetComponentInParent<MultiplayerScreen>();
    }

    public void SetAttributes(ServerLine line)
    {
        this.serverLine = line;
        string text = line.serverName;
        this.serverNameText.text = text;
        this.serverName = text;
        isPassword = line.isPassword;
        passwordIcon.enabled = line.isPassword;
        // Mode 1 shows the Easy label; any other mode shows Classic.
        modeText.text = ((line.gameMode == 1) ? "MainMenu:Mode:Easy".T() : "MainMenu:Mode:Classic".T()).ToUpper();
        UpdateAttributes(line.ping, line.players);
    }

    public void UpdateAttributes(int _ping, int _players)
    {
        // Ping below 50 gets the good icon, 50 to 199 the normal one and 200 or more the bad one;
        // 120 shows normal.
        if (_ping < 50)
        {
            pingIcon.sprite = pingGood;
        }
        else if (_ping < 200)
        {
            pingIcon.sprite = pingNormal;
        }
        else pingIcon.sprite = pingBad;
        pingText.text = _ping + " " + LocalizationSystem.GetInstance().GetText("Simple:PingMS").ToUpper();
        // The player count is shown against a fixed capacity of 8.
        playersText.text = _players.ToString("0") + "/8";
    }

    public void OnSelect(BaseEventData eventData)
    {
        this.selectionBG.color = new Color(1, 1, 1, 0.2f);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        this.selectionBG.color = new Color(1, 1, 1, 0);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Each click flips clickCatcher; the first one also starts the waiter, which records the
        // flipped state, so a second click inside the window makes them differ and triggers the
        // join.
        clickCatcher = !clickCatcher;
        if (!doubleClickWaiterOn) StartCoroutine(DoubleClickWaiter());
    }

    private System.Collections.IEnumerator DoubleClickWaiter()
    {
        doubleClickWaiterOn = true;
        bool clickState = clickCatcher;
        // clickTime adds frame time until it reaches doubleClickTime, about 18 frames at 60 fps
        // for 0.3 seconds, and is reset to zero at the end so the next waiter starts afresh.
        while (clickTime < doubleClickTime)
        {
            clickTime += Time.deltaTime;
            if (clickCatcher != clickState)
            {
                EnterServer();
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        doubleClickWaiterOn = false;
        clickTime = 0;
        yield break;
    }

    public void EnterServer()
    {
        // A version other than MultiplayerManager.version shows the incorrect-version message and
        // does not join.
        if (this.serverVersion != MultiplayerManager.version)
        {
            mpScreen.InstMessageWindow("incorrectversion");
            return;
        }
        BackgroundSound.instance.PlaySound("MouseClick", 0f);
        var M = new MultiplayerScreen.MatchSettings();
        M.description = this.matchDesc;
        M.connInfo = this.ConnInfo;
        M.matchName = this.serverName;
        M.isPvP = true;
        M.isPassword = this.isPassword;
        // The password comes from the stored ServerLine, so SetAttributes must have run before a
        // join.
        M.password = this.serverLine.password;
        this.mpScreen.OnJoinToServer(M);
    }
}
