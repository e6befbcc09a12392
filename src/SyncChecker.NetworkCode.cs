using Unity;
using UnityEngine;
using UnityEngine.Networking;

public partial class SyncChecker : NetworkBehaviour
{
    /// <summary>
    /// Weaver output for the sync check RPC and its answer.
    /// </summary>
    static int kCmdCmd_SyncCheckResponse = Hash("Cmd_SyncCheckResponse");
    static int kRpcRpc_SyncCheck = Hash("Rpc_SyncCheck");

    static int Hash(string name)
    {
        return GeneratedNetworkCode.GetStableHashCode(typeof(SyncChecker), name);
    }

    static SyncChecker()
    {
        GeneratedNetworkCode.RegisterHandlers(typeof(SyncChecker), RegisterCommandDelegate, RegisterRpcDelegate);
    }

    public void CallCmd_SyncCheckResponse(int clientHash, NetworkInstanceId clientId)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SyncCheckResponse, "Cmd_SyncCheckResponse", 0, () => Cmd_SyncCheckResponse(clientHash, clientId), w => { w.WritePackedUInt32((uint)clientHash); w.Write(clientId); });
    }

    public void CallRpc_SyncCheck(int serverHash)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SyncCheck, "Rpc_SyncCheck", 0, w => { w.WritePackedUInt32((uint)serverHash); });
    }

    protected static void InvokeCmdCmd_SyncCheckResponse(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SyncCheckResponse")) return;
        ((SyncChecker)obj).Cmd_SyncCheckResponse((int)reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    protected static void InvokeRpcRpc_SyncCheck(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SyncCheck")) return;
        ((SyncChecker)obj).Rpc_SyncCheck((int)reader.ReadPackedUInt32());
    }
}
