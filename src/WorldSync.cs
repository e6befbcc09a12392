/*
 * Relays gameplay actions between networked peers so that every machine applies the same change to
 * world objects, creatures and items. Each action follows the same path. A static entry point on
 * the acting peer checks the shared static sync instance and calls a [Command], which runs on the
 * server. The server rebroadcasts it through a [ClientRpc] tagged with clientId, and each client
 * ignores its own echo and applies everyone else's once World.current reports ready. Rpc_SyncCheck
 * only compares object tables and logs the differences.
 */
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

/// <summary>
/// Temporary merge class, him goal is to sync every structure-based action
/// between the host and the clients
/// 
/// You always should:
/// 1) Use the client id to check if the action was sended by the local peer or not
/// 2) Use the World sync function to acsces it 
/// </summary>
public partial class WorldSync : NetworkBehaviour
{
    #region Debug

    /// <summary>
    /// Will let the clients know if they are missing an element, we should
    /// change out sync mode to let us know "old" elements, tho this should never happen
    /// </summary>
    [ClientRpc]
    void Rpc_SyncCheck(uint[] uidList, string[] idList, uint from, uint to)
    {
        // Compares the uid-to-id pairs sent by the server with the local ObjectData table for the
        // same from–to range. It only writes error logs and changes no game state.
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SyncCheck");
        // Rebuilds the remote table from two parallel arrays, so uidList[i] pairs with idList[i]
        // and idList must be at least as long as uidList. If a uid appears twice, the pair that
        // comes later in the arrays wins.
        Dictionary<uint, string> remote_dbElements = new Dictionary<uint, string>();

        for (int i = 0; i < uidList.Length; i++)
        {
            remote_dbElements[uidList[i]] = idList[i];
        }

        // The local table is taken over the same from and to bounds the sender used, so both sides
        // describe the same slice of objects.
        Dictionary<uint, string> local_dbElements = ObjectData.GetAllSyncCheck(from, to);

        // Each remote entry falls into one of three cases: the uid is missing locally, the uid
        // exists with a different id, or it matches. For example, remote {5:"a", 6:"b"} against
        // local {5:"a", 7:"c"} logs that local lacks uid 6, and uid 5 passes silently.
        foreach (var remote_element in remote_dbElements)
        {
            if (!local_dbElements.ContainsKey(remote_element.Key))
            {
                Debug.LogError("Local db missing remote uid " + remote_element.Key + " id " + remote_element.Value);
            }
            else if (local_dbElements[remote_element.Key] != remote_element.Value)
            {
                Debug.LogError("Different ids on uid " + remote_element.Key + " local id " + local_dbElements[remote_element.Key] + " remote id " + remote_element.Value);

            }

            // Every remote key is removed from the local copy, whether it matched or not, and
            // removing an absent key does nothing. Afterwards the local dictionary holds only uids
            // the remote never sent. In the example above only uid 7 remains.
            local_dbElements.Remove(remote_element.Key);
        }

        // Whatever survived the removals exists only on this peer and is reported from the local
        // side.
        foreach (var local_element in local_dbElements)
        {
            Debug.LogError("Remote db missing local uid " + local_element.Key + " id " + local_element.Value);
        }
    }
    #endregion

    #region Domesticate

    /// <summary>
    /// Call it to send to all clients you closed a domesticate button to domesticate a creature
    /// </summary>
    public static void CloseDomesticateButton(uint uid)
    {
        // The sync check runs inside the OnWorldReady callback, not at call time. If sync is still
        // null when the callback runs, the close is dropped without any error.
        World.current.OnWorldReady(() => {
            if (sync != null)
            {
                sync.Cmd_CloseDomesticateButton(uid);
            }
        });
    }

    /// <summary>
    /// Commanding the server of the action
    /// </summary>
    [Command]
    void Cmd_CloseDomesticateButton(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CloseDomesticateButton");

        // Commands execute on the server. The sender's clientId travels with the Rpc so that every
        // receiving client can recognise whether it started the action.
        Rpc_CloseDomesticateButton(uid, clientId);
    }

    /// <summary>
    /// Syncing the action to all of them
    /// </summary>
    [ClientRpc]
    void Rpc_CloseDomesticateButton(uint uid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CloseDomesticateButton");

        // The peer that started the action skips its own echo, and only the other peers apply the
        // close.
        if (senderId == Player.localId)
        {
            return;
        }

        // Remote applies are wrapped in OnWorldReady, as every receiver in this file does.
        World.current.OnWorldReady(() => {
            DomesticateButton.Close(uid, false);
        });

    }

    /// <summary>
    /// Call it to send to all clients you created a domesticate button to domesticate a creature
    /// </summary>
    public static void CreateDomesticateButton(uint creatureUid)
    {
        World.current.OnWorldReady(() => {
            if (sync != null)
            {
                // This is the same deferred check of sync as in CloseDomesticateButton.
                sync.Cmd_CreateDomesticateButton(creatureUid);
            }
        });
    }

    /// <summary>
    /// Commanding the server of the action
    /// </summary>
    [Command]
    void Cmd_CreateDomesticateButton(uint creatureUid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CreateDomesticateButton");

        // This forwards the creature uid and the sender's id unchanged to every client.
        Rpc_CreateDomesticateButton(creatureUid, clientId);
    }

    /// <summary>
    /// Syncing the action to all of them
    /// </summary>
    [ClientRpc]
    void Rpc_CreateDomesticateButton(uint creatureUid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CreateDomesticateButton");
        // Unlike the other receivers, the sender does act on its own echo. It starts the
        // domesticate tutorial hint and returns before creating a button, which only the other
        // peers do.
        if (senderId == Player.localId)
        {
            TutorialHintSystem.Instance.DomesticateHint.Start();
            return;
        }

        World.current.OnWorldReady(() => {
            // DomesticateButton.Create receives the same false flag that DomesticateButton.Close
            // receives in the close path.
            DomesticateButton.Create(creatureUid, false);
        });
    }

    /// <summary>
    /// Call it to send to all clients you removed the domesticate status of a creature
    /// </summary>
    public static void UndomesticateCreature(uint creatureUid)
    {
        // Undomesticating follows the deferred pattern: sync is checked once the world is ready.
        World.current.OnWorldReady(() => {
            if (sync != null)
            {
                sync.Cmd_UndomesticateCreature(creatureUid);
            }
        });
    }

    /// <summary>
    /// Commanding the server of the action
    /// </summary>
    [Command]
    void Cmd_UndomesticateCreature(uint creatureUid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] UndomesticateCreature");

        // clientId is attached here on the server, so a client cannot report a different sender
        // through this Command's arguments.
        Rpc_UndomesticateCreature(creatureUid, clientId);
    }

    /// <summary>
    /// Syncing the action to all of them
    /// </summary>
    [ClientRpc]
    void Rpc_UndomesticateCreature(uint creatureUid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] UndomesticateCreature");
        // The sender returns early, and only the other peers call Undomesticate.
        if (senderId == Player.localId)
        {
            return;
        }

        World.current.OnWorldReady(() => {
            DomesticateCreaturesManager.GetInstance().Undomesticate(creatureUid, false);
        });
    }


    /// <summary>
    /// Call it to send to all computers that a creature has a new follower
    /// </summary>
    public static void SetCreatureFollower(uint creatureUid, uint followerUid)
    {
        // Both uids are captured by the lambda and sent together, so peers always receive the
        // creature and its follower as one pair.
        World.current.OnWorldReady(() => {
            if (sync != null)
            {
                sync.Cmd_SetCreatureFollower(creatureUid, followerUid);
            }
        });
    }

    /// <summary>
    /// Commanding the server of the action
    /// </summary>
    [Command]
    void Cmd_SetCreatureFollower(uint creatureUid, uint followerUid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetCreatureFollower");

        // The follower uid is forwarded next to the creature uid in the same order the caller gave
        // them.
        Rpc_SetCreatureFollower(creatureUid, followerUid, clientId);
    }

    /// <summary>
    /// Syncing the action to all of them
    /// </summary>
    [ClientRpc]
    void Rpc_SetCreatureFollower(uint creatureUid, uint followerUid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetCreatureFollower");
        if (senderId == Player.localId)
        {
            return;
        }

        World.current.OnWorldReady(() =>
        {
            // SetFollower is applied with false on remote peers, the same flag the other
            // domestication receivers pass.
            DomesticateCreaturesManager.GetInstance().SetFollower(creatureUid, followerUid, false);
        });
    }

    /// <summary>
    /// Call it to send to all computers the succession character of the name
    /// we set
    /// </summary>
    public static void RenameCreature(uint creatureUid, string name)
    {
        // The new name is sent whole as a string inside the deferred callback.
        World.current.OnWorldReady(() => {
            if (sync != null)
            {
                sync.Cmd_RenameCreature(creatureUid, name);
            }
        });
    }

    /// <summary>
    /// Commanding the server of the action
    /// </summary>
    [Command]
    void Cmd_RenameCreature(uint creatureUid, string name)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] RenameCreature");

        // The name reaches every client unchanged, together with the sender's id.
        Rpc_RenameCreature(creatureUid, name, clientId);
    }

    /// <summary>
    /// Syncing the action to all of them
    /// </summary>
    [ClientRpc]
    public void Rpc_RenameCreature(uint creatureUid, string name, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] RenameCreature");
        if (senderId == Player.localId)
        {
            return; // Data writte local
        }

        // Non-sending peers apply the rename once their world is ready.
        World.current.OnWorldReady(() =>
        {
            DomesticateCreaturesManager.GetInstance().Rename(creatureUid, name, false);
        });
    }
    #endregion

    #region SyncedMovement

    /// <summary>
    /// The three movement entry points (SetTrajectory, SetPosition and SetTarget) check sync inside
    /// OnWorldReady, as the domestication ones do. That check happens once the world is ready, not
    /// at call time.
    /// </summary>
    public static void SetTrajectory(uint uid, Vector3[] trajectory)
    {
        World.current.OnWorldReady(() => {
            if (sync != null)
            {
                // The whole trajectory array is sent as one Command argument.
                sync.Cmd_SetTrajectory(uid, trajectory);
            }
        });

    }

    /// <summary>
    /// The movement Commands and Rpcs name no channel, so they use the default channel, unlike the
    /// creature region below.
    /// </summary>
    [Command]
    void Cmd_SetTrajectory(uint uid, Vector3[] trajectory)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetTrajectory");

        // Every client receives the trajectory, including the sender.
        Rpc_SetTrajectory(uid, trajectory, clientId);
    }

    [ClientRpc]
    void Rpc_SetTrajectory(uint uid, Vector3[] trajectory, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetTrajectory");

        // This is the inverted form of the sender check. Only peers other than the sender apply
        // the trajectory, and the array is used exactly as received.
        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // Remote trajectories are handed to AIWalker.
                AIWalker.SetTrajectory(uid, trajectory);
            });
        }
    }

    public static void SetPosition(uint uid, Vector3 position)
    {
        World.current.OnWorldReady(() => {
            if (sync != null)
            {
                // A single position is relayed through the same Command-to-Rpc chain as the
                // trajectory.
                sync.Cmd_SetPosition(uid, position);
            }
        });
    }

    [Command]
    void Cmd_SetPosition(uint uid, Vector3 position)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetPosition");

        Rpc_SetPosition(uid, position, clientId);
    }

    [ClientRpc]
    void Rpc_SetPosition(uint uid, Vector3 position, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetPosition");

        // A remote position goes to AIGuard, while remote trajectories and targets go to AIWalker.
        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                AIGuard.SetPosition(uid, position);
            });
        }
    }

    public static void SetTarget(uint uid, Vector3 position, uint targetUid)
    {
        World.current.OnWorldReady(() => {
            if (sync != null)
            {
                // Besides the target position, the target's uid is sent so that receivers can
                // identify what is being targeted.
                sync.Cmd_SetTarget(uid, position, targetUid);
            }
        });
    }

    [Command]
    void Cmd_SetTarget(uint uid, Vector3 position, uint targetUid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetTarget");

        // All three values and the sender's id are forwarded in one Rpc.
        Rpc_SetTarget(uid, position, targetUid, clientId);
    }

    [ClientRpc]
    void Rpc_SetTarget(uint uid, Vector3 position, uint targetUid, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetTarget");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // AIWalker.SetTarget receives the walker uid, the position and the target uid in
                // that order.
                AIWalker.SetTarget(uid, position, targetUid);
            });
        }
    }

    #endregion

    #region Creature

    /// <summary>
    /// The creature entry points check sync at call time without OnWorldReady. A call made while
    /// sync is null is simply lost, and nothing is applied locally either.
    /// </summary>
    public static void WoundedStart(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_WoundedStart(uid);
        }
    }

    /// <summary>
    /// The creature state Commands and Rpcs name channel 1, so they travel on whatever channel 1 is
    /// configured as.
    /// </summary>
    [Command(channel = 1)]
    void Cmd_WoundedStart(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] WoundedStart");

        // The server only relays: it calls Rpc_WoundedStart with the sender's id and changes
        // nothing itself.
        Rpc_WoundedStart(uid, clientId);
    }

    [ClientRpc(channel = 1)]
    void Rpc_WoundedStart(uint uid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] WoundedStart");

        if (senderId == Player.localId)
        {
            return;
        }
        // Remote peers start the wounded state through Creature.WoundedStart once the world is
        // ready.
        World.current.OnWorldReady(() =>
        {
            Creature.WoundedStart(uid);
        });
    }

    /// <summary>
    /// WoundedStop pairs with WoundedStart. Each one is sent as its own message on channel 1.
    /// </summary>
    public static void WoundedStop(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_WoundedStop(uid);
        }
    }

    [Command(channel = 1)]
    void Cmd_WoundedStop(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] WoundedStop");

        Rpc_WoundedStop(uid, clientId);
    }

    [ClientRpc(channel = 1)]
    void Rpc_WoundedStop(uint uid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] WoundedStop");

        // The sender is skipped here too, so only the other peers stop the wounded state.
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() =>
        {
            Creature.WoundedStop(uid);
        });
    }

    /// <summary>
    /// GrowlStart and GrowlStop follow the same start/stop pairing as the wounded messages.
    /// </summary>
    public static void GrowlStart(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_GrowlStart(uid);
        }
    }

    [Command(channel = 1)]
    void Cmd_GrowlStart(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] GrowlStart");

        // The growl start is relayed to all clients with the sender's id attached.
        Rpc_GrowlStart(uid, clientId);
    }

    [ClientRpc(channel = 1)]
    void Rpc_GrowlStart(uint uid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] GrowlStart");

        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() =>
        {
            Creature.GrowlStart(uid);
        });
    }

    /// <summary>
    /// This stop message mirrors GrowlStart and carries only the creature uid.
    /// </summary>
    public static void GrowlStop(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_GrowlStop(uid);
        }
    }

    [Command(channel = 1)]
    void Cmd_GrowlStop(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] GrowlStop");

        Rpc_GrowlStop(uid, clientId);
    }

    [ClientRpc(channel = 1)]
    void Rpc_GrowlStop(uint uid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] GrowlStop");

        if (senderId == Player.localId)
        {
            return;
        }
        // Remote peers end the growl through Creature.GrowlStop.
        World.current.OnWorldReady(() =>
        {
            Creature.GrowlStop(uid);
        });
    }

    /// <summary>
    /// EatStop comes before EatStart in this region. Each is independent, so their order in the
    /// file has no effect.
    /// </summary>
    public static void EatStop(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_EatStop(uid);
        }
    }

    [Command(channel = 1)]
    void Cmd_EatStop(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] EatStop");

        Rpc_EatStop(uid, clientId);
    }

    [ClientRpc(channel = 1)]
    void Rpc_EatStop(uint uid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] EatStop");

        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() =>
        {
            Creature.EatStop(uid);
        });
    }

    /// <summary>
    /// EatStart carries only the creature uid.
    /// </summary>
    public static void EatStart(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_EatStart(uid);
        }
    }

    [Command(channel = 1)]
    void Cmd_EatStart(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] EatStart");

        Rpc_EatStart(uid, clientId);
    }

    [ClientRpc(channel = 1)]
    void Rpc_EatStart(uint uid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] EatStart");

        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() =>
        {
            // Remote peers start eating through Creature.EatStart once the world is ready.
            Creature.EatStart(uid);
        });
    }

    /// <summary>
    /// Attack is the only creature message with extra data: a target point and a sprint flag, both
    /// passed through unchanged.
    /// </summary>
    public static void Attack(uint uid, Vector3 target, bool isSprint)
    {
        if (sync != null)
        {
            sync.Cmd_Attack(uid, target, isSprint);
        }
    }

    [Command(channel = 1)]
    void Cmd_Attack(uint uid, Vector3 target, bool isSprint)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Attack");

        Rpc_Attack(uid, target, isSprint, clientId);
    }

    [ClientRpc(channel = 1)]
    void Rpc_Attack(uint uid, Vector3 target, bool isSprint, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Attack");

        // The sender check is written in the inverted form, and only non-senders run
        // Creature.Attack.
        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                Creature.Attack(uid, target, isSprint);
            });
        }
    }
    #endregion

    #region YetiInduna

    /// <summary>
    /// The yeti messages use the default channel and check sync at call time, like the creature
    /// ones.
    /// </summary>
    public static void YetiSkill(uint uid, Vector3 target, bool isPowerUp)
    {
        if (sync != null)
        {
            sync.Cmd_YetiSkill(uid, target, isPowerUp);
        }
    }

    [Command]
    void Cmd_YetiSkill(uint uid, Vector3 target, bool isPowerUp)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] YetiSkill");

        // The target point and the power-up flag reach every client unchanged.
        Rpc_YetiSkill(uid, target, isPowerUp, clientId);
    }

    [ClientRpc]
    void Rpc_YetiSkill(uint uid, Vector3 target, bool isPowerUp, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] YetiSkill");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // Remote peers run the skill through YetiCreature.YetiSkill with the received
                // target and flag.
                YetiCreature.YetiSkill(uid, target, isPowerUp);
            });
        }
    }

    /// <summary>
    /// The roar carries only the creature uid.
    /// </summary>
    public static void YetiRoar(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_YetiRoar(uid);
        }
    }

    [Command]
    void Cmd_YetiRoar(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] YetiRoar");

        Rpc_YetiRoar(uid, clientId);
    }

    [ClientRpc]
    void Rpc_YetiRoar(uint uid, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] YetiRoar");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // Only peers other than the sender play the roar through YetiCreature.
                YetiCreature.YetiRoar(uid);
            });
        }
    }

    /// <summary>
    /// The rock position is chosen by the sending peer and sent as is, so every receiver places the
    /// rock at that exact point.
    /// </summary>
    public static void CreateRock(uint uid, Vector3 rockPos)
    {
        if (sync != null)
        {
            sync.Cmd_CreateRock(uid, rockPos);
        }
    }

    [Command]
    void Cmd_CreateRock(uint uid, Vector3 rockPos)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CreateRock");

        Rpc_CreateRock(uid, rockPos, clientId);
    }

    [ClientRpc]
    void Rpc_CreateRock(uint uid, Vector3 rockPos, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CreateRock");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // The rock is created by uid at the received position on remote peers.
                YetiCreature.CreateRock(uid, rockPos);
            });
        }
    }
    #endregion

    #region HubMutant

    /// <summary>
    /// The canSeeTarget flag is computed on the sending peer and sent, not worked out again by
    /// receivers.
    /// </summary>
    public static void HubMutantSkill(uint uid, bool canSeeTarget)
    {
        if (sync != null)
        {
            sync.Cmd_HubMutantSkill(uid, canSeeTarget);
        }
    }

    [Command]
    void Cmd_HubMutantSkill(uint uid, bool canSeeTarget)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] HubMutantSkill");

        // The server relays the flag without reading it.
        Rpc_HubMutantSkill(uid, canSeeTarget, clientId);
    }

    [ClientRpc]
    void Rpc_HubMutantSkill(uint uid, bool canSeeTarget, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] HubMutantSkill");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                HubMutantCreature.HubMutantSkill(uid, canSeeTarget);
            });
        }
    }

    /// <summary>
    /// The blob target is the sender's point, carried through both hops without change.
    /// </summary>
    public static void ThrowBlob(uint uid, Vector3 target)
    {
        if (sync != null)
        {
            sync.Cmd_ThrowBlob(uid, target);
        }
    }

    [Command]
    void Cmd_ThrowBlob(uint uid, Vector3 target)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] ThrowBlob");

        Rpc_ThrowBlob(uid, target, clientId);
    }

    [ClientRpc]
    void Rpc_ThrowBlob(uint uid, Vector3 target, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ThrowBlob");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // Remote peers throw the blob through HubMutantCreature toward the received point.
                HubMutantCreature.ThrowBlob(uid, target);
            });
        }
    }

    /// <summary>
    /// PutBlob carries only the creature uid.
    /// </summary>
    public static void PutBlob(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_PutBlob(uid);
        }
    }

    [Command]
    void Cmd_PutBlob(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] PutBlob");

        Rpc_PutBlob(uid, clientId);
    }

    [ClientRpc]
    void Rpc_PutBlob(uint uid, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] PutBlob");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // Only peers other than the sender place the blob.
                HubMutantCreature.PutBlob(uid);
            });
        }
    }

    #endregion

    #region Sentinel

    /// <summary>
    /// The sentinel blob throw mirrors the hub mutant one but dispatches to SentinelCreature.
    /// </summary>
    public static void SentinelThrowBlob(uint uid, Vector3 target)
    {
        if (sync != null)
        {
            sync.Cmd_SentinelThrowBlob(uid, target);
        }
    }

    [Command]
    void Cmd_SentinelThrowBlob(uint uid, Vector3 target)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SentinelThrowBlob");

        Rpc_SentinelThrowBlob(uid, target, clientId);
    }

    [ClientRpc]
    void Rpc_SentinelThrowBlob(uint uid, Vector3 target, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SentinelThrowBlob");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                SentinelCreature.SentinelThrowBlob(uid, target);
            });
        }
    }

    /// <summary>
    /// As with the hub mutant skill, the sender's canSeeTarget result is what every peer uses.
    /// </summary>
    public static void SentinelSkill(uint uid, bool canSeeTarget)
    {
        if (sync != null)
        {
            sync.Cmd_SentinelSkill(uid, canSeeTarget);
        }
    }

    [Command]
    void Cmd_SentinelSkill(uint uid, bool canSeeTarget)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SentinelSkill");

        Rpc_SentinelSkill(uid, canSeeTarget, clientId);
    }

    [ClientRpc]
    void Rpc_SentinelSkill(uint uid, bool canSeeTarget, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SentinelSkill");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // Remote peers run the skill with the sender's flag.
                SentinelCreature.SentinelSkill(uid, canSeeTarget);
            });
        }
    }

    /// <summary>
    /// SentinelHit is a static flag shared across instances. Cmd_SentinelPain sets it true on the
    /// server, and Rpc_SentinelPain sets it true on every client, including the sender, because the
    /// assignment comes before the sender check. Nothing in this file sets it back to false.
    /// </summary>
    public static bool SentinelHit { get; private set; }

    public static void SentinelPain(uint uid, bool canSeeTarget)
    {
        if (sync != null)
        {
            sync.Cmd_SentinelPain(uid, canSeeTarget);
        }
    }

    [Command]
    void Cmd_SentinelPain(uint uid, bool canSeeTarget)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SentinelPain");

        // On the server the flag is set before the broadcast.
        SentinelHit = true;
        Rpc_SentinelPain(uid, canSeeTarget, clientId);
    }

    [ClientRpc]
    void Rpc_SentinelPain(uint uid, bool canSeeTarget, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SentinelPain");
        // This line runs on every client before the sender check, so the sender's flag is set as
        // well.
        SentinelHit = true;

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                SentinelCreature.SentinelPain(uid, canSeeTarget);
            });
        }
    }
    #endregion

    #region Item
    /// <summary>
    /// ThrowRequest falls back to running ItemModel.ThrowRequest locally when sync is null. Most
    /// entry points do nothing in that case.
    /// </summary>
    public static void ThrowRequest(ThrowData data)
    {
        World.current.OnWorldReady(() =>
        {
            if (sync != null)
            {
                sync.Cmd_Throw(data);
                // This return keeps a networked throw from also running the local fallback.
                return;
            }
            ItemModel.ThrowRequest(data);
        });
    }

    [Command]
    void Cmd_Throw(ThrowData data)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Throw");
        // The server runs the throw request itself and sends no Rpc from here.
        ItemModel.ThrowRequest(data);
    }

    /// <summary>
    /// ThrowUpdate calls the ClientRpc directly instead of going through a Command, and it is not
    /// wrapped in OnWorldReady. With sync null, it applies the update locally instead.
    /// </summary>
    public static void ThrowUpdate(ThrowData data)
    {
        if (sync != null)
        {
            sync.Rpc_ThrowUpdate(data);
            return;
        }
        ItemModel.ThrowUpdate(data);
    }

    [ClientRpc]
    void Rpc_ThrowUpdate(ThrowData data)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ThrowUpdate");

        // There is no sender filter here, so every client applies the update, including the one
        // that invoked ThrowUpdate.
        World.current.OnWorldReady(() =>
        {
            ItemModel.ThrowUpdate(data);
        });
    }

    /// <summary>
    /// BagUse checks sync at call time and sends only the bag's uid.
    /// </summary>
    public static void BagUse(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_BagUse(uid);
        }
    }

    [Command]
    void Cmd_BagUse(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] BagUse");

        Rpc_BagUse(uid, clientId);
    }

    [ClientRpc]
    void Rpc_BagUse(uint uid, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] BagUse");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // Remote peers apply the bag use through BagTerminal.
                BagTerminal.BagUse(uid);
            });
        }
    }

    /// <summary>
    /// The serialized bytes are never inspected here. They pass through the Command and the Rpc
    /// unchanged and reach Player.AddToShelterResidues on the other peers.
    /// </summary>
    public static void AddToShelterResidues(uint uid, byte[] serialization)
    {
        if (sync != null)
        {
            sync.Cmd_AddToShelterResidues(uid, serialization);
        }
    }

    [Command]
    void Cmd_AddToShelterResidues(uint uid, byte[] serialization)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] AddToShelterResidues");

        // In this Rpc the sender's id comes second, before the byte array, unlike the other Rpcs,
        // which pass it last.
        Rpc_AddToShelterResidues(uid, clientId, serialization);
    }

    [ClientRpc]
    void Rpc_AddToShelterResidues(uint uid, NetworkInstanceId sendeId, byte[] serialization)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] AddToShelterResidues");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                Player.AddToShelterResidues(uid, serialization);
            });
        }
    }
    #endregion


    #region ObjectData
    /// <summary>
    /// The whole CreateData value is sent and, on other peers, given to ObjectData.Create as
    /// received.
    /// </summary>
    public static void Create(CreateData data)
    {
        if (sync != null)
        {
            sync.Cmd_Create(data);
        }
    }

    [Command]
    void Cmd_Create(CreateData data)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Create");

        Rpc_Create(data, clientId);
    }

    [ClientRpc]
    void Rpc_Create(CreateData data, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Create");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // The sender is skipped, and only the other peers create the object through
                // ObjectData.
                ObjectData.Create(data);
            });
        }
    }

    /// <summary>
    /// Remove and Hide carry only the object uid and follow the same Command-to-Rpc relay.
    /// </summary>
    public static void Remove(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_Remove(uid);
        }
    }

    [Command]
    void Cmd_Remove(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Remove");

        Rpc_Remove(uid, clientId);
    }

    [ClientRpc]
    void Rpc_Remove(uint uid, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Remove");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // Remote peers remove the object by uid once their world is ready.
                ObjectData.Remove(uid);
            });
        }
    }

    public static void Hide(uint uid)
    {
        if (sync != null)
        {
            sync.Cmd_Hide(uid);
        }
    }

    [Command]
    void Cmd_Hide(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Hide");

        Rpc_Hide(uid, clientId);
    }

    [ClientRpc]
    void Rpc_Hide(uint uid, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Hide");

        if (sendeId != Player.localId)
        {
            World.current.OnWorldReady(() =>
            {
                // Remote peers hide the object by uid, and the sending peer is skipped.
                ObjectData.Hide(uid);
            });
        }
    }
    #endregion

    #region IDamagable
    /// <summary>
    /// GetHit is the only entry point that sends no separate sender id. Instead it writes
    /// sync.clientId into hit.peerId before sending, so the sent hit always carries this peer's
    /// clientId. With sync null, nothing is sent and peerId is left as it was.
    /// </summary>
    public static void GetHit(HitData hit)
    {
        if (sync != null)
        {
            hit.peerId = sync.clientId;
            sync.Cmd_GetHit(hit);
        }
    }
    #endregion
}
