using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The local player sends its Y rotation to the server when it has changed by more than threshold.
/// Other clients queue every synced value and ease through the queue in order.
/// </summary>
[NetworkSettings(channel = 1)]
public class PlayerRotationSerializer : NetworkBehaviour 
{
    [SyncVar(hook = "OnPlayerRotSynced")] float syncPlayerRotation;//just an example use of syncvar

    [SerializeField] float lerpTime = 1f;
    Transform playerTransform;//cache transform

    [SerializeField] float lerpRate = 30;
    [SerializeField] float normalLerpRate = 45;
    [SerializeField] float fasterLerpRate = 60;

    float lastPlayerRot; //keep track

    [SerializeField] float threshold = 0.3f;//this is the threshold of how much movement should occur before we sent a command to the server (so if you dont move the mouse the rotation doesnt get sent)

    List<float> syncPlayerRotList = new List<float>();//when a sync var comes in, we add it to this list so we can lerp through each rotation (we use a list not an array due to mutable properties)

    [SerializeField] float closeEnough = 0.4f;//if were this close to the next position in the list then switch to the next position as straight lerping in a list was producing sketchy results

    float currentLerpTime;

    //we cache the euler angles each frame to prevent some jumping problem where unity doesnt like
    //an angles value going over 360 so it suddenly goes from 360 to 0 and what not, this fixes that jump issue
    Vector3 cashEuler;

    void Start () 
    {
        //cache our transform to optimize as "transform" gets the component every time, so it has to search for it which is "slow"
        playerTransform = this.transform;
	}
	
	void Update () 
    {      
        LerpRotations();
	}

    void FixedUpdate()
    {
        TransmitRotations();
    }

    void LerpRotations()
    {
        if (!isLocalPlayer)
        {
            HistoricalInterpolation();
        }
    }

    void HistoricalInterpolation()
    {
        if (syncPlayerRotList.Count > 0)//smooth out the list
        {
            LerpPlayerRotation(syncPlayerRotList[0]);

            // Once within closeEnough degrees of the target, that target is dropped and the next
            // queued value is used.
            if (Mathf.Abs(playerTransform.localEulerAngles.y - syncPlayerRotList[0]) < closeEnough)
            {
                syncPlayerRotList.RemoveAt(0);
            }

            // With more than 10 values queued, the faster rate lets the queue catch up.
            if (syncPlayerRotList.Count <= 10)
            {
                lerpRate = normalLerpRate;
            }
            else
            {
                lerpRate = fasterLerpRate;
            }
        }
    }

    void LerpPlayerRotation(float rotAngle)
    {
        // Mathf.Lerp clamps its factor to 1. With lerpRate 45, the factor reaches 1 once
        // currentLerpTime is at least 1/45 ≈ 0.022 s, and from then on each frame jumps straight
        // to the target.
        currentLerpTime += Time.deltaTime ;

        if( currentLerpTime > lerpTime)
            currentLerpTime = lerpTime;

        //cache it
        cashEuler.y = Mathf.Lerp(cashEuler.y,rotAngle,currentLerpTime * lerpRate);
        //then apply it
        playerTransform.localEulerAngles = cashEuler;
    }
    //This is a command, it runs on the server when called from the client
    [Command]
    void CmdProvideRotationsToServer(float playerRot)
    {
        // This requires a MultiplayerManagerDebugger on the server. Otherwise Singleton is null
        // here.
        MultiplayerManagerDebugger.Singleton.LogMessage("CmdProvideRotationsToServer");
        NetworksyncPlayerRotation = playerRot;        //will run this line of code on the server, the server will then sync this variable to all clients which will then send the change over hook, to the function "OnPlayerRotSynced" all clients
    }

    [Client]
    void TransmitRotations()
    {
        if (isLocalPlayer)
        {
            // lastPlayerRot changes only when a value is sent, so slow turns accumulate. With
            // threshold 0.3, turning 0.1° per step sends on the fourth step.
            if (CheckIfBeyondThreshold(playerTransform.localEulerAngles.y, lastPlayerRot))
            {
                lastPlayerRot = playerTransform.localEulerAngles.y;
                CallCmdProvideRotationsToServer(lastPlayerRot);
            }
        }
    }

    bool CheckIfBeyondThreshold(float rot1, float rot2)
    {
        if (Mathf.Abs(rot1 - rot2) > threshold)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //this is a hook, so all clients (which will include server/host as well) will run this code when the server forwards the sync var to all clients
    [Client]
    void OnPlayerRotSynced(float latestPlayerRot)
    {
        // Because the hook replaces the plain assignment, it must store the value itself before
        // queueing it.
        NetworksyncPlayerRotation = latestPlayerRot;//updates the local version
        syncPlayerRotList.Add(syncPlayerRotation);//we add to the list as just converting to the latest player rot gets too sketchy
    }

    private void UNetVersion()
    {

    }

    // Custom serialization handlers
    //---------------Analysis disable UnusedPrivateMember

    public float NetworksyncPlayerRotation
    {
        get { return syncPlayerRotation; }

        [param: In]
        set
        {
            float v = value;
            // On a host the hook is called directly. The guard stops the hook's own assignment
            // through this setter from calling the hook again.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                OnPlayerRotSynced(value);
                syncVarHookGuard = false;
            }

            SetSyncVar<float>(v, ref this.syncPlayerRotation, 1U);
        }
    }

    protected static void InvokeCmdCmdProvideRotationsToServer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdProvideRotationsToServer called on client.");
        }
        else
        {
            ((PlayerRotationSerializer)obj).CmdProvideRotationsToServer(reader.ReadSingle());
        }
    }

    public void CallCmdProvideRotationsToServer(float playerRot)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdProvideRotationsToServer called on server.");
            return;
        }

        // On a host the command runs directly and no message is built.
        if (isServer)
        {
            CmdProvideRotationsToServer(playerRot);
            return;
        }

        // Header fields in order: length placeholder, message type 5 (command), command hash, then
        // netId. The float after them is what InvokeCmdCmdProvideRotationsToServer reads.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdProvideRotationsToServer);

        writer.Write(GetComponent<NetworkIdentity>().netId);

        writer.Write(playerRot);

        SendCommandInternal(writer, Channels.DefaultReliable, "CmdProvideRotationsToServer");
    }

    public override int GetNetworkChannel()
    {
        return Channels.DefaultUnreliable;
    }

    /// <summary>
    /// Must match both the value registered below and the hash written in each call.
    /// </summary>
    static int kCmdCmdProvideRotationsToServer = -1666701629;
	static PlayerRotationSerializer()
    {
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerRotationSerializer), kCmdCmdProvideRotationsToServer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdProvideRotationsToServer));
        NetworkCRC.RegisterBehaviour("PlayerRotationSerializer", 1);
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // forceAll writes the bare value with no dirty mask. The initialState branch of
        // OnDeserialize reads it in the same layout.
        if (forceAll)
        {
            writer.Write(syncPlayerRotation);
            return true;
        }
        bool wroteSyncVars = false;
        if ((syncVarDirtyBits & 1u) != 0u)
        {
            if (!wroteSyncVars)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteSyncVars = true;
            }
            writer.Write(syncPlayerRotation);
        }
        if (!wroteSyncVars)
        {
            // The mask is written even when nothing changed, so the reader always finds it.
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return wroteSyncVars;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            // Initial state bypasses the hook, so nothing is queued. A joining client sees no turn
            // until the next update arrives.
            syncPlayerRotation = reader.ReadSingle();
            return;
        }
        int dirty = (int)reader.ReadPackedUInt32();
        if ((dirty & 1) != 0)
        {
            OnPlayerRotSynced(reader.ReadSingle());
        }
    }

    //---------------Analysis restore UnusedPrivateMember

}
