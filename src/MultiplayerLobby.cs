/*
 * Drives the multiplayer lobby screen: it fills a fixed row of player slots, a mode and host
 * header and a chat log from events raised by MultiplayerManager.instance, and sends ready and
 * chat messages back through its LocalConnection. Subscribe hooks the manager's events once and
 * resets the screen, and it runs from Start and again at the top of SetLobbyToHost and
 * LobbyJoinSettings, so those entry points work in any order. Slot contents are mirrored in the
 * manager's playersLobbyList, where each PlayerInfo.number is the slot index, and lookups by
 * connection id go through that list. UnSubscribe runs on destroy and when the manager reports its
 * own destruction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerLobby : MonoBehaviour
{
    [SerializeField]
    private MultiplayerScreen mpScreen;
    [SerializeField]
    private Text serverNameText;
    [SerializeField]
    private Text hostNameText;
    [SerializeField]
    private Text modeNameText;
    [SerializeField]
    private GameObject chatTextObject;
    private Text chatText;
    [SerializeField]
    private InputField chatInput;
    private string curChatText = string.Empty;
    public bool chatHover;

    private MultiplayerPlayerListLine myPlayerListLine;
    [SerializeField]
    private MultiplayerPlayerListLine[] playerListLines = new MultiplayerPlayerListLine[8];

    [SerializeField]
    private GameObject startGameObject;
    [SerializeField]
    private GameObject cancelGameObject;
    /// <summary>
    /// Cancel button's original position, cached in Subscribe so the host layout can put it back
    /// after the join layout moved it onto the start button's spot.
    /// </summary>
    private Vector2 cancelGamePos = Vector2.zero;

    private bool isSubscibed;
    private bool isHost; // its me
    private bool tooManyCharactersActive;

    /// <summary>
    /// Copied from the manager in Subscribe, so it stays empty until a subscription has succeeded.
    /// </summary>
    private string myNickname = string.Empty;

    private void Start()
    {
        MultiplayerManager.OnMultiplayerManagerDestroyed += this.OnMMDestroyed;

        this.Subscribe();
    }

    private void OnDestroy()
    {
        MultiplayerManager.OnMultiplayerManagerDestroyed -= this.OnMMDestroyed;

        this.UnSubscribe();
    }

    private void Subscribe()
    {
        // Returning when already subscribed keeps the += handlers below from being attached twice,
        // which would double every chat line and player row.
        if (MultiplayerManager.instance == null || this.isSubscibed) { return; }
        this.isSubscibed = true;

        this.cancelGamePos = this.cancelGameObject.GetComponent<RectTransform>().anchoredPosition;

        this.chatText = this.chatTextObject.GetComponent<Text>();

        this.myNickname = MultiplayerManager.instance.localNickname;

        this.SetLobbyToDefault();

        MultiplayerManager.instance.OnPlayerConnectedEvent += this.OnPlayerConnectedAction;
        MultiplayerManager.instance.OnReplacedLobbyPlayer += this.ReplacePlayerConnId;
        MultiplayerManager.instance.OnLobbyInforeceivedEvent += this.OnLobbyInfoAction;
        MultiplayerManager.instance.OnReadyPressedEvent += this.SetPlayerReadyTo;
        MultiplayerManager.instance.OnPlayerDisconnectedEvent += this.OnPlayerDisconnectAction;
        MultiplayerManager.instance.RTTUpdated += this.SetPlayersPing;

        // The chat hooks are plain delegate fields, so assigning replaces any handler already
        // there instead of adding to it.
        MultiplayerManager.instance.onChatMessage = new MultiplayerManager.OnChatMessageDelegate(this.OuternalChatMessage);
        MultiplayerManager.instance.onSystemMessage = new MultiplayerManager.OnChatMessageDelegate(this.OuternalSystemMessage);

        this.startGameObject.GetComponent<Button>().interactable = true;
    }
    private void UnSubscribe()
    {
        // The flag is cleared before the null check so that a later Subscribe can hook a new
        // manager even when the old one is already gone.
        this.isSubscibed = false;
        if (MultiplayerManager.instance == null) { return; }
        MultiplayerManager.instance.onSystemMessage = null;
        MultiplayerManager.instance.onChatMessage = null;
        MultiplayerManager.instance.OnLobbyInforeceivedEvent -= this.OnLobbyInfoAction;
        MultiplayerManager.instance.OnPlayerConnectedEvent -= this.OnPlayerConnectedAction;
        MultiplayerManager.instance.OnReplacedLobbyPlayer -= this.ReplacePlayerConnId;
        MultiplayerManager.instance.OnReadyPressedEvent -= this.SetPlayerReadyTo;
        MultiplayerManager.instance.OnPlayerDisconnectedEvent -= this.OnPlayerDisconnectAction;
        MultiplayerManager.instance.RTTUpdated -= this.SetPlayersPing;
    }
    private void OnMMDestroyed()
    {
        this.UnSubscribe();
    }

    private void ReplacePlayerConnId(int oldConnId, int newConnId)
    {
        // Only the first taken slot holding the old id is rewritten; the matching PlayerInfo in
        // playersLobbyList is left as it is.
        foreach(var a in this.playerListLines)
        {
            if(a.isTaken && a.connectionId == oldConnId)
            {
                a.connectionId = newConnId;
                break;
            }
        }
    }

    /// <summary>
    /// The sender id is ignored; system text is only shown in grey.
    /// </summary>
    private void OuternalSystemMessage(int a, string b)
    {
        this.AddChatSystemMessage(b);
    }

    #region info receive
    private void OnLobbyInfoAction(PlayerInfo[] p_info)
    {
        for (int i = 0; i < p_info.Length; i++)
        {
            // Entries whose number falls outside 0 to Length-1 are skipped, so they reach neither
            // a slot nor playersLobbyList.
            if (p_info[i].number < 0 || p_info[i].number >= this.playerListLines.Length) { continue; }
            this.playerListLines[p_info[i].number].SetPlayer(p_info[i].playerName, p_info[i].isReady, 0, p_info[i].connId);
            MultiplayerManager.instance.playersLobbyList.Add(p_info[i]);
        }
        // First throws if no slot carries the local InfoConnId, so the received list must include
        // this client.
        this.myPlayerListLine = this.playerListLines.First(x => x.connectionId == MultiplayerManager.instance.InfoConnId);

        // Only the two listed modes change the text; any other mode leaves the previous label.
        switch (Profile.currentMode)
        {
            case GameMode.Norm:
                this.modeNameText.text = "MainMenu:Mode".T().ToUpper() + ": " + "MainMenu:Mode:Classic".T().ToUpper();
                break;
            case GameMode.EZ:
                this.modeNameText.text = "MainMenu:Mode".T().ToUpper() + ": " + "MainMenu:Mode:Easy".T().ToUpper();
                break;
        }
    }

    private void OnPlayerDisconnectAction(string playerName, int connId)
    {
        PlayerInfo p_info = new PlayerInfo()
        {
            connId = 0,
            rtt = 0f,
            playerName = string.Empty,
            isReady = false,
            number = 0
        };
        // A non-matching entry marks the placeholder with -1, and a match replaces the placeholder
        // with the list's own object and stops, so a matched player leaves a real connId and -1
        // means the examined entries held no match.
        foreach (PlayerInfo playerInfo in MultiplayerManager.instance.playersLobbyList)
        {
            if (playerInfo.connId == connId)
            {
                p_info = playerInfo; break;
            }
            else p_info.connId = -1;
        }
        if (p_info.connId == -1) { return; }

        // Removing the list's own object matters, because a copy with equal fields would not be
        // the same reference.
        MultiplayerManager.instance.playersLobbyList.Remove(p_info);
        // The freed slot is found through the stored number, which AddPlayer set to the slot
        // index.
        this.playerListLines[p_info.number].SetEmpty();

        var a = "MainMenu:Multiplayer:Chat:HasLeft".T("[username]", p_info.playerName).ToUpper();
        this.AddChatSystemMessage(a);
    }

    private void OnPlayerConnectedAction(string playerName, int connId)
    {
        this.AddPlayer(playerName, false, 0, connId);
    }

    #endregion

    public void SetLobbyToHost()
    {
        this.Subscribe();

        // The server name comes from the create screen, because the host has no received lobby
        // info to read it from.
        this.serverNameText.text = this.mpScreen.createServerName;
        this.hostNameText.text = "MainMenu:Multiplayer:Lobby:Host".T().ToUpper() + ": " + myNickname.ToUpper();
        switch (Profile.currentMode)
        {
            case GameMode.Norm:
                this.modeNameText.text = "MainMenu:Mode".T().ToUpper() + ": " + "MainMenu:Mode:Classic".T().ToUpper();
                break;
            case GameMode.EZ:
                this.modeNameText.text = "MainMenu:Mode".T().ToUpper() + ": " + "MainMenu:Mode:Easy".T().ToUpper();
                break;
        }
        this.startGameObject.SetActive(true);

        this.cancelGameObject.GetComponent<RectTransform>().anchoredPosition = this.cancelGamePos;
        this.cancelGameObject.GetComponentInChildren<Text>().text = "MainMenu:Multiplayer:Lobby:CancelGame".T().ToUpper();

        this.isHost = true;

        // Own slot is set before AddPlayer so the kick check there leaves it out; after the reset
        // in Subscribe slot 0 is the first free one, so the host lands exactly there.
        this.myPlayerListLine = this.playerListLines[0];
        this.AddPlayer(myNickname, false, 0, MultiplayerManager.instance.InfoConnId);
    }

    public void LobbyJoinSettings(string _servername)
    {
        this.Subscribe();

        this.serverNameText.text = _servername;
        // Slot 0 is read as the host's name, because the host always takes the first slot.
        this.hostNameText.text = "MainMenu:Multiplayer:Lobby:Host".T().ToUpper() + ": " + this.playerListLines[0].myNickname;

        this.startGameObject.SetActive(false);

        // The join layout hides start and moves cancel onto its spot, relabelled as quit.
        this.cancelGameObject.GetComponent<RectTransform>().anchoredPosition = this.startGameObject.GetComponent<RectTransform>().anchoredPosition;
        this.cancelGameObject.GetComponentInChildren<Text>().text = "MainMenu:Multiplayer:Lobby:QuitGame".T().ToUpper();

        var a = "MainMenu:Multiplayer:Chat:HasJoined".T("[username]", this.myNickname).ToUpper();
        this.AddChatSystemMessage(a);
    }

    public void SetLobbyToDefault()
    {
        // Dashes fill the header until host or join settings supply real values.
        this.serverNameText.text = "—";
        this.hostNameText.text = "MainMenu:Multiplayer:Lobby:Host".T().ToUpper() + ": " + "—";
        this.modeNameText.text = "MainMenu:Mode".T().ToUpper() + ": " + "—";

        if(this.playerListLines != null && this.playerListLines.Any())
        {
            foreach (MultiplayerPlayerListLine line in this.playerListLines)
            {
                if (line != null)
                {
                    line.SetEmpty();
                }
            }
        }
        if(this.myPlayerListLine != null)
        {
            this.myPlayerListLine = null;
        }

        // chatText is fetched in Subscribe just before this call, so clearing it needs that lookup
        // to have run first.
        this.chatText.text = string.Empty;
    }

    public void AddPlayer(string _name, bool _isready, int _ping, int connId)
    {
        // Fills the first free slot only; when every slot is taken nothing is added and no join
        // message appears.
        for (int i = 0; i < this.playerListLines.Length; i++)
        {
            if (!this.playerListLines[i].isTaken)
            {
                this.playerListLines[i].SetPlayer(_name, _isready, _ping, connId);

                if (this.isHost)
                {
                    // The host sees a kick control on every other row but never on their own.
                    if (this.playerListLines[i] != this.myPlayerListLine)
                    {
                        this.playerListLines[i].SetKickVisible();
                    }
                }

                string text = "MainMenu:Multiplayer:Chat:HasJoined".T("[username]", _name).ToUpper();
                AddChatSystemMessage(text);

                // number records the slot index i so a later disconnect can empty the same row.
                var playerInfo = new PlayerInfo
                {
                    isReady = false,
                    playerName = _name,
                    number = i,
                    rtt = 0f,
                    connId = connId
                };
                MultiplayerManager.instance.playersLobbyList.Add(playerInfo);

                break;
            }
        }
    }

    private PlayerInfo getInfo(int connId)
    {
        // Returns null when the manager is gone or when List.Find sees no entry with that connId.
        if(MultiplayerManager.instance == null) { return null; }
        return MultiplayerManager.instance.playersLobbyList.Find(x => x.connId == connId);
    }

    public void SetPlayersPing()
    {
        // Each taken slot with a matching PlayerInfo gets its ping from that entry's rtt; slots
        // with no entry keep their old value.
        if (this.playerListLines == null || !this.playerListLines.Any()) { return; }
        for (int i = 0; i < this.playerListLines.Length; i++)
        {
            if (this.playerListLines[i] != null && this.playerListLines[i].isTaken)
            {
                var _info = this.getInfo(this.playerListLines[i].connectionId);
                if (_info != null)
                {
                    this.playerListLines[i].SetPingTo(this.getInfo(this.playerListLines[i].connectionId).rtt);
                }
            }
        }
    }

    public void SetPlayerReadyTo(int _connId, bool _isready)
    {
        // Only the first slot whose connectionId matches changes, whether that slot is taken or
        // not.
        for (int i = 0; i < this.playerListLines.Length; i++)
        {
            if (this.playerListLines[i].connectionId == _connId)
            {
                this.playerListLines[i].SetReadyTo(_isready);
                break;
            }
        }
    }

    private void OuternalChatMessage(int senderNetId, string textMessage)
    {
        var _info = MultiplayerManager.instance.playersLobbyList.Find(x => x.connId == senderNetId);
        // A sender missing from playersLobbyList is shown under the name "player".
        this.AddChatPlayerMessage(_info == null ? "player" : _info.playerName, textMessage);
    }

    #region Chat
    /// <summary>
    /// The flag stays set for one second, so pasting long text repeatedly shows the red error at
    /// most once in that window.
    /// </summary>
    private IEnumerator TooManyCharactersCooldown()
    {
        this.tooManyCharactersActive = true;
        this.AddChatErrorMessage("Message:TooManyCharacters".T().ToUpper());

        yield return YieldContainer.Get(1f);

        this.tooManyCharactersActive = false;
    }

    public void ChatOnInput(string _text)
    {
        // Input beyond 400 characters is cut back to the first 400 on each change, e.g. a
        // 450-character paste keeps characters 0 to 399.
        if (_text.Length > 400)
        {
            this.chatInput.text = _text.Substring(0, 400);

            if (!this.tooManyCharactersActive)
            {
                StartCoroutine(this.TooManyCharactersCooldown());
            }
        }
    }
    public void ChatInputEnd(string _text)
    {
        // Which key is held when the edit ends decides the outcome: Escape restores the saved
        // draft, Enter sends, anything else saves the current text as the draft.
        if (Input.GetKey(KeyCode.Escape))
        {
            this.chatInput.text = this.curChatText;
            StartCoroutine(this.InputDeselectDelay());
        }
        else if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
        {
            _text = _text.Trim();

            this.chatInput.text = string.Empty;
            this.curChatText = string.Empty;

            if (_text != string.Empty)
            {
                // The own message is echoed locally right away and also sent to the server tagged
                // with this client's connection id.
                this.AddChatPlayerMessage(this.myNickname, _text);

                var _mess = new ChatMessage
                {
                    senderConnId = MultiplayerManager.instance.InfoConnId,
                    textMessage = _text
                };
                MultiplayerManager.instance.LocalConnection.Send((short)CustomMsgType.ChatMessageServer, _mess);
            }
            // Focus goes back to the field so several messages can be typed in a row.
            this.chatInput.ActivateInputField();
        }
        else
        {
            this.curChatText = this.chatInput.text;
        }
    }

    private IEnumerator InputDeselectDelay()
    {
        // The selection is cleared only after the current frame has finished, not inside the
        // edit-end callback.
        yield return new WaitForEndOfFrame();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }

    public void AddChatSystemMessage(string _text)
    {
        // Wraps the text in a rich-text colour tag built from the RGBA hex of the "grey" colour.
        _text = "<color=#" + ColorUtility.ToHtmlStringRGBA(Singleton<ColorSystem>.GetInstance().GetColor("grey")) + ">" + _text + "</color>";
        this.MainChatMessageAdder(_text);
    }

    public void AddChatErrorMessage(string _text)
    {
        _text = "<color=#" + ColorUtility.ToHtmlStringRGBA(Singleton<ColorSystem>.GetInstance().GetColor("red")) + ">" + _text + "</color>";
        this.MainChatMessageAdder(_text);
    }

    public void AddChatPlayerMessage(string _nickname, string _text)
    {
        // Produces lines like "ALICE:  hello"; only the nickname is upper-cased, the message keeps
        // its case.
        _text = _nickname.ToUpper() + ":  " + _text;
        this.MainChatMessageAdder(_text);
    }

    private void MainChatMessageAdder(string _text)
    {
        // A newline is added only between entries, so the log never starts with a blank line.
        if (this.chatText.text != string.Empty)
        {
            this.chatText.text += "\n";
        }

        this.chatText.text += _text;
        // When the log exceeds 5000 characters, the text up to and including the first newline,
        // the oldest line, is dropped until the length fits.
        while (this.chatText.text.Length > 5000)
        {
            var _ind = this.chatText.text.IndexOf("\n");
            this.chatText.text = this.chatText.text.Substring(_ind + 1);
        }
    }
    #endregion

    public void PressReady()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0f);

        // The new state is the opposite of what the own slot shows now; both reads happen before
        // SetPlayerReadyTo changes the slot, so the sent value and the shown value agree.
        var playerReadyMessage = new OnPlayerReadyMessage
        {
            connId = MultiplayerManager.instance.InfoConnId,
            isReady = !(this.myPlayerListLine.isReady)
        };
        MultiplayerManager.instance.LocalConnection.Send((short)CustomMsgType.OnPlayerReadyToServer, playerReadyMessage);
        this.SetPlayerReadyTo(MultiplayerManager.instance.InfoConnId, !this.myPlayerListLine.isReady);
    }

    private void CheckAllReady()
    {
        int num = 0;
        int num2 = 0;
        for (int i = 0; i < this.playerListLines.Length; i++)
        {
            if (this.playerListLines[i].isTaken)
            {
                num++;
                if (this.playerListLines[i].isReady)
                {
                    num2++;
                }
            }
        }
        // Start is enabled only when every taken slot is ready; with no taken slots both counts
        // are 0, so it is enabled as well.
        if (num2 == num)
        {
            this.startGameObject.GetComponent<Button>().interactable = true;
        }
        else
        {
            this.startGameObject.GetComponent<Button>().interactable = false;
        }
    }

    public void PressCancel()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0f);

        MainMenuCanvasSoul.Instance.CloseStartGameWindow();

        // The window is closed even when the manager is gone; disconnecting only happens when it
        // exists.
        if (MultiplayerManager.instance != null)
            MultiplayerManager.instance.Disconnect(false);
    }

    public void PressStart()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0f);

        Debug.Log("MULTIPLAYER START");
        MultiplayerManager.instance.LaunchGame();
    }

    public void PressInvite()
    {
        // Opens the Steam overlay's invite dialog for the lobby id held by the manager.
        SteamFriends.ActivateGameOverlayInviteDialog(MultiplayerManager.instance.m_Lobby);
    }
}
