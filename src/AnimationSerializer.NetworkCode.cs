using Unity;
using UnityEngine;
using UnityEngine.Networking;

public partial class AnimationSerializer : NetworkBehaviour
{
    /// <summary>
    /// Weaver output for the animator commands and RPCs.
    /// </summary>
    static int kCmdCmd_SetBool = Hash("Cmd_SetBool");
    static int kCmdCmd_ResetTrigger = Hash("Cmd_ResetTrigger");
    static int kCmdCmd_SetTrigger = Hash("Cmd_SetTrigger");
    static int kCmdCmd_SetFloat = Hash("Cmd_SetFloat");
    static int kCmdCmd_SetSpeed = Hash("Cmd_SetSpeed");
    static int kRpcRpc_SetBool = Hash("Rpc_SetBool");
    static int kRpcRpc_ResetTrigger = Hash("Rpc_ResetTrigger");
    static int kRpcRpc_SetTrigger = Hash("Rpc_SetTrigger");
    static int kRpcRpc_SetFloat = Hash("Rpc_SetFloat");
    static int kRpcRpc_SetSpeed = Hash("Rpc_SetSpeed");

    static int Hash(string name)
    {
        return GeneratedNetworkCode.GetStableHashCode(typeof(AnimationSerializer), name);
    }

    static AnimationSerializer()
    {
        GeneratedNetworkCode.RegisterHandlers(typeof(AnimationSerializer), RegisterCommandDelegate, RegisterRpcDelegate);
    }

    public void CallCmd_SetBool(string param, bool value)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetBool, "Cmd_SetBool", 0, () => Cmd_SetBool(param, value), w => { w.Write(param); w.Write(value); });
    }

    public void CallCmd_ResetTrigger(string trigger)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_ResetTrigger, "Cmd_ResetTrigger", 0, () => Cmd_ResetTrigger(trigger), w => { w.Write(trigger); });
    }

    public void CallCmd_SetTrigger(string trigger)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetTrigger, "Cmd_SetTrigger", 0, () => Cmd_SetTrigger(trigger), w => { w.Write(trigger); });
    }

    public void CallCmd_SetFloat(string trigger, float value)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetFloat, "Cmd_SetFloat", 0, () => Cmd_SetFloat(trigger, value), w => { w.Write(trigger); w.Write(value); });
    }

    public void CallCmd_SetSpeed(float value)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetSpeed, "Cmd_SetSpeed", 0, () => Cmd_SetSpeed(value), w => { w.Write(value); });
    }

    public void CallRpc_SetBool(string param, bool value)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetBool, "Rpc_SetBool", 0, w => { w.Write(param); w.Write(value); });
    }

    public void CallRpc_ResetTrigger(string trigger)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_ResetTrigger, "Rpc_ResetTrigger", 0, w => { w.Write(trigger); });
    }

    public void CallRpc_SetTrigger(string trigger)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetTrigger, "Rpc_SetTrigger", 0, w => { w.Write(trigger); });
    }

    public void CallRpc_SetFloat(string param, float value)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetFloat, "Rpc_SetFloat", 0, w => { w.Write(param); w.Write(value); });
    }

    public void CallRpc_SetSpeed(float value)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetSpeed, "Rpc_SetSpeed", 0, w => { w.Write(value); });
    }

    protected static void InvokeCmdCmd_SetBool(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetBool")) return;
        ((AnimationSerializer)obj).Cmd_SetBool(reader.ReadString(), reader.ReadBoolean());
    }

    protected static void InvokeCmdCmd_ResetTrigger(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_ResetTrigger")) return;
        ((AnimationSerializer)obj).Cmd_ResetTrigger(reader.ReadString());
    }

    protected static void InvokeCmdCmd_SetTrigger(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetTrigger")) return;
        ((AnimationSerializer)obj).Cmd_SetTrigger(reader.ReadString());
    }

    protected static void InvokeCmdCmd_SetFloat(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetFloat")) return;
        ((AnimationSerializer)obj).Cmd_SetFloat(reader.ReadString(), reader.ReadSingle());
    }

    protected static void InvokeCmdCmd_SetSpeed(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetSpeed")) return;
        ((AnimationSerializer)obj).Cmd_SetSpeed(reader.ReadSingle());
    }

    protected static void InvokeRpcRpc_SetBool(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetBool")) return;
        ((AnimationSerializer)obj).Rpc_SetBool(reader.ReadString(), reader.ReadBoolean());
    }

    protected static void InvokeRpcRpc_ResetTrigger(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_ResetTrigger")) return;
        ((AnimationSerializer)obj).Rpc_ResetTrigger(reader.ReadString());
    }

    protected static void InvokeRpcRpc_SetTrigger(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetTrigger")) return;
        ((AnimationSerializer)obj).Rpc_SetTrigger(reader.ReadString());
    }

    protected static void InvokeRpcRpc_SetFloat(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetFloat")) return;
        ((AnimationSerializer)obj).Rpc_SetFloat(reader.ReadString(), reader.ReadSingle());
    }

    protected static void InvokeRpcRpc_SetSpeed(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetSpeed")) return;
        ((AnimationSerializer)obj).Rpc_SetSpeed(reader.ReadSingle());
    }
}
