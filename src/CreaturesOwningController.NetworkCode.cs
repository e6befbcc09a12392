using Unity;
using UnityEngine;
using UnityEngine.Networking;

public partial class CreaturesOwningController : NetworkBehaviour
{
    /// <summary>
    /// Weaver output for the creature commands the CreatureManager sends through the local player.
    /// </summary>
    static int kCmdCmd_CreatureChangeTile = Hash("Cmd_CreatureChangeTile");
    static int kCmdCmd_SetTransform = Hash("Cmd_SetTransform");
    static int kCmdCmd_SetAnTr = Hash("Cmd_SetAnTr");
    static int kCmdCmd_SetAnFl = Hash("Cmd_SetAnFl");
    static int kCmdCmd_ResetAnTr = Hash("Cmd_ResetAnTr");
    static int kCmdCmd_TryOwnCreature = Hash("Cmd_TryOwnCreature");
    static int kCmdCmd_DisownCreature = Hash("Cmd_DisownCreature");
    static int kCmdCmd_CreatureGetHit = Hash("Cmd_CreatureGetHit");

    static int Hash(string name)
    {
        return GeneratedNetworkCode.GetStableHashCode(typeof(CreaturesOwningController), name);
    }

    static CreaturesOwningController()
    {
        GeneratedNetworkCode.RegisterHandlers(typeof(CreaturesOwningController), RegisterCommandDelegate, RegisterRpcDelegate);
    }

    public void CallCmd_CreatureChangeTile(uint uid, LocalTransformInfo info, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_CreatureChangeTile, "Cmd_CreatureChangeTile", 6, () => Cmd_CreatureChangeTile(uid, info, sender), w => { w.WritePackedUInt32(uid); GeneratedNetworkCode._WriteLocalTransformInfo_None(w, info); w.Write(sender); });
    }

    public void CallCmd_SetTransform(uint uid, NetworkInstanceId senderId, Vector3 position, Vector3 direction, Vector3[] trajectory)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetTransform, "Cmd_SetTransform", 0, () => Cmd_SetTransform(uid, senderId, position, direction, trajectory), w => { w.WritePackedUInt32(uid); w.Write(senderId); w.Write(position); w.Write(direction); GeneratedNetworkCode._WriteArrayVector3_None(w, trajectory); });
    }

    public void CallCmd_SetAnTr(uint uid, string trigger, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetAnTr, "Cmd_SetAnTr", 0, () => Cmd_SetAnTr(uid, trigger, sender), w => { w.WritePackedUInt32(uid); w.Write(trigger); w.Write(sender); });
    }

    public void CallCmd_SetAnFl(uint uid, string param, float val, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_SetAnFl, "Cmd_SetAnFl", 0, () => Cmd_SetAnFl(uid, param, val, sender), w => { w.WritePackedUInt32(uid); w.Write(param); w.Write(val); w.Write(sender); });
    }

    public void CallCmd_ResetAnTr(uint uid, string trigger, NetworkInstanceId sender)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_ResetAnTr, "Cmd_ResetAnTr", 0, () => Cmd_ResetAnTr(uid, trigger, sender), w => { w.WritePackedUInt32(uid); w.Write(trigger); w.Write(sender); });
    }

    public void CallCmd_TryOwnCreature(uint uid)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_TryOwnCreature, "Cmd_TryOwnCreature", 6, () => Cmd_TryOwnCreature(uid), w => { w.WritePackedUInt32(uid); });
    }

    public void CallCmd_DisownCreature(uint uid)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_DisownCreature, "Cmd_DisownCreature", 6, () => Cmd_DisownCreature(uid), w => { w.WritePackedUInt32(uid); });
    }

    public void CallCmd_CreatureGetHit(HitData attack)
    {
        GeneratedNetworkCode.SendCommand(this, SendCommandInternal, kCmdCmd_CreatureGetHit, "Cmd_CreatureGetHit", 0, () => Cmd_CreatureGetHit(attack), w => { GeneratedNetworkCode._WriteHitData_None(w, attack); });
    }

    protected static void InvokeCmdCmd_CreatureChangeTile(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_CreatureChangeTile")) return;
        ((CreaturesOwningController)obj).Cmd_CreatureChangeTile(reader.ReadPackedUInt32(), GeneratedNetworkCode._ReadLocalTransformInfo_None(reader), reader.ReadNetworkId());
    }

    protected static void InvokeCmdCmd_SetTransform(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetTransform")) return;
        ((CreaturesOwningController)obj).Cmd_SetTransform(reader.ReadPackedUInt32(), reader.ReadNetworkId(), reader.ReadVector3(), reader.ReadVector3(), GeneratedNetworkCode._ReadArrayVector3_None(reader));
    }

    protected static void InvokeCmdCmd_SetAnTr(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetAnTr")) return;
        ((CreaturesOwningController)obj).Cmd_SetAnTr(reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadNetworkId());
    }

    protected static void InvokeCmdCmd_SetAnFl(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_SetAnFl")) return;
        ((CreaturesOwningController)obj).Cmd_SetAnFl(reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadSingle(), reader.ReadNetworkId());
    }

    protected static void InvokeCmdCmd_ResetAnTr(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_ResetAnTr")) return;
        ((CreaturesOwningController)obj).Cmd_ResetAnTr(reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadNetworkId());
    }

    protected static void InvokeCmdCmd_TryOwnCreature(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_TryOwnCreature")) return;
        ((CreaturesOwningController)obj).Cmd_TryOwnCreature(reader.ReadPackedUInt32());
    }

    protected static void InvokeCmdCmd_DisownCreature(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_DisownCreature")) return;
        ((CreaturesOwningController)obj).Cmd_DisownCreature(reader.ReadPackedUInt32());
    }

    protected static void InvokeCmdCmd_CreatureGetHit(NetworkBehaviour obj, NetworkReader reader)
    {
        if (GeneratedNetworkCode.CommandOnClient("Cmd_CreatureGetHit")) return;
        ((CreaturesOwningController)obj).Cmd_CreatureGetHit(GeneratedNetworkCode._ReadHitData_None(reader));
    }
}
