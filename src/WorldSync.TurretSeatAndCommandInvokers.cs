/*
 * Lets a player mount and leave the turret held in FinalTurretActivator.turret, and unpacks
 * incoming network commands for WorldSync on the server. ToggleTurretSeat reads the mount state
 * from the turret's parent and flips it. When mounting, it stores the turret's previous parent in
 * FinalTurretActivator.instance.defaultParent so that leaving can put it back. Each InvokeCmd
 * method runs only while NetworkServer is active. It reads the command's arguments from the
 * NetworkReader in parameter order and calls the matching Cmd_ method on the WorldSync it is
 * given. The Debug alias makes Debug mean UnityEngine.Debug even though System.Diagnostics is also
 * imported.
 */
using System.Diagnostics;
using Unity;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;


public partial class WorldSync : NetworkBehaviour
{
	#region Stationary Turret


	/// <summary>
	/// Toggles whether this player holds the turret. The turret's parent transform is the only
	/// state it reads to decide, so both branches must keep that parent consistent with the tag,
	/// the seat offset and the saved defaultParent.
	/// </summary>
	void ToggleTurretSeat()
	{
		// The turret counts as mounted only when it sits directly under this player's transform.
		// If another player's transform holds it, this player takes the mount branch instead and
		// reparents the turret under itself.
		bool mounted = FinalTurretActivator.turret.transform.parent == transform;
		if (mounted)
		{
			FinalTurretActivator.turret.tag = "Usable";
			// stayPosition is reset to Vector3.zero. The StayStill coroutine started when mounting
			// is not stopped by this branch.
			FinalTurretActivator.turret.stayPosition = Vector3.zero;
			// This puts back the parent saved while mounting. Assigning transform.parent keeps the
			// world position and rotation, so the turret stays where it stood instead of jumping
			// to the old parent's origin.
			FinalTurretActivator.turret.transform.parent = FinalTurretActivator.instance.defaultParent;
			// Returns the first AnimationHealper child to this player's origin, which undoes the
			// seat offset applied when mounting.
			GetComponentInChildren<AnimationHealper>().transform.localPosition = Vector3.zero;
		}
		else
		{
			// While mounted, the turret is retagged so code that searches by tag treats it as a
			// target, not as something to use. The leave branch restores "Usable" so it can be
			// mounted again.
			FinalTurretActivator.turret.tag = "ZombieTarget";
			// The coroutine is started on this WorldSync rather than on the turret. By Unity's
			// rules it therefore stops if this component's GameObject is disabled or destroyed,
			// not when the turret is.
			StartCoroutine(FinalTurretActivator.turret.StayStill());
			// The first AnimationHealper found under this player is moved to the turret's seat,
			// given as a local position. The leave branch sets it back to zero, so both branches must
			// target the same child.
			GetComponentInChildren<AnimationHealper>().transform.localPosition = FinalTurretActivator.instance.playerPlace.localPosition;
			// The turret's current parent must be saved before the last line moves it under the player.
			// Otherwise the leave branch would restore the wrong parent and the turret would stay
			// in the player's hierarchy.
			FinalTurretActivator.instance.defaultParent = FinalTurretActivator.turret.transform.parent;
			// The turret's world rotation is set to the player's before it is reparented, and
			// parenting keeps that world rotation. The turret's local rotation under the player is
			// therefore identity, so it turns with the player. Example: a player at yaw 90 gives
			// the turret yaw 90 in the world and 0 locally.
			FinalTurretActivator.turret.transform.rotation = transform.rotation;
			// Reparenting is the last step, so the mounted check above reads true on the next
			// call. The steps before it still see the old parent, which the saved defaultParent
			// depends on.
			FinalTurretActivator.turret.transform.parent = transform;
		}

	}



	#endregion
	void UNetVersion()
	{
	}

	/// <summary>
	/// The DomesticateCreatureInfo value is read through GeneratedNetworkCode first, then the bool.
	/// C# evaluates arguments left to right, so the reads follow the parameter order, and the
	/// sender must write the fields in that same order.
	/// </summary>
	protected static void InvokeCmdCmd_DomesticateCreatureRequest(NetworkBehaviour obj, NetworkReader reader)
	{
		// This guard appears in every invoker here. On a client, NetworkServer.active is false, so
		// the command is logged and dropped, and the early return leaves the reader's bytes
		// unread.
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_DomesticateCreatureRequest called on client.");
			return;
		}
		((WorldSync)obj).Cmd_DomesticateCreatureRequest(GeneratedNetworkCode._ReadDomesticateCreatureInfo_None(reader), reader.ReadBoolean());
	}
	/// <summary>
	/// The string is read before the bool. Reading them the other way round would take the string's
	/// length bytes as the flag and misparse the rest.
	/// </summary>
	protected static void InvokeCmdCmd_UniqWindowAction(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_UniqWindowAction called on client.");
			return;
		}
		((WorldSync)obj).Cmd_UniqWindowAction(reader.ReadString(), reader.ReadBoolean());
	}
	/// <summary>
	/// The whole payload is one bool.
	/// </summary>
	protected static void InvokeCmdCmd_SetPolyOpened(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SetPolyOpened called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SetPolyOpened(reader.ReadBoolean());
	}
	/// <summary>
	/// ReadPackedUInt32 uses a variable-length encoding, so small ids take fewer bytes. The sender
	/// must write the value with the matching packed writer, or the byte count will not line up.
	/// </summary>
	protected static void InvokeCmdCmd_AddPretender(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_AddPretender called on client.");
			return;
		}
		((WorldSync)obj).Cmd_AddPretender(reader.ReadPackedUInt32());
	}
	/// <summary>
	/// Removing takes an extra bool after the id, so its payload differs from Cmd_AddPretender's
	/// even though the two pair up.
	/// </summary>
	protected static void InvokeCmdCmd_RemovePretender(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_RemovePretender called on client.");
			return;
		}
		((WorldSync)obj).Cmd_RemovePretender(reader.ReadPackedUInt32(), reader.ReadBoolean());
	}
	protected static void InvokeCmdCmd_AssemblePlayer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_AssemblePlayer called on client.");
			return;
		}
		((WorldSync)obj).Cmd_AssemblePlayer(reader.ReadBoolean());
	}
	/// <summary>
	/// Occupy reads an id and a flag, while Cmd_Free below reads only an id. Their payloads differ
	/// despite the paired names.
	/// </summary>
	protected static void InvokeCmdCmd_Occupy(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Occupy called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Occupy(reader.ReadPackedUInt32(), reader.ReadBoolean());
	}
	protected static void InvokeCmdCmd_Free(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Free called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Free(reader.ReadPackedUInt32());
	}
	/// <summary>
	/// The id is read before the ChestItem array. The array reader consumes all of its own
	/// elements, so any field added after it would be read from where the array ends.
	/// </summary>
	protected static void InvokeCmdCmd_SetItems(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SetItems called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SetItems(reader.ReadPackedUInt32(), GeneratedNetworkCode._ReadArrayChestItem_None(reader));
	}
	protected static void InvokeCmdCmd_SetShelterSmoke(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SetShelterSmoke called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SetShelterSmoke(reader.ReadPackedUInt32(), reader.ReadBoolean());
	}
	/// <summary>
	/// A single bool, the same layout as Cmd_AssemblePlayer and Cmd_ChamberRoomReady.
	/// </summary>
	protected static void InvokeCmdCmd_TheCarReady(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_TheCarReady called on client.");
			return;
		}
		((WorldSync)obj).Cmd_TheCarReady(reader.ReadBoolean());
	}
	protected static void InvokeCmdCmd_ChamberRoomReady(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_ChamberRoomReady called on client.");
			return;
		}
		((WorldSync)obj).Cmd_ChamberRoomReady(reader.ReadBoolean());
	}
	/// <summary>
	/// This command has no arguments. The reader is handed in but never read, so any extra bytes
	/// sent with it are ignored.
	/// </summary>
	protected static void InvokeCmdCmd_ChamberTimerStarted(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_ChamberTimerStarted called on client.");
			return;
		}
		((WorldSync)obj).Cmd_ChamberTimerStarted();
	}
	/// <summary>
	/// No arguments are read, as with Cmd_ChamberTimerStarted.
	/// </summary>
	protected static void InvokeCmdCmd_SetZombieSpawner(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SetZombieSpawner called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SetZombieSpawner();
	}
	protected static void InvokeCmdCmd_OpenResultWindow(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_OpenResultWindow called on client.");
			return;
		}
		((WorldSync)obj).Cmd_OpenResultWindow();
	}
	/// <summary>
	/// Two packed values, taken first to first. Because both have the same type, a sender that
	/// swaps them compiles fine but silently swaps their meaning.
	/// </summary>
	protected static void InvokeCmdCmd_SyncCheck(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SyncCheck called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SyncCheck(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
	}
	protected static void InvokeCmdCmd_CloseDomesticateButton(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_CloseDomesticateButton called on client.");
			return;
		}
		((WorldSync)obj).Cmd_CloseDomesticateButton(reader.ReadPackedUInt32());
	}
	/// <summary>
	/// A single packed id, the same layout as Cmd_CloseDomesticateButton.
	/// </summary>
	protected static void InvokeCmdCmd_CreateDomesticateButton(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_CreateDomesticateButton called on client.");
			return;
		}
		((WorldSync)obj).Cmd_CreateDomesticateButton(reader.ReadPackedUInt32());
	}
	protected static void InvokeCmdCmd_UndomesticateCreature(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_UndomesticateCreature called on client.");
			return;
		}
		((WorldSync)obj).Cmd_UndomesticateCreature(reader.ReadPackedUInt32());
	}
	/// <summary>
	/// Two ids of the same type. As with Cmd_SyncCheck, their order on the wire alone decides which
	/// one goes to which parameter.
	/// </summary>
	protected static void InvokeCmdCmd_SetCreatureFollower(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SetCreatureFollower called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SetCreatureFollower(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
	}
	/// <summary>
	/// The id comes first, then the new name as a string.
	/// </summary>
	protected static void InvokeCmdCmd_RenameCreature(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_RenameCreature called on client.");
			return;
		}
		((WorldSync)obj).Cmd_RenameCreature(reader.ReadPackedUInt32(), reader.ReadString());
	}
	/// <summary>
	/// The Vector3 array is read through GeneratedNetworkCode, which reads however many points were
	/// written. An empty trajectory is still a well-formed payload.
	/// </summary>
	protected static void InvokeCmdCmd_SetTrajectory(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SetTrajectory called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SetTrajectory(reader.ReadPackedUInt32(), GeneratedNetworkCode._ReadArrayVector3_None(reader));
	}
	protected static void InvokeCmdCmd_SetPosition(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SetPosition called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SetPosition(reader.ReadPackedUInt32(), reader.ReadVector3());
	}
	/// <summary>
	/// An id, a position, then a second id. The two ids have the same type and are separated only
	/// by the Vector3, so the sender's write order must match exactly.
	/// </summary>
	protected static void InvokeCmdCmd_SetTarget(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SetTarget called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SetTarget(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadPackedUInt32());
	}
	/// <summary>
	/// Wounded, growl and eat start and stop each carry only an id. Start and stop are told apart
	/// by which invoker runs, not by any flag in the payload.
	/// </summary>
	protected static void InvokeCmdCmd_WoundedStart(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_WoundedStart called on client.");
			return;
		}
		((WorldSync)obj).Cmd_WoundedStart(reader.ReadPackedUInt32());
	}
	protected static void InvokeCmdCmd_WoundedStop(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_WoundedStop called on client.");
			return;
		}
		((WorldSync)obj).Cmd_WoundedStop(reader.ReadPackedUInt32());
	}
	protected static void InvokeCmdCmd_GrowlStart(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_GrowlStart called on client.");
			return;
		}
		((WorldSync)obj).Cmd_GrowlStart(reader.ReadPackedUInt32());
	}
	protected static void InvokeCmdCmd_GrowlStop(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_GrowlStop called on client.");
			return;
		}
		((WorldSync)obj).Cmd_GrowlStop(reader.ReadPackedUInt32());
	}
	protected static void InvokeCmdCmd_EatStop(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_EatStop called on client.");
			return;
		}
		((WorldSync)obj).Cmd_EatStop(reader.ReadPackedUInt32());
	}
	protected static void InvokeCmdCmd_EatStart(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_EatStart called on client.");
			return;
		}
		((WorldSync)obj).Cmd_EatStart(reader.ReadPackedUInt32());
	}
	/// <summary>
	/// An id, a position and a bool, the same layout Cmd_YetiSkill uses below.
	/// </summary>
	protected static void InvokeCmdCmd_Attack(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Attack called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Attack(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadBoolean());
	}
	protected static void InvokeCmdCmd_YetiSkill(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_YetiSkill called on client.");
			return;
		}
		((WorldSync)obj).Cmd_YetiSkill(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadBoolean());
	}
	protected static void InvokeCmdCmd_YetiRoar(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_YetiRoar called on client.");
			return;
		}
		((WorldSync)obj).Cmd_YetiRoar(reader.ReadPackedUInt32());
	}
	/// <summary>
	/// An id and a position with no flag, the same layout as Cmd_ThrowBlob and
	/// Cmd_SentinelThrowBlob.
	/// </summary>
	protected static void InvokeCmdCmd_CreateRock(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_CreateRock called on client.");
			return;
		}
		((WorldSync)obj).Cmd_CreateRock(reader.ReadPackedUInt32(), reader.ReadVector3());
	}
	protected static void InvokeCmdCmd_HubMutantSkill(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_HubMutantSkill called on client.");
			return;
		}
		((WorldSync)obj).Cmd_HubMutantSkill(reader.ReadPackedUInt32(), reader.ReadBoolean());
	}
	protected static void InvokeCmdCmd_ThrowBlob(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_ThrowBlob called on client.");
			return;
		}
		((WorldSync)obj).Cmd_ThrowBlob(reader.ReadPackedUInt32(), reader.ReadVector3());
	}
	protected static void InvokeCmdCmd_PutBlob(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_PutBlob called on client.");
			return;
		}
		((WorldSync)obj).Cmd_PutBlob(reader.ReadPackedUInt32());
	}
	protected static void InvokeCmdCmd_SentinelThrowBlob(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SentinelThrowBlob called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SentinelThrowBlob(reader.ReadPackedUInt32(), reader.ReadVector3());
	}
	/// <summary>
	/// An id and a bool, the same layout as Cmd_SentinelPain and Cmd_HubMutantSkill.
	/// </summary>
	protected static void InvokeCmdCmd_SentinelSkill(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SentinelSkill called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SentinelSkill(reader.ReadPackedUInt32(), reader.ReadBoolean());
	}
	protected static void InvokeCmdCmd_SentinelPain(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SentinelPain called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SentinelPain(reader.ReadPackedUInt32(), reader.ReadBoolean());
	}
	/// <summary>
	/// The whole payload is one composite ThrowData value, whose field order is set inside its
	/// GeneratedNetworkCode reader.
	/// </summary>
	protected static void InvokeCmdCmd_Throw(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Throw called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Throw(GeneratedNetworkCode._ReadThrowData_None(reader));
	}
	protected static void InvokeCmdCmd_BagUse(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_BagUse called on client.");
			return;
		}
		((WorldSync)obj).Cmd_BagUse(reader.ReadPackedUInt32());
	}
	/// <summary>
	/// ReadBytesAndSize reads a length prefix and then that many bytes, so the byte array marks its
	/// own end in the stream.
	/// </summary>
	protected static void InvokeCmdCmd_AddToShelterResidues(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_AddToShelterResidues called on client.");
			return;
		}
		((WorldSync)obj).Cmd_AddToShelterResidues(reader.ReadPackedUInt32(), reader.ReadBytesAndSize());
	}
	/// <summary>
	/// Creating takes a composite CreateData, while Cmd_Remove and Cmd_Hide below take only an id.
	/// </summary>
	protected static void InvokeCmdCmd_Create(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Create called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Create(GeneratedNetworkCode._ReadCreateData_None(reader));
	}
	protected static void InvokeCmdCmd_Remove(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Remove called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Remove(reader.ReadPackedUInt32());
	}
	protected static void InvokeCmdCmd_Hide(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Hide called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Hide(reader.ReadPackedUInt32());
	}
	/// <summary>
	/// The hit details arrive as one HitData value read through GeneratedNetworkCode.
	/// </summary>
	protected static void InvokeCmdCmd_GetHit(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_GetHit called on client.");
			return;
		}
		((WorldSync)obj).Cmd_GetHit(GeneratedNetworkCode._ReadHitData_None(reader));
	}
	/// <summary>
	/// An id and an effect name as a string. Cmd_FinishEffect reads the same two fields in the same
	/// order.
	/// </summary>
	protected static void InvokeCmdCmd_AddEffect(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_AddEffect called on client.");
			return;
		}
		((WorldSync)obj).Cmd_AddEffect(reader.ReadPackedUInt32(), reader.ReadString());
	}
	protected static void InvokeCmdCmd_FinishEffect(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_FinishEffect called on client.");
			return;
		}
		((WorldSync)obj).Cmd_FinishEffect(reader.ReadPackedUInt32(), reader.ReadString());
	}
	/// <summary>
	/// Build and AddBuilding read the same BuildData layout through the same reader. A payload for
	/// one would parse for the other, and only the called Cmd_ method differs.
	/// </summary>
	protected static void InvokeCmdCmd_Build(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Build called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Build(GeneratedNetworkCode._ReadBuildData_None(reader));
	}
	protected static void InvokeCmdCmd_AddBuilding(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_AddBuilding called on client.");
			return;
		}
		((WorldSync)obj).Cmd_AddBuilding(GeneratedNetworkCode._ReadBuildData_None(reader));
	}
	/// <summary>
	/// The second packed value is cast to int in an unchecked context. Values up to 2147483647 pass
	/// through unchanged, while 4294967295 becomes -1.
	/// </summary>
	protected static void InvokeCmdCmd_Upgrade(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Upgrade called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Upgrade(reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
	}
	/// <summary>
	/// Fire and Extinguish each read only an id, so the command chosen by the sender alone decides
	/// between them.
	/// </summary>
	protected static void InvokeCmdCmd_Fire(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Fire called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Fire(reader.ReadPackedUInt32());
	}
	protected static void InvokeCmdCmd_Extinguish(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Extinguish called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Extinguish(reader.ReadPackedUInt32());
	}
	/// <summary>
	/// One composite PerformData value is read through GeneratedNetworkCode.
	/// </summary>
	protected static void InvokeCmdCmd_Perform(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_Perform called on client.");
			return;
		}
		((WorldSync)obj).Cmd_Perform(GeneratedNetworkCode._ReadPerformData_None(reader));
	}
	/// <summary>
	/// An id and the sign's text as a string.
	/// </summary>
	protected static void InvokeCmdCmd_SetSign(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SetSign called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SetSign(reader.ReadPackedUInt32(), reader.ReadString());
	}
	/// <summary>
	/// One string is the whole payload. Cmd_RemoveQuestItem, Cmd_QuestActivate and Cmd_QuestReset
	/// share this layout.
	/// </summary>
	protected static void InvokeCmdCmd_AddQuestItem(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_AddQuestItem called on client.");
			return;
		}
		((WorldSync)obj).Cmd_AddQuestItem(reader.ReadString());
	}
	protected static void InvokeCmdCmd_RemoveQuestItem(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_RemoveQuestItem called on client.");
			return;
		}
		((WorldSync)obj).Cmd_RemoveQuestItem(reader.ReadString());
	}
	/// <summary>
	/// An id, then two Vector3 values. The first one read becomes the second argument, so the
	/// sender must write them in the same order.
	/// </summary>
	protected static void InvokeCmdCmd_MoveItem(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_MoveItem called on client.");
			return;
		}
		((WorldSync)obj).Cmd_MoveItem(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadVector3());
	}
	protected static void InvokeCmdCmd_QuestActivate(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_QuestActivate called on client.");
			return;
		}
		((WorldSync)obj).Cmd_QuestActivate(reader.ReadString());
	}
	protected static void InvokeCmdCmd_QuestReset(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_QuestReset called on client.");
			return;
		}
		((WorldSync)obj).Cmd_QuestReset(reader.ReadString());
	}
	/// <summary>
	/// A string, a packed value cast to int as in Cmd_Upgrade, then a second string. The reads are
	/// fixed in that left-to-right order.
	/// </summary>
	protected static void InvokeCmdCmd_SetRandomCompleteDependencyValue(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_SetRandomCompleteDependencyValue called on client.");
			return;
		}
		((WorldSync)obj).Cmd_SetRandomCompleteDependencyValue(reader.ReadString(), (int)reader.ReadPackedUInt32(), reader.ReadString());
	}
	/// <summary>
	/// ReadInt32 reads a fixed four bytes rather than a packed value. Casting to Destinations
	/// accepts any int, including ones with no named member, so 99 arrives as (Destinations)99.
	/// </summary>
	protected static void InvokeCmdCmd_TransitActivasion(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_TransitActivasion called on client.");
			return;
		}
		((WorldSync)obj).Cmd_TransitActivasion((Destinations)reader.ReadInt32());
	}
	/// <summary>
	/// The same Int32 layout as Cmd_TransitActivasion. The sender must write a plain Int32 here,
	/// not a packed value.
	/// </summary>
	protected static void InvokeCmdCmd_CartLeavePoint(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_CartLeavePoint called on client.");
			return;
		}
		((WorldSync)obj).Cmd_CartLeavePoint((Destinations)reader.ReadInt32());
	}
	/// <summary>
	/// Like the other Destinations commands, the value is read as a four-byte Int32 and cast
	/// without any range check.
	/// </summary>
	protected static void InvokeCmdCmd_CartEndPoint(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_CartEndPoint called on client.");
			return;
		}
		((WorldSync)obj).Cmd_CartEndPoint((Destinations)reader.ReadInt32());
	}
	/// <summary>
	/// The last of the four commands that carry a single Destinations value read through ReadInt32.
	/// </summary>
	protected static void InvokeCmdCmd_CartSetDestination(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command Cmd_CartSetDestination called on client.");
			return;
		}
		((WorldSync)obj).Cmd_CartSetDestination((Destinations)reader.ReadInt32());
	}
}
