/*
 * Builds the end-of-game results screen and handles leaving it. Awake registers the window on the
 * game interface and OnDestroy clears it. Start shows the ending number, progress counters and a
 * ranked row per player from GUICanvasSoul.playersResultInfo. In single player it adds the local
 * player's own info first. Continuing play goes through ButtonOpenGame for the host or through the
 * endEvent handler, and both restore the normal interface and destroy the window. Quitting saves
 * and then loads the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ResultsWindow : MonoBehaviour
{
	private GUICanvasSoul canvassoul;
	public CanvasGroup myCanvasGroup;
	public Text reachedEnding;
	public Text endingDesc;
	public Text sideQuestsCount;
	public Text radiostationsCount;
	public Text warehousesCount;
	public Text anomaliesCount;
	public Text timeAmount;
	public Text openGameButtonText;
	public Text openGameDesc;
	public RectTransform escapedPlayersBay;
	public RectTransform leftBehindPlayersBay;
	public Button openGameButton;
	public ResultsPlayer resultsPlayer;
	private List<ResultsPlayerInfo> players;

	private void Awake()
	{
		this.canvassoul = GUICanvasSoul.Instance;
		GUICanvasSoul.Instance.GameInterface.ResultsWindow = this;
		this.myCanvasGroup = base.GetComponent<CanvasGroup>();
	}

	private void Start()
	{
		// Later lines read the play time from Save.current, so a save is created if none exists.
		if (Save.current == null)
		{
			Save.CreateSaveFile();
		}
		// Counts ready teleport parts (0 to 3) and adds one, so ending numbers run 1 to 4; all
		// three parts ready gives ending 4.
		this.SetEnding(GUICanvasSoul.Instance.GameInterface.TeleportState.GetTeleportState() + 1);
		// Lets this window close itself when the end event is raised.
		GUICanvasSoul.Instance.endEvent += this.EventOpenGame;
		// Each counter shows progress against a total fixed in code.
		this.sideQuestsCount.text = Singleton<QuestSystem>.GetInstance().GetSecondaryCompletedQuests().Count.ToString() + "/14";
		GUICanvasSoul.Instance.SetEndingUI(true);
		GUICanvasSoul.Instance.moveBlocker = true;
		GUICanvasSoul.Instance.SetPlayersVisibility();
		this.radiostationsCount.text = Singleton<WildMap.MapController>.GetInstance().m_tileOpenedCounter.radiostations.ToString() + "/12";
		this.warehousesCount.text = Singleton<WildMap.MapController>.GetInstance().m_tileOpenedCounter.warehouses.ToString() + "/20";
		this.anomaliesCount.text = Singleton<WildMap.MapController>.GetInstance().m_tileOpenedCounter.anomalies.ToString() + "/9";
		this.timeAmount.text = Save.current.gameTimeHours + ":" + Save.current.gameTimeMinutes;
		
		// Without a multiplayer manager, or with the room-less one hosting a single-player game,
		// nothing else fills playersResultInfo, so the local player's row is built here.
		if (!MultiplayerManager.instance || MultiplayerManager.instance.roomName == null)
		{
			// Record on single
			ResultsPlayerInfo info = new ResultsPlayerInfo();
			info.character = Player.local.id;
			info.daysCount = DayNightControl.Instance.DayCount;
			info.deathsCount = Save.current.deathCount;
			info.name = Profile.netNick;
			foreach (KeyValuePair<Skill, int> learned in Player.local.learned)
			{
				// Skill count is the sum of all learned skill levels, not the number of distinct
				// skills.
				info.skillsCount += learned.Value;
			}
			info.totalDaysCount = Save.current.totalDays;
			info.endReached = Player.local.gameEndReached;
			GUICanvasSoul.Instance.playersResultInfo.Add(info);
		}

		if (MultiplayerManager.instance && !MultiplayerManager.instance.isHost)
		{
			// Only the host may reopen the game, so other players get a dimmed button and an
			// explanation.
			SetNotHost();
		}

		AddPlayers(GUICanvasSoul.Instance.playersResultInfo);
	}
	private void SetNotHost()
	{
		openGameButton.interactable = false;
		openGameButtonText.color = new Color(1, 1, 1, 0.5f);
		openGameDesc.gameObject.SetActive(true);
	}
	public void SetEnding(int _ending)
	{
		// The localized text's "[num]" placeholder is replaced by the ending number.
		this.reachedEnding.text = "Interface:Results:EndingReached".T().Replace("[num]", _ending.ToString()).ToUpper();
		this.endingDesc.text = ("Interface:Results:Ending" + _ending.ToString()).T();
	}

	public void AddPlayer(string _character, string _name, int _days, int _deaths, int _totalDays, int _skills)
	{
		ResultsPlayerInfo info = new ResultsPlayerInfo();
		info.character = _character;
		info.name = _name;
		info.daysCount = _days;
		info.deathsCount = _deaths;
		info.totalDaysCount = _totalDays;
		info.skillsCount = _skills;
		// Only records the info; no row is built for it.
		players.Add(info);
	}

	public void AddPlayers(List<ResultsPlayerInfo> playersInfo)
	{
		if (players == null)
			players = new List<ResultsPlayerInfo>();

		players.AddRange(playersInfo);

		// Only the list passed in is sorted and drawn, so ranks restart at 1 on each call.
		var sortedPL = SortPlayers(playersInfo);

		for (var i = 0; i < sortedPL.Count; i++)
		{
			FillPlayers(sortedPL[i], i);
		}
	}

	private List<ResultsPlayerInfo> SortPlayers(List<ResultsPlayerInfo> _players)
	{
		List<ResultsPlayerInfo> sortedPL = new List<ResultsPlayerInfo>();
		sortedPL.AddRange(_players);
		
		// Fewest days ranks first, then most deaths, fewest total days and fewest skills; at 10
		// days each, a player with 5 deaths outranks one with 2.
		sortedPL = sortedPL.OrderBy(x => x.daysCount).ThenByDescending(x => x.deathsCount).ThenBy(x => x.totalDaysCount).ThenBy(x => x.skillsCount).ToList();
		
		return sortedPL;
	}

	public void FillPlayers(ResultsPlayerInfo info, int rank)
	{
		ResultsPlayer player = Instantiate(resultsPlayer, Vector3.zero, Quaternion.identity) as ResultsPlayer;
		// Players who reached the end go to the escaped bay and the rest to left-behind, but the
		// rank comes from the combined order.
		player.transform.SetParent(!info.endReached ? leftBehindPlayersBay : escapedPlayersBay);
		player.SetData(rank + 1, Resources.Load<Sprite>("Textures/Interface/EndGame/Results/" + info.character), info.name, info.daysCount, info.deathsCount, info.totalDaysCount, info.skillsCount);
		// SetParent keeps the world transform, so the local scale is reset to one after it.
		player.transform.localScale = Vector3.one;
	}

	public void Hide()
	{
		this.myCanvasGroup.alpha = 0f;
		bool flag = false;
		this.myCanvasGroup.blocksRaycasts = flag;
		this.myCanvasGroup.interactable = flag;
	}

	public void Show()
	{
		this.myCanvasGroup.alpha = 1f;
		bool flag = true;
		this.myCanvasGroup.blocksRaycasts = flag;
		this.myCanvasGroup.interactable = flag;
	}

	private void EventOpenGame()
	{
		// Runs on endEvent and repeats ButtonOpenGame's restore steps without calling WorldSync or
		// raising the event again.
		AIGrid.Ground(true);
		BackgroundMusic.Instance.PlayRandomMusic();
		GUICanvasSoul.Instance.moveBlocker = false;
		Save.current.blockSave = false;
		GUICanvasSoul.Instance.SetEndingUI(false);
		GUICanvasSoul.Instance.SetPlayersVisibility();
		if (Player.local.gameEndReached)
		{
			// A player who reached the end is sent back to the start tile and the "Lie" animation
			// trigger is cleared.
			Player.local.ReturnToStartTile(true);
			Player.local.control.animatorSetTrigger("Lie", false);
		}
		// Undoes InstResults: the overlay flag, selection, input and the window icons.
		GUICanvasSoul.Instance.resultsOpen = false;
		GUICanvasSoul.Instance.Ressurection();
		Destroy(base.gameObject);
	}

	public void ButtonOpenGame()
	{
		WorldSync.OpenGame();
		// Unsubscribes first so that, if CallEndEvent raises endEvent, this window's own
		// EventOpenGame does not run as well.
		GUICanvasSoul.Instance.endEvent -= this.EventOpenGame;
		GUICanvasSoul.Instance.moveBlocker = false;
		BackgroundMusic.Instance.PlayRandomMusic();
		Save.current.blockSave = false;
		AIGrid.Ground(true);
		GUICanvasSoul.Instance.CallEndEvent();
		GUICanvasSoul.Instance.SetEndingUI(false);
		GUICanvasSoul.Instance.SetPlayersVisibility();
		if (Player.local.gameEndReached)
		{
			Player.local.ReturnToStartTile(true);
			Player.local.control.animatorSetTrigger("Lie", false);
		}
		// Undoes InstResults: the overlay flag, selection, input and the window icons.
		GUICanvasSoul.Instance.resultsOpen = false;
		GUICanvasSoul.Instance.Ressurection();
		Destroy(base.gameObject);
	}

	public void ButtonQuit()
	{
		StartCoroutine(this.Quitting());
	}

	private IEnumerator Quitting()
	{
		Save.current.blockSave = false;
		if (Player.local)
		{
			// A dead player is revived before being moved to the start tile and saved.
			if (Player.local.isDead)
			{
				Player.local.Resurrect();	
			}

			Player.local.ReturnToStartTile(true);
			
			// Waits for the save to finish; SaveSuccess or SaveFail runs depending on the outcome.
			yield return Save.Saving(SaveSuccess, SaveFail, true);
		}
	}

	private void SaveFail(List<Exception> excList)
	{
		// A null list is ignored with no error window.
		if (excList == null)
		{
			return;
		}
		foreach (Exception exc in excList)
		{
			Debug.LogError(string.Format("SaveException! (Exc:{0}; Msg:{1}; Stask:{2})", exc, exc.Message, exc.StackTrace));
		}
		this.canvassoul.ShowExceptionWindow("Interface:SaveError:Title".T());
		// Marks the save as failed; the game stays in the scene.
		Save.lastSave = false;
	}

	private void SaveSuccess()
	{
        if (MultiplayerManager.instance)
        {
            MultiplayerManager.instance.quitTrigger = true;
            MultiplayerManager.instance.Disconnect(false);
        }
        // Resets the time scale in case the game was paused, so the main menu runs at normal
        // speed.
        Time.timeScale = 1f;
		this.canvassoul.ChangeScene(Scenes.MainMenu, 0f);
		// Databases are unloaded and InitializeScene is shut down only after the scene change has
		// been requested.
		Singleton<InitializeScene>.GetInstance().UnloadAllDataBases();
		Singleton<InitializeScene>.ShutDown();
	}

	private void OnDestroy()
	{
		WorldSync.resultWindowOpened = false;
		GUICanvasSoul.Instance.GameInterface.ResultsWindow = null;
	}
}
