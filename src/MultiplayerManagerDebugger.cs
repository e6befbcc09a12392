/*
 * Collects network and sync diagnostics for the MultiplayerManager on the same object and draws
 * them as a red text overlay once a key sequence has been typed. Other code counts named messages
 * through LogMessage on the first instance. OnGUI folds UNET's per-type packet stats into running
 * totals and lists them with the message counts and SyncChecker hashes. Update switches the
 * overlay on with the sequence and off with Escape.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(MultiplayerManager))]
class MultiplayerManagerDebugger : MonoBehaviour
{
    [SerializeField] Font font;
    bool debuggingEnabled;

    Dictionary<string, long> messages = new Dictionary<string, long>();

    int countInTotal;
    int bytesInTotal;
    int countOutTotal;
    int bytesOutTotal;
    Dictionary<short, NetworkConnection.PacketStat> connectionStats = new Dictionary<short, NetworkConnection.PacketStat>();
    public static MultiplayerManagerDebugger Singleton { get; private set; }

    /// <summary>
    /// Only the first instance becomes Singleton; any later one disables itself, which stops its
    /// Update and OnGUI.
    /// </summary>
    void Awake()
    {
        if (Singleton != null)
            enabled = false;
        else
            Singleton = this;
    }

    /// <summary>
    /// Counts are kept per name and never cleared. For example, each server run of
    /// PlayerRotationSerializer's rotation command adds one under "CmdProvideRotationsToServer".
    /// </summary>
    public void LogMessage(string name)
    {
        if (!messages.ContainsKey(name))
            messages[name] = 0;
        messages[name]++;
    }

    SyncChecker SyncChecker => SyncChecker.Instance;

    bool DebuggingEnabled
    {
        get
        {
            return debuggingEnabled;
        }

        set
        {
            debuggingEnabled = value;
        }
    }
    void OnGUI()
    {
        var sb = new StringBuilder();
        var mm = GetComponent<MultiplayerManager>();
        var nc = ((NetworkManager)mm).client;

        // These are reference comparisons that find which of the manager's three clients is the
        // active NetworkManager client.
        bool direclyConnected = mm.directClient == (object)nc;
        bool isPunchThrough = mm.punchthroughClient == (object)nc;
        bool isRelay = mm.relayClient == (object)nc;

        sb.Append("Connection type: ");
        if (direclyConnected)
            sb.Append("direct");
        else if (isPunchThrough)
            sb.Append("punchthrough");
        else if (isRelay)
            sb.Append("relay");
        else
            sb.Append("none or unknown");
        sb.Append("\n");
        // The text is rebuilt on every OnGUI call, even while hidden, so totals keep growing. An
        // exception here is swallowed so the later sections are still appended.
        try
        {
            var cs = NetworkClient.GetTotalConnectionStats();

            // Every client's stats are reset below, so each call adds only what arrived since the
            // previous call. The table therefore shows running totals.
            foreach (var item in cs.Values)
            {
                var type = item.msgType;
                if (!connectionStats.ContainsKey(type))
                {
                    connectionStats[type] = new NetworkConnection.PacketStat();
                    connectionStats[type].msgType = type;
                }
                connectionStats[type].bytes += item.bytes;
                connectionStats[type].count += item.count;
            }


            var csList = connectionStats.Values.OrderBy(s => s.msgType);
            var format = "{0, -40} {1, 8} {2, 8}\n";
            sb.AppendFormat(format, "MsgType", "Count", "Bytes");
            foreach (var item in csList)
            {
                // A registered type is named through CustomMsgType; any other falls back to UNET's
                // own name, or to the bare number if that is empty.
                var knownType = (CustomMsgType)item.msgType;
                var name = MsgType.MsgTypeToString(item.msgType);
                var typeName = knownType != null ? knownType.ToString() : string.IsNullOrEmpty(name) ? item.msgType.ToString() : name;

                sb.AppendFormat(format, typeName, item.count, item.bytes);
            }
            foreach (var item in NetworkClient.allClients)
            {
                item.ResetConnectionStats();
            }
        }
        catch
        {
        }


        {
            var format = "{0, -30} {1, 8}\n";
            sb.AppendFormat(format, "Message", "Count");
            // Listed with the most frequent message first.
            foreach (var item in messages.OrderByDescending(i => i.Value))
            {
                sb.AppendFormat(format, item.Key, item.Value);
            }

            if (SyncChecker != null)
            {
                sb.AppendLine("SYNC: " + SyncChecker.InSync);
                var f = "{0, -20} {1, 12}\n";
                // Peers' hashes are printed first, skipping the local player. A server then prints
                // every ClientHash entry again, the local one included. A client prints the
                // server's hash instead.
                foreach (var item in SyncChecker.ClientHash)
                {
                    if (item.Key != Player.localId)
                    {
                        sb.AppendFormat(f, item.Key.Value.ToString(), item.Value);
                    }
                }
                sb.AppendFormat(f, "ME", SyncChecker.MyCheckHash);
                if (SyncChecker.isServer)
                    foreach (var item in SyncChecker.ClientHash.Keys)
                    {
                        sb.AppendFormat(f, item, SyncChecker.ClientHash[item]);
                    }
                else
                    sb.AppendFormat(f, "SERVER", SyncChecker.ServerHash);
            }

            if (!DebuggingEnabled)
                return;

            var style = new GUIStyle();
            style.normal.textColor = Color.red;
            style.font = font;

            GUILayout.Label(sb.ToString(), style);
        }
    }



    IEnumerator<KeyCode> expectCode;

    static readonly IEnumerable<KeyCode> enableCode = new List<KeyCode>
    {
        KeyCode.UpArrow,
        KeyCode.UpArrow,
        KeyCode.DownArrow,
        KeyCode.DownArrow,
        KeyCode.LeftArrow,
        KeyCode.RightArrow,
        KeyCode.LeftArrow,
        KeyCode.RightArrow,
        KeyCode.B,
        KeyCode.A,
    };


    /// <summary>
    /// This runs only on frames where a key or mouse button went down. While the overlay is on,
    /// only Escape matters. Otherwise expectCode marks the position in enableCode. A matching press
    /// advances it, and the last match enables debugging. Any other press sets it to null, and the
    /// press that broke the sequence is not tested against the first key.
    /// </summary>
    void Update()
    {
        if (!Input.anyKeyDown)
            return;
        if (DebuggingEnabled)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DebuggingEnabled = false;
            }
            return;
        }
        
        if (expectCode == null)
        {
            expectCode = enableCode.GetEnumerator();
            expectCode.MoveNext();
        }

        if (Input.GetKeyDown(expectCode.Current))
        {
            if (!expectCode.MoveNext())
            {
                DebuggingEnabled = true;
                expectCode = null;
            }
        }
        else
        {
            expectCode = null;
        }
    }

}
