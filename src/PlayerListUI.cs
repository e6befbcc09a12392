/*
 * Maintains the multiplayer player list panel by creating one row prefab per player, keyed by
 * network id and kept in playerList. Start subscribes to the multiplayer manager's ping and
 * lobby-replacement events and, on a non-host, hides the kick column, while OnDestroy unsubscribes
 * again. Callers add, remove, kill and revive players by netId, push a shared day count to living
 * players, and open or close the window through the canvas singleton's playerListOpen flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerListUI:MonoBehaviour
{
    GUICanvasSoul canvassoul;

    [SerializeField]
    CanvasGroup playerListCanvasGroup;

    public GameObject playerListLine;

    [SerializeField]
    RectTransform playerListRect;
    [SerializeField]
    RectTransform daysPingRect;
    [SerializeField]
    RectTransform kickRect;

    List<PlayerListUILine> playerList = new List<PlayerListUILine>();

    bool isClient;
    float kickWidth;

	void Start ()
    {
        canvassoul = GUICanvasSoul.Instance;
        // Without a manager no events are subscribed and the host layout, with its kick column,
        // stays in place.
        if (MultiplayerManager.instance != null)
        {
            MultiplayerManager.instance.RTTUpdated += RTTUpdated;
            MultiplayerManager.instance.OnReplacedLobbyPlayer += LobbyPlayerReplaced;
            if (!MultiplayerManager.instance.isHost)
            {
                SetClientUI();
            }
        }
        
	}

    /// <summary>
    /// Keeps a row bound to a player whose lobby connection was replaced, so later ping lookups and
    /// kicks use the new connection id.
    /// </summary>
    void LobbyPlayerReplaced(int oldConnId, int newConnId)
    {
        PlayerListUILine line = playerList.Find(x => x.connId == oldConnId);
        if (line)
        {
            line.connId = newConnId;
        }
    }

    void SetClientUI()
    {
        // The header's kick column width is saved before hiding it so AddPlayer can shift every
        // row by the same amount; on the host kickWidth stays 0, so the host's own row hides its
        // kick button without moving.
        kickWidth = kickRect.sizeDelta.x;
        kickRect.gameObject.SetActive(false);
        daysPingRect.anchoredPosition += Vector2.right * kickWidth;
        isClient = true;
    }

    void OnDestroy()
    {
        if (MultiplayerManager.instance)
        {
            MultiplayerManager.instance.RTTUpdated -= RTTUpdated;
            MultiplayerManager.instance.OnReplacedLobbyPlayer -= LobbyPlayerReplaced;
        }
    }


    /// <summary>
    /// Rows are matched to lobby entries by connId, not netId; a row with no match keeps its last
    /// ping. The cast truncates, so an rtt of 42.7 shows as 42.
    /// </summary>
    public void RTTUpdated()
    {
        foreach (PlayerListUILine line in playerList)
        {
            PlayerInfo info = MultiplayerManager.instance.playersLobbyList.Find(x=>x.connId==line.connId);

            if (info != null)
            {
                line.SetPing((int)info.rtt);
            }
        }
    }

    /// <summary>
    /// Returns 0 both for an unknown netId and for a dead player, because Death resets the count.
    /// </summary>
    public int GetDaysCount(uint netId)
    {
        PlayerListUILine line = playerList.Find(x => x.netId == netId);
        if(line == null)
            return 0;
        return line.daysCount;
    }

    public void AddPlayer(string _name, uint netId, int _days = 0, bool _isDead = false, int connId = 0)
    {
        // A repeated call for the same netId is ignored, so no second row is created.
        if (playerList.Exists(x => x.netId == netId))
            return;

        GameObject listpoint = GameObject.Instantiate(playerListLine, Vector3.zero, Quaternion.identity);
        listpoint.transform.SetParent(playerListRect);
        listpoint.transform.localScale = Vector3.one;
        PlayerListUILine playerLine = listpoint.GetComponent<PlayerListUILine>();
        playerLine.netId = netId;
        playerLine.connId = connId;
        // Name and avatar are only set when a transport exists for this netId; the sprite path
        // ends with that transport's character name.
        if (MultiplayerManager.instance != null && MultiplayerManager.instance.allTransports.ContainsKey(netId))
        {
            playerLine.SetPlayer(_name, Resources.Load<Sprite>("Textures/Interface/Tab/playerlist_" + MultiplayerManager.instance.allTransports[netId].GetCharacterName()));
        }

        if (_isDead)
        {
            playerLine.Death();
        }
        else
        {
            playerLine.SetDays(_days);
        }
        // Clients hide the kick button on every row, and the host hides it on its own row.
        if (isClient || Player.localId.Value == netId)
        {
            playerLine.SetClientUI(kickWidth);
        }
        playerList.Add(playerLine);

    }

    public void SetDayCount(int days)
    {
        foreach (PlayerListUILine line in playerList)
        {
            // Dead rows keep the 0 that Death set.
            if (!line.isDead)
            {
                line.SetDays(days);
            }
        }
    }

    public void PlayerDeath(uint netId)
    {
        foreach (PlayerListUILine line in playerList)
        {
            if (line.netId == netId)
            {
                line.Death();
            }
        }
    }

    public void PlayerRestart(uint netId)
    {
        foreach (PlayerListUILine line in playerList)
        {
            if (line.netId == netId)
            {
                line.Life();
            }
        }
    }

    /// <summary>
    /// Returning right after the removal stops the loop from continuing over the changed list.
    /// </summary>
    public void RemovePlayer(uint netId)
    {
        foreach (PlayerListUILine line in playerList)
        {
            if (line.netId == netId)
            {
                Destroy(line.gameObject);
                playerList.Remove(line);
                return;
            }
        }
    }

    public void OpenWindow()
    {
        if (!canvassoul.playerListOpen)
        {
            canvassoul.playerListOpen = true;
            playerListCanvasGroup.SetActive(true);
        }
    }

    public void CloseWindow()
    {
        // Open kick prompts are closed first so they are not still showing when the window is
        // reopened.
        if (canvassoul.playerListOpen)
        {
            foreach (PlayerListUILine line in playerList)
            {
                line.CloseKickButtons();
            }

            canvassoul.playerListOpen = false;
            playerListCanvasGroup.SetActive(false);
        }
    }
}
