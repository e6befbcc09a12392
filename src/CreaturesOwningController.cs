/*
 * Server-side commands that a client sends to relay creature updates and ownership claims. Each
 * command logs its name, then forwards to the CreatureManager singleton, which issues the matching
 * RPC with the network id of the calling connection's first player controller. Ownership lives in
 * the manager's PretendetsForMobs map. For each creature uid it holds an ordered list of claimant
 * ids, and the first entry is the one announced through CallRpc_CheckOwning. Cmd_TryOwnCreature
 * appends claimants and Cmd_DisownCreature removes them, and both announce the head again when it
 * changes.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

[NetworkSettings (channel = 1)]
public partial class CreaturesOwningController : NetworkBehaviour {

    Dictionary<NetworkInstanceId, CreatureTransform> _ownedCreatures;
    /// <summary>
    /// Creates the dictionary on first access, so reads through this property never see null.
    /// </summary>
    Dictionary<NetworkInstanceId, CreatureTransform> ownedCreatures {
        get {
            if (_ownedCreatures == null) {
                _ownedCreatures = new Dictionary<NetworkInstanceId, CreatureTransform>();
            }

            return _ownedCreatures;
        }
    }

    [Command (channel = 6)]
    public void Cmd_CreatureChangeTile (uint uid, LocalTransformInfo info, NetworkInstanceId sender) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CreatureChangeTile");
        // The sender argument is not forwarded; the id passed on comes from the connection that
        // sent the command, and the same holds for the other relay commands below.
        CreatureManager.GetManager().CallRpc_CreatureChangeTile(uid, info, connectionToClient.playerControllers[0].unetView.netId);
    }

    [Command]
    public void Cmd_SetTransform (uint uid, NetworkInstanceId senderId, Vector3 position, Vector3 direction, Vector3[] trajectory) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetTransform");
        CreatureManager.GetManager().CallRpc_SetTransform(uid, connectionToClient.playerControllers[0].unetView.netId, position, direction, trajectory);
    }

    [Command]
    public void Cmd_SetAnTr (uint uid, string trigger, NetworkInstanceId sender) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetAnTr");
        CreatureManager.GetManager().CallRpc_SetAnTr(uid, trigger, connectionToClient.playerControllers[0].unetView.netId);
    }

    [Command]
    public void Cmd_SetAnFl (uint uid, string param, float val, NetworkInstanceId sender) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetAnFl");
        CreatureManager.GetManager().CallRpc_SetAnFl(uid, param, val, connectionToClient.playerControllers[0].unetView.netId);
    }

    [Command]
    public void Cmd_ResetAnTr (uint uid, string trigger, NetworkInstanceId sender) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] ResetAnTr");
        CreatureManager.GetManager().CallRpc_ResetAnTr(uid, trigger, connectionToClient.playerControllers[0].unetView.netId);
    }
    
    [Command (channel = 6)]
    public void Cmd_TryOwnCreature (uint uid) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] TryOwnCreature");
        // The claimant id is the netId of the calling connection's first player controller, the
        // same id the relay commands forward.
        NetworkInstanceId sender_UID = connectionToClient.playerControllers[0].unetView.netId;
        if (!CreatureManager.GetManager().PretendetsForMobs.ContainsKey(uid)) {
            CreatureManager.GetManager().PretendetsForMobs.Add(uid, new List<NetworkInstanceId>());
        }
        // A repeat claim from an already listed claimant skips the append and only runs the
        // pruning below.
        if (!CreatureManager.GetManager().PretendetsForMobs[uid].Contains(sender_UID)) {
            CreatureManager.GetManager().PretendetsForMobs[uid].Add(sender_UID);
            // The first claimant of a free creature becomes owner at once: an empty list for uid 7
            // becomes [A], A is announced, and pruning is skipped.
            if (CreatureManager.GetManager().PretendetsForMobs[uid].Count == 1) {
                CreatureManager.GetManager().CallRpc_CheckOwning(uid, sender_UID);
                return;
            }
        }
        // Remember the current head so an announcement is sent only when pruning moves ownership
        // to someone else.
        NetworkInstanceId lastOwner = CreatureManager.GetManager().PretendetsForMobs[uid][0];
        // Drop leading claimants whose ids are no longer in ClientScene.objects. Pruning stops at
        // the first present id and is skipped entirely when that table is empty. Example: [A,B]
        // with A gone becomes [B].
        while (ClientScene.objects.Count > 0 && CreatureManager.GetManager().PretendetsForMobs[uid].Count > 0 && !ClientScene.objects.ContainsKey(CreatureManager.GetManager().PretendetsForMobs[uid][0])) {
            CreatureManager.GetManager().PretendetsForMobs[uid].RemoveAt(0);
        }
        // Continuing the example, head B differs from the remembered A, so B is announced as the
        // new owner; an unchanged head sends nothing.
        if (CreatureManager.GetManager().PretendetsForMobs[uid].Count > 0 && lastOwner != CreatureManager.GetManager().PretendetsForMobs[uid][0]) {
            CreatureManager.GetManager().CallRpc_CheckOwning(uid, CreatureManager.GetManager().PretendetsForMobs[uid][0]);
        }
        else if (CreatureManager.GetManager().PretendetsForMobs[uid].Count == 0) {
            CreatureManager.GetManager().PretendetsForMobs.Remove(uid);
        }
    }

    [Command (channel = 6)]
    public void Cmd_DisownCreature (uint uid) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] DisownCreature");
        NetworkInstanceId sender_UID = connectionToClient.playerControllers[0].unetView.netId;
        try {
            // A uid with no entry makes this lookup throw, and the catch below turns that into a
            // logged error instead of a failed command.
            if (CreatureManager.GetManager().PretendetsForMobs[uid].Contains(sender_UID)) {
                CreatureManager.GetManager().PretendetsForMobs[uid].Remove(sender_UID);
                if (CreatureManager.GetManager().PretendetsForMobs[uid].Count == 0) {
                    CreatureManager.GetManager().PretendetsForMobs.Remove(uid);
                }
                else {
                   // Removing a claimant that is not the head still re-announces the unchanged
                   // head.
                   CreatureManager.GetManager().CallRpc_CheckOwning(uid, CreatureManager.GetManager().PretendetsForMobs[uid][0]);
                }
            }
        }
        catch {
            Debug.LogError("Creature disown index error");
        }
    }

    [Command]
    public void Cmd_CreatureGetHit (HitData attack) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CreatureGetHit");
        CreatureManager.GetManager().CallRpc_CreatureGetHit(attack, connectionToClient.playerControllers[0].unetView.netId);
    }
}
