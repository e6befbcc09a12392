using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public partial class WorldSync : NetworkBehaviour
{
    /// <summary>
    /// The local player's instance. Every static wrapper sends through it; while it is null (no
    /// local player spawned yet, or no network at all) the wrappers act locally.
    /// </summary>
    public static WorldSync sync;

    public static bool isPolyOpened = false;

    /// <summary>
    /// Callbacks of UniqWindowAction claims waiting for the server's answer, by window id.
    /// </summary>
    static Dictionary<string, Action<bool>> uniqCallbacks = new Dictionary<string, Action<bool>>();

    /// <summary>
    /// The player the server chose to spawn the chamber zombies.
    /// </summary>
    static NetworkInstanceId zombieSpawnerId = NetworkInstanceId.Invalid;

    /// <summary>
    /// The player this instance belongs to. A command runs on the sender's instance on the server,
    /// so there it names the sender.
    /// </summary>
    public NetworkInstanceId clientId
    {
        get { return netId; }
    }

    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();
        sync = this;
    }

    public static Player PlayerByNetId(NetworkInstanceId id)
    {
        Transport transport;
        if (MultiplayerManager.instance && MultiplayerManager.instance.allTransports.TryGetValue(id.Value, out transport) && transport)
        {
            return transport.Player;
        }
        return id == Player.localId ? Player.local : null;
    }

    #region Effects

    public static void AddEffect(uint uid, string effectId)
    {
        if (sync != null)
        {
            sync.CallCmd_AddEffect(uid, effectId);
        }
    }

    [Command]
    void Cmd_AddEffect(uint uid, string effectId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] AddEffect");
        CallRpc_AddEffect(uid, effectId, clientId);
    }

    [ClientRpc]
    void Rpc_AddEffect(uint uid, string effectId, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] AddEffect");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() => Actor.AddEffect(uid, effectId));
    }

    public static void FinishEffect(uint uid, string effectId)
    {
        if (sync != null)
        {
            sync.CallCmd_FinishEffect(uid, effectId);
        }
    }

    [Command]
    void Cmd_FinishEffect(uint uid, string effectId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] FinishEffect");
        CallRpc_FinishEffect(uid, effectId, clientId);
    }

    [ClientRpc]
    void Rpc_FinishEffect(uint uid, string effectId, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] FinishEffect");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() => Actor.FinishEffect(uid, effectId));
    }

    [Command]
    void Cmd_GetHit(HitData hit)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] GetHit");
        CallRpc_GetHit(hit, clientId);
    }

    [ClientRpc]
    void Rpc_GetHit(HitData hit, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] GetHit");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() => ObjectModel.GetHit(hit));
    }

    #endregion

    #region Buildings

    public static void Build(BuildData data)
    {
        if (sync != null)
        {
            sync.CallCmd_Build(data);
        }
    }

    [Command]
    void Cmd_Build(BuildData data)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Build");
        CallRpc_Build(data, clientId);
    }

    [ClientRpc]
    void Rpc_Build(BuildData data, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Build");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() => Buildable.Build(data));
    }

    /// <summary>
    /// The builder already holds the building in its list; the others add it to the builder's
    /// copy, so the host saves every player's buildings.
    /// </summary>
    public static void AddBuilding(BuildData data)
    {
        if (sync != null)
        {
            sync.CallCmd_AddBuilding(data);
        }
    }

    [Command]
    void Cmd_AddBuilding(BuildData data)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] AddBuilding");
        CallRpc_AddBuilding(data, clientId);
    }

    [ClientRpc]
    void Rpc_AddBuilding(BuildData data, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] AddBuilding");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() =>
        {
            Player builder = PlayerByNetId(senderId);
            if (builder != null)
            {
                builder.buildings.Build(new BuildingInfo { uid = data.uid, id = data.id, level = data.level, owner = data.owner });
            }
        });
    }

    public static void Upgrade(uint uid, int level)
    {
        if (sync != null)
        {
            sync.CallCmd_Upgrade(uid, level);
        }
    }

    [Command]
    void Cmd_Upgrade(uint uid, int level)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Upgrade");
        CallRpc_Upgrade(uid, level, clientId);
    }

    [ClientRpc]
    void Rpc_Upgrade(uint uid, int level, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Upgrade");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() => Buildable.Upgrade(uid, level));
    }

    public static void SetShared(uint uid, bool state)
    {
        if (sync != null)
        {
            sync.CallCmd_SetShared(uid, state);
        }
    }

    [Command]
    void Cmd_SetShared(uint uid, bool state)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetShared");
        CallRpc_SetShared(uid, state, clientId);
    }

    /// <summary>
    /// A loaded building is reloaded so it takes the layer that lets others use it.
    /// </summary>
    [ClientRpc]
    void Rpc_SetShared(uint uid, bool state, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetShared");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() =>
        {
            ObjectData data = ObjectData.Get(uid);
            if (data == null)
            {
                return;
            }
            data.isShared = state;
            if (data.model != null)
            {
                data.Unload();
                data.Load();
            }
        });
    }

    public static void SetShelterSmoke(uint uid, bool state)
    {
        if (sync != null)
        {
            sync.CallCmd_SetShelterSmoke(uid, state);
        }
    }

    [Command]
    void Cmd_SetShelterSmoke(uint uid, bool state)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetShelterSmoke");
        CallRpc_SetShelterSmoke(uid, state, clientId);
    }

    [ClientRpc]
    void Rpc_SetShelterSmoke(uint uid, bool state, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetShelterSmoke");
        shelterSmokes.Remove(uid);
        if (state)
        {
            shelterSmokes.Add(uid);
        }
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() =>
        {
            ObjectData data = ObjectData.Get(uid);
            Building building = data != null ? data.model as Building : null;
            if (building != null)
            {
                building.Smoke(state);
            }
        });
    }

    /// <summary>
    /// Asks the server to reserve a shared building for this player's window; force takes it even
    /// from another holder. Without a network the window opens at once.
    /// </summary>
    public static void Occupy(uint uid, bool force)
    {
        if (sync != null)
        {
            sync.CallCmd_Occupy(uid, force);
            return;
        }
        BuildingWindow.Open(uid, false, true);
    }

    [Command]
    void Cmd_Occupy(uint uid, bool force)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Occupy");
        NetworkInstanceId holder;
        bool isOccupied = !force && occupied.TryGetValue(uid, out holder) && holder != clientId;
        if (!isOccupied)
        {
            occupied[uid] = clientId;
        }
        CallRpc_Occupy(uid, isOccupied, clientId);
    }

    [ClientRpc]
    void Rpc_Occupy(uint uid, bool isOccupied, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Occupy");
        BuildingWindow.Open(uid, isOccupied, sendeId == Player.localId);
    }

    public static void Free(uint uid)
    {
        if (sync != null)
        {
            sync.CallCmd_Free(uid);
        }
    }

    [Command]
    void Cmd_Free(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Free");
        NetworkInstanceId holder;
        if (occupied.TryGetValue(uid, out holder) && holder == clientId)
        {
            occupied.Remove(uid);
        }
    }

    public static void SetItems(uint uid, ChestItem[] items)
    {
        if (sync != null)
        {
            sync.CallCmd_SetItems(uid, items);
        }
    }

    [Command]
    void Cmd_SetItems(uint uid, ChestItem[] items)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetItems");
        CallRpc_SetItems(uid, items, clientId);
    }

    [ClientRpc]
    void Rpc_SetItems(uint uid, ChestItem[] items, NetworkInstanceId sendeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetItems");
        if (sendeId != Player.localId)
        {
            ChestWindow.SetItems(uid, items);
        }
    }

    public static void SetSign(uint uid, string text)
    {
        if (sync != null)
        {
            sync.CallCmd_SetSign(uid, text);
        }
    }

    [Command]
    void Cmd_SetSign(uint uid, string text)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetSign");
        CallRpc_SetSign(uid, text, clientId);
    }

    [ClientRpc]
    void Rpc_SetSign(uint uid, string text, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetSign");
        if (senderId != Player.localId)
        {
            SignWindow.SetSign(uid, text);
        }
    }

    #endregion

    #region Objects

    public static void MoveItem(uint uid, Vector3 position, Vector3 euler)
    {
        if (sync != null)
        {
            sync.CallCmd_MoveItem(uid, position, euler);
        }
    }

    [Command]
    void Cmd_MoveItem(uint uid, Vector3 position, Vector3 euler)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] MoveItem");
        CallRpc_MoveItem(uid, position, euler);
    }

    [ClientRpc]
    void Rpc_MoveItem(uint uid, Vector3 position, Vector3 euler)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] MoveItem");
        World.current.OnWorldReady(() =>
        {
            ObjectData data = ObjectData.Get(uid);
            if (data != null && data.model)
            {
                data.model.transform.position = position;
                data.model.transform.eulerAngles = euler;
            }
            ObjectData.SetTransform(uid, position, euler);
        });
    }

    [Command]
    void Cmd_Fire(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Fire");
        CallRpc_Fire(uid, clientId);
    }

    [ClientRpc]
    void Rpc_Fire(uint uid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Fire");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() =>
        {
            ObjectData data = ObjectData.Get(uid);
            Burner burner = data != null ? data.model as Burner : null;
            if (burner != null)
            {
                burner.Fire(false);
            }
        });
    }

    [Command]
    void Cmd_Extinguish(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Extinguish");
        CallRpc_Extinguish(uid, clientId);
    }

    [ClientRpc]
    void Rpc_Extinguish(uint uid, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Extinguish");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() =>
        {
            ObjectData data = ObjectData.Get(uid);
            Burner burner = data != null ? data.model as Burner : null;
            if (burner != null)
            {
                burner.Extinguish(false);
            }
        });
    }

    public static void Perform(PerformData data)
    {
        if (sync != null)
        {
            sync.CallCmd_Perform(data);
        }
    }

    [Command]
    void Cmd_Perform(PerformData data)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Perform");
        CallRpc_Perform(data, clientId);
    }

    [ClientRpc]
    void Rpc_Perform(PerformData data, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Perform");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() => Terminal.Perform(data, PlayerByNetId(senderId)));
    }

    public static void SyncCheck()
    {
        SyncCheck(0, uint.MaxValue);
    }

    /// <summary>
    /// Every client compares the server's objects with uids in [from, to] against its own and logs
    /// the differences.
    /// </summary>
    public static void SyncCheck(uint from, uint to)
    {
        if (sync != null)
        {
            sync.CallCmd_SyncCheck(from, to);
            return;
        }
        Debug.Log("SyncCheck needs a network game");
    }

    [Command]
    void Cmd_SyncCheck(uint from, uint to)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SyncCheck");
        Dictionary<uint, string> elements = ObjectData.GetAllSyncCheck(from, to);
        CallRpc_SyncCheck(elements.Keys.ToArray(), elements.Values.ToArray(), from, to);
    }

    #endregion

    #region Creatures

    public static void AddPretender(uint uid)
    {
        if (sync != null)
        {
            sync.CallCmd_AddPretender(uid);
            return;
        }
        AIWalker.Active(uid, true);
    }

    public static void RemovePretender(uint uid, bool isDead)
    {
        if (sync != null)
        {
            sync.CallCmd_RemovePretender(uid, isDead);
            return;
        }
        AIWalker.Active(uid, false);
    }

    /// <summary>
    /// Every player near a creature is a pretender; the first one owns it and runs its AI, the
    /// others replay what the owner sends.
    /// </summary>
    [Command]
    void Cmd_AddPretender(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] AddPretender");
        List<NetworkInstanceId> pretenders;
        if (!creatures.TryGetValue(uid, out pretenders))
        {
            pretenders = new List<NetworkInstanceId>();
            creatures[uid] = pretenders;
        }
        if (!pretenders.Contains(clientId))
        {
            pretenders.Add(clientId);
        }
        CallRpc_Owner(pretenders[0], uid);
    }

    [Command]
    void Cmd_RemovePretender(uint uid, bool isDead)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] RemovePretender");
        if (isDead)
        {
            creatures.Remove(uid);
            CallRpc_Die(uid);
            return;
        }
        List<NetworkInstanceId> pretenders;
        if (!creatures.TryGetValue(uid, out pretenders))
        {
            return;
        }
        bool wasOwner = pretenders.Count > 0 && pretenders[0] == clientId;
        pretenders.Remove(clientId);
        if (pretenders.Count == 0)
        {
            creatures.Remove(uid);
            CallRpc_Owner(NetworkInstanceId.Invalid, uid);
        }
        else if (wasOwner)
        {
            CallRpc_Owner(pretenders[0], uid);
        }
    }

    [ClientRpc]
    void Rpc_Owner(NetworkInstanceId ownerId, uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Owner");
        World.current.OnWorldReady(() => AIWalker.Active(uid, ownerId == Player.localId));
    }

    [ClientRpc]
    void Rpc_Die(uint uid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Die");
        World.current.OnWorldReady(() =>
        {
            ObjectData data = ObjectData.Get(uid);
            if (data != null && data.model != null && data.model.isDead)
            {
                return;
            }
            AIWalker.Die(uid);
        });
    }

    /// <summary>
    /// Server side, when a player's object goes: its creatures pass to the next pretender and its
    /// reservations are released.
    /// </summary>
    public static void PretenderLeaved(NetworkInstanceId playerId)
    {
        foreach (var pair in creatures.ToList())
        {
            bool wasOwner = pair.Value.Count > 0 && pair.Value[0] == playerId;
            if (!pair.Value.Remove(playerId))
            {
                continue;
            }
            if (pair.Value.Count == 0)
            {
                creatures.Remove(pair.Key);
            }
            else if (wasOwner && sync != null)
            {
                sync.CallRpc_Owner(pair.Value[0], pair.Key);
            }
        }
        foreach (uint uid in occupied.Where(p => p.Value == playerId).Select(p => p.Key).ToList())
        {
            occupied.Remove(uid);
        }
        foreach (string windowId in uniqWindows.Where(p => p.Value == playerId).Select(p => p.Key).ToList())
        {
            uniqWindows.Remove(windowId);
        }
        carreadylist.Remove(playerId.Value);
        chamberRoomList.Remove(playerId.Value);
    }

    /// <summary>
    /// The server checks the request and answers every peer through DomesticateCreatureUpdate.
    /// </summary>
    public static void DomesticateCreatureRequest(DomesticateCreatureInfo info, bool silent)
    {
        if (sync != null)
        {
            sync.CallCmd_DomesticateCreatureRequest(info, silent);
            return;
        }
        DomesticateCreaturesManager.GetInstance().HandleDomesticateRequest(info, Player.local, silent);
    }

    [Command]
    void Cmd_DomesticateCreatureRequest(DomesticateCreatureInfo info, bool silent)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] DomesticateCreatureRequest");
        DomesticateCreaturesManager.GetInstance().HandleDomesticateRequest(info, PlayerByNetId(clientId), silent);
    }

    public static void DomesticateCreatureUpdate(DomesticateCreatureInfo info, Player player, bool silent)
    {
        if (sync != null)
        {
            sync.CallRpc_DomesticateCreatureUpdate(info, player.netIdentity.netId, silent);
            return;
        }
        DomesticateCreaturesManager.GetInstance().HandleDomesticateUpdate(info, player, silent);
    }

    [ClientRpc]
    void Rpc_DomesticateCreatureUpdate(DomesticateCreatureInfo info, NetworkInstanceId owner, bool silent)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] DomesticateCreatureUpdate");
        World.current.OnWorldReady(() =>
        {
            Player player = PlayerByNetId(owner);
            if (player != null)
            {
                DomesticateCreaturesManager.GetInstance().HandleDomesticateUpdate(info, player, silent);
            }
        });
    }

    #endregion

    #region Quests

    public static void AddQuestItem(string itemId)
    {
        if (sync != null)
        {
            sync.CallCmd_AddQuestItem(itemId);
        }
    }

    [Command]
    void Cmd_AddQuestItem(string itemId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] AddQuestItem");
        CallRpc_AddQuestItem(itemId, clientId);
    }

    [ClientRpc]
    void Rpc_AddQuestItem(string itemId, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] AddQuestItem");
        if (senderId != Player.localId)
        {
            Singleton<QuestSystem>.GetInstance().AddQuestItem(new Item(itemId), false);
        }
    }

    public static void RemoveQuestItem(string itemId)
    {
        if (sync != null)
        {
            sync.CallCmd_RemoveQuestItem(itemId);
        }
    }

    [Command]
    void Cmd_RemoveQuestItem(string itemId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] RemoveQuestItem");
        CallRpc_RemoveQuestItem(itemId, clientId);
    }

    [ClientRpc]
    void Rpc_RemoveQuestItem(string itemId, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] RemoveQuestItem");
        if (senderId != Player.localId)
        {
            Singleton<QuestSystem>.GetInstance().RemoveQuestItem(itemId, false);
        }
    }

    public static void QuestActivate(string questId)
    {
        if (sync != null)
        {
            sync.CallCmd_QuestActivate(questId);
        }
    }

    [Command]
    void Cmd_QuestActivate(string questId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] QuestActivate");
        CallRpc_QuestActivate(questId, clientId);
    }

    [ClientRpc]
    void Rpc_QuestActivate(string questId, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] QuestActivate");
        if (senderId != Player.localId)
        {
            World.current.OnWorldReady(() => Singleton<QuestSystem>.GetInstance().ActivateQuest(questId, senderId.Value));
        }
    }

    public static void QuestReset(string questId)
    {
        if (sync != null)
        {
            sync.CallCmd_QuestReset(questId);
        }
    }

    [Command]
    void Cmd_QuestReset(string questId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] QuestReset");
        CallRpc_QuestReset(questId, clientId);
    }

    [ClientRpc]
    void Rpc_QuestReset(string questId, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] QuestReset");
        if (senderId != Player.localId)
        {
            World.current.OnWorldReady(() => Singleton<QuestSystem>.GetInstance().ResetQuest(questId, senderId.Value));
        }
    }

    /// <summary>
    /// The value comes back only to the player who asked (see QuestSystem).
    /// </summary>
    [Command]
    void Cmd_SetRandomCompleteDependencyValue(string taskId, int dependencyId, string value)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetRandomCompleteDependencyValue");
        CallRpc_SetRandomCompleteDependencyValue(taskId, dependencyId, value, clientId);
    }

    [ClientRpc]
    void Rpc_SetRandomCompleteDependencyValue(string taskId, int dependencyId, string value, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetRandomCompleteDependencyValue");
        Singleton<QuestSystem>.GetInstance().SetRandomCompleteDependencyValue(taskId, dependencyId, value, senderId.Value);
    }

    #endregion

    #region Windows

    /// <summary>
    /// Claims (state true) or releases (state false) a window only one player may have open. The
    /// callback learns whether the claim was granted; without a network it always is.
    /// </summary>
    public static void UniqWindowAction(string windowId, bool state = false, Action<bool> callback = null)
    {
        if (sync == null)
        {
            if (callback != null)
            {
                callback(true);
            }
            return;
        }
        if (callback != null)
        {
            uniqCallbacks[windowId] = callback;
        }
        sync.CallCmd_UniqWindowAction(windowId, state);
    }

    [Command]
    void Cmd_UniqWindowAction(string windowId, bool state)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] UniqWindowAction");
        NetworkInstanceId holder;
        bool held = uniqWindows.TryGetValue(windowId, out holder);
        if (!state)
        {
            if (held && holder == clientId)
            {
                uniqWindows.Remove(windowId);
            }
            return;
        }
        bool granted = !held || holder == clientId;
        if (granted)
        {
            uniqWindows[windowId] = clientId;
        }
        CallRpc_UniqWindowAction(windowId, granted, clientId);
    }

    [ClientRpc]
    void Rpc_UniqWindowAction(string windowId, bool state, NetworkInstanceId sender)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] UniqWindowAction");
        Action<bool> callback;
        if (sender != Player.localId || !uniqCallbacks.TryGetValue(windowId, out callback))
        {
            return;
        }
        uniqCallbacks.Remove(windowId);
        callback(state);
    }

    [Command]
    void Cmd_SetPolyOpened(bool state)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetPolyOpened");
        CallRpc_SetPolyOpened(state, clientId);
    }

    [ClientRpc]
    void Rpc_SetPolyOpened(bool state, NetworkInstanceId sender)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetPolyOpened");
        isPolyOpened = state;
    }

    public static void LauraChatSync(List<string> chatLog)
    {
        if (sync != null)
        {
            sync.CallCmd_LauraChatSync(chatLog.ToArray());
        }
    }

    [Command]
    void Cmd_LauraChatSync(string[] chatlog)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] LauraChatSync");
        CallRpc_LauraChatSync(chatlog, clientId);
    }

    /// <summary>
    /// The log list is refilled in place, since an open chat window holds the same list.
    /// </summary>
    [ClientRpc]
    void Rpc_LauraChatSync(string[] chatlog, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] LauraChatSync");
        if (senderId == Player.localId)
        {
            return;
        }
        List<string> log = GUICanvasSoul.Instance.LauraChatlog;
        log.Clear();
        log.AddRange(chatlog);
    }

    #endregion

    #region Results

    /// <summary>
    /// Every client sends its result to all the others (Rpc_SendResultData).
    /// </summary>
    public static void CallResultData()
    {
        if (sync != null)
        {
            sync.CallCmd_CallReceiveData();
        }
    }

    [Command]
    void Cmd_CallReceiveData()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CallReceiveData");
        CallRpc_SendResultData();
    }

    public static void CallResultsWindow()
    {
        if (sync != null)
        {
            sync.CallCmd_OpenResultWindow();
            return;
        }
        GUICanvasSoul.Instance.InstResults();
    }

    /// <summary>
    /// Several endings can ask at once; the window opens for everyone only once.
    /// </summary>
    [Command]
    void Cmd_OpenResultWindow()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] OpenResultWindow");
        if (resultWindowOpened)
        {
            return;
        }
        resultWindowOpened = true;
        CallRpc_OpenResultWindow();
    }

    [ClientRpc]
    void Rpc_OpenResultWindow()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] OpenResultWindow");
        resultWindowOpened = true;
        World.current.OnWorldReady(() => GUICanvasSoul.Instance.InstResults());
    }

    #endregion

    #region Assemble

    public static void AssemblePlayer(bool join)
    {
        if (sync != null)
        {
            sync.CallCmd_AssemblePlayer(join);
        }
    }

    [Command]
    void Cmd_AssemblePlayer(bool join)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] AssemblePlayer");
        CallRpc_AssemblePlayer(join, clientId);
    }

    [ClientRpc]
    void Rpc_AssemblePlayer(bool join, NetworkInstanceId sender)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] AssemblePlayer");
        Player player = PlayerByNetId(sender);
        if (join)
        {
            if (player != null && !AssemblePlayers.Contains(player))
            {
                AssemblePlayers.Add(player);
                AssembleWindow.AddPlayer(sender.Value);
            }
            return;
        }
        AssemblePlayers.RemoveAll(p => p == null || p == player);
        carreadylist.Remove(sender.Value);
        chamberRoomList.Remove(sender.Value);
        AssembleWindow.StRemovePlayer(sender.Value);
    }

    public static void TheCarReady(bool ready)
    {
        if (sync != null)
        {
            sync.CallCmd_TheCarReady(ready);
        }
    }

    [Command]
    void Cmd_TheCarReady(bool ready)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] TheCarReady");
        CallRpc_TheCarReady(ready, clientId);
    }

    [ClientRpc]
    void Rpc_TheCarReady(bool ready, NetworkInstanceId sender)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] TheCarReady");
        carreadylist.Remove(sender.Value);
        if (ready)
        {
            carreadylist.Add(sender.Value);
        }
        AssembleWindow.SendToCallReady(sender.Value, ready);
    }

    public static void ChamberRoomReady(bool ready)
    {
        if (sync != null)
        {
            sync.CallCmd_ChamberRoomReady(ready);
        }
    }

    [Command]
    void Cmd_ChamberRoomReady(bool ready)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] ChamberRoomReady");
        CallRpc_ChamberRoomReady(ready, clientId);
    }

    [ClientRpc]
    void Rpc_ChamberRoomReady(bool ready, NetworkInstanceId sender)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ChamberRoomReady");
        chamberRoomList.Remove(sender.Value);
        if (ready)
        {
            chamberRoomList.Add(sender.Value);
        }
        AssembleWindow.SendToCallReady(sender.Value, ready);
    }

    public static void ChamberTimerStarted()
    {
        if (sync != null)
        {
            sync.CallCmd_ChamberTimerStarted();
        }
    }

    [Command]
    void Cmd_ChamberTimerStarted()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] ChamberTimerStarted");
        chamberIsReady = true;
        CallRpc_ChamberTimerStarted();
    }

    [ClientRpc]
    void Rpc_ChamberTimerStarted()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ChamberTimerStarted");
        chamberIsReady = true;
    }

    public static void ChamberClose()
    {
        if (sync != null)
        {
            sync.CallCmd_ChamberClose();
        }
    }

    [Command]
    void Cmd_ChamberClose()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] ChamberClose");
        CallRpc_ChamberClose();
    }

    [ClientRpc]
    void Rpc_ChamberClose()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ChamberClose");
        AssembleWindow.CloseChamber();
    }

    /// <summary>
    /// Every player teleported by the chamber asks; the first one spawns the zombies for all.
    /// </summary>
    public static void SetZombieSpawner()
    {
        if (sync != null)
        {
            sync.CallCmd_SetZombieSpawner();
        }
    }

    [Command]
    void Cmd_SetZombieSpawner()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetZombieSpawner");
        if (zombieSpawnerId == NetworkInstanceId.Invalid || PlayerByNetId(zombieSpawnerId) == null)
        {
            zombieSpawnerId = clientId;
        }
        CallRpc_SetZombieSpawner(zombieSpawnerId);
    }

    [ClientRpc]
    void Rpc_SetZombieSpawner(NetworkInstanceId spawnerId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetZombieSpawner");
        Player local = Player.local;
        if (local == null || local.zombieSpawn == null)
        {
            return;
        }
        local.zombieSpawner = spawnerId == Player.localId;
        Player.Delegate spawn = local.zombieSpawn;
        local.zombieSpawn = null;
        spawn();
    }

    #endregion

    #region Final turret

    public static void FinalTurretActivate()
    {
        if (sync != null)
        {
            sync.CallCmd_FinalTurretActivate();
        }
    }

    [Command]
    void Cmd_FinalTurretActivate()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] FinalTurretActivate");
        CallRpc_FinalTurretActivate(clientId);
    }

    /// <summary>
    /// Only the activating player's turret has a sender and fires; the other copies aim and replay
    /// its shots (FinalTurretShot).
    /// </summary>
    [ClientRpc]
    void Rpc_FinalTurretActivate(NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] FinalTurretActivate");
        if (senderId == Player.localId || FinalTurretActivator.turret == null)
        {
            return;
        }
        FinalTurretActivator.turret.m_Control = SideQuest1.Turret.Control.AI;
        FinalTurretActivator.turret.Activate();
    }

    public static void FinalTurretSeat()
    {
        if (sync != null)
        {
            sync.CallCmd_FinalTurretSeat();
        }
    }

    [Command]
    void Cmd_FinalTurretSeat()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] FinalTurretSeat");
        CallRpc_FinalTurretSeat(clientId);
    }

    /// <summary>
    /// Runs on the seated player's own instance, so ToggleTurretSeat mounts the turret on that player.
    /// </summary>
    [ClientRpc]
    void Rpc_FinalTurretSeat(NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] FinalTurretSeat");
        if (senderId != Player.localId && FinalTurretActivator.turret != null)
        {
            ToggleTurretSeat();
        }
    }

    public static void FinalTurretShot(bool isLeft)
    {
        if (sync != null)
        {
            sync.CallCmd_FinalTurretShot(isLeft);
        }
    }

    [Command]
    void Cmd_FinalTurretShot(bool isLeft)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] FinalTurretShot");
        CallRpc_FinalTurretShot(isLeft, clientId);
    }

    [ClientRpc]
    void Rpc_FinalTurretShot(bool isLeft, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] FinalTurretShot");
        if (senderId != Player.localId && FinalTurretActivator.turret != null)
        {
            FinalTurretActivator.turret.ManualShot(Vector3.zero, isLeft, false);
        }
    }

    #endregion

    #region Transit

    public static void TransitActivasion(Destinations dest)
    {
        if (sync != null)
        {
            sync.CallCmd_TransitActivasion(dest);
        }
    }

    [Command]
    void Cmd_TransitActivasion(Destinations dest)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] TransitActivasion");
        CallRpc_TransitActivasion(dest, clientId);
    }

    [ClientRpc]
    void Rpc_TransitActivasion(Destinations dest, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] TransitActivasion");
        if (senderId != Player.localId)
        {
            World.current.OnWorldReady(() => TransitSystem.instance.SetActive(dest, true));
        }
    }

    public static void CartSetDestination(Destinations dest)
    {
        if (sync != null)
        {
            sync.CallCmd_CartSetDestination(dest);
        }
    }

    [Command]
    void Cmd_CartSetDestination(Destinations dest)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CartSetDestination");
        CallRpc_CartSetDestination(dest, clientId);
    }

    [ClientRpc]
    void Rpc_CartSetDestination(Destinations dest, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CartSetDestination");
        if (senderId != Player.localId && Cart.instance)
        {
            Cart.instance.SyncDestination(dest);
        }
    }

    public static void CartLeavePoint(Destinations dest)
    {
        if (sync != null)
        {
            sync.CallCmd_CartLeavePoint(dest);
        }
    }

    [Command]
    void Cmd_CartLeavePoint(Destinations dest)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CartLeavePoint");
        CallRpc_CartLeavePoint(dest, clientId);
    }

    [ClientRpc]
    void Rpc_CartLeavePoint(Destinations dest, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CartLeavePoint");
        if (senderId != Player.localId && Cart.instance)
        {
            Cart.instance.MoveToLeavePoint(dest);
        }
    }

    [Command]
    void Cmd_CartEndPoint(Destinations dest)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CartEndPoint");
        CallRpc_CartEndPoint(dest, clientId);
    }

    [ClientRpc]
    void Rpc_CartEndPoint(Destinations dest, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CartEndPoint");
        if (senderId != Player.localId && Cart.instance)
        {
            Cart.instance.MoveToEndPoint(dest);
        }
    }

    [Command]
    void Cmd_ReactorActivasion()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] ReactorActivasion");
        CallRpc_ReactorActivasion(clientId);
    }

    [ClientRpc]
    void Rpc_ReactorActivasion(NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ReactorActivasion");
        if (senderId == Player.localId)
        {
            return;
        }
        World.current.OnWorldReady(() =>
        {
            var reactor = FindObjectOfType<Hub.HubMainGeneratorTerminal>();
            if (reactor != null && reactor.State != TerminalState.NonActive)
            {
                reactor.State = TerminalState.Active;
                reactor.Perform(false);
            }
        });
    }

    #endregion

    #region Garden

    [Command]
    void Cmd_GardenAdd(string placeId, string plantId, float time)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] GardenAdd");
        CallRpc_GardenAdd(placeId, plantId, time, clientId);
    }

    [ClientRpc]
    void Rpc_GardenAdd(string placeId, string plantId, float time, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] GardenAdd");
        if (senderId != Player.localId)
        {
            World.current.OnWorldReady(() => Garden.instance.Add(placeId, plantId, time, false));
        }
    }

    [Command]
    void Cmd_GarderReset(string placeId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] GarderReset");
        CallRpc_GardenReset(placeId, clientId);
    }

    [ClientRpc]
    void Rpc_GardenReset(string placeId, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] GardenReset");
        if (senderId != Player.localId)
        {
            World.current.OnWorldReady(() => Garden.instance.ResetStatus(placeId, false));
        }
    }

    public static void GardenSetItemCount(string placeId, int count)
    {
        if (sync != null)
        {
            sync.CallCmd_GardenSetItemCount(placeId, count);
        }
    }

    [Command]
    void Cmd_GardenSetItemCount(string placeId, int count)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] GardenSetItemCount");
        CallRpc_GardenSetItemCount(placeId, count, clientId);
    }

    [ClientRpc]
    void Rpc_GardenSetItemCount(string placeId, int count, NetworkInstanceId senderId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] GardenSetItemCount");
        if (senderId != Player.localId)
        {
            World.current.OnWorldReady(() => Garden.instance.SetItemCount(placeId, count));
        }
    }

    #endregion
}
