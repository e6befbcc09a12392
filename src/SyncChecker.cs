/*
 * Periodically compares a hash of synchronised object data between the server and each client.
 * Only one instance stays in the static Instance property, and any later copy destroys its own
 * GameObject. On the server, a coroutine computes the hash every syncCheckPeriod seconds and
 * broadcasts it. Each client recomputes its own hash, records whether it matches, and replies with
 * that hash and its local player id. The server stores each reply per client and updates InSync,
 * logging when the state changes.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public partial class SyncChecker : NetworkBehaviour
{
    public static SyncChecker Instance { get; private set; }

    /// <summary>
    /// This is the number of seconds between checks, so 0.3 gives about three checks a second.
    /// </summary>
    public float syncCheckPeriod = 0.3f;

    void Awake()
    {
        if (Instance != null) Destroy(gameObject);
        else Instance = this;

        // InSync starts true so that the first mismatch counts as a change and gets logged.
        InSync = true;
    }

    public int MyCheckHash { get; private set; }
    public int ServerHash { get; private set; }
    public Dictionary<NetworkInstanceId,int> ClientHash = new Dictionary<NetworkInstanceId,int>();
    public bool InSync { get; private set; }

    void Start()
    {
        StartCoroutine(SyncCheckCoroutine());
    }

    System.Collections.IEnumerator SyncCheckCoroutine()
    {
        while (true)
        {
            SyncCheck();
            yield return new WaitForSeconds(syncCheckPeriod);
        }
    }

    void SyncCheck()
    {
        if (isServer)
        {
            MyCheckHash = ObjectData.GetAllSyncCheckHash();
            CallRpc_SyncCheck(MyCheckHash);
        }
    }

    [ClientRpc]
    void Rpc_SyncCheck(int serverHash)
    {
        // A host is both server and client, and returning here keeps it from comparing its hash
        // with itself.
        if (isServer)
            return;

        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SyncCheck");

        ServerHash = serverHash;
        MyCheckHash = ObjectData.GetAllSyncCheckHash();

        var wasInSync = InSync;
        InSync = MyCheckHash == ServerHash;

        if (wasInSync && !InSync)
        {
            Debug.LogWarning("Sync broken! My hash " + MyCheckHash + " server hash " + ServerHash);
        }

        CallCmd_SyncCheckResponse(MyCheckHash, Player.localId);
    }

    [Command]
    void Cmd_SyncCheckResponse(int clientHash, NetworkInstanceId clientId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SyncCheckResponse");

        // Each client's latest hash replaces its previous entry.
        ClientHash[clientId] = clientHash;
        var wasInSync = InSync;
        InSync = (clientHash == MyCheckHash);

        if (!InSync)
        {
            if (wasInSync)
                Debug.Log("Client " + clientId + " is broken! My hash is " + MyCheckHash + " client hash is " + clientHash);
        }

        if (InSync && !wasInSync)
        {
            Debug.Log("Sync restored");
        }
    }
}
