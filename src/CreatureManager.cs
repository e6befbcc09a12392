using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 1)]
public partial class CreatureManager : NetworkBehaviour {
    // Shortcut for local player id
    private NetworkInstanceId _localPlayerId;
    private NetworkInstanceId localPlayerId {
        get {
            // Until the local player object exists there is no player controller, so the last
            // known id is returned. Before any player has spawned that is the default
            // NetworkInstanceId.
            if (NetworkManager.singleton.client.connection.playerControllers.Count == 0) {
                return _localPlayerId;
            }
            _localPlayerId = NetworkManager.singleton.client.connection.playerControllers[0].unetView.netId;
            return _localPlayerId;
        }
    }
    
    // Shortcut for local CreatureOwning control (used to synchronize creatures)
    private CreaturesOwningController _crOwningControl;
    private CreaturesOwningController crOwningControl {
        get {
            // The component is looked up once and cached. Null is returned while no local player
            // exists, and callers check for that before sending commands.
            if (!_crOwningControl) {
                if (NetworkManager.singleton.client.connection.playerControllers.Count == 0) {
                    return null;
                }
                _crOwningControl = NetworkManager.singleton.client.connection
                    .playerControllers[0].gameObject.GetComponent<CreaturesOwningController>();
            }
            return _crOwningControl;
        }
    }

    #region Manager functionality

    private static CreatureManager creatureManager;

    public static CreatureManager GetManager() {
        // Awake normally sets the instance; the scene search covers calls made before Awake has
        // run or after the cached object was destroyed.
        if (!creatureManager) creatureManager = FindObjectOfType(typeof(CreatureManager)) as CreatureManager;
        return creatureManager;
    }
    
    private void Awake() {
        creatureManager = this;
    }

    /// <summary>
    /// All "owned" and "unowned" creatures spawned across space.
    /// </summary>
    public Dictionary<uint, System.Collections.Generic.List<UnityEngine.Networking.NetworkInstanceId>> PretendetsForMobs = 
        new Dictionary<uint, System.Collections.Generic.List<UnityEngine.Networking.NetworkInstanceId>>();
    public Dictionary<uint, CreatureTransform> Creatures = new Dictionary<uint, CreatureTransform>();


    /// <summary>
    /// Call from creatures to register themselves 
    /// </summary>
    public void AddCreature(uint cUid, CreatureTransform creatureTransform) {
        // Registering the same uid again replaces the earlier transform, so a respawned creature
        // takes over its slot.
        if (Creatures.ContainsKey(cUid)) {
            Creatures[cUid] = creatureTransform;
        } else {
            Creatures.Add(cUid, creatureTransform);
        }
    }

    public void RemoveCreature(uint cUid) {
        if (!Creatures.ContainsKey(cUid)) return;
        Creatures.Remove(cUid);
    }
    #endregion
    
    #region Online shortcuts
    
    #region CreatureOwning
        
    public void CreatureEnabled(uint uid) {
        if (NetworkManager.singleton != null && crOwningControl) {
            crOwningControl.CallCmd_TryOwnCreature(uid);
        }
    }
    /// <summary>
    /// (CLIENTRPC)
    /// Check if player owns the creature
    /// </summary>
    [ClientRpc(channel = 6)]
    public void Rpc_CheckOwning(uint uid, NetworkInstanceId owner) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CheckOwning");
        if (!Creatures.ContainsKey(uid)) return;
        // Only the player whose net id matches the chosen owner keeps the creature active; every
        // other client deactivates its copy. sync is false so that reacting to this RPC does
        // not send another ownership change back.
        if (owner == localPlayerId) {
            Creatures[uid].creature.Active(active:true,sync:false);
        } else {
            Creatures[uid].creature.Active(active:false,sync:false);
        }
    }
    
    /// <summary> 
    /// Probably we intentionally leaving global chunk 
    /// - then we need to notify creature that player is no longer an owner
    /// </summary>
    public void CreatureDisabled(uint uid) {
        if (NetworkManager.singleton != null && crOwningControl) {
            crOwningControl.CallCmd_DisownCreature(uid);
        }
    }
    #endregion

    public void CreatureChangeTile(uint uid, Index prevTilePos, Index tilePos) {
        // Only the active copy, held by the owning player, reports tile changes; passive copies
        // stay silent so each change is sent once.
        if (!Creatures[uid].creature.active) {
            return;
        }
        
        LocalTransformInfo info;
        info.globalPosition = Creatures[uid].transform.position;
        info.prevTilePos = prevTilePos;
        info.currTilePos = tilePos;
        // The local player id travels with the command so the echoed RPC can be recognised and
        // ignored by this same client.
        crOwningControl.CallCmd_CreatureChangeTile(uid, info, localPlayerId);
        crChangeTile(uid, prevTilePos, tilePos, Creatures[uid].transform.position);
    }

    private void crChangeTile(uint uid, Index prevTilePos, Index tilePos, Vector3 globPos) {
    }
    /// <summary>
    /// (SERVERRPC for the player and CLIENTRPC for everyone)
    /// Change tile on server and update it for others through ClientRpcCreatureChangeTile.
    /// </summary>
    [ClientRpc(channel = 6)]
    public void Rpc_CreatureChangeTile(uint uid, LocalTransformInfo info, NetworkInstanceId senderId) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CreatureChangeTile");
        // The sender already applied this change locally in CreatureChangeTile, so its own echo
        // from the server is skipped.
        if (senderId == localPlayerId) return;

        crChangeTile(uid, info.prevTilePos, info.currTilePos, info.globalPosition);
    }

    /// <summary>
    /// (CLIENTRPC from NetCls but starting from somewhere within the server) Send
    /// to everyone SetTransform (hightly reliable).
    /// </summary>
    public void SetTransform(uint uid, Vector3 position, Vector3 direction, Vector3[] trajectory = null) {
        if (!MultiplayerManager.instance || !crOwningControl) return;
        crOwningControl.CallCmd_SetTransform(uid, localPlayerId, position, direction, trajectory);
        // Clearing the flag after the full transform is sent marks the pending tile change as
        // covered by this update.
        Creatures[uid].tileChanged = false;
    }
    [ClientRpc]
    public void Rpc_SetTransform(uint uid, NetworkInstanceId senderId, Vector3 position, Vector3 direction, Vector3[] trajectory) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetTransform");
        // The sender has already moved its own copy, so it ignores its echoed RPC.
        if (senderId == localPlayerId) return;
        if (Creatures.ContainsKey(uid)) {
            Creatures[uid].SetTrajectory(position,direction,trajectory);
        }else {
            // if creature isn't spawned yet, just move its packed data
            ObjectData packed = ObjectData.Get(uid);
            if (packed == null) {
                return;
            }
            packed.Move(position);
        }
    }
    
    /// <summary>
    /// Set trigger and sync the variable through all the clients & itself.
    /// </summary>
    public void SetAnimationTrigger(uint uid, string trigger) {
        // Offline, nothing is sent. Online, only the active owner of a registered creature sends
        // triggers, so each trigger reaches the others once.
        if (NetworkManager.singleton.isNetworkActive) {
            if (!Creatures.ContainsKey(uid)) return;
            if (!Creatures[uid].creature.active) return;
            if (crOwningControl) {
                crOwningControl.CallCmd_SetAnTr(uid, trigger, localPlayerId);
            }
        }
    }

    public void SetAnimationFloat(string name, string param, float val) {
    }
    /// <summary>
    /// Reset trigger and sync the variable through all the clients & itself.
    /// </summary>
    public void ResetAnimationTrigger(uint uid, string trigger) {
        if (NetworkManager.singleton.isNetworkActive) {
            if (!Creatures.ContainsKey(uid)) return;
            if (!Creatures[uid].creature.active) return;
            if (crOwningControl) {
                crOwningControl.CallCmd_ResetAnTr(uid, trigger, localPlayerId);
            }
        }
    }

    [ClientRpc]
    public void Rpc_SetAnFl(uint uid, string param, float val, NetworkInstanceId sender) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetAnFl");
        if (!Creatures.ContainsKey(uid)) return;
        // The sender set the animator value locally before sending, so only the other clients
        // apply it.
        if (sender != localPlayerId) {
            Creatures[uid].creature.control.animator.SetFloat(param, val);
        }
    }
    [ClientRpc]
    public void Rpc_SetAnTr(uint uid, string trigger, NetworkInstanceId sender) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetAnTr");
        if (!Creatures.ContainsKey(uid)) return;
        if (sender != localPlayerId) {
            Creatures[uid].creature.control.animator.SetTrigger(trigger);
        }
    }
    [ClientRpc]
    public void Rpc_ResetAnTr(uint uid, string trigger, NetworkInstanceId sender) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ResetAnTr");
        if (!Creatures.ContainsKey(uid)) return;
        if (sender != localPlayerId) {
            Creatures[uid].creature.control.animator.ResetTrigger(trigger);
        }
    }
    
    #endregion
    
    public void CreatureGetHit(HitData attack) {
        if (!NetworkManager.singleton) return;
        // Until the local player object is known to ClientScene, hits are not sent.
        if (!ClientScene.objects.ContainsKey(localPlayerId)) return;
        ObjectModel playerModel = ClientScene.objects[localPlayerId].GetComponent<ObjectModel>();
        // Only the client whose player model dealt the attack reports the hit, so one hit is not
        // sent by several clients.
        if (playerModel.uid != attack.attackerUid) return;
        crOwningControl.CallCmd_CreatureGetHit(attack);
    }
    [ClientRpc] public void Rpc_CreatureGetHit(HitData attack, NetworkInstanceId senderId) {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CreatureGetHit");
    }
}
