/*
 * Shows a gathering window with a fixed number of player slots, either 4 for the car terminal or 8
 * for the chamber teleport, tracks who is present and whether each is ready, and fires the
 * terminal once every listed player is ready. SetCar or SetTeleport must run first: they create
 * the slots that AddPlayer, RemovePlayer and CallReady search, and then FillPlayers adds the local
 * player alone, or WorldSync's list when a multiplayer manager exists. The static methods forward
 * network events to the window the canvas holds as curAssembleWindow. Closing goes through the
 * canvas close event, which clears that reference, lifts the movement block and destroys the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using M4Lab;

public class AssembleWindow : MonoBehaviour
{
	/// <summary>
	/// Compared with the id sent by the canvas close event; CloseChamber uses the same literal, so
	/// the two must stay equal.
	/// </summary>
	public string myID = "assemble";
	/// <summary>
	/// Prefab cloned once per slot by CreateSlots.
	/// </summary>
	public AssembleWindowPlayer playerObject;
	public Text windowName;
	public Text timerText;
	public RectTransform gridRect;
	public Button startButton;

	/// <summary>
	/// Null until SetCar or SetTeleport runs, and its length then stays fixed, so the lookup
	/// methods cannot be used before one of those calls.
	/// </summary>
	private AssembleWindowPlayer[] players;
	/// <summary>
	/// The slot PressStart toggles in single player.
	/// </summary>
	private AssembleWindowPlayer myPlayer;

	private GUICanvasSoul canvassoul{
		get { return GUICanvasSoul.Instance; }
	}

	private Q14CarTerminal carTerminal;
	private ChamberRoomTerminal chamberRoomTerminal;

	bool isCar;
	bool isChamberRoom;
	bool isTimer;
	/// <summary>
	/// Set the first time the chamber check passes, so later ready checks cannot start a second
	/// countdown.
	/// </summary>
	bool timerStarted;
	/// <summary>
	/// True while FillPlayers adds the starting list, so AddPlayer holds back the chamber ready
	/// check until the list is complete.
	/// </summary>
	bool isFilling;

	void Start ()
	{
		// Subscribed here and removed in OnDestroy, so a destroyed window gets no close events.
		canvassoul.closeWindowEvent += CloseWindow;
		// Player movement stays blocked while the window is open; CloseWindow releases it.
		canvassoul.moveBlocker = true;
	}

	IEnumerator waitPlayers()
	{
		while (this.enabled)
		{
			yield return YieldContainer.Get(0.5f);
		}
	}

	void CreateSlots(int _count)
	{
		players = new AssembleWindowPlayer[_count];
		for (int i = 0; i < _count; i++)
		{
			var newPlayerObject = Instantiate(playerObject,Vector3.zero, Quaternion.identity) as AssembleWindowPlayer;
			// Passing false keeps the prefab's local values, so the grid layout positions it
			// rather than its world position.
			newPlayerObject.transform.SetParent(gridRect, false);
			newPlayerObject.transform.localScale = Vector3.one;

			// An empty nickname is what marks a slot as free for AddPlayer.
			newPlayerObject.SetEmpty();
			players[i] = newPlayerObject;
		}
	}

	public void SetCar(Q14CarTerminal _terminal)
	{
		isCar = true;
		// The title is a localisation key translated by T and then uppercased.
		windowName.text = "Quest:S14Car_title".T().ToUpper();
		carTerminal = _terminal;
		// Slots must exist before FillPlayers adds anyone.
		CreateSlots (4);
		FillPlayers();
	}
	public void SetTeleport(ChamberRoomTerminal _terminal)
	{
		isChamberRoom = true;
		windowName.text = "Dialog:M3Final:TeleportChamber_label".T().ToUpper();
		chamberRoomTerminal = _terminal;
		CreateSlots (8);
		FillPlayers();
	}

	void FillPlayers()
	{
		isFilling = true;
		// With no multiplayer manager only the local player is added, not ready and marked as
		// current.
		if(!MultiplayerManager.instance)
		{
			AddPlayer(Player.localId.Value, Profile.netNick, GUICanvasSoul.Instance.player.id, false,true);
		}
		if(MultiplayerManager.instance)
		{
			// Every listed player is passed with the current flag set, so myPlayer ends up as the
			// last one added.
			var list = WorldSync.AssemblePlayers;
			foreach(var thisplayer in list)
			{
				if(thisplayer)
				{
					var thisTransport = thisplayer.GetComponent<Transport>();
					// The ready state is restored from the synced ready list keyed by network id,
					// so a window opened late shows who has already pressed start.
					if(isCar) AddPlayer(thisTransport.netId.Value, thisTransport.thisPlayerName, thisplayer.id, WorldSync.carreadylist.Contains(thisTransport.netId.Value), true);
					else if(isChamberRoom) AddPlayer(thisTransport.netId.Value, thisTransport.thisPlayerName, thisplayer.id, WorldSync.chamberRoomList.Contains(thisTransport.netId.Value), true);
				}
			}
		}
		isFilling = false;
		// With nobody listed yet every slot is empty, and the check would pass with no one ready.
		if(isChamberRoom && players[0].myNickname != string.Empty) CheckAllReady ();
	}

	void AddPlayer(uint id,string _nickname, string _character, bool _isReady, bool _isCurrent = false)
	{
		// Takes the first slot with an empty nickname. When every slot is taken, for example a
		// ninth player in the chamber, nobody is added and only a warning is logged.
		for (int i = 0; i < players.Length; i++)
		{
			if(players[i].myNickname == string.Empty)
			{
				players[i].uId = id;
				players[i].SetPlayer (_nickname, _character, _isReady);
				if(_isCurrent) myPlayer = players[i];
				// While FillPlayers is running the check waits until the whole list is in.
				if(isChamberRoom && !isFilling) CheckAllReady ();
				return;
			}
		}

		Debug.LogWarning("AssembleWindow - Error in AddPlayer");
	}

	public void RemovePlayer(uint id)
	{
		for (int i = 0; i < players.Length; i++)
		{
			// Matches by network id and clears only the first matching slot.
			if (players [i].uId == id) {
				players [i].SetEmpty ();
				// Removing a player who was not ready can leave everyone remaining ready, so the
				// check runs again.
				CheckAllReady ();
				return;
			}
		}
	}

	public void CallReady(uint id, bool _isReady)
	{
		// If no slot has this id nothing changes, but the check below still runs.
		for (int i = 0; i < players.Length; i++)
		{
			if (players [i].uId == id) {
				players [i].SetReadyTo (_isReady);
				break;
			}
		}
		CheckAllReady ();
	}

	private void CheckAllReady()
	{
		
		// When WorldSync already reports the chamber ready, the per-slot test is skipped.
		// Otherwise empty slots are ignored, so only listed players have to be ready.
		if (!WorldSync.chamberIsReady) {
			for (int i = 0; i < players.Length; i++) {
				if (players [i].myNickname != string.Empty) {
					if (!players [i].isReady) {
						return;
					}
				}
			}
		}
		if(isCar)
		{
			// Car path: the terminal is set broken and performed, the camera moves to the car, and
			// then the window closes.
			carTerminal.State = TerminalState.Broken;
			carTerminal.Perform(true);
			carTerminal.SetCameraToCarEtc ();
			canvassoul.CloseWindow(myID);
		}else if(isChamberRoom && !timerStarted)
		{
			timerStarted = true;
			canvassoul.blockCloseWindow = true;
			startButton.interactable = false;
			// If the chamber was already ready, the local countdown and its terminal activation
			// are skipped, and the close block stays on until something such as CloseChamber lifts
			// it.
			if(!WorldSync.chamberIsReady) {
				timerText.gameObject.SetActive(true);
				StartCoroutine(Timer());
			}
			WorldSync.ChamberTimerStarted();
		}
	}

	IEnumerator Timer()
	{
		// Shows 10 down to 1, one update per second, so the terminal fires about ten seconds after
		// the beep.
		int seconds = 10;
		chamberRoomTerminal.Beep ();
		while (seconds > 0) {
			timerText.text = "Dialog:M3Final:TeleportChamber_timertext".T ().Replace ("[sec]", seconds.ToString ()).ToUpper ();
			seconds--;
			yield return YieldContainer.Get (1);
		}
		// After the countdown the chamber terminal is activated, closing is unblocked, the window
		// closes and WorldSync is told.
		chamberRoomTerminal.State = TerminalState.Active;
		chamberRoomTerminal.Perform (true);
		canvassoul.blockCloseWindow = false;
		canvassoul.CloseWindow (myID);
		WorldSync.ChamberClose ();
	}

	/// <summary>
	/// Static so it works without a window reference; the literal id has to match myID.
	/// </summary>
	public static void CloseChamber()
	{
		GUICanvasSoul.Instance.blockCloseWindow = false;
		GUICanvasSoul.Instance.CloseWindow ("assemble");
	}
	
	public void PressStart()
	{
		BackgroundSound.instance.PlaySound("MouseClick", 0);
		// In multiplayer, readiness is only reported through WorldSync and no slot is changed
		// here. In single player the local slot's flag is toggled and the ready check runs.
		if(isCar)
		{
			carTerminal.isReady = true;
			if(MultiplayerManager.instance)
			{
				WorldSync.TheCarReady (true);
			}
			else
			{
				CallReady(Player.localId.Value, !myPlayer.isReady);
			}
		}
		else if(isChamberRoom)
		{
			chamberRoomTerminal.isReady = true;
			if(MultiplayerManager.instance)
				WorldSync.ChamberRoomReady(true);
			else
				CallReady(Player.localId.Value, !myPlayer.isReady);
		}
	}
	/// <summary>
	/// Adds a newly joined player as not ready and not current; does nothing when no window is
	/// open.
	/// </summary>
	public static void AddPlayer(uint id)
	{
		AssembleWindow window = GUICanvasSoul.Instance.curAssembleWindow;

		if(window != null)
		{
			var newTransport = MultiplayerManager.instance.allTransports[id];
			window.AddPlayer(id, newTransport.thisPlayerName, newTransport.Player.id, false);
		}
	}

	public static void StRemovePlayer(uint id)
	{
		AssembleWindow window = GUICanvasSoul.Instance.curAssembleWindow;
		
		if(window != null)
		{
			window.RemovePlayer(id);
		}
	}

	public static void SendToCallReady(uint id, bool ready)
	{
		AssembleWindow window = GUICanvasSoul.Instance.curAssembleWindow;
		
		if(window != null)
		{
			window.CallReady(id, ready);
		}
	}

	public void CloseWindowButton()
	{
		BackgroundSound.instance.PlaySound("MouseClick", 0);
		// Tells WorldSync the local player has left the gathering before the window closes.
		WorldSync.AssemblePlayer (false);
		canvassoul.CloseWindow(myID);
	}

	public void CloseWindow(string _id)
	{
		if(_id == myID)
		{
			WorldSync.AssemblePlayer (false);
			// Clearing this reference turns the static forwarders into no-ops.
			canvassoul.curAssembleWindow = null;
			canvassoul.moveBlocker = false;
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		canvassoul.closeWindowEvent -= CloseWindow;
	}
}
