/*
 * Runs the main-menu multiplayer panel: it switches between the server browser, host-server and
 * lobby tabs, shows message windows, and starts joins to matches. It hooks into the
 * MultiplayerManager singleton (kick delegate, message event and lobby-status event) on Start and
 * whenever a tab opens. It unhooks on destroy or when the manager reports its own destruction. Tab
 * changes go through OpenNewTab, which closes the tab recorded in currentMultiplayerTab before
 * opening the next. One message window at a time is tracked in curMessageWindow. Joins check the
 * typed password against the stored MatchSettings before the manager is asked, and the join
 * callback fills in the lobby.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking.Match;
using UnityEngine.UI;

public class MultiplayerScreen : MonoBehaviour
{
	public MultiplayerServerBrowser ServerBrowser
	{
		get
		{
			return this.serverBrowserScript;
		}
	}

	public MultiplayerLobby Lobby
	{
		get
		{
			return this.lobbyScript;
		}
	}

	public string CreateServerPassword
	{
		get
		{
			return this.createServerPassword;
		}
		set
		{
			this.createServerPassword = value;
		}
	}

	/// <summary>
	/// Both events start with an empty delegate, so they can be raised with no subscribers without
	/// a null check.
	/// </summary>
	public event Action OnLobbyOpen = delegate { };

	public event Action OnLobbyClose = delegate { };

	private void Start()
	{
		this.Subscibe();
	}

	private void OnDestroy()
	{
		this.CloseMessageWindow();
		this.Unsubscribe();
	}

	/// <summary>
	/// When the manager goes away its hooks are dropped here; the next tab open calls Subscibe
	/// again and reattaches to any new instance.
	/// </summary>
	private void OnMMDestroyed()
	{
		this.Unsubscribe();
	}

	/// <summary>
	/// The static destroyed handler is attached on each call, before the guard. The instance hooks
	/// are attached once per subscription and are retried on later calls while the instance is
	/// null.
	/// </summary>
	private void Subscibe()
	{
		MultiplayerManager.OnMultiplayerManagerDestroyed += this.OnMMDestroyed;
		if (MultiplayerManager.instance == null || this.isSubscibed)
		{
			return;
		}
		this.isSubscibed = true;
		// kickDelegate is a plain field, so this assignment replaces any delegate set before it.
		MultiplayerManager.instance.kickDelegate = new MultiplayerManager.SimpleDelegate(this.Kick);
		MultiplayerManager.instance.InsMessageWindow += this.MessageCommand;
		MultiplayerManager.instance.LobbyConnectionStatusChanged += this.OnLobbyConnectionStatusChanged;
	}

	/// <summary>
	/// The open tab is closed and reset to None first, so a later OpenNewTab does not treat any tab
	/// as already open. The instance hooks are removed only if the manager still exists.
	/// </summary>
	private void Unsubscribe()
	{
		this.CloseCurrentTab();
		this.currentMultiplayerTab = MultiplayerScreen.MultiplayerTab.None;
		this.isSubscibed = false;
		MultiplayerManager.OnMultiplayerManagerDestroyed -= this.OnMMDestroyed;
		if (MultiplayerManager.instance == null)
		{
			return;
		}
		MultiplayerManager.instance.kickDelegate = null;
		MultiplayerManager.instance.InsMessageWindow -= this.MessageCommand;
		MultiplayerManager.instance.LobbyConnectionStatusChanged -= this.OnLobbyConnectionStatusChanged;
	}

	/// <summary>
	/// Disconnected only logs. Connecting and Error replace any tracked window with a new one, and
	/// Connected only closes it. Error also shuts the lobby.
	/// </summary>
	private void OnLobbyConnectionStatusChanged(LobbyConnectionStatus status)
	{
		switch (status)
		{
		case LobbyConnectionStatus.Disconnected:
			Debug.Log("Disconnected");
			break;
		case LobbyConnectionStatus.Connecting:
			this.CloseMessageWindow();
			this.InstMessageWindow("connecting").CreateSafeConnectinMessage();
			break;
		case LobbyConnectionStatus.Connected:
			this.CloseMessageWindow();
			MainMenuCanvasSoul.Instance.OpenMultiplayerScreen("lobby join");
			break;
		case LobbyConnectionStatus.Error:
			this.CloseMessageWindow();
			this.InstMessageWindow("connectionlost");
			this.CloseLobby();
			break;
		}
	}

	/// <summary>
	/// value is a message id for InstMessageWindow, optionally followed by a space and an argument,
	/// as with "kicking".
	/// </summary>
	private void MessageCommand(string value)
	{
		this.CloseMessageWindow();
		this.InstMessageWindow(value);
	}

	/// <summary>
	/// No window is closed first, so curMessageWindow is repointed to the kicked window.
	/// </summary>
	private void Kick()
	{
		this.InstMessageWindow("kicked");
	}

	public void OpenServerBrowser()
	{
		this.Subscibe();
		this.mainScreen.SetActive(true);
		this.hostServerObject.gameObject.SetActive(false);
		this.hostServerSelection.gameObject.SetActive(false);
		this.serverBrowserScript.gameObject.SetActive(true);
		this.serverBrowserSelection.SetActive(true);
		this.currentMultiplayerTab = MultiplayerScreen.MultiplayerTab.ServerBrowser;
		this.serverBrowserScript.PressRefresh(false);
	}

	/// <summary>
	/// The region menu and the three filter dropdowns are closed so none stays open the next time
	/// the browser opens. currentMultiplayerTab is not changed here.
	/// </summary>
	public void CloseServerBrowser()
	{
		if (this.isRegionMenuOpen)
		{
			this.isRegionMenuOpen = false;
			this.SB_RegionMenu.SetActive(false);
		}
		if (this.serverBrowserScript.isModeFilterOpen)
		{
			this.serverBrowserScript.isModeFilterOpen = false;
			this.serverBrowserScript.modeFilterMenu.SetActive(false);
		}
		if (this.serverBrowserScript.isPasswordFilterOpen)
		{
			this.serverBrowserScript.isPasswordFilterOpen = false;
			this.serverBrowserScript.passwordFilterMenu.SetActive(false);
		}
		if (this.serverBrowserScript.isFriendlyFireFilterOpen)
		{
			this.serverBrowserScript.isFriendlyFireFilterOpen = false;
			this.serverBrowserScript.friendlyFireFilterMenu.SetActive(false);
		}
		this.serverBrowserSelection.SetActive(false);
		this.serverBrowserScript.gameObject.SetActive(false);
		this.mainScreen.SetActive(false);
		this.serverBrowserScript.ClearServerList(true);
	}

	public void OpenHostServer()
	{
		this.Subscibe();
		this.mainScreen.SetActive(true);
		this.serverBrowserScript.gameObject.SetActive(false);
		this.serverBrowserSelection.SetActive(false);
		this.hostServerObject.gameObject.SetActive(true);
		this.hostServerSelection.gameObject.SetActive(true);
		this.currentMultiplayerTab = MultiplayerScreen.MultiplayerTab.HostServer;
	}

	public void CloseHostServer()
	{
		this.hostServerSelection.SetActive(false);
		this.hostServerObject.gameObject.SetActive(false);
		this.mainScreen.SetActive(false);
	}

	/// <summary>
	/// Only "host" switches the lobby to host mode; "join", null or any other value leaves its
	/// current mode.
	/// </summary>
	public void OpenLobby(string _type)
	{
		this.Subscibe();
		this.lobbyScreen.SetActive(true);
		this.lobbyScript.gameObject.SetActive(true);
		this.lobbySelection.SetActive(true);
		this.currentMultiplayerTab = MultiplayerScreen.MultiplayerTab.Lobby;
		if (_type != null)
		{
			if (_type == "host")
			{
				this.lobbyScript.SetLobbyToHost();
			}
		}
		this.isLobby = true;
		this.OnLobbyOpen();
	}

	/// <summary>
	/// currentMultiplayerTab is left as it is, so after the Error status path it still reads Lobby.
	/// </summary>
	public void CloseLobby()
	{
		this.lobbySelection.SetActive(false);
		this.lobbyScript.gameObject.SetActive(false);
		this.lobbyScreen.SetActive(false);
		this.lobbyScript.SetLobbyToDefault();
		this.isLobby = false;
		this.OnLobbyClose();
	}

	public void CloseCurrentTab()
	{
		switch (this.currentMultiplayerTab)
		{
		case MultiplayerScreen.MultiplayerTab.ServerBrowser:
			this.CloseServerBrowser();
			break;
		case MultiplayerScreen.MultiplayerTab.HostServer:
			this.CloseHostServer();
			break;
		case MultiplayerScreen.MultiplayerTab.Lobby:
			this.CloseLobby();
			break;
		}
	}

	/// <summary>
	/// Recognised ids are "serverbrowser", "hostserver", "lobby host" and "lobby join". Either
	/// lobby id counts as already open while any lobby is shown. An unknown or null id still closes
	/// the current tab before the log line and leaves currentMultiplayerTab unchanged.
	/// </summary>
	public void OpenNewTab(string _id)
	{
		if ((this.currentMultiplayerTab == MultiplayerScreen.MultiplayerTab.ServerBrowser && _id == "serverbrowser") || (this.currentMultiplayerTab == MultiplayerScreen.MultiplayerTab.HostServer && _id == "hostserver") || (this.currentMultiplayerTab == MultiplayerScreen.MultiplayerTab.Lobby && (_id == "lobby host" || _id == "lobby join")))
		{
			Debug.LogWarning("OpenNewTab - the tab is already opened");
			return;
		}
		this.CloseCurrentTab();
		if (_id != null)
		{
			if (_id == "serverbrowser")
			{
				this.OpenServerBrowser();
				return;
			}
			if (_id == "hostserver")
			{
				this.OpenHostServer();
				return;
			}
			if (_id == "lobby host")
			{
				this.OpenLobby("host");
				return;
			}
			if (_id == "lobby join")
			{
				this.OpenLobby("join");
				return;
			}
		}
		Debug.Log("OpenNewTab(string _id) - wrong _id!");
	}

	/// <summary>
	/// Entry point for tab buttons: plays the click sound, then follows the same path as
	/// OpenNewTab.
	/// </summary>
	public void PressNewTab(string _id)
	{
		BackgroundSound.instance.PlaySound("MouseClick", 0f);
		this.OpenNewTab(_id);
	}

	public void SelectInput()
	{
		this.isInput = true;
	}

	public void DeselectInput()
	{
		this.isInput = false;
	}

	public void StartWaitPing()
	{
		MultiplayerMessageWindow multiplayerMessageWindow = this.InstMessageWindow("connecting");
		multiplayerMessageWindow.StartWaitPing();
	}

	/// <summary>
	/// Instantiates the prefab, parents it under the main-menu canvas and records it as
	/// curMessageWindow without closing the previous one. Callers close the old window first where
	/// needed. The first space-separated word picks the mode. For example, "kicking abc" splits to
	/// ["kicking", "abc"] and calls SetKicking("abc").
	/// </summary>
	public MultiplayerMessageWindow InstMessageWindow(string _type)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.mpMessageWindow, Vector2.zero, Quaternion.identity);
		this.curMessageWindow = gameObject;
		RectTransform component = gameObject.GetComponent<RectTransform>();
		component.SetParent(MainMenuCanvasSoul.Instance.GetComponent<RectTransform>());
		// Scale and position are reset after parenting so the window sits centred at unit scale
		// inside the canvas.
		component.localScale = Vector3.one;
		component.anchoredPosition = Vector2.zero;
		// With StringSplitOptions.None, a bare "kicking" gives a one-element array, and array[1]
		// then throws.
		string[] array = _type.Split(new string[]
		{
			" "
		}, StringSplitOptions.None);
		MultiplayerMessageWindow component2 = gameObject.GetComponent<MultiplayerMessageWindow>();
		component2.mpScreen = this;
		switch (array[0])
		{
		case "connectionlost":
			component2.SetConnectionLost();
			return component2;
		case "connecting":
			component2.SetConnecting();
			return component2;
		case "timeout":
			component2.SetTimeout();
			return component2;
		case "kicking":
			component2.SetKicking(array[1]);
			return component2;
		case "kicked":
			component2.SetKicked();
			return component2;
		case "invited":
			component2.SetInvited();
			return component2;
		case "enterpassword":
			component2.SetEnterPassword();
			return component2;
		case "wrongpassword":
			component2.SetWrongPassword();
			return component2;
		case "creatingserver":
			component2.SetCreatingServer();
			return component2;
		case "incorrectversion":
			component2.VersionIncorrect();
			return component2;
		case "connectionerror":
			component2.SetConnectionError();
			return component2;
		}
		// An unknown type still returns the window after closing it, and curMessageWindow keeps
		// pointing at it.
		Debug.LogError("inst message window - wrong message type");
		component2.CloseWindow();
		return component2;
	}

	/// <summary>
	/// The reference is cleared only when the window's OnCancel returns true; a window that refuses
	/// stays tracked.
	/// </summary>
	public void CancelMessageWindow()
	{
		if (this.curMessageWindow != null)
		{
			bool flag = this.curMessageWindow.GetComponent<MultiplayerMessageWindow>().OnCancel();
			if (flag)
			{
				this.curMessageWindow = null;
			}
		}
		else
		{
			Debug.LogWarning("CloseMessageWindow - no MessageWindow to cancel!");
		}
	}

	public void CloseMessageWindow()
	{
		if (this.curMessageWindow != null)
		{
			this.curMessageWindow.GetComponent<MultiplayerMessageWindow>().CloseWindow();
			this.curMessageWindow = null;
		}
		else
		{
			Debug.LogWarning("CloseMessageWindow - no MessageWindow to close!");
		}
	}

	/// <summary>
	/// Settings are stored first because Join and OnJoined read m_MatchSettings. An unprotected
	/// match joins with string.Empty. That passes the check only if the stored password is also
	/// empty, since a null password differs from string.Empty.
	/// </summary>
	public void OnJoinToServer(MultiplayerScreen.MatchSettings settings)
	{
		this.m_MatchSettings = settings;
		if (settings.isPassword)
		{
			this.InstMessageWindow("enterpassword");
		}
		else
		{
			this.Join(settings.connInfo, string.Empty);
		}
	}

	/// <summary>
	/// The password is compared locally; on mismatch the wrongpassword window is shown and the
	/// manager is never called. This overload forwards the password to JoinGame.
	/// </summary>
	public void Join(MatchInfoSnapshot desc, string password)
	{
		if (password != this.m_MatchSettings.password)
		{
			this.CloseMessageWindow();
			this.InstMessageWindow("wrongpassword");
			return;
		}
		MultiplayerManager.instance.JoinGame(desc, password, new MultiplayerManager.ResponseDelegate(this.OnJoined));
	}

	/// <summary>
	/// Same local password check, but the ConnInfo path does not pass the password to JoinGame.
	/// </summary>
	public void Join(ConnInfo info, string password)
	{
		if (password != this.m_MatchSettings.password)
		{
			this.CloseMessageWindow();
			this.InstMessageWindow("wrongpassword");
			return;
		}
		MultiplayerManager.instance.JoinGame(info, new MultiplayerManager.ResponseDelegate(this.OnJoined));
	}

	/// <summary>
	/// Skips the password check and m_MatchSettings. The callback reads the room name from the
	/// manager instead.
	/// </summary>
	public void JoinByInvite(ConnInfo info)
	{
		MultiplayerManager.instance.JoinGame(info, new MultiplayerManager.ResponseDelegate(this.OnJoinedByInvite));
	}

	/// <summary>
	/// Waits frame by frame while isMessage is true, then shows the message. Only "connecting" also
	/// gets the safe-connecting setup.
	/// </summary>
	private IEnumerator SafeConnectingMessage(string messageId)
	{
		if (this.isMessage)
		{
			while (this.isMessage)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		MultiplayerMessageWindow message = this.InstMessageWindow(messageId);
		if (!(messageId != "connecting"))
		{
			message.CreateSafeConnectinMessage();
		}
		yield break;
	}

	/// <summary>
	/// On failure the window is swapped for wrongpassword once no message is showing. On success
	/// the room name is set on the manager before the lobby is filled with the stored match name.
	/// </summary>
	private void OnJoined(bool success)
	{
		if (!success)
		{
			this.CloseMessageWindow();
			base.StartCoroutine(this.SafeConnectingMessage("wrongpassword"));
			return;
		}
		MultiplayerManager.instance.roomName = this.m_MatchSettings.matchName;
		this.lobbyScript.LobbyJoinSettings(this.m_MatchSettings.matchName);
	}

	private void OnJoinedByInvite(bool success)
	{
		if (!success)
		{
			this.CloseMessageWindow();
			base.StartCoroutine(this.SafeConnectingMessage("wrongpassword"));
			return;
		}
		this.lobbyScript.LobbyJoinSettings(MultiplayerManager.instance.roomName);
	}

	/// <summary>
	/// Ignored while the list is refreshing. Open filter dropdowns are closed so that only the
	/// region menu can be open, and then the region menu is toggled.
	/// </summary>
	public void ShowRegionMenu()
	{
		if (this.serverBrowserScript.refreshing)
		{
			return;
		}
		BackgroundSound.instance.PlaySound("MouseClick", 0f);
		if (this.serverBrowserScript.isModeFilterOpen)
		{
			this.serverBrowserScript.isModeFilterOpen = false;
			this.serverBrowserScript.modeFilterMenu.SetActive(false);
		}
		if (this.serverBrowserScript.isPasswordFilterOpen)
		{
			this.serverBrowserScript.isPasswordFilterOpen = false;
			this.serverBrowserScript.passwordFilterMenu.SetActive(false);
		}
		if (this.serverBrowserScript.isFriendlyFireFilterOpen)
		{
			this.serverBrowserScript.isFriendlyFireFilterOpen = false;
			this.serverBrowserScript.friendlyFireFilterMenu.SetActive(false);
		}
		this.isRegionMenuOpen = !this.isRegionMenuOpen;
		this.SB_RegionMenu.SetActive(this.isRegionMenuOpen);
	}

	/// <summary>
	/// Ids 0 to 3 map to AUTO, NA (MMRegion.US), EU and AP. Any other id changes nothing, but the
	/// list still refreshes and the menu still closes.
	/// </summary>
	public void MenuRegionSet(int _id)
	{
		BackgroundSound.instance.PlaySound("MouseClick", 0f);
		switch (_id)
		{
		case 0:
			this.SB_RegionMenuNameText.text = "AUTO";
			MultiplayerManager.instance.ChangeMMHost(MMRegion.AUTO);
			break;
		case 1:
			this.SB_RegionMenuNameText.text = "NA";
			MultiplayerManager.instance.ChangeMMHost(MMRegion.US);
			break;
		case 2:
			this.SB_RegionMenuNameText.text = "EU";
			MultiplayerManager.instance.ChangeMMHost(MMRegion.EU);
			break;
		case 3:
			this.SB_RegionMenuNameText.text = "AP";
			MultiplayerManager.instance.ChangeMMHost(MMRegion.AP);
			break;
		}
		this.serverBrowserScript.PressRefresh(false);
		this.isRegionMenuOpen = false;
		this.SB_RegionMenu.SetActive(false);
	}

	/// <summary>
	/// Set by OnJoinToServer and read by both Join overloads and OnJoined.
	/// </summary>
	public MultiplayerScreen.MatchSettings m_MatchSettings;

	public string defaultServerName = string.Empty;

	public string createServerName = string.Empty;

	/// <summary>
	/// Starts at None; it is set by the Open methods and reset by Unsubscribe.
	/// </summary>
	private MultiplayerScreen.MultiplayerTab currentMultiplayerTab;

	[SerializeField]
	private GameObject mpMessageWindow;

	[SerializeField]
	private GameObject mainScreen;

	[SerializeField]
	private GameObject lobbyScreen;

	[SerializeField]
	private GameObject serverBrowserSelection;

	[SerializeField]
	private GameObject hostServerSelection;

	[SerializeField]
	private GameObject lobbySelection;

	public GameObject SB_RegionMenu;

	[SerializeField]
	public Text SB_RegionMenuNameText;

	/// <summary>
	/// The one message window that CloseMessageWindow and CancelMessageWindow act on.
	/// </summary>
	private GameObject curMessageWindow;

	public CanvasGroup thisCanvasGroup;

	[SerializeField]
	private MultiplayerHostServer hostServerObject;

	[SerializeField]
	private MultiplayerServerBrowser serverBrowserScript;

	[SerializeField]
	private MultiplayerLobby lobbyScript;

	[SerializeField]
	private Text serverBrowserText;

	[SerializeField]
	private Text hostServerText;

	[SerializeField]
	private Text lobbyText;

	public bool isInput;

	public bool isLobby;

	/// <summary>
	/// Polled by SafeConnectingMessage; this class never sets it.
	/// </summary>
	public bool isMessage;

	public bool isRegionMenuOpen;

	private bool isSubscibed;

	private string createServerPassword = string.Empty;

	/// <summary>
	/// Value type, so m_MatchSettings holds its own copy of what is passed to OnJoinToServer.
	/// </summary>
	public struct MatchSettings
	{
		public MatchInfoSnapshot description;

		public string matchName;

		public string password;

		public bool isPassword;

		public bool isPvP;

		public ConnInfo connInfo;
	}

	private enum MultiplayerTab
	{
		None,
		ServerBrowser,
		HostServer,
		Lobby
	}
}
