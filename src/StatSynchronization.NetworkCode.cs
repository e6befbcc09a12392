using Unity;
using UnityEngine;
using UnityEngine.Networking;

public partial class StatSynchronization : NetworkBehaviour
{
    /// <summary>
    /// Weaver output for the stat and equipment commands and RPCs.
    /// </summary>
    static int kCmdCmd_SetStat = Hash("Cmd_SetStat");
    static int kCmdCmd_ForcedStatChanged = Hash("Cmd_ForcedStatChanged");
    static int kCmdCmd_Unequip = Hash("Cmd_Unequip");
    static int kCmdCmd_Equip = Hash("Cmd_Equip");
    static int kRpcRpc_SetStat = Hash("Rpc_SetStat");
    static int kRpcRpc_ForcedStatChanged = Hash("Rpc_ForcedStatChanged");
    static int kRpcRpc_Unequip = Hash("Rpc_Unequip");
    static int kRpcRpc_Equip = Hash("Rpc_Equip");

    static int Hash(string name)
    {
        return GeneratedNetworkCode.GetStableHashCode(typeof(StatSynchronization), name);
    }

    static StatSynchronization()
    {
        GeneratedNetworkCode.RegisterHandlers(typeof(StatSynchronization), RegisterCommandDelegate, RegisterRpcDelegate);
    }

    public void CallCmd_SetStat(StatType type, float value)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetStat, "Cmd_SetStat", 0, () => Cmd_SetStat(type, value), w => { w.WritePackedUInt32((uint)type); w.Write(value); });
    }

    public void CallCmd_ForcedStatChanged(StatType type, float value, NetworkInstanceId target)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_ForcedStatChanged, "Cmd_ForcedStatChanged", 0, () => Cmd_ForcedStatChanged(type, value, target), w => { w.WritePackedUInt32((uint)type); w.Write(value); w.Write(target); });
    }

    public void CallCmd_Unequip(int id)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_Unequip, "Cmd_Unequip", 0, () => Cmd_Unequip(id), w => { w.WritePackedUInt32((uint)id); });
    }

    public void CallCmd_Equip(string id)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_Equip, "Cmd_Equip", 0, () => Cmd_Equip(id), w => { w.Write(id); });
    }

    public void CallRpc_SetStat(StatType type, float value)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetStat, "Rpc_SetStat", 0, w => { w.WritePackedUInt32((uint)type); w.Write(value); });
    }

    public void CallRpc_ForcedStatChanged(StatType type, float value, NetworkInstanceId target)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_ForcedStatChanged, "Rpc_ForcedStatChanged", 0, w => { w.WritePackedUInt32((uint)type); w.Write(value); w.Write(target); });
    }

    public void CallRpc_Unequip(int id)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_Unequip, "Rpc_Unequip", 0, w => { w.WritePackedUInt32((uint)id); });
    }

    public void CallRpc_Equip(string id)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_Equip, "Rpc_Equip", 0, w => { w.Write(id); });
    }

    protected static void InvokeCmdCmd_SetStat(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetStat")) return;
        ((StatSynchronization)obj).Cmd_SetStat((StatType)reader.ReadPackedUInt32(), reader.ReadSingle());
    }

    protected static void InvokeCmdCmd_ForcedStatChanged(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_ForcedStatChanged")) return;
        ((StatSynchronization)obj).Cmd_ForcedStatChanged((StatType)reader.ReadPackedUInt32(), reader.ReadSingle(), reader.ReadNetworkId());
    }

    protected static void InvokeCmdCmd_Unequip(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_Unequip")) return;
        ((StatSynchronization)obj).Cmd_Unequip((int)reader.ReadPackedUInt32());
    }

    protected static void InvokeCmdCmd_Equip(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_Equip")) return;
        ((StatSynchronization)obj).Cmd_Equip(reader.ReadString());
    }

    protected static void InvokeRpcRpc_SetStat(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetStat")) return;
        ((StatSynchronization)obj).Rpc_SetStat((StatType)reader.ReadPackedUInt32(), reader.ReadSingle());
    }

    protected static void InvokeRpcRpc_ForcedStatChanged(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_ForcedStatChanged")) return;
        ((StatSynchronization)obj).Rpc_ForcedStatChanged((StatType)reader.ReadPackedUInt32(), reader.ReadSingle(), reader.ReadNetworkId());
    }

    protected static void InvokeRpcRpc_Unequip(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_Unequip")) return;
        ((StatSynchronization)obj).Rpc_Unequip((int)reader.ReadPackedUInt32());
    }

    protected static void InvokeRpcRpc_Equip(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_Equip")) return;
        ((StatSynchronization)obj).Rpc_Equip(reader.ReadString());
    }
}
