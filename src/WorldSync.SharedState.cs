/*
 * Holds static tables, id lists and flags that every WorldSync instance in the process shares,
 * since they belong to the class rather than to any one network object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class WorldSync : NetworkBehaviour
{
    /// <summary>
    /// Each string key maps to a single network id.
    /// </summary>
    static Dictionary<string, NetworkInstanceId> uniqWindows = new Dictionary<string, NetworkInstanceId>();
    //クリーチャの管理ディクショナリ
    static Dictionary<uint, List<NetworkInstanceId>> creatures = new Dictionary<uint, List<NetworkInstanceId>>();
    //アセンブルプレイヤー
    static public List<Player> AssemblePlayers = new List<Player>();

    /// <summary>
    /// Each uint key maps to a single network id.
    /// </summary>
    static Dictionary<uint, NetworkInstanceId> occupied = new Dictionary<uint, NetworkInstanceId>();
    public static List<uint> shelterSmokes = new List<uint>();
    public static List<uint> carreadylist = new List<uint>();

    public static List<uint> chamberRoomList = new List<uint>();
    public static bool chamberIsReady = false;     // チャンバースタートができる合図

    static public bool resultWindowOpened = false;
}
