using Unity;
using UnityEngine;
using UnityEngine.Networking;

public partial class Transport : NetworkBehaviour
{
    /// <summary>
    /// Weaver output for the commands other scripts send through the local player's Transport and
    /// the RPCs they answer with.
    /// </summary>
    static int kCmdCmd_Stun = Hash("Cmd_Stun");
    static int kRpcRpc_Stun = Hash("Rpc_Stun");
    static int kCmdCmd_FlashlightOn = Hash("Cmd_FlashlightOn");
    static int kRpcRpc_FlashlightOn = Hash("Rpc_FlashlightOn");
    static int kCmdCmd_FlashlightOff = Hash("Cmd_FlashlightOff");
    static int kRpcRpc_FlashlightOff = Hash("Rpc_FlashlightOff");
    static int kCmdCmd_CaveDiamondOn = Hash("Cmd_CaveDiamondOn");
    static int kRpcRpc_CaveDiamondOn = Hash("Rpc_CaveDiamondOn");
    static int kCmdCmd_CaveDiamondOff = Hash("Cmd_CaveDiamondOff");
    static int kRpcRpc_CaveDiamondOff = Hash("Rpc_CaveDiamondOff");
    static int kCmdCmd_UseTeleporter = Hash("Cmd_UseTeleporter");
    static int kRpcRpc_UseTeleporter = Hash("Rpc_UseTeleporter");
    static int kCmdCmd_SetInBuilding = Hash("Cmd_SetInBuilding");
    static int kRpcRpc_SetInBuilding = Hash("Rpc_SetInBuilding");
    static int kCmdCmd_SetDied = Hash("Cmd_SetDied");
    static int kRpcRpc_SetDied = Hash("Rpc_SetDied");
    static int kCmdCmd_SetResurrect = Hash("Cmd_SetResurrect");
    static int kRpcRpc_SetResurrect = Hash("Rpc_SetResurrect");
    static int kCmdCmd_MedicalBed = Hash("Cmd_MedicalBed");
    static int kRpcRpc_MedicalBed = Hash("Rpc_MedicalBed");
    static int kCmdCmd_Speech = Hash("Cmd_Speech");
    static int kRpcRpc_Speech = Hash("Rpc_Speech");
    static int kCmdCmd_Chat = Hash("Cmd_Chat");
    static int kRpcRpc_Chat = Hash("Rpc_Chat");

    static int Hash(string name)
    {
        return GeneratedNetworkCode.GetStableHashCode(typeof(Transport), name);
    }

    static Transport()
    {
        GeneratedNetworkCode.RegisterHandlers(typeof(Transport), RegisterCommandDelegate, RegisterRpcDelegate);
    }

    public void CallCmd_Stun(float duration)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_Stun, "Cmd_Stun", 0, () => Cmd_Stun(duration), w => { w.Write(duration); });
    }

    public void CallRpc_Stun(float duration)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_Stun, "Rpc_Stun", 0, w => { w.Write(duration); });
    }

    public void CallCmd_FlashlightOn()
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_FlashlightOn, "Cmd_FlashlightOn", 0, () => Cmd_FlashlightOn(), w => { });
    }

    public void CallRpc_FlashlightOn()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_FlashlightOn, "Rpc_FlashlightOn", 0, w => { });
    }

    public void CallCmd_FlashlightOff()
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_FlashlightOff, "Cmd_FlashlightOff", 0, () => Cmd_FlashlightOff(), w => { });
    }

    public void CallRpc_FlashlightOff()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_FlashlightOff, "Rpc_FlashlightOff", 0, w => { });
    }

    public void CallCmd_CaveDiamondOn()
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_CaveDiamondOn, "Cmd_CaveDiamondOn", 0, () => Cmd_CaveDiamondOn(), w => { });
    }

    public void CallRpc_CaveDiamondOn()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_CaveDiamondOn, "Rpc_CaveDiamondOn", 0, w => { });
    }

    public void CallCmd_CaveDiamondOff()
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_CaveDiamondOff, "Cmd_CaveDiamondOff", 0, () => Cmd_CaveDiamondOff(), w => { });
    }

    public void CallRpc_CaveDiamondOff()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_CaveDiamondOff, "Rpc_CaveDiamondOff", 0, w => { });
    }

    public void CallCmd_UseTeleporter()
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_UseTeleporter, "Cmd_UseTeleporter", 0, () => Cmd_UseTeleporter(), w => { });
    }

    public void CallRpc_UseTeleporter()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_UseTeleporter, "Rpc_UseTeleporter", 0, w => { });
    }

    public void CallCmd_SetInBuilding(uint uid, bool inBuilding)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetInBuilding, "Cmd_SetInBuilding", 0, () => Cmd_SetInBuilding(uid, inBuilding), w => { w.WritePackedUInt32(uid); w.Write(inBuilding); });
    }

    public void CallRpc_SetInBuilding(uint uid, bool inBuilding)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetInBuilding, "Rpc_SetInBuilding", 0, w => { w.WritePackedUInt32(uid); w.Write(inBuilding); });
    }

    public void CallCmd_SetDied(NetworkInstanceId netId)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetDied, "Cmd_SetDied", 0, () => Cmd_SetDied(netId), w => { w.Write(netId); });
    }

    public void CallRpc_SetDied(NetworkInstanceId netId)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetDied, "Rpc_SetDied", 0, w => { w.Write(netId); });
    }

    public void CallCmd_SetResurrect()
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetResurrect, "Cmd_SetResurrect", 0, () => Cmd_SetResurrect(), w => { });
    }

    public void CallRpc_SetResurrect()
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_SetResurrect, "Rpc_SetResurrect", 0, w => { });
    }

    public void CallCmd_MedicalBed(Vector3 position, Vector3 euler, int placeId, bool In)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_MedicalBed, "Cmd_MedicalBed", 0, () => Cmd_MedicalBed(position, euler, placeId, In), w => { w.Write(position); w.Write(euler); w.WritePackedUInt32((uint)placeId); w.Write(In); });
    }

    public void CallRpc_MedicalBed(Vector3 position, Vector3 euler, int placeId, bool In)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_MedicalBed, "Rpc_MedicalBed", 0, w => { w.Write(position); w.Write(euler); w.WritePackedUInt32((uint)placeId); w.Write(In); });
    }

    public void CallCmd_Speech(NetworkInstanceId netId, string speechId)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_Speech, "Cmd_Speech", 0, () => Cmd_Speech(netId, speechId), w => { w.Write(netId); w.Write(speechId); });
    }

    public void CallRpc_Speech(NetworkInstanceId netId, string speechId)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_Speech, "Rpc_Speech", 0, w => { w.Write(netId); w.Write(speechId); });
    }

    public void CallCmd_Chat(NetworkInstanceId netId, string text)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_Chat, "Cmd_Chat", 0, () => Cmd_Chat(netId, text), w => { w.Write(netId); w.Write(text); });
    }

    public void CallRpc_Chat(NetworkInstanceId netId, string text)
    {
        GeneratedNetworkCode.SendRpc(this, SendRPCInternal, kRpcRpc_Chat, "Rpc_Chat", 0, w => { w.Write(netId); w.Write(text); });
    }

    protected static void InvokeCmdCmd_Stun(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_Stun")) return;
        ((Transport)obj).Cmd_Stun(reader.ReadSingle());
    }

    protected static void InvokeRpcRpc_Stun(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_Stun")) return;
        ((Transport)obj).Rpc_Stun(reader.ReadSingle());
    }

    protected static void InvokeCmdCmd_FlashlightOn(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_FlashlightOn")) return;
        ((Transport)obj).Cmd_FlashlightOn();
    }

    protected static void InvokeRpcRpc_FlashlightOn(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_FlashlightOn")) return;
        ((Transport)obj).Rpc_FlashlightOn();
    }

    protected static void InvokeCmdCmd_FlashlightOff(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_FlashlightOff")) return;
        ((Transport)obj).Cmd_FlashlightOff();
    }

    protected static void InvokeRpcRpc_FlashlightOff(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_FlashlightOff")) return;
        ((Transport)obj).Rpc_FlashlightOff();
    }

    protected static void InvokeCmdCmd_CaveDiamondOn(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_CaveDiamondOn")) return;
        ((Transport)obj).Cmd_CaveDiamondOn();
    }

    protected static void InvokeRpcRpc_CaveDiamondOn(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_CaveDiamondOn")) return;
        ((Transport)obj).Rpc_CaveDiamondOn();
    }

    protected static void InvokeCmdCmd_CaveDiamondOff(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_CaveDiamondOff")) return;
        ((Transport)obj).Cmd_CaveDiamondOff();
    }

    protected static void InvokeRpcRpc_CaveDiamondOff(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_CaveDiamondOff")) return;
        ((Transport)obj).Rpc_CaveDiamondOff();
    }

    protected static void InvokeCmdCmd_UseTeleporter(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_UseTeleporter")) return;
        ((Transport)obj).Cmd_UseTeleporter();
    }

    protected static void InvokeRpcRpc_UseTeleporter(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_UseTeleporter")) return;
        ((Transport)obj).Rpc_UseTeleporter();
    }

    protected static void InvokeCmdCmd_SetInBuilding(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetInBuilding")) return;
        ((Transport)obj).Cmd_SetInBuilding(reader.ReadPackedUInt32(), reader.ReadBoolean());
    }

    protected static void InvokeRpcRpc_SetInBuilding(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetInBuilding")) return;
        ((Transport)obj).Rpc_SetInBuilding(reader.ReadPackedUInt32(), reader.ReadBoolean());
    }

    protected static void InvokeCmdCmd_SetDied(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetDied")) return;
        ((Transport)obj).Cmd_SetDied(reader.ReadNetworkId());
    }

    protected static void InvokeRpcRpc_SetDied(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetDied")) return;
        ((Transport)obj).Rpc_SetDied(reader.ReadNetworkId());
    }

    protected static void InvokeCmdCmd_SetResurrect(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetResurrect")) return;
        ((Transport)obj).Cmd_SetResurrect();
    }

    protected static void InvokeRpcRpc_SetResurrect(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_SetResurrect")) return;
        ((Transport)obj).Rpc_SetResurrect();
    }

    protected static void InvokeCmdCmd_MedicalBed(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_MedicalBed")) return;
        ((Transport)obj).Cmd_MedicalBed(reader.ReadVector3(), reader.ReadVector3(), (int)reader.ReadPackedUInt32(), reader.ReadBoolean());
    }

    protected static void InvokeRpcRpc_MedicalBed(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_MedicalBed")) return;
        ((Transport)obj).Rpc_MedicalBed(reader.ReadVector3(), reader.ReadVector3(), (int)reader.ReadPackedUInt32(), reader.ReadBoolean());
    }

    protected static void InvokeCmdCmd_Speech(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_Speech")) return;
        ((Transport)obj).Cmd_Speech(reader.ReadNetworkId(), reader.ReadString());
    }

    protected static void InvokeRpcRpc_Speech(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_Speech")) return;
        ((Transport)obj).Rpc_Speech(reader.ReadNetworkId(), reader.ReadString());
    }

    protected static void InvokeCmdCmd_Chat(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_Chat")) return;
        ((Transport)obj).Cmd_Chat(reader.ReadNetworkId(), reader.ReadString());
    }

    protected static void InvokeRpcRpc_Chat(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.RpcOnServer("Rpc_Chat")) return;
        ((Transport)obj).Rpc_Chat(reader.ReadNetworkId(), reader.ReadString());
    }
}
