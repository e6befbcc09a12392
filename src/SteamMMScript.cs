/*
 * Joins Steam lobbies requested through a lobby invite, a rich-presence join or a "+connect_lobby"
 * launch argument, then passes the lobby's connection data to the main menu. Each request goes
 * through `LobbyJoining`. In the main menu it calls `JoinLobby` at once. Elsewhere it saves,
 * disconnects, loads the main menu, waits for it, and then joins. The join is bound to
 * `OnLobbyEnterCallResult`, so `OnLobbyEnterResult` reads the lobby metadata into fields and calls
 * `JoinByInvite`. Callbacks are created in `OnEnable`, and `Start` initialises the required
 * `SteamScript`.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

[RequireComponent(typeof(SteamScript))]
public class SteamMMScript : MonoBehaviour
{
	string[] commandLine;
	/// <summary>
	/// Last requested or entered lobby; each join path overwrites it.
	/// </summary>
	private CSteamID m_Lobby;
	/// <summary>
	/// Callback and call result objects are held in fields so that they stay registered with
	/// Steamworks.NET.
	/// </summary>
	protected Callback<GameLobbyJoinRequested_t> m_LobbyInvite;
	protected Callback<GameRichPresenceJoinRequested_t> m_RichPresenceInvite;
	protected Callback<LobbyEnter_t> m_LobbyEntered;
	private CallResult<LobbyEnter_t> OnLobbyEnterCallResult;
	/// <summary>
	/// Filled from lobby metadata in `OnLobbyEnterResult` and copied into `ConnInfo`.
	/// </summary>
	private string EXIP;
	private string INIP;
	private ulong Guid;
	private string INIPv6;
	private string password;
	private void OnEnable()
	{
		m_LobbyEntered = Callback<LobbyEnter_t>.Create(OnLobbyEnter);
		m_LobbyInvite = Callback<GameLobbyJoinRequested_t>.Create(OnLobbyInvite);
		m_RichPresenceInvite = Callback<GameRichPresenceJoinRequested_t>.Create(GameRichPresenceInvite);
		OnLobbyEnterCallResult = CallResult<LobbyEnter_t>.Create(OnLobbyEnterResult);
		// Steam starts the game with "+connect_lobby <id>" to join that lobby at start-up. The id
		// must be a decimal 64-bit id, or Convert throws.
		commandLine = System.Environment.GetCommandLineArgs();
		// Index 0 is the executable path, so the flag and the id are expected at 1 and 2.
		if (commandLine.Length > 2 && commandLine[1] == "+connect_lobby" && commandLine[2].Length > 0)
		{
			m_Lobby = new CSteamID(System.Convert.ToUInt64(commandLine[2]));
			SteamAPICall_t steamAPICall;
			steamAPICall = SteamMatchmaking.JoinLobby(m_Lobby);
			// Binds this join's call handle so that its completion reaches `OnLobbyEnterResult`.
			OnLobbyEnterCallResult.Set(steamAPICall);
		}		
	}
    void Start()
    {
		GetComponent<SteamScript>().Init();
		SteamUtils.SetOverlayNotificationPosition(ENotificationPosition.k_EPositionBottomLeft);

	}

	/// <summary>
	/// Failure callback for `Save.Saving`. It logs each exception, shows the error window, freezes
	/// time and clears `Save.lastSave`. A null list returns without any of that.
	/// </summary>
	void SaveFail(List<System.Exception> excList)
	{
		if (excList == null) return;
		foreach (var exc in excList)
			Debug.LogError(string.Format("SaveException! (Exc:{0}; Msg:{1}; Stask:{2})", exc, exc.Message, exc.StackTrace));

		GUICanvasSoul.Instance.ShowExceptionWindow(StringExtention.T("Interface:SaveError:Title"));
		Time.timeScale = 0f;
		Save.lastSave = false;
	}

	/// <summary>
	/// The parameter holds the lobby id string. A dead local player is resurrected before saving.
	/// </summary>
	private IEnumerator QuitOnInviteRequested(string pCallback)
	{
		if (Player.local.isDead) { Player.local.Resurrect(); }
		// First try to save and wait if it saved.
		yield return Save.Saving(null, SaveFail, true);
		if (MultiplayerManager.instance)
		{
			// Flags the disconnect as a deliberate quit before calling `Disconnect`.
			MultiplayerManager.instance.quitTrigger = true;
			MultiplayerManager.instance.Disconnect(false);
		}
		// Undoes the `timeScale` of 0 that `SaveFail` may have set.
		Time.timeScale = 1;
		GUICanvasSoul.Instance.ChangeScene(Scenes.MainMenu, 0f);
		Singleton<InitializeScene>.GetInstance().UnloadAllDataBases();
		Singleton<InitializeScene>.ShutDown();
		// The join itself waits until the main menu scene has loaded.
		StartCoroutine(MainMenuOpened(pCallback));
		
	}

	/// <summary>
	/// Fires on any lobby entry and only asks Steam to refresh that lobby's data; joining is
	/// handled by the call result.
	/// </summary>
	private void OnLobbyEnter(LobbyEnter_t pCallback)
	{
		SteamMatchmaking.RequestLobbyData(new CSteamID(pCallback.m_ulSteamIDLobby));
	}
    /// <summary>
    /// Reads keys matchID, EXIP, INIP, INIPv6, Pass, Guid and RN from the entered lobby.
    /// </summary>
    private void OnLobbyEnterResult(LobbyEnter_t pCallback, bool bIOFailure)
    {
		Debug.Log("[" + 504 +" - LobbyEnter] - " + pCallback.m_ulSteamIDLobby +" -- "+ pCallback.m_rgfChatPermissions +" -- "+ pCallback.m_bLocked +" -- "+ pCallback.m_EChatRoomEnterResponse);
		m_Lobby = new CSteamID(pCallback.m_ulSteamIDLobby);
		string matchID = SteamMatchmaking.GetLobbyData(m_Lobby, "matchID");
		EXIP = SteamMatchmaking.GetLobbyData(m_Lobby, "EXIP");
		INIP = SteamMatchmaking.GetLobbyData(m_Lobby, "INIP");
		INIPv6 = SteamMatchmaking.GetLobbyData(m_Lobby, "INIPv6");
		password = SteamMatchmaking.GetLobbyData(m_Lobby, "Pass");
		string Guidstring = SteamMatchmaking.GetLobbyData(m_Lobby, "Guid");
		string RNstring = SteamMatchmaking.GetLobbyData(m_Lobby, "RN");
		// A Guid value that is not a decimal number throws FormatException here, so `JoinByInvite`
		// is never reached.
		Guid = System.Convert.ToUInt64(Guidstring);
		print("Joined Lobby" + pCallback.m_ulSteamIDLobby);
        MainMenuCanvasSoul.Instance.JoinByInvite(new ConnInfo()
        {
            EXIP = EXIP,
            INIP = INIP,
            Guid = Guid,
            INIPv6 = INIPv6,
            password = password,
            matchID = matchID,
            roomName = RNstring
        });
	}

	private void OnLobbyInvite(GameLobbyJoinRequested_t pCallback)
	{
		// Converted to its decimal string so it can share `LobbyJoining` with the rich-presence
		// path, which delivers a string.
		LobbyJoining(pCallback.m_steamIDLobby.ToString());
	}

	private void LobbyJoining(string lobbyId)
	{
		if (SceneManager.GetActiveScene().name == Scenes.MainMenu)
		{
			Debug.Log("[" + 333 + " - LobbyEnter] - " + lobbyId);
			// `lobbyId` must be a decimal 64-bit id, or Convert throws.
			m_Lobby = new CSteamID(System.Convert.ToUInt64(lobbyId));
			SteamAPICall_t steamAPICall;
			steamAPICall = SteamMatchmaking.JoinLobby(m_Lobby);
			OnLobbyEnterCallResult.Set(steamAPICall);
		}
		else{ Debug.Log("вошел в если WG");StartCoroutine(QuitOnInviteRequested(lobbyId)); }
	}
	private IEnumerator MainMenuOpened(string pCallback)
	{
		// Polls once per frame until the main menu scene reports that it has loaded.
		while (!SceneManager.GetSceneByName(Scenes.MainMenu).isLoaded)
		{
			yield return null;
		}	
		m_Lobby = new CSteamID(System.Convert.ToUInt64(pCallback));
		SteamAPICall_t steamAPICall;
		steamAPICall = SteamMatchmaking.JoinLobby(m_Lobby);
		OnLobbyEnterCallResult.Set(steamAPICall);
	}
	private void GameRichPresenceInvite(GameRichPresenceJoinRequested_t pCallback)
	{
		// The rich-presence connect string is used directly as the lobby id.
		LobbyJoining(pCallback.m_rgchConnect);
	}
}
