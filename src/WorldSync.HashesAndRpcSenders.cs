using Unity;
using UnityEngine;
using UnityEngine.Networking;

public partial class WorldSync : NetworkBehaviour
{
    /// <summary>
    /// Hashes of every command and RPC, as the weaver emits them; the static constructor registers
    /// each InvokeCmd / InvokeRpc handler under the same value.
    /// </summary>
    static int kCmdCmd_AddBuilding = Hash("Cmd_AddBuilding");
    static int kCmdCmd_AddEffect = Hash("Cmd_AddEffect");
    static int kCmdCmd_AddPretender = Hash("Cmd_AddPretender");
    static int kCmdCmd_AddQuestItem = Hash("Cmd_AddQuestItem");
    static int kCmdCmd_AddToShelterResidues = Hash("Cmd_AddToShelterResidues");
    static int kCmdCmd_AssemblePlayer = Hash("Cmd_AssemblePlayer");
    static int kCmdCmd_Attack = Hash("Cmd_Attack");
    static int kCmdCmd_BagUse = Hash("Cmd_BagUse");
    static int kCmdCmd_Build = Hash("Cmd_Build");
    static int kCmdCmd_CallReceiveData = Hash("Cmd_CallReceiveData");
    static int kCmdCmd_CartEndPoint = Hash("Cmd_CartEndPoint");
    static int kCmdCmd_CartLeavePoint = Hash("Cmd_CartLeavePoint");
    static int kCmdCmd_CartSetDestination = Hash("Cmd_CartSetDestination");
    static int kCmdCmd_ChamberClose = Hash("Cmd_ChamberClose");
    static int kCmdCmd_ChamberRoomReady = Hash("Cmd_ChamberRoomReady");
    static int kCmdCmd_ChamberTimerStarted = Hash("Cmd_ChamberTimerStarted");
    static int kCmdCmd_CloseDomesticateButton = Hash("Cmd_CloseDomesticateButton");
    static int kCmdCmd_Create = Hash("Cmd_Create");
    static int kCmdCmd_CreateDomesticateButton = Hash("Cmd_CreateDomesticateButton");
    static int kCmdCmd_CreateRock = Hash("Cmd_CreateRock");
    static int kCmdCmd_DomesticateCreatureRequest = Hash("Cmd_DomesticateCreatureRequest");
    static int kCmdCmd_EatStart = Hash("Cmd_EatStart");
    static int kCmdCmd_EatStop = Hash("Cmd_EatStop");
    static int kCmdCmd_Extinguish = Hash("Cmd_Extinguish");
    static int kCmdCmd_FinalTurretActivate = Hash("Cmd_FinalTurretActivate");
    static int kCmdCmd_FinalTurretSeat = Hash("Cmd_FinalTurretSeat");
    static int kCmdCmd_FinalTurretShot = Hash("Cmd_FinalTurretShot");
    static int kCmdCmd_FinishEffect = Hash("Cmd_FinishEffect");
    static int kCmdCmd_Fire = Hash("Cmd_Fire");
    static int kCmdCmd_Free = Hash("Cmd_Free");
    static int kCmdCmd_GardenAdd = Hash("Cmd_GardenAdd");
    static int kCmdCmd_GardenSetItemCount = Hash("Cmd_GardenSetItemCount");
    static int kCmdCmd_GarderReset = Hash("Cmd_GarderReset");
    static int kCmdCmd_GetHit = Hash("Cmd_GetHit");
    static int kCmdCmd_GrowlStart = Hash("Cmd_GrowlStart");
    static int kCmdCmd_GrowlStop = Hash("Cmd_GrowlStop");
    static int kCmdCmd_Hide = Hash("Cmd_Hide");
    static int kCmdCmd_HubMutantSkill = Hash("Cmd_HubMutantSkill");
    static int kCmdCmd_IncrementPeriodicQuestDayPassed = Hash("Cmd_IncrementPeriodicQuestDayPassed");
    static int kCmdCmd_IncrementTimeLimitedTaskDayPassed = Hash("Cmd_IncrementTimeLimitedTaskDayPassed");
    static int kCmdCmd_LauraChatSync = Hash("Cmd_LauraChatSync");
    static int kCmdCmd_MoveItem = Hash("Cmd_MoveItem");
    static int kCmdCmd_Occupy = Hash("Cmd_Occupy");
    static int kCmdCmd_OpenResultWindow = Hash("Cmd_OpenResultWindow");
    static int kCmdCmd_Perform = Hash("Cmd_Perform");
    static int kCmdCmd_PutBlob = Hash("Cmd_PutBlob");
    static int kCmdCmd_QuestActivate = Hash("Cmd_QuestActivate");
    static int kCmdCmd_QuestReset = Hash("Cmd_QuestReset");
    static int kCmdCmd_ReactorActivasion = Hash("Cmd_ReactorActivasion");
    static int kCmdCmd_ReceiveResultData = Hash("Cmd_ReceiveResultData");
    static int kCmdCmd_Remove = Hash("Cmd_Remove");
    static int kCmdCmd_RemoveMarker = Hash("Cmd_RemoveMarker");
    static int kCmdCmd_RemovePretender = Hash("Cmd_RemovePretender");
    static int kCmdCmd_RemoveQuestItem = Hash("Cmd_RemoveQuestItem");
    static int kCmdCmd_RenameCreature = Hash("Cmd_RenameCreature");
    static int kCmdCmd_RequestMarkers = Hash("Cmd_RequestMarkers");
    static int kCmdCmd_ResetTimeLimitedTaskTimeData = Hash("Cmd_ResetTimeLimitedTaskTimeData");
    static int kCmdCmd_SendMarkerToEveryone = Hash("Cmd_SendMarkerToEveryone");
    static int kCmdCmd_SentinelPain = Hash("Cmd_SentinelPain");
    static int kCmdCmd_SentinelSkill = Hash("Cmd_SentinelSkill");
    static int kCmdCmd_SentinelThrowBlob = Hash("Cmd_SentinelThrowBlob");
    static int kCmdCmd_SetCreatureFollower = Hash("Cmd_SetCreatureFollower");
    static int kCmdCmd_SetItems = Hash("Cmd_SetItems");
    static int kCmdCmd_SetPolyOpened = Hash("Cmd_SetPolyOpened");
    static int kCmdCmd_SetPosition = Hash("Cmd_SetPosition");
    static int kCmdCmd_SetRandomCompleteDependencyValue = Hash("Cmd_SetRandomCompleteDependencyValue");
    static int kCmdCmd_SetShared = Hash("Cmd_SetShared");
    static int kCmdCmd_SetShelterSmoke = Hash("Cmd_SetShelterSmoke");
    static int kCmdCmd_SetSign = Hash("Cmd_SetSign");
    static int kCmdCmd_SetTarget = Hash("Cmd_SetTarget");
    static int kCmdCmd_SetTimeLimitedTaskTimeStamp = Hash("Cmd_SetTimeLimitedTaskTimeStamp");
    static int kCmdCmd_SetTrajectory = Hash("Cmd_SetTrajectory");
    static int kCmdCmd_SetZombieSpawner = Hash("Cmd_SetZombieSpawner");
    static int kCmdCmd_SyncCheck = Hash("Cmd_SyncCheck");
    static int kCmdCmd_TheCarReady = Hash("Cmd_TheCarReady");
    static int kCmdCmd_Throw = Hash("Cmd_Throw");
    static int kCmdCmd_ThrowBlob = Hash("Cmd_ThrowBlob");
    static int kCmdCmd_TransitActivasion = Hash("Cmd_TransitActivasion");
    static int kCmdCmd_UndomesticateCreature = Hash("Cmd_UndomesticateCreature");
    static int kCmdCmd_UniqWindowAction = Hash("Cmd_UniqWindowAction");
    static int kCmdCmd_Upgrade = Hash("Cmd_Upgrade");
    static int kCmdCmd_WoundedStart = Hash("Cmd_WoundedStart");
    static int kCmdCmd_WoundedStop = Hash("Cmd_WoundedStop");
    static int kCmdCmd_YetiRoar = Hash("Cmd_YetiRoar");
    static int kCmdCmd_YetiSkill = Hash("Cmd_YetiSkill");
    static int kRpcRpc_AddBuilding = Hash("Rpc_AddBuilding");
    static int kRpcRpc_AddEffect = Hash("Rpc_AddEffect");
    static int kRpcRpc_AddQuestItem = Hash("Rpc_AddQuestItem");
    static int kRpcRpc_AddToShelterResidues = Hash("Rpc_AddToShelterResidues");
    static int kRpcRpc_AssemblePlayer = Hash("Rpc_AssemblePlayer");
    static int kRpcRpc_Attack = Hash("Rpc_Attack");
    static int kRpcRpc_BagUse = Hash("Rpc_BagUse");
    static int kRpcRpc_Build = Hash("Rpc_Build");
    static int kRpcRpc_CartEndPoint = Hash("Rpc_CartEndPoint");
    static int kRpcRpc_CartLeavePoint = Hash("Rpc_CartLeavePoint");
    static int kRpcRpc_CartSetDestination = Hash("Rpc_CartSetDestination");
    static int kRpcRpc_ChamberClose = Hash("Rpc_ChamberClose");
    static int kRpcRpc_ChamberRoomReady = Hash("Rpc_ChamberRoomReady");
    static int kRpcRpc_ChamberTimerStarted = Hash("Rpc_ChamberTimerStarted");
    static int kRpcRpc_CloseDomesticateButton = Hash("Rpc_CloseDomesticateButton");
    static int kRpcRpc_Create = Hash("Rpc_Create");
    static int kRpcRpc_CreateDomesticateButton = Hash("Rpc_CreateDomesticateButton");
    static int kRpcRpc_CreateRock = Hash("Rpc_CreateRock");
    static int kRpcRpc_Die = Hash("Rpc_Die");
    static int kRpcRpc_DomesticateCreatureUpdate = Hash("Rpc_DomesticateCreatureUpdate");
    static int kRpcRpc_EatStart = Hash("Rpc_EatStart");
    static int kRpcRpc_EatStop = Hash("Rpc_EatStop");
    static int kRpcRpc_Extinguish = Hash("Rpc_Extinguish");
    static int kRpcRpc_FinalTurretActivate = Hash("Rpc_FinalTurretActivate");
    static int kRpcRpc_FinalTurretSeat = Hash("Rpc_FinalTurretSeat");
    static int kRpcRpc_FinalTurretShot = Hash("Rpc_FinalTurretShot");
    static int kRpcRpc_FinishEffect = Hash("Rpc_FinishEffect");
    static int kRpcRpc_Fire = Hash("Rpc_Fire");
    static int kRpcRpc_GardenAdd = Hash("Rpc_GardenAdd");
    static int kRpcRpc_GardenReset = Hash("Rpc_GardenReset");
    static int kRpcRpc_GardenSetItemCount = Hash("Rpc_GardenSetItemCount");
    static int kRpcRpc_GetHit = Hash("Rpc_GetHit");
    static int kRpcRpc_GrowlStart = Hash("Rpc_GrowlStart");
    static int kRpcRpc_GrowlStop = Hash("Rpc_GrowlStop");
    static int kRpcRpc_Hide = Hash("Rpc_Hide");
    static int kRpcRpc_HubMutantSkill = Hash("Rpc_HubMutantSkill");
    static int kRpcRpc_IncrementPeriodicQuestDayPassed = Hash("Rpc_IncrementPeriodicQuestDayPassed");
    static int kRpcRpc_IncrementTimeLimitedTaskDayPassed = Hash("Rpc_IncrementTimeLimitedTaskDayPassed");
    static int kRpcRpc_LauraChatSync = Hash("Rpc_LauraChatSync");
    static int kRpcRpc_MoveItem = Hash("Rpc_MoveItem");
    static int kRpcRpc_Occupy = Hash("Rpc_Occupy");
    static int kRpcRpc_OpenGame = Hash("Rpc_OpenGame");
    static int kRpcRpc_OpenResultWindow = Hash("Rpc_OpenResultWindow");
    static int kRpcRpc_Owner = Hash("Rpc_Owner");
    static int kRpcRpc_Perform = Hash("Rpc_Perform");
    static int kRpcRpc_PutBlob = Hash("Rpc_PutBlob");
    static int kRpcRpc_QuestActivate = Hash("Rpc_QuestActivate");
    static int kRpcRpc_QuestReset = Hash("Rpc_QuestReset");
    static int kRpcRpc_ReactorActivasion = Hash("Rpc_ReactorActivasion");
    static int kRpcRpc_ReceiveMarker = Hash("Rpc_ReceiveMarker");
    static int kRpcRpc_ReceiveResultData = Hash("Rpc_ReceiveResultData");
    static int kRpcRpc_Remove = Hash("Rpc_Remove");
    static int kRpcRpc_RemoveMarker = Hash("Rpc_RemoveMarker");
    static int kRpcRpc_RemoveQuestItem = Hash("Rpc_RemoveQuestItem");
    static int kRpcRpc_RenameCreature = Hash("Rpc_RenameCreature");
    static int kRpcRpc_ResetTimeLimitedTaskTimeData = Hash("Rpc_ResetTimeLimitedTaskTimeData");
    static int kRpcRpc_SendLocalMarkerToEveryone = Hash("Rpc_SendLocalMarkerToEveryone");
    static int kRpcRpc_SendResultData = Hash("Rpc_SendResultData");
    static int kRpcRpc_SentinelPain = Hash("Rpc_SentinelPain");
    static int kRpcRpc_SentinelSkill = Hash("Rpc_SentinelSkill");
    static int kRpcRpc_SentinelThrowBlob = Hash("Rpc_SentinelThrowBlob");
    static int kRpcRpc_SetCreatureFollower = Hash("Rpc_SetCreatureFollower");
    static int kRpcRpc_SetItems = Hash("Rpc_SetItems");
    static int kRpcRpc_SetPolyOpened = Hash("Rpc_SetPolyOpened");
    static int kRpcRpc_SetPosition = Hash("Rpc_SetPosition");
    static int kRpcRpc_SetRandomCompleteDependencyValue = Hash("Rpc_SetRandomCompleteDependencyValue");
    static int kRpcRpc_SetShared = Hash("Rpc_SetShared");
    static int kRpcRpc_SetShelterSmoke = Hash("Rpc_SetShelterSmoke");
    static int kRpcRpc_SetSign = Hash("Rpc_SetSign");
    static int kRpcRpc_SetTarget = Hash("Rpc_SetTarget");
    static int kRpcRpc_SetTimeLimitedTaskTimeStamp = Hash("Rpc_SetTimeLimitedTaskTimeStamp");
    static int kRpcRpc_SetTrajectory = Hash("Rpc_SetTrajectory");
    static int kRpcRpc_SetZombieSpawner = Hash("Rpc_SetZombieSpawner");
    static int kRpcRpc_SyncCheck = Hash("Rpc_SyncCheck");
    static int kRpcRpc_SyncTime = Hash("Rpc_SyncTime");
    static int kRpcRpc_TheCarReady = Hash("Rpc_TheCarReady");
    static int kRpcRpc_ThrowBlob = Hash("Rpc_ThrowBlob");
    static int kRpcRpc_ThrowUpdate = Hash("Rpc_ThrowUpdate");
    static int kRpcRpc_TransitActivasion = Hash("Rpc_TransitActivasion");
    static int kRpcRpc_UndomesticateCreature = Hash("Rpc_UndomesticateCreature");
    static int kRpcRpc_UniqWindowAction = Hash("Rpc_UniqWindowAction");
    static int kRpcRpc_Upgrade = Hash("Rpc_Upgrade");
    static int kRpcRpc_WoundedStart = Hash("Rpc_WoundedStart");
    static int kRpcRpc_WoundedStop = Hash("Rpc_WoundedStop");
    static int kRpcRpc_YetiRoar = Hash("Rpc_YetiRoar");
    static int kRpcRpc_YetiSkill = Hash("Rpc_YetiSkill");

    static int Hash(string name)
    {
        return GeneratedNetworkCode.GetStableHashCode(typeof(WorldSync), name);
    }

    static WorldSync()
    {
        GeneratedNetworkCode.RegisterHandlers(typeof(WorldSync), RegisterCommandDelegate, RegisterRpcDelegate);
    }

    public void CallRpc_AddBuilding(BuildData data, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_AddBuilding, "Rpc_AddBuilding", 0, w => { GeneratedNetworkCode._WriteBuildData_None(w, data); w.Write(sender); });
    }

    public void CallRpc_AddEffect(uint uid, string effectId, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_AddEffect, "Rpc_AddEffect", 0, w => { w.WritePackedUInt32(uid); w.Write(effectId); w.Write(sender); });
    }

    public void CallRpc_AddQuestItem(string itemId, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_AddQuestItem, "Rpc_AddQuestItem", 0, w => { w.Write(itemId); w.Write(sender); });
    }

    public void CallRpc_Build(BuildData data, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_Build, "Rpc_Build", 0, w => { GeneratedNetworkCode._WriteBuildData_None(w, data); w.Write(sender); });
    }

    public void CallRpc_CartEndPoint(Destinations dest, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_CartEndPoint, "Rpc_CartEndPoint", 0, w => { w.Write((int)dest); w.Write(sender); });
    }

    public void CallRpc_CartLeavePoint(Destinations dest, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_CartLeavePoint, "Rpc_CartLeavePoint", 0, w => { w.Write((int)dest); w.Write(sender); });
    }

    public void CallRpc_CartSetDestination(Destinations dest, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_CartSetDestination, "Rpc_CartSetDestination", 0, w => { w.Write((int)dest); w.Write(sender); });
    }

    public void CallRpc_ChamberClose()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_ChamberClose, "Rpc_ChamberClose", 0, w => { });
    }

    public void CallRpc_ChamberRoomReady(bool join, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_ChamberRoomReady, "Rpc_ChamberRoomReady", 0, w => { w.Write(join); w.Write(sender); });
    }

    public void CallRpc_ChamberTimerStarted()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_ChamberTimerStarted, "Rpc_ChamberTimerStarted", 0, w => { });
    }

    public void CallRpc_Extinguish(uint uid, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_Extinguish, "Rpc_Extinguish", 0, w => { w.WritePackedUInt32(uid); w.Write(sender); });
    }

    public void CallRpc_FinalTurretActivate(NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_FinalTurretActivate, "Rpc_FinalTurretActivate", 0, w => { w.Write(sender); });
    }

    public void CallRpc_FinalTurretSeat(NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_FinalTurretSeat, "Rpc_FinalTurretSeat", 0, w => { w.Write(sender); });
    }

    public void CallRpc_FinalTurretShot(bool isLeft, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_FinalTurretShot, "Rpc_FinalTurretShot", 0, w => { w.Write(isLeft); w.Write(sender); });
    }

    public void CallRpc_FinishEffect(uint uid, string effectId, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_FinishEffect, "Rpc_FinishEffect", 0, w => { w.WritePackedUInt32(uid); w.Write(effectId); w.Write(sender); });
    }

    public void CallRpc_Fire(uint uid, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_Fire, "Rpc_Fire", 0, w => { w.WritePackedUInt32(uid); w.Write(sender); });
    }

    public void CallRpc_GardenAdd(string placeId, string plantId, float time, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_GardenAdd, "Rpc_GardenAdd", 0, w => { w.Write(placeId); w.Write(plantId); w.Write(time); w.Write(sender); });
    }

    public void CallRpc_GardenReset(string placeId, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_GardenReset, "Rpc_GardenReset", 0, w => { w.Write(placeId); w.Write(sender); });
    }

    public void CallRpc_GardenSetItemCount(string placeId, int count, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_GardenSetItemCount, "Rpc_GardenSetItemCount", 0, w => { w.Write(placeId); w.WritePackedUInt32((uint)count); w.Write(sender); });
    }

    public void CallRpc_GetHit(HitData hit, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_GetHit, "Rpc_GetHit", 0, w => { GeneratedNetworkCode._WriteHitData_None(w, hit); w.Write(sender); });
    }

    public void CallRpc_LauraChatSync(string[] chatlog, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_LauraChatSync, "Rpc_LauraChatSync", 0, w => { GeneratedNetworkCode._WriteArrayString_None(w, chatlog); w.Write(sender); });
    }

    public void CallRpc_MoveItem(uint uid, Vector3 position, Vector3 euler)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_MoveItem, "Rpc_MoveItem", 0, w => { w.WritePackedUInt32(uid); w.Write(position); w.Write(euler); });
    }

    public void CallRpc_OpenResultWindow()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_OpenResultWindow, "Rpc_OpenResultWindow", 0, w => { });
    }

    public void CallRpc_Perform(PerformData data, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_Perform, "Rpc_Perform", 0, w => { GeneratedNetworkCode._WritePerformData_None(w, data); w.Write(sender); });
    }

    public void CallRpc_QuestActivate(string questId, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_QuestActivate, "Rpc_QuestActivate", 0, w => { w.Write(questId); w.Write(sender); });
    }

    public void CallRpc_QuestReset(string questId, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_QuestReset, "Rpc_QuestReset", 0, w => { w.Write(questId); w.Write(sender); });
    }

    public void CallRpc_ReactorActivasion(NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_ReactorActivasion, "Rpc_ReactorActivasion", 0, w => { w.Write(sender); });
    }

    public void CallRpc_RemoveQuestItem(string itemId, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_RemoveQuestItem, "Rpc_RemoveQuestItem", 0, w => { w.Write(itemId); w.Write(sender); });
    }

    public void CallRpc_SetRandomCompleteDependencyValue(string taskId, int dependencyId, string value, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetRandomCompleteDependencyValue, "Rpc_SetRandomCompleteDependencyValue", 0, w => { w.Write(taskId); w.WritePackedUInt32((uint)dependencyId); w.Write(value); w.Write(sender); });
    }

    public void CallRpc_SetShared(uint uid, bool state, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetShared, "Rpc_SetShared", 0, w => { w.WritePackedUInt32(uid); w.Write(state); w.Write(sender); });
    }

    public void CallRpc_SetShelterSmoke(uint uid, bool state, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetShelterSmoke, "Rpc_SetShelterSmoke", 0, w => { w.WritePackedUInt32(uid); w.Write(state); w.Write(sender); });
    }

    public void CallRpc_SetSign(uint uid, string text, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetSign, "Rpc_SetSign", 0, w => { w.WritePackedUInt32(uid); w.Write(text); w.Write(sender); });
    }

    public void CallRpc_SetZombieSpawner(NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetZombieSpawner, "Rpc_SetZombieSpawner", 0, w => { w.Write(sender); });
    }

    public void CallRpc_TheCarReady(bool join, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_TheCarReady, "Rpc_TheCarReady", 0, w => { w.Write(join); w.Write(sender); });
    }

    public void CallRpc_TransitActivasion(Destinations dest, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_TransitActivasion, "Rpc_TransitActivasion", 0, w => { w.Write((int)dest); w.Write(sender); });
    }

    public void CallRpc_Upgrade(uint uid, int level, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_Upgrade, "Rpc_Upgrade", 0, w => { w.WritePackedUInt32(uid); w.WritePackedUInt32((uint)level); w.Write(sender); });
    }

    public void CallRpc_SyncCheck(uint[] uidList, string[] idList, uint from, uint to)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SyncCheck, "Rpc_SyncCheck", 0, w => { GeneratedNetworkCode._WriteArrayUInt32_None(w, uidList); GeneratedNetworkCode._WriteArrayString_None(w, idList); w.WritePackedUInt32(from); w.WritePackedUInt32(to); });
    }

    public void CallRpc_SendResultData()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SendResultData, "Rpc_SendResultData", 0, w => { });
    }

    public void CallRpc_ReceiveResultData(ResultsPlayerInfo info, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_ReceiveResultData, "Rpc_ReceiveResultData", 0, w => { GeneratedNetworkCode._WriteResultsPlayerInfo_None(w, info); w.Write(sender); });
    }

    public void CallRpc_SyncTime(float time)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SyncTime, "Rpc_SyncTime", 0, w => { w.Write(time); });
    }

    public void CallRpc_OpenGame(NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_OpenGame, "Rpc_OpenGame", 0, w => { w.Write(sender); });
    }

    public void CallRpc_ReceiveMarker(Vector2 pos, uint ownerUid)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_ReceiveMarker, "Rpc_ReceiveMarker", 0, w => { w.Write(pos); w.WritePackedUInt32(ownerUid); });
    }

    public void CallRpc_SendLocalMarkerToEveryone()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SendLocalMarkerToEveryone, "Rpc_SendLocalMarkerToEveryone", 0, w => { });
    }

    public void CallRpc_RemoveMarker(uint ownerUid)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_RemoveMarker, "Rpc_RemoveMarker", 0, w => { w.WritePackedUInt32(ownerUid); });
    }

    public void CallRpc_IncrementPeriodicQuestDayPassed(string questId, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_IncrementPeriodicQuestDayPassed, "Rpc_IncrementPeriodicQuestDayPassed", 0, w => { w.Write(questId); w.Write(sender); });
    }

    public void CallRpc_IncrementTimeLimitedTaskDayPassed(string taskId, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_IncrementTimeLimitedTaskDayPassed, "Rpc_IncrementTimeLimitedTaskDayPassed", 0, w => { w.Write(taskId); w.Write(sender); });
    }

    public void CallRpc_SetTimeLimitedTaskTimeStamp(string taskId, uint startCycleTime, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetTimeLimitedTaskTimeStamp, "Rpc_SetTimeLimitedTaskTimeStamp", 0, w => { w.Write(taskId); w.WritePackedUInt32(startCycleTime); w.Write(sender); });
    }

    public void CallRpc_ResetTimeLimitedTaskTimeData(string taskId, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_ResetTimeLimitedTaskTimeData, "Rpc_ResetTimeLimitedTaskTimeData", 0, w => { w.Write(taskId); w.Write(sender); });
    }
}
