/*
 * Mirrors the local player's stat and equipment changes to the other clients through UNet commands
 * and client RPCs sent on channel 2. Only on the local player does Start subscribe to health
 * changes and equipment events, and each handler forwards the change to a server command, which
 * relays it to a client RPC. Receiving RPCs skip the local player, which already applied the
 * change, and update this object's copy on every other client. Forced stat changes take a separate
 * route that carries the target's network id, so only the matching object applies the value.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 2)]
public partial class StatSynchronization : NetworkBehaviour
{
    ObjectModel model;
    Equipment equipment;

    void Start()
    {
        model = GetComponent<ObjectModel>();
        equipment = GetComponent<Equipment>();

        // Remote copies never subscribe, because they get their values from the RPCs below.
        if (!isLocalPlayer) return;

        model.health.onChange += statChanged;

        equipment.ItemUnequipEvent += itemUnequip;
        equipment.ItemEquippedEvent += itemEquiped;
    }

    void OnDestroy()
    {
        // Unity's bool check is false when the component was never found or is already destroyed,
        // so unsubscribing only runs on a live Equipment.
        if (equipment)
        {
            equipment.ItemUnequipEvent -= itemUnequip;
            equipment.ItemEquippedEvent -= itemEquiped;
        }
    }

    void statChanged(Stat stat)
    {   
        CallCmd_SetStat(stat.type, stat.pure);
    }

    //ex. character speed when equipping or using abilities or leveling up
    [Command]
    void Cmd_SetStat(StatType type, float value)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetStat");
        CallRpc_SetStat(type, value);
    }

    [ClientRpc]
    void Rpc_SetStat(StatType type, float value)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetStat");
        // The owning client skips this because its own model already holds the value that
        // triggered the command.
        if (!isLocalPlayer)
        {
            var stat = model.Get(type);
            // A stat type this model doesn't have is ignored.
            if (stat != null)
            {
                stat.pure = value;
            }
        }
    }

    //ex. equiping weapon/armor increases armor class
    //server keeps track of forced stat changes
    public void ForcedStatChanged(Stat stat, ObjectModel target)
    {
        // The target's netId is sent because a command can only carry network ids, not component
        // references.
        NetworkInstanceId targetNetId = target.GetComponent<NetworkIdentity>().netId;
        CallCmd_ForcedStatChanged(stat.type, stat.pure, targetNetId);
    }

    [Command]
    void Cmd_ForcedStatChanged(StatType type, float value, NetworkInstanceId target)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] ForcedStatChanged");
        //..get object and send rpc to it, since client who called command does not have local copy
        NetworkIdentity targetIdentity;
        // If no object is registered under the id, or its entry is gone, the change is dropped.
        if (!ClientScene.objects.TryGetValue(target, out targetIdentity) || targetIdentity == null)
            return;
        var c = targetIdentity.GetComponent<StatSynchronization>();
        if (c == null)
            return;
        // The RPC goes out from the target's own component, so on every client it runs on that
        // object's copy.
        c.CallRpc_ForcedStatChanged(type, value, target);
    }

    [ClientRpc]
    void Rpc_ForcedStatChanged(StatType type, float value, NetworkInstanceId target)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ForcedStatChanged");
        //runs on all clients, but only target should save it
        if (netId == target)
        {
            var stat = model.Get(type);
            stat.pure = value;

            // Changed is called after pure is set, so anything it triggers sees the new value.
            stat.Changed();
        }
    }

    void itemUnequip(int id)
    {
        if (isLocalPlayer)
            CallCmd_Unequip(id);
    }

    //ex. unequiping weapon/armor increases armor class
    [Command]
    void Cmd_Unequip(int id)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Unequip");
        CallRpc_Unequip(id);
    }

    [ClientRpc]
    void Rpc_Unequip(int id)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Unequip");
        if (!isLocalPlayer)
            equipment.Pop((ItemType)id);
    }

    void itemEquiped(string id)  
    {
        if (isLocalPlayer)
            CallCmd_Equip(id);
    }

    //..equiping items rpc
    [Command]
    void Cmd_Equip(string id) //..get what is equiped
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Equip");
        CallRpc_Equip(id);
    }

    [ClientRpc]
    void Rpc_Equip(string id)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Equip");
        if (!isLocalPlayer)
        {
            try
            {
                // An exception, for example from an unknown item id, is logged so the RPC handler
                // doesn't fail.
                equipment.EquipItemWithoutEffects(id);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
