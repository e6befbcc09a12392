/*
 * Relays end-of-game results, the day/night clock, the game-end trigger, shared map markers and
 * quest timer changes between players through the shared `sync` WorldSync object. Most flows start
 * on a client with a Command, and the server rebroadcasts it to every client with a ClientRpc.
 * Time sync and game opening start on the server instead. The static entry points do nothing when
 * `sync` is absent. Several RPCs carry the sender's id so the client that started a change can
 * ignore the echo of it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public partial class WorldSync : NetworkBehaviour
{
    [ClientRpc]
    void Rpc_SendResultData()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SendResultData");

        // The results are gathered and sent only once the world reports ready, so the reads below
        // wait for it.
        World.current.OnWorldReady(() =>
        {
            var info = new ResultsPlayerInfo();

            info.character = Player.local.id;
            info.daysCount = DayNightControl.Instance.DayCount;
            // A save file is created when none exists, so the death and total-day reads below have
            // a save to read from.
            if (Save.current == null) Save.CreateSaveFile();
            info.deathsCount = Save.current.deathCount;
            info.name = Profile.netNick;

            // Each learned entry's value is added onto skillsCount, so entries with values 2 and 3
            // add 5.
            foreach (var skill in Player.local.learned)
            {
                info.skillsCount += skill.Value;
            }

            info.totalDaysCount = Save.current.totalDays;
            info.endReached = Player.local.gameEndReached;

            // The reply goes back through a Command so the server can attach the sender's clientId
            // before rebroadcasting it.
            sync.CallCmd_ReceiveResultData(info);
        });
    }

    [Command]
    void Cmd_ReceiveResultData(ResultsPlayerInfo info)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] ReceiveResultData");

        // The results go out to every client, the sender included, so each client collects results
        // for all players, its own among them.
        CallRpc_ReceiveResultData(info, clientId);
    }

    [ClientRpc]
    void Rpc_ReceiveResultData(ResultsPlayerInfo info, NetworkInstanceId sender)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ReceiveResultData");

        World.current.OnWorldReady(() =>
        {
            // The sender's end-reached flag is stored on that player's object before the results
            // are listed.
            PlayerByNetId(sender).gameEndReached = info.endReached;
            List<ResultsPlayerInfo> list;

            // The list is created on first use. Entries are only appended, so a second send from
            // the same player adds a second entry.
            if ((list = GUICanvasSoul.Instance.playersResultInfo) == null)
            {
                list = new List<ResultsPlayerInfo>();
                GUICanvasSoul.Instance.playersResultInfo = list;
            }

            list.Add(info);
        });
    }

    public static void SyncTime()
    {
        if (sync) sync.CallSyncTime();
    }

    [ServerCallback]
    void CallSyncTime()
    {
        // Only an active server broadcasts its clock.
        if (!NetworkServer.active) return;
        CallRpc_SyncTime(DayNightControl.Instance.time);
    }

    [ClientRpc]
    void Rpc_SyncTime(float time)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SyncTime");

        // Each client's clock is overwritten with the server's value once its world is ready.
        World.current.OnWorldReady(() => DayNightControl.Instance.time = time);
    }

    public static void OpenGame()
    {
        if (sync) sync.ServerOpenGame();
    }

    [ServerCallback]
    void ServerOpenGame()
    {
        if (!NetworkServer.active) return;
        // The server's clientId goes along so the host's own client can skip the end event.
        CallRpc_OpenGame(clientId);
    }

    [ClientRpc]
    void Rpc_OpenGame(NetworkInstanceId sender)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] OpenGame");

        // Block local player RPC
        if (sender == Player.localId) return;

        World.current.OnWorldReady(() =>
        {
            // Every client other than the sender runs the end event.
            GUICanvasSoul.Instance.CallEndEvent();
        });
    }
    // Markers Multiplayer sync
    public static void SendMarkerToEveryone(Vector2 pos, uint ownerUid)
    {
        if (sync != null)
        {
            sync.CallCmd_SendMarkerToEveryone(pos, ownerUid);
        }
    }

    [Command]
    void Cmd_SendMarkerToEveryone(Vector2 pos, uint ownerUid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SendMarkerToEveryone");

        // Every client, the sender included, places the marker keyed by ownerUid.
        CallRpc_ReceiveMarker(pos, ownerUid);
    }

    [ClientRpc]
    void Rpc_ReceiveMarker(Vector2 pos, uint ownerUid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ReceiveMarker");

        Singleton<WildMap.MapController>.GetInstance().PlaceMarker(pos, ownerUid);
    }
    public static void RequestMarkers()
    {
        if (sync != null)
        {
            sync.CallCmd_RequestMarkers();
        }
    }

    [Command]
    void Cmd_RequestMarkers()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] RequestMarker");
        // Every client is asked to announce its own marker again. Each client that has one sends
        // it through SendMarkerToEveryone, so every client, the requester included, receives all
        // markers again, one broadcast per marker.
        CallRpc_SendLocalMarkerToEveryone();
    }

    [ClientRpc]
    void Rpc_SendLocalMarkerToEveryone()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SendLocalMarkerToEveryone");

        Vector2 pos;
        if (Singleton<WildMap.MapController>.GetInstance().TryGetLocalMarker(out pos))
        {
            SendMarkerToEveryone(pos, Player.local.uid);
        }
    }
    public static void RemoveMarker(uint ownerUid)
    {
        if (sync != null)
        {
            sync.CallCmd_RemoveMarker(ownerUid);
        }
    }

    [Command]
    void Cmd_RemoveMarker(uint ownerUid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] RemoveMarker");

        CallRpc_RemoveMarker(ownerUid);
    }

    [ClientRpc]
    void Rpc_RemoveMarker(uint ownerUid)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] RemoveMarker");

        // The marker is deleted by owner uid on every client, the one that removed it included.
        Singleton<WildMap.MapController>.GetInstance().DeleteMarker(ownerUid);
    }
    public static void IncrementPeriodicQuestDayPassed(string questId)
    {
        if (sync) sync.CallCmd_IncrementPeriodicQuestDayPassed(questId);
    }

    [Command]
    void Cmd_IncrementPeriodicQuestDayPassed(string questId)
    {
        CallRpc_IncrementPeriodicQuestDayPassed(questId, clientId);
    }

    [ClientRpc]
    void Rpc_IncrementPeriodicQuestDayPassed(string questId, NetworkInstanceId senderId)
    {
        // The issuing client ignores its own echo, and only the other clients apply the increment.
        if (senderId != Player.localId)
        {
            Singleton<QuestSystem>.GetInstance().IncrementPeriodicQuestDayPassed(questId);
        }
    }

    public static void IncrementTimeLimitedTaskDayPassed(string taskId)
    {
        if (sync) sync.CallCmd_IncrementTimeLimitedTaskDayPassed(taskId);
    }

    [Command]
    void Cmd_IncrementTimeLimitedTaskDayPassed(string taskId)
    {
        CallRpc_IncrementTimeLimitedTaskDayPassed(taskId, clientId);
    }

    [ClientRpc]
    void Rpc_IncrementTimeLimitedTaskDayPassed(string taskId, NetworkInstanceId senderId)
    {
        // Same sender filter as the periodic quest handler: only non-issuing clients advance the
        // task's day count.
        if (senderId != Player.localId)
        {
            Singleton<QuestSystem>.GetInstance().IncrementTimeLimitedTaskDayPassed(taskId);
        }
    }
    public static void SetTimeLimitedTaskTimeStamp(string taskId, uint startCycleTime)
    {
        if (sync) sync.CallCmd_SetTimeLimitedTaskTimeStamp(taskId, startCycleTime);
    }

    [Command]
    void Cmd_SetTimeLimitedTaskTimeStamp(string taskId, uint startCycleTime)
    {
        // The start time is forwarded unchanged together with the sender id, so the other clients
        // stamp the same startCycleTime.
        CallRpc_SetTimeLimitedTaskTimeStamp(taskId, startCycleTime, clientId);
    }

    [ClientRpc]
    void Rpc_SetTimeLimitedTaskTimeStamp(string taskId, uint startCycleTime, NetworkInstanceId senderId)
    {
        if (senderId != Player.localId)
        {
            Singleton<QuestSystem>.GetInstance().SetTimeLimitedTaskTimeStamp(taskId, startCycleTime);
        }
    }
    public static void ResetTimeLimitedTaskTimeData(string taskId)
    {
        if (sync) sync.CallCmd_ResetTimeLimitedTaskTimeData(taskId);
    }

    [Command]
    void Cmd_ResetTimeLimitedTaskTimeData(string taskId)
    {
        CallRpc_ResetTimeLimitedTaskTimeData(taskId, clientId);
    }

    [ClientRpc]
    void Rpc_ResetTimeLimitedTaskTimeData(string taskId, NetworkInstanceId senderId)
    {
        // The issuing client skips the reset, and every other client clears the task's time data.
        if (senderId != Player.localId)
        {
            Singleton<QuestSystem>.GetInstance().ResetTimeLimitedTaskTimeData(taskId);
        }
    }
}
