/*
 * Runs the server list of the multiplayer screen. Lobby results arrive in OnSteamLobbyList, which
 * replaces the cached ServerLine list and creates a row for each entry built for the running
 * version. The mode, password and friendly-fire dropdowns close each other and the parent's region
 * menu; picking a value sends all three filter ids to MultiplayerManager and asks the parent
 * MultiplayerScreen for a new ping wait. Sort buttons flip their direction and rebuild the rows,
 * and the refreshing flag blocks dropdowns and further refreshes until a list arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerServerBrowser : MonoBehaviour
{

    [SerializeField]
    private Scrollbar scrollbar;

    [SerializeField]
    private RectTransform listRect;

    [SerializeField]
    private GameObject serverListLine;

    [SerializeField]
    private InputField searchInput;

    public RectTransform serverRefreshLayoutRect;

    public RectTransform searchRect;

    public RectTransform regionRect;

    /// <summary>
    /// Set by PressRefresh and cleared when a lobby or match list arrives or the browser is
    /// disabled; while set, the dropdown buttons and another refresh do nothing.
    /// </summary>
    public bool refreshing;
    private List<MultiplayerServerBrowserLine> lineObjects = new List<MultiplayerServerBrowserLine>();
    private List<ServerLine> servers = new List<ServerLine>();
    private string searchText = string.Empty;

    /// <summary>
    /// The bool fields are sort directions flipped on each sort press; the int fields hold the
    /// selected mode, password and friendly-fire filter ids, which are always sent to SteamFilter
    /// together.
    /// </summary>
    private bool ascLatency;
    private int ascPassword;
    private bool ascPlayers;
    private bool ascName;
    private int ascMode;
    private int ascFriendlyFire;

    private bool isRefreshing;

    public GameObject modeFilterMenu;
    public bool isModeFilterOpen;

    public GameObject passwordFilterMenu;
    public bool isPasswordFilterOpen;

    public GameObject friendlyFireFilterMenu;
    public bool isFriendlyFireFilterOpen;

    public int regionId;

    private void Start()
    {
        searchInput.onEndEdit.AddListener(SearchInput);
    }

    private System.Collections.IEnumerator SearchPositioning()
    {
        // Waits one frame so the sizes and positions read below are those in place after the
        // browser was enabled.
        yield return null;
        // The search box starts 17 units after the refresh group's right edge; with the refresh
        // group at x 10 and width 100, and the region box at x 600 and width 150, it goes to x 127
        // with width 600 - 127 - 150 - 17 = 306.
        searchRect.anchoredPosition = new Vector2(serverRefreshLayoutRect.anchoredPosition.x + serverRefreshLayoutRect.sizeDelta.x + 17, searchRect.anchoredPosition.y);
        searchRect.sizeDelta = new Vector2(regionRect.anchoredPosition.x - searchRect.anchoredPosition.x - regionRect.sizeDelta.x - 17, searchRect.sizeDelta.y);
    }

    private void OnEnable()
    {
        StartCoroutine(SearchPositioning());
        // Every enable resets matchmaking to the AUTO region and shows that name in the parent's
        // region label.
        MultiplayerManager.instance.ChangeMMHost(MMRegion.AUTO);
        GetComponentInParent<MultiplayerScreen>().SB_RegionMenuNameText.text = "AUTO";
    }

    public void SearchInput(string _name)
    {
        // Only the rows are cleared; the typed name goes to MultiplayerManager and the new list
        // comes from a fresh ping wait, not from filtering the cache here.
        ClearServerList();
        searchText = _name;
        MultiplayerManager.instance.searchByLobbyName = searchText;
        GetComponentInParent<MultiplayerScreen>().StartWaitPing();
    }

    /// <summary>
    /// Each dropdown opener closes the other open menus, including the parent screen's region menu,
    /// and then toggles its own.
    /// </summary>
    public void ShowModeMenu()
    {
        if (refreshing) return;
        BackgroundSound.instance.PlaySound("MouseClick", 0);
        if (isPasswordFilterOpen)
        {
            isPasswordFilterOpen = false;
            passwordFilterMenu.SetActive(false);
        }
        if (GetComponentInParent<MultiplayerScreen>().isRegionMenuOpen)
        {
            GetComponentInParent<MultiplayerScreen>().isRegionMenuOpen = false;
            GetComponentInParent<MultiplayerScreen>().SB_RegionMenu.SetActive(false);
        }
        if (isFriendlyFireFilterOpen)
        {
            isFriendlyFireFilterOpen = false;
            friendlyFireFilterMenu.SetActive(false);
        }
        isModeFilterOpen = !isModeFilterOpen;
        modeFilterMenu.SetActive(isModeFilterOpen);
    }

    public void ModeMenuSet(int _id)
    {
        ascMode = _id;
        // All three ids are sent each time, so changing one filter keeps the other two.
        MultiplayerManager.instance.SteamFilter(ascMode, ascPassword, ascFriendlyFire);
        ClearServerList();
        GetComponentInParent<MultiplayerScreen>().StartWaitPing();
        isModeFilterOpen = false;
        modeFilterMenu.SetActive(false);
    }

    public void NameFilter()
    {
        ascName = !ascName;
        ClearServerList();

        // Only the name sort applies the search text, as a case-insensitive substring test, so an
        // empty search text matches every name; it sorts this copy and leaves the cache order
        // alone.
        List<ServerLine> searchServers = servers.FindAll(x => x.serverName.ToLower().Contains(searchText.ToLower()));

        searchServers.Sort(delegate (ServerLine x1, ServerLine x2)
        {
            // The flag flips before sorting and starts false, so the first press sorts ascending
            // and the next descending.
            if (!ascName) return x2.serverName.CompareTo(x1.serverName);
            else return x1.serverName.CompareTo(x2.serverName);
        });

        foreach (ServerLine item in searchServers)
        {
            AddServer(item);
        }
    }

    public void LatencyFilter()
    {
        ascLatency = !ascLatency;
        ClearServerList();

        // Latency and player sorts reorder the cache itself, so later rebuilds from the cache keep
        // this order; the first press sorts lowest first.
        servers.Sort(delegate (ServerLine x1, ServerLine x2)
        {
            if (!ascLatency) return x2.ping.CompareTo(x1.ping);
            else return x1.ping.CompareTo(x2.ping);
        });

        foreach (ServerLine item in servers)
        {
            AddServer(item);
        }
    }

    public void ShowPasswordMenu()
    {
        if (refreshing) return;
        BackgroundSound.instance.PlaySound("MouseClick", 0);
        if (isModeFilterOpen)
        {
            isModeFilterOpen = false;
            modeFilterMenu.SetActive(false);
        }
        if (GetComponentInParent<MultiplayerScreen>().isRegionMenuOpen)
        {
            GetComponentInParent<MultiplayerScreen>().isRegionMenuOpen = false;
            GetComponentInParent<MultiplayerScreen>().SB_RegionMenu.SetActive(false);
        }
        if (isFriendlyFireFilterOpen)
        {
            isFriendlyFireFilterOpen = false;
            friendlyFireFilterMenu.SetActive(false);
        }
        isPasswordFilterOpen = !isPasswordFilterOpen;
        passwordFilterMenu.SetActive(isPasswordFilterOpen);
    }
    public void PasswordMenuSet(int _id)
    {
        ascPassword = _id;
        MultiplayerManager.instance.SteamFilter(ascMode, ascPassword, ascFriendlyFire);
        ClearServerList();
        GetComponentInParent<MultiplayerScreen>().StartWaitPing();
        isPasswordFilterOpen = false;
        passwordFilterMenu.SetActive(false);
    }

    public void ShowFriendlyFireMenu()
    {
        if (refreshing) return;
        BackgroundSound.instance.PlaySound("MouseClick", 0);
        if (isModeFilterOpen)
        {
            isModeFilterOpen = false;
            modeFilterMenu.SetActive(false);
        }
        if (isPasswordFilterOpen)
        {
            isPasswordFilterOpen = false;
            passwordFilterMenu.SetActive(false);
        }
        if (GetComponentInParent<MultiplayerScreen>().isRegionMenuOpen)
        {
            GetComponentInParent<MultiplayerScreen>().isRegionMenuOpen = false;
            GetComponentInParent<MultiplayerScreen>().SB_RegionMenu.SetActive(false);
        }
        isFriendlyFireFilterOpen = !isFriendlyFireFilterOpen;
        friendlyFireFilterMenu.SetActive(isFriendlyFireFilterOpen);
    }
    public void FriendlyFireMenuSet(int _id)
    {
        ascFriendlyFire = _id;
        MultiplayerManager.instance.SteamFilter(ascMode, ascPassword, ascFriendlyFire);
        ClearServerList();
        GetComponentInParent<MultiplayerScreen>().StartWaitPing();
        isFriendlyFireFilterOpen = false;
        friendlyFireFilterMenu.SetActive(false);
    }

    public void PlayersFilter()
    {
        ascPlayers = !ascPlayers;
        ClearServerList();

        servers.Sort(delegate (ServerLine x1, ServerLine x2)
        {
            if (!ascPlayers) return x2.players.CompareTo(x1.players);
            else return x1.players.CompareTo(x2.players);
        });

        foreach (ServerLine item in servers)
        {
            AddServer(item);
        }
    }

    public void AddServer(ServerLine serverLine)
    {
        // Entries built for another version stay in the cache but get no row.
        if (serverLine.version != Application.version) return;
        GameObject inst = Instantiate(serverListLine, this.listRect.anchoredPosition, Quaternion.identity);
        RectTransform instRT = inst.GetComponent<RectTransform>();
        instRT.SetParent(this.listRect);
        // Reparenting keeps world scale by default, so the local scale is set back to one under
        // the list.
        instRT.localScale = Vector3.one;
        MultiplayerServerBrowserLine line = inst.GetComponent<MultiplayerServerBrowserLine>();
        line.serverVersion = serverLine.version;

        line.SetAttributes(serverLine);
        line.matchDesc = serverLine.MatchDesc;
        line.ConnInfo = serverLine.info;
        lineObjects.Add(line);
    }

    /// <summary>
    /// Removes only the first row with that name and leaves the cache untouched; the break right
    /// after Remove matters because changing the list during foreach would throw on the next step.
    /// </summary>
    public void RemoveServer(string _serverName)
    {
        foreach (MultiplayerServerBrowserLine line in lineObjects)
        {
            if (line.serverName == _serverName)
            {
                Destroy(line.gameObject);
                lineObjects.Remove(line);
                break;
            }
        }
    }

    public void CheckForServers()
    {
        ClearServerList();
        StartCoroutine(WaitAndRequestSteamLobbyList());
    }

    private System.Collections.IEnumerator WaitAndRequestSteamLobbyList()
    {
        yield return new WaitForSeconds(1f);
        MultiplayerManager.instance.RequestSteamLobbyList(this.OnSteamLobbyList);
    }

    /// <summary>
    /// Called without arguments it keeps the cached ServerLine list so sorts can rebuild rows; full
    /// also empties the cache.
    /// </summary>
    public void ClearServerList(bool full = false)
    {
        scrollbar.value = 1;
        foreach (MultiplayerServerBrowserLine line in lineObjects)
        {
            Destroy(line.gameObject);
        }
        lineObjects.Clear();
        if (full) servers.Clear();
    }

    private void OnSteamLobbyList(List<SteamLobbyInfo> steamLobbies)
    {
        ClearServerList(true);
        refreshing = false;
        foreach (SteamLobbyInfo item in steamLobbies)
        {
            // Ping is the mean of the lobby's reported ping and the current server ping, cut to an
            // int: 81 and 40 give 121 * 0.5 = 60.5, stored as 60. Convert.ToInt32 throws on
            // non-numeric mode or ping text.
            ServerLine item2 = new ServerLine
            {
                password = item.Pass,
                serverName = item.RN,
                gameMode = Convert.ToInt32(item.GM),
                isPassword = item.IsPass == "1",
                friendlyFire = item.FriendlyFire == "1",
                ping = (int)((Convert.ToInt32(item.Ping) + MultiplayerManager.instance.getCurrentServerPing()) * 0.5f),
                version = item.Version,
                info = new ConnInfo() { EXIP = item.EXIP, INIP = item.INIP, password = item.Pass, Guid = item.Guid, matchID = item.matchID, INIPv6 = item.INIPv6 }
            };
            servers.Add(item2);
            AddServer(item2);
        }
    }

    /// <summary>
    /// Parses match names at '$', whose first part holds '!'-separated fields: name, password flag,
    /// mode, ping, version, password and an optional friendly-fire flag; fewer than six fields
    /// makes the indexing throw.
    /// </summary>
    private void OnMatchList(bool success, string extendedInfo, List<UnityEngine.Networking.Match.MatchInfoSnapshot> matchList)
    {
        ClearServerList(true);
        refreshing = false;
        foreach (var item in matchList)
        {
            string[] array = item.name.Split(new char[]
            {
                '$'
            });

            string[] defaultInfos = array[0].Split(new char[]
            {
                '!'
            });

            string version = defaultInfos[4];

            // Ping is averaged as for lobbies: 120 reported and 40 current give 80.
            ServerLine item2 = new ServerLine
            {
                serverName = defaultInfos[0],
                players = item.currentSize,
                MatchDesc = item,
                isPassword = isTrue(defaultInfos, 1),
                gameMode = Convert.ToInt32(defaultInfos[2]),
                ping = (int)((Convert.ToInt32(defaultInfos[3]) + MultiplayerManager.instance.getCurrentServerPing()) / 2f),
                version = version,
                password = defaultInfos[5],
                info = new ConnInfo()
            };

            // The friendly-fire field is optional; without it the flag is left as it is.
            if (defaultInfos.Length > 6)
                item2.friendlyFire = isTrue(defaultInfos, 6);

            AddServer(item2);
        }
    }

    private bool isTrue(string[] array, int i)
    {
        return array[i] == "1";
    }

    public void PressRefresh(bool _sound)
    {
        // A refresh also clears the search box and the manager's lobby-name filter before waiting
        // for the matchmaker.
        if (refreshing) return;
        searchInput.text = string.Empty;
        searchText = string.Empty;
        MultiplayerManager.instance.searchByLobbyName = searchText;
        if (_sound) BackgroundSound.instance.PlaySound("MouseClick", 0);
        refreshing = true;
        StartCoroutine(WaitMatchmaker());
    }

    private System.Collections.IEnumerator WaitMatchmaker()
    {
        // Polls once per frame until the matchmaker is available, then asks the parent screen to
        // start the ping wait.
        while (!MultiplayerManager.instance.matchMaker)
        {
            yield return null;
        }
        GetComponentInParent<MultiplayerScreen>().StartWaitPing();
    }

    private void OnDisable()
    {
        Debug.Log("qiet from server browser");
        // Clearing the flag here keeps the dropdowns usable the next time the browser opens, even
        // if no list arrived.
        refreshing = false;
    }
}
