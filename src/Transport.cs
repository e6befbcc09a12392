/*
 * Keeps each player's networked state in step across host and clients over UNet channel 5. Each
 * event follows one pattern: a Cmd_ method runs on the server, is relayed to every client through
 * an Rpc_ method, and the Rpc_ method skips the player who started it and defers its work until
 * the world is ready. Start registers every transport in MultiplayerManager.allTransports by netId
 * and, for the local player, sends its name, equipment and creatures. When a remote player spawns
 * on the host, the host pushes every other player's gear to that newcomer through TargetRpc calls.
 * Item pickups use a request and reply handshake: a per-uid callback waits on the client, and the
 * server briefly holds a claim on the uid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

#pragma warning disable 618

// ReSharper disable once CheckNamespace
[NetworkSettings(channel = 5)]
public partial class Transport : NetworkBehaviour
{

    private PlayerControl control;

    private Transform tr;

    private CharacterController characterController;
    private float                moveangle;
    private float                befAngle;

    public string       thisPlayerName;
    private PlayerPicker playerPicker;

    public delegate void PickupResponse(Player sender);

    /// <summary>
    /// Pending pickup callbacks, keyed by item uid, with at most one per uid. An entry leaves when
    /// SendPickupResponse answers it or when PickupWaiter times it out.
    /// </summary>
    private Dictionary<uint, PickupResponse> PickupDelegates = new Dictionary<uint, PickupResponse>();
    private Transport.PickupResponse         m_PickupResponse;
    /// <summary>
    /// A single slot for the sender of the most recent pickup request. It is passed to whichever
    /// callback SendPickupResponse fires, so every pending request shares it.
    /// </summary>
    private Player                           m_Logic;

    private NetworkIdentity m_NetworkIdentity;
    public NetworkIdentity networkIdentity
    {
        get
        {
            // Looks the component up once, on first access, and caches it.
            if(m_NetworkIdentity == null) m_NetworkIdentity = GetComponent<NetworkIdentity>();
            return m_NetworkIdentity;
        }
    }

    private NetworkTransform m_NetTransform;
    public NetworkTransform networkTransform
    {
        get 
        {
            if(m_NetTransform == null) m_NetTransform = GetComponent<NetworkTransform>();
            return m_NetTransform;
        }
    }

    private Player _player;
    /// <summary>
    /// Fetches the sibling Player on first use and caches it.
    /// </summary>
    public  Player Player { get { return _player ?? (_player = GetComponent<Player>()); } }

    public string GetCharacterName()
    {
        return Player.id;
    }

	void Awake () 	
	{
        playerPicker    = GetComponent<PlayerPicker>();
        control         = GetComponent<PlayerControl>();
        characterController = GetComponent<CharacterController>();
    }

    /// <summary>
    /// The netId captured in Start. OnDestroy removes the player list and allTransports entries
    /// under this cached id.
    /// </summary>
    private uint thisNetId;
	// Use this for initialization
	private void Start()
	{
        // The guard prevents a duplicate key. Cmd_GetName runs the same add on the server, so the
        // entry may already exist.
        if (!MultiplayerManager.instance.allTransports.ContainsKey(netId.Value))
        {
            MultiplayerManager.instance.allTransports.Add(netId.Value, this);
        }

        thisNetId = netId.Value;

	    // Only the owning client announces itself. It sends its name first, then its equipment and
	    // creatures as raw byte arrays from BinaryWriter, so other clients can rebuild them.
	    if (isLocalPlayer)
	    {
	        MultiplayerManager.instance.localTransport = this;
	        thisPlayerName = Profile.netNick;
            Cmd_GetName(thisPlayerName);

            using (System.IO.MemoryStream equip = new System.IO.MemoryStream())
            using (System.IO.BinaryWriter equipWriter = new System.IO.BinaryWriter(equip))
            {
                Player.equipment.Serialize(equipWriter);
                Cmd_SendPlayerEquip(netId, equip.ToArray());
            }
            using (System.IO.MemoryStream creature = new System.IO.MemoryStream())
            using (System.IO.BinaryWriter creatureWriter = new System.IO.BinaryWriter(creature))
            {
                // The false argument is passed to creatures.Serialize in the same way that
                // SendPlayersCreature passes it.
                Player.creatures.Serialize(creatureWriter, false);
                Cmd_SendPlayerCreature(netId, creature.ToArray());
            }
        }
        else
        {
            // On the host, Start runs on a non-local transport when another player's object
            // spawns. That newcomer is then sent the gear of every player already present.
            if (MultiplayerManager.instance.isHost)
            {
                SendPlayersEquip(netId);
                SendPlayersCreature(netId);
            }
        }
	}

    private void OnDestroy()
    {
        // No cleanup runs without a manager and a local transport. This can be the case while the
        // scene is shutting down.
        if (MultiplayerManager.instance == null || MultiplayerManager.instance.localTransport == null) return;
        // Only the hosting side clears this player's world claims and buildings. Every peer still
        // updates its own player list and chat.
        if (MultiplayerManager.instance.localTransport.isServer)
        {
            WorldSync.PretenderLeaved(netId);
            Player.ResetBuildings();
        }

        if (GUICanvasSoul.Instance != null && GUICanvasSoul.Instance.GameInterface.PlayerListUI != null)
        {
            GUICanvasSoul.Instance.GameInterface.PlayerListUI.RemovePlayer(thisNetId);
            StringExtention.ToChat("Interface:Chat:HasLeft".T("[username]", thisPlayerName));
        }
        MultiplayerManager.instance.allTransports.Remove(thisNetId);
    }

    /// <summary>
    /// Registers the callback before the command is sent. PickupWaiter drops it if no answer
    /// arrives, so a later request for the same uid can go through. A second request for a uid that
    /// is still pending is ignored.
    /// </summary>
    public void SendPickupRequest(PickupResponse p_PickupResponse, Player p_Sender, uint itemUid)
    {
        if (PickupDelegates.ContainsKey(itemUid))
        {
            Debug.Log("Already have delegate for item uid " + itemUid);
            return;
        }
        Debug.Log("Sending pickup request to the server");
        m_Logic = p_Sender;
        PickupDelegates.Add(itemUid, p_PickupResponse);
        Cmd_PickipRequest(itemUid, MultiplayerManager.instance.InfoConnId);

        StartCoroutine(PickupWaiter(itemUid));
    }

    /// <summary>
    /// Invoked when the server answers a pickup. The callback runs once, receives the shared
    /// m_Logic sender and is then removed, so a duplicate answer only logs.
    /// </summary>
    public void SendPickupResponse(uint itemname)
    {
        if (!PickupDelegates.ContainsKey(itemname) || PickupDelegates[itemname] == null)
        {
            Debug.Log("I don't have a pickup delegate for uid " + itemname);
            return;
        }
        PickupDelegates[itemname].Invoke(m_Logic);
        PickupDelegates[itemname] = null;
        PickupDelegates.Remove(itemname);
    }

    /// <summary>
    /// Drops the callback after the delay from YieldContainer.Get(30f) if it is still pending. An
    /// answer that arrives after that is logged and ignored.
    /// </summary>
    private IEnumerator PickupWaiter(uint itemId)
    {
        yield return YieldContainer.Get(30f);
        if (PickupDelegates.ContainsKey(itemId))
        {
            PickupDelegates.Remove(itemId);
             Debug.Log("Pickup delegate timeout, uid " + itemId);
        }
    }

    [Command]
    public void Cmd_ShowHealthbar(float val)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] ShowHealthbar");
        Rpc_ShowHealthbar(val,netId);
    }

    [ClientRpc]
    private void Rpc_ShowHealthbar(float val, NetworkInstanceId sender)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ShowHealthbar");
        // The owner has already shown its own health bar locally, so only remote copies of this
        // player apply the value.
        if (Player.isLocal) return;
        World.current.OnWorldReady(() => Player.ShowHealthBar(val));
    }

    [Command]
    public void Cmd_SetResurrect()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetResurrect");
        CallRpc_SetResurrect();
    }

    [ClientRpc]
    private void Rpc_SetResurrect()
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetResurrect");
        World.current.OnWorldReady(() =>
        {
            GetComponent<Player>().Resurrect();
        });
    }

    /// <summary>
    /// Runs on the Transport of the named player on every client. An empty thisPlayerName means
    /// this client has not met the player yet, so the join message appears once. The local player's
    /// name is set in Start, so the owner never announces itself.
    /// </summary>
    [ClientRpc]
    public void Rpc_ResponseName(string name, int daysCount, int connId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] ResponseName");
        World.current.OnWorldReady(() =>
        {
            if (string.IsNullOrEmpty(thisPlayerName))
            {
                StringExtention.ToChat("Interface:Chat:HasJoined".T("[username]", name));
            }
            thisPlayerName = name;
            GetComponent<PlayerPicker>().SetTextName(thisPlayerName);

			GUICanvasSoul.Instance.AddPlayerPlayerList(thisPlayerName, netId.Value, daysCount, Player.isDead, connId);
        });
    }

    /// <summary>
    /// Runs on the server when a client sends its nickname. It then rebroadcasts every known
    /// player's name, day count and connection id. This is how a newcomer fills its player list
    /// with existing players and how they learn the newcomer.
    /// </summary>
    [Command]
    public void Cmd_GetName(string playerName)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] GetName");
        World.current.OnWorldReady(() =>
        {
            thisPlayerName = playerName;
            StringExtention.ToChat("Interface:Chat:HasJoined".T("[username]", thisPlayerName));

            if (!MultiplayerManager.instance.allTransports.ContainsKey(netId.Value))
            {
                MultiplayerManager.instance.allTransports.Add(netId.Value, this);
            }

            foreach (Transport trans in MultiplayerManager.instance.allTransports.Values)
            {
                // Uses 0 days when the player list UI does not exist, as on a headless server.
                int cDaysCount = GUICanvasSoul.Instance.GameInterface.PlayerListUI == null ? 0 : GUICanvasSoul.Instance.GameInterface.PlayerListUI.GetDaysCount(trans.netId.Value);
                trans.Rpc_ResponseName(trans.thisPlayerName, cDaysCount, trans.networkIdentity.connectionToClient.connectionId);
            }
        });
    }

    [Command]
    private void Cmd_SendPlayerCreature(NetworkInstanceId from, byte[] data)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SendPlayerCreature");
        Rpc_GetPlayerCreature(from, data);
    }

    [ClientRpc]
    private void Rpc_GetPlayerCreature(NetworkInstanceId from, byte[] data)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] GetPlayerCreature");
        if (MultiplayerManager.instance.localTransport && from == MultiplayerManager.instance.localTransport.netId) return;

        World.current.OnWorldReady(() =>
        {
            using (System.IO.MemoryStream creature = new System.IO.MemoryStream(data))
            using (System.IO.BinaryReader creatureReader = new System.IO.BinaryReader(creature))
            {
                // Data received from other peers is always read as format v0_8_5.
                Player.creatures.Deserialize(creatureReader, Save.FormatVersion.v0_8_5);
            }
        });
    }

    [Command]
    private void Cmd_SendPlayerEquip(NetworkInstanceId from, byte[] data)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SendPlayerEquip");
        Rpc_GetPlayerEquip(from, data);
    }

    [ClientRpc]
    private void Rpc_GetPlayerEquip(NetworkInstanceId from, byte[] data)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] GetPlayerEquip");
        // Same sender check as Rpc_GetPlayerCreature. The sender already holds its own equipment.
        if (MultiplayerManager.instance.localTransport && from == MultiplayerManager.instance.localTransport.netId) return;

        World.current.OnWorldReady(() =>
        {
            var equip = new System.IO.MemoryStream(data);
            var equipReader = new System.IO.BinaryReader(equip);
            Player.equipment.Deserialize(equipReader, Save.FormatVersion.v0_8_5);
            equip.Close();
            equipReader.Close();
        });
    }

    [ServerCallback]
    private void SendPlayersCreature(NetworkInstanceId newPlayer)
    {
        if (!NetworkServer.active) return;
        foreach (Transport trans in MultiplayerManager.instance.allTransports.Values)
        {
            if(trans.netId == newPlayer) continue;

            using (System.IO.MemoryStream equip = new System.IO.MemoryStream())
            using (System.IO.BinaryWriter creatureWriter = new System.IO.BinaryWriter(equip))
            {
                trans.Player.creatures.Serialize(creatureWriter, false);
                MultiplayerManager.instance.allTransports[newPlayer.Value].TargetSetPlayerCreature(connectionToClient,trans.netId, equip.ToArray());
            }
        }
    }

    [TargetRpc]
    public void TargetSetPlayerCreature(NetworkConnection target, NetworkInstanceId player, byte[] equipData)
    {
        World.current.OnWorldReady(() =>
        {
        using (System.IO.MemoryStream equip = new System.IO.MemoryStream(equipData))
        using (System.IO.BinaryReader creatureReader = new System.IO.BinaryReader(equip))
        {
            MultiplayerManager.instance.allTransports[player.Value].Player.creatures.Deserialize(creatureReader, Save.FormatVersion.v0_8_5);
        }
        });
    }

    [ServerCallback]
    private void SendPlayersEquip(NetworkInstanceId newPlayer)
    {
        if (!NetworkServer.active) return;
        foreach (Transport trans in MultiplayerManager.instance.allTransports.Values)
        {
            if (trans.netId == newPlayer) continue;

            var equip = new System.IO.MemoryStream();
            var equipWriter = new System.IO.BinaryWriter(equip);
            trans.Player.equipment.Serialize(equipWriter);
            MultiplayerManager.instance.allTransports[newPlayer.Value].TargetSetPlayerEquip(connectionToClient, trans.netId, equip.ToArray());
            equipWriter.Close();
            equip.Close();
        }
    }

    [TargetRpc]
    public void TargetSetPlayerEquip(NetworkConnection target, NetworkInstanceId player, byte[] equipData)
    {
        World.current.OnWorldReady(() =>
        {
            var equip = new System.IO.MemoryStream(equipData);
            var equipReader = new System.IO.BinaryReader(equip);
            MultiplayerManager.instance.allTransports[player.Value].Player.equipment.Deserialize(equipReader, Save.FormatVersion.v0_8_5);
            equipReader.Close();
            equip.Close();
        });
    }

    [Command]
    private void Cmd_PickipRequest(uint itemName, int connId)
    {
        MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] PickipRequest");
        if (WorldBridge.instance.PickupPretendents.Contains(itemName))
        {
            Debug.Log("Already have pick up pretender, uid " + itemName);
            return;
        }
        WorldBridge.instance.PickupPretendents.Add(itemName);
        
        NetworkServer.SendToClient(connId, (short)CustomMsgType.PickUpAnswer, new UintMessage(){value = itemName});
        StartCoroutine(ConfirmPickup(itemName));
    }

    /// <summary>
    /// Releases the claim after the delay from YieldContainer.Get(1). After that, the same uid can
    /// be claimed again.
    /// </summary>
    private IEnumerator ConfirmPickup(uint itemId)
    {
        yield return YieldContainer.Get(1);
        WorldBridge.instance.PickupPretendents.Remove(itemId);
        yield return null;
    }
    [Command]
    public void Cmd_FlashlightOn()
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] FlashlightOn");
        CallRpc_FlashlightOn();
    }
    [ClientRpc]
    public void Rpc_FlashlightOn()
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] FlashlightOn");
        World.current.OnWorldReady(() =>
        {
            if(!Player.isLocal)
                Player.FlashlightOn();
        });
    }

    [Command]
    public void Cmd_FlashlightOff()
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] FlashlightOff");
        CallRpc_FlashlightOff();
    }
    [ClientRpc]
    public void Rpc_FlashlightOff()
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] FlashlightOff");
        World.current.OnWorldReady(() =>
        {
            if(!Player.isLocal)
                Player.FlashlightOff();
        });

    }

    [Command]
    public void Cmd_CaveDiamondOn()
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CaveDiamondOn");
        CallRpc_CaveDiamondOn();
    }
    [ClientRpc]
    public void Rpc_CaveDiamondOn()
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CaveDiamondOn");
        World.current.OnWorldReady(() =>
        {
            if(!Player.isLocal)
                Player.CaveDiamondOn();
        });
    }

    [Command]
    public void Cmd_CaveDiamondOff()
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] CaveDiamondOff");
        CallRpc_CaveDiamondOff();
    }
    [ClientRpc]
    public void Rpc_CaveDiamondOff()
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] CaveDiamondOff");
        // This check happens before the world-ready wait, unlike CaveDiamondOn. Both forms skip
        // the owner.
        if (!Player.isLocal)
        {
            World.current.OnWorldReady(() =>
            {
                Player.CaveDiamondOff();
            });
        }

    }

    [Command]
    public void Cmd_UseTeleporter()
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] UseTeleporter");
        CallRpc_UseTeleporter();
    }

    [ClientRpc]
    private void Rpc_UseTeleporter()
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] UseTeleporter");
        if (!Player.isLocal)
        {
            World.current.OnWorldReady(() =>
            {
                Player.UseTeleporter();
            });
        }

    }

    [Command]
    public void Cmd_Stun(float duration)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Stun");
        CallRpc_Stun(duration);
    }

    [ClientRpc]
    private void Rpc_Stun(float duration)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Stun");
        if (!Player.isLocal)
        {
            World.current.OnWorldReady(() =>
            {
                Player.Stun(duration);
            });
        }
    }

    [Command]
    public void Cmd_SetInBuilding(uint uid, bool inBuilding)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetInBuilding");
        CallRpc_SetInBuilding(uid, inBuilding);
    }

    [ClientRpc]
    public void Rpc_SetInBuilding(uint uid, bool inBuilding)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetInBuilding");
        // Comparing with the local transport skips the owner, the same effect as the isLocal
        // checks elsewhere.
        if (MultiplayerManager.instance.localTransport != this)
        {
            World.current.OnWorldReady(() =>
            {
                Player.SetInBuilding(uid, inBuilding);
            });
        }
    }

    [Command]
    public void Cmd_MedicalBed(Vector3 position, Vector3 euler, int placeId, bool In)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] MedicalBed");
        // The server drops requests for bed places that are not registered in BedsEngaged.
        if (!MedicalBed.BedsEngaged.ContainsKey(placeId)) return;
        CallRpc_MedicalBed(position, euler, placeId, In);
    }

    [ClientRpc]
    private void Rpc_MedicalBed(Vector3 position, Vector3 euler, int placeId, bool In)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] MedicalBed");
        // The owner has already placed itself, so only remote copies apply the bed state.
        if (MultiplayerManager.instance.localTransport == this) return;

        World.current.OnWorldReady(() =>
        {
            if (!MedicalBed.BedsEngaged.ContainsKey(placeId)) return;
            // While the player is in a bed, both components are turned off. This stops
            // NetworkTransform from applying synced positions and stops the CharacterController
            // from overriding the position set below. Both are turned back on when In is false.
            networkTransform.enabled = !In;
            characterController.enabled = !In;
            MedicalBed.BedsEngaged[placeId] = In;

            transform.position = position;
            transform.eulerAngles = euler;
        });
    }

    [Command]
    public void Cmd_SetDied(NetworkInstanceId netId)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] SetDied");
        CallRpc_SetDied(netId);
    }

    [ClientRpc]
    public void Rpc_SetDied(NetworkInstanceId netId)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] SetDied");
        // The netId argument must match this transport. The owner has already handled its own
        // death, so the Rpc only acts on remote copies of that player.
        if (!isLocalPlayer && netId == this.netId)
        {
            World.current.OnWorldReady(() =>
            {
                Player.Die();
            });
        }
    }

    [Command]
    public void Cmd_Speech(NetworkInstanceId netId, string speechId)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Speech");
        CallRpc_Speech(netId, speechId);
    }

    [ClientRpc]
    public void Rpc_Speech(NetworkInstanceId netId, string speechId)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Speech");
        // Unlike the other relays, this one also runs on the owner's client. The netId argument is
        // not checked here.
        World.current.OnWorldReady(() =>
        {
            MindSystem.MultiplayerSpeech(speechId, Player);
        });
    }

    [Command]
    public void Cmd_Chat(NetworkInstanceId netId, string text)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[CMD] Chat");
        CallRpc_Chat(netId, text);
    }

    [ClientRpc]
    public void Rpc_Chat(NetworkInstanceId netId, string text)
    {
		MultiplayerManagerDebugger.Singleton.LogMessage("[RPC] Chat");
        // Shows the chat bubble only on other clients' copies of the sender, and only when the
        // netId argument names this transport.
        if (!isLocalPlayer && netId == this.netId)
        {
            World.current.OnWorldReady(() =>
            {
                GameChatController.MultiplayerChatWindow(Player, text);
            });
        }
    }
}
#pragma warning restore 618
