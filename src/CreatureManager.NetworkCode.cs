using Unity;
using UnityEngine;
using UnityEngine.Networking;

public partial class CreatureManager : NetworkBehaviour
{
    /// <summary>
    /// Weaver output for the creature RPCs the server sends through this manager.
    /// </summary>
    static int kRpcRpc_CheckOwning = Hash("Rpc_CheckOwning");
    static int kRpcRpc_CreatureChangeTile = Hash("Rpc_CreatureChangeTile");
    static int kRpcRpc_SetTransform = Hash("Rpc_SetTransform");
    static int kRpcRpc_SetAnFl = Hash("Rpc_SetAnFl");
    static int kRpcRpc_SetAnTr = Hash("Rpc_SetAnTr");
    static int kRpcRpc_ResetAnTr = Hash("Rpc_ResetAnTr");
    static int kRpcRpc_CreatureGetHit = Hash("Rpc_CreatureGetHit");

    static int Hash(string name)
    {
        return GeneratedNetworkCode.GetStableHashCode(typeof(CreatureManager), name);
    }

    static CreatureManager()
    {
        GeneratedNetworkCode.RegisterHandlers(typeof(CreatureManager), RegisterCommandDelegate, RegisterRpcDelegate);
    }

    public void CallRpc_CheckOwning(uint uid, NetworkInstanceId owner)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_CheckOwning, "Rpc_CheckOwning", 6, w => { w.WritePackedUInt32(uid); w.Write(owner); });
    }

    public void CallRpc_CreatureChangeTile(uint uid, LocalTransformInfo info, NetworkInstanceId senderId)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_CreatureChangeTile, "Rpc_CreatureChangeTile", 6, w => { w.WritePackedUInt32(uid); GeneratedNetworkCode._WriteLocalTransformInfo_None(w, info); w.Write(senderId); });
    }

    public void CallRpc_SetTransform(uint uid, NetworkInstanceId senderId, Vector3 position, Vector3 direction, Vector3[] trajectory)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetTransform, "Rpc_SetTransform", 0, w => { w.WritePackedUInt32(uid); w.Write(senderId); w.Write(position); w.Write(direction); GeneratedNetworkCode._WriteArrayVector3_None(w, trajectory); });
    }

    public void CallRpc_SetAnFl(uint uid, string param, float val, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetAnFl, "Rpc_SetAnFl", 0, w => { w.WritePackedUInt32(uid); w.Write(param); w.Write(val); w.Write(sender); });
    }

    public void CallRpc_SetAnTr(uint uid, string trigger, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetAnTr, "Rpc_SetAnTr", 0, w => { w.WritePackedUInt32(uid); w.Write(trigger); w.Write(sender); });
    }

    public void CallRpc_ResetAnTr(uint uid, string trigger, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_ResetAnTr, "Rpc_ResetAnTr", 0, w => { w.WritePackedUInt32(uid); w.Write(trigger); w.Write(sender); });
    }

    public void CallRpc_CreatureGetHit(HitData attack, NetworkInstanceId senderId)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_CreatureGetHit, "Rpc_CreatureGetHit", 0, w => { GeneratedNetworkCode._WriteHitData_None(w, attack); w.Write(senderId); });
    }

    protected static void InvokeRpcRpc_CheckOwning(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_CheckOwning")) return;
        ((CreatureManager)obj).Rpc_CheckOwning(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    protected static void InvokeRpcRpc_CreatureChangeTile(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_CreatureChangeTile")) return;
        ((CreatureManager)obj).Rpc_CreatureChangeTile(reader.ReadPackedUInt32(), GeneratedNetworkCode._ReadLocalTransformInfo_None(reader), reader.ReadNetworkId());
    }

    protected static void InvokeRpcRpc_SetTransform(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetTransform")) return;
        ((CreatureManager)obj).Rpc_SetTransform(reader.ReadPackedUInt32(), reader.ReadNetworkId(), reader.ReadVector3(), reader.ReadVector3(), GeneratedNetworkCode._ReadArrayVector3_None(reader));
    }

    protected static void InvokeRpcRpc_SetAnFl(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetAnFl")) return;
        ((CreatureManager)obj).Rpc_SetAnFl(reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadSingle(), reader.ReadNetworkId());
    }

    protected static void InvokeRpcRpc_SetAnTr(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetAnTr")) return;
        ((CreatureManager)obj).Rpc_SetAnTr(reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadNetworkId());
    }

    protected static void InvokeRpcRpc_ResetAnTr(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_ResetAnTr")) return;
        ((CreatureManager)obj).Rpc_ResetAnTr(reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadNetworkId());
    }

    protected static void InvokeRpcRpc_CreatureGetHit(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_CreatureGetHit")) return;
        ((CreatureManager)obj).Rpc_CreatureGetHit(GeneratedNetworkCode._ReadHitData_None(reader), reader.ReadNetworkId());
    }
}
