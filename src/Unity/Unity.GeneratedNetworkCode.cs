/*
 * Wire formats for networked calls and the value types they carry, built on
 * UnityEngine.Networking's NetworkWriter and NetworkReader. A command or RPC name becomes a stable
 * int hash: RegisterHandlers binds static handler methods under those hashes, while SendCommand
 * and SendRpc take a hash as a parameter and write it, with the behaviour's netId and then the
 * arguments, into a message handed to a send callback. The remaining static pairs write and read
 * each struct field by field, and arrays as a ushort count followed by the elements, so every
 * reader must consume exactly the bytes and order its writer produced. Null arrays go out as count
 * zero and come back empty.
 */
namespace Unity
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using QuestSys.Transport;
    using UnityEngine;
    using UnityEngine.Networking;

    /// <summary>
    /// No fields, so nothing here keeps state between calls and the helpers can be called in any
    /// order; only the byte order inside each read and write pair matters.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class GeneratedNetworkCode
    {
        /// <summary>
        /// The id a command or RPC of a behaviour travels under. The sender's constant and the
        /// registered handler are both taken from "Type:Cmd_Name", so they always agree.
        /// </summary>
        public static int GetStableHashCode(Type type, string name)
        {
            // Unchecked so the running hash wraps around on overflow instead of throwing; with a
            // seed of 23 and a factor of 31 it passes int.MaxValue within a handful of characters.
            unchecked
            {
                // Worked example with type name "A" and name "B": the string is "A:B"; 23*31+65 =
                // 778, 778*31+58 = 24176, 24176*31+66 = 749522. Longer strings wrap and can come
                // out negative.
                int hash = 23;
                // Only the short type name enters, not its namespace, and the colon separates it
                // from the member name; the result depends only on these characters, so every peer
                // computes the same number.
                foreach (char c in type.Name + ":" + name)
                {
                    // Each step multiplies the earlier characters by 31, so order matters: "AB"
                    // gives 24184 while "BA" gives 24214.
                    hash = hash * 31 + c;
                }
                // Negative results are normal; the registry and the senders see the same int, and
                // SendCommand and SendRpc cast it to uint for the wire.
                return hash;
            }
        }

        /// <summary>
        /// Registers every static InvokeCmdCmd_X / InvokeRpcRpc_X handler a behaviour declares under
        /// the hash of Cmd_X / Rpc_X, as the weaver's static constructor does one by one.
        /// </summary>
        public static void RegisterHandlers(Type type, Action<Type, int, NetworkBehaviour.CmdDelegate> registerCommand, Action<Type, int, NetworkBehaviour.CmdDelegate> registerRpc)
        {
            // DeclaredOnly means static handlers inherited from a base type are not picked up
            // here, so each type in a hierarchy that declares handlers needs its own call.
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
            {
                // Both prefixes are nine characters long, which is why the name is cut at 9 below;
                // any other static method is skipped.
                bool command = method.Name.StartsWith("InvokeCmd");
                if (!command && !method.Name.StartsWith("InvokeRpc"))
                {
                    continue;
                }
                // Delegate.CreateDelegate throws ArgumentException when the method's signature
                // does not fit CmdDelegate, so a prefixed static method with another signature
                // ends registration there and handlers after it in the loop are not registered.
                var handler = (NetworkBehaviour.CmdDelegate)Delegate.CreateDelegate(typeof(NetworkBehaviour.CmdDelegate), method);
                (command ? registerCommand : registerRpc)(type, GetStableHashCode(type, method.Name.Substring(9)), handler);
            }
        }

        /// <summary>
        /// A command sender: on the host the command runs in place, elsewhere it goes to the server
        /// as length placeholder, MsgType.Command, hash, netId and the arguments.
        /// </summary>
        public static void SendCommand(NetworkBehaviour behaviour, Action<NetworkWriter, int, string> send, int hash, string cmdName, int channel, Action runOnHost, Action<NetworkWriter> writeArguments)
        {
            // Without an active client nothing is sent and runOnHost is not called either; the
            // call is only logged as an error, as on a dedicated server.
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function " + cmdName + " called on server.");
                return;
            }
            // A host is both server and client, so the command runs directly and no bytes are
            // written or sent.
            if (behaviour.isServer)
            {
                runOnHost();
                return;
            }
            // The field order below is the whole contract: any reader of this message must consume
            // type, hash, netId and arguments in exactly this order.
            NetworkWriter writer = new NetworkWriter();
            // Two zero bytes at the start; this method itself never rewrites them before handing
            // the writer to send.
            writer.Write((short)0);
            writer.Write(UnityEngine.Networking.MsgType.Command);
            // The hash is packed as a uint; a negative hash keeps its bits, so -1 goes out as
            // 4294967295, and casting back to int restores -1.
            writer.WritePackedUInt32((uint)hash);
            // The netId names the behaviour's object instance, alongside the hash that names the
            // call.
            writer.Write(behaviour.netId);
            // Arguments go last; writeArguments must write them in the same order the matching
            // handler reads them.
            writeArguments(writer);
            // The writer, channel and name reach the callback unchanged; this method does nothing
            // after it returns.
            send(writer, channel, cmdName);
        }

        /// <summary>
        /// An RPC sender, server only: length placeholder, MsgType.Rpc, hash, netId and the arguments.
        /// </summary>
        public static void SendRpc(NetworkBehaviour behaviour, Action<NetworkWriter, int, string> send, int hash, string rpcName, int channel, Action<NetworkWriter> writeArguments)
        {
            // On a client without an active server the RPC is only logged and nothing is sent.
            // Unlike SendCommand there is no host shortcut: with a server active the message
            // always goes to send.
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function " + rpcName + " called on client.");
                return;
            }
            // Same header layout as SendCommand, with MsgType.Rpc in place of MsgType.Command.
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write(UnityEngine.Networking.MsgType.Rpc);
            writer.WritePackedUInt32((uint)hash);
            writer.Write(behaviour.netId);
            writeArguments(writer);
            send(writer, channel, rpcName);
        }

        /// <summary>
        /// Handlers refuse a command that reaches a client and an RPC that reaches a server without
        /// a client.
        /// </summary>
        public static bool CommandOnClient(string cmdName)
        {
            // True means refuse. On a host or a dedicated server NetworkServer.active is true, so
            // this returns false and the handler runs; only a pure client logs the error and gets
            // true.
            if (NetworkServer.active)
            {
                return false;
            }
            Debug.LogError("Command " + cmdName + " called on client.");
            return true;
        }

        /// <summary>
        /// Mirror of CommandOnClient where true means refuse: it is returned only when no client is
        /// active, as on a dedicated server, while a host has an active client and gets false.
        /// </summary>
        public static bool RpcOnServer(string rpcName)
        {
            if (NetworkClient.active)
            {
                return false;
            }
            Debug.LogError("RPC " + rpcName + " called on server.");
            return true;
        }

        /// <summary>
        /// Reads x then y, the order _WriteIndex_None writes them; each arrives as a packed uint
        /// cast back to int, so a negative coordinate survives by its bit pattern.
        /// </summary>
        public static Index _ReadIndex_None(NetworkReader reader)
        {
            Index index = new Index {
                x = (int) reader.ReadPackedUInt32(),
                y = (int) reader.ReadPackedUInt32()
            };
            return index;
        }

        /// <summary>
        /// globalPosition first, then the previous and the current tile Index; this must match
        /// _WriteLocalTransformInfo_None field for field.
        /// </summary>
        public static LocalTransformInfo _ReadLocalTransformInfo_None(NetworkReader reader)
        {
            LocalTransformInfo info = new LocalTransformInfo {
                globalPosition = reader.ReadVector3(),
                prevTilePos = _ReadIndex_None(reader),
                currTilePos = _ReadIndex_None(reader)
            };
            return info;
        }

        /// <summary>
        /// Coordinates are cast to uint before packing: 5 stays a one-byte value, while -1 becomes
        /// 4294967295 and takes the longest packed encoding.
        /// </summary>
        public static void _WriteIndex_None(NetworkWriter writer, Index value)
        {
            writer.WritePackedUInt32((uint) value.x);
            writer.WritePackedUInt32((uint) value.y);
        }

        /// <summary>
        /// The Vector3 as three floats, then the two tile indices via _WriteIndex_None; the reader
        /// follows the same order.
        /// </summary>
        public static void _WriteLocalTransformInfo_None(NetworkWriter writer, LocalTransformInfo value)
        {
            writer.Write(value.globalPosition);
            _WriteIndex_None(writer, value.prevTilePos);
            _WriteIndex_None(writer, value.currTilePos);
        }

        /// <summary>
        /// A ushort count, then that many Vector3s. A count of zero returns a new empty array,
        /// never null, so a null array passed to the writer comes back empty.
        /// </summary>
        public static Vector3[] _ReadArrayVector3_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new Vector3[0];
            }
            Vector3[] vectorArray = new Vector3[num];
            for (int i = 0; i < num; i++)
            {
                vectorArray[i] = reader.ReadVector3();
            }
            return vectorArray;
        }

        /// <summary>
        /// A null array is written as count 0, the same bytes as an empty array, so readers cannot
        /// tell the two apart.
        /// </summary>
        public static void _WriteArrayVector3_None(NetworkWriter writer, Vector3[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// Fields in the exact order _WriteHitData_None writes them: two packed uids, the crit
        /// flag, three floats, then hitType and src as fixed four-byte ints, skip, and point.
        /// </summary>
        public static HitData _ReadHitData_None(NetworkReader reader)
        {
            HitData data = new HitData {
                attackerUid = reader.ReadPackedUInt32(),
                recieverUid = reader.ReadPackedUInt32(),
                isCrit = reader.ReadBoolean(),
                damage = reader.ReadSingle(),
                toughnessBeforeHit = reader.ReadSingle(),
                resistance = reader.ReadSingle(),
                hitType = reader.ReadInt32(),
                src = reader.ReadInt32(),
                skip = reader.ReadBoolean(),
                point = reader.ReadVector3()
            };
            return data;
        }

        /// <summary>
        /// Any change or reordering here must be mirrored in _ReadHitData_None, or every later
        /// field is read from the wrong bytes.
        /// </summary>
        public static void _WriteHitData_None(NetworkWriter writer, HitData value)
        {
            writer.WritePackedUInt32(value.attackerUid);
            writer.WritePackedUInt32(value.recieverUid);
            writer.Write(value.isCrit);
            writer.Write(value.damage);
            writer.Write(value.toughnessBeforeHit);
            writer.Write(value.resistance);
            writer.Write(value.hitType);
            writer.Write(value.src);
            writer.Write(value.skip);
            writer.Write(value.point);
        }

        /// <summary>
        /// Byte for byte the same as _WriteArrayVector3_None, so _ReadArrayVector3_None reads its
        /// output.
        /// </summary>
        public static void WriteVector3Array(NetworkWriter writer, Vector3[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// Each element is two packed values via _WriteIndex_None; _ReadArrayIndex_None reads it
        /// back and returns an empty array where null was written.
        /// </summary>
        public static void _WriteArrayIndex_None(NetworkWriter writer, Index[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    _WriteIndex_None(writer, value[i]);
                }
            }
        }

        /// <summary>
        /// Elements are cast to uint and packed; negatives keep their bits, so the cast back to int
        /// in _ReadArrayInt32_None restores them.
        /// </summary>
        public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.WritePackedUInt32((uint) value[i]);
                }
            }
        }

        /// <summary>
        /// Like the int version but without a cast; _ReadArrayUInt32_None reads it back.
        /// </summary>
        public static void _WriteArrayUInt32_None(NetworkWriter writer, uint[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.WritePackedUInt32(value[i]);
                }
            }
        }

        /// <summary>
        /// A count, then one Index per element via _ReadIndex_None; zero gives an empty array.
        /// </summary>
        public static Index[] _ReadArrayIndex_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new Index[0];
            }
            Index[] indexArray = new Index[num];
            for (int i = 0; i < num; i++)
            {
                indexArray[i] = _ReadIndex_None(reader);
            }
            return indexArray;
        }

        /// <summary>
        /// Each packed value is cast back to int, undoing the writer's cast to uint.
        /// </summary>
        public static int[] _ReadArrayInt32_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new int[0];
            }
            int[] numArray = new int[num];
            for (int i = 0; i < num; i++)
            {
                numArray[i] = (int) reader.ReadPackedUInt32();
            }
            return numArray;
        }

        /// <summary>
        /// Plain packed uints after a ushort count; the counterpart of _WriteArrayUInt32_None and
        /// WriteUInt32Array.
        /// </summary>
        public static uint[] _ReadArrayUInt32_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new uint[0];
            }
            uint[] numArray = new uint[num];
            for (int i = 0; i < num; i++)
            {
                numArray[i] = reader.ReadPackedUInt32();
            }
            return numArray;
        }

        /// <summary>
        /// connId packed as a uint, then characterName as a string; _ReadPlayerReference_None
        /// expects this order.
        /// </summary>
        public static void _WritePlayerReference_None(NetworkWriter writer, PlayerReference value)
        {
            writer.WritePackedUInt32((uint) value.connId);
            writer.Write(value.characterName);
        }

        /// <summary>
        /// A ushort count followed by one _WritePlayerReference_None record per element; null
        /// becomes count 0.
        /// </summary>
        public static void _WriteArrayPlayerReference_None(NetworkWriter writer, PlayerReference[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    _WritePlayerReference_None(writer, value[i]);
                }
            }
        }

        /// <summary>
        /// connId first, then characterName; a negative connId round-trips through the uint cast.
        /// </summary>
        public static PlayerReference _ReadPlayerReference_None(NetworkReader reader)
        {
            return new PlayerReference { 
                connId = (int) reader.ReadPackedUInt32(),
                characterName = reader.ReadString()
            };
        }

        /// <summary>
        /// Returns an empty array, never null, when the count is zero.
        /// </summary>
        public static PlayerReference[] _ReadArrayPlayerReference_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new PlayerReference[0];
            }
            PlayerReference[] referenceArray = new PlayerReference[num];
            for (int i = 0; i < num; i++)
            {
                referenceArray[i] = _ReadPlayerReference_None(reader);
            }
            return referenceArray;
        }

        /// <summary>
        /// Five fields in fixed order: packed connId, the name string, the ready flag, packed
        /// number, and rtt as a float.
        /// </summary>
        public static void _WritePlayerInfo_None(NetworkWriter writer, PlayerInfo value)
        {
            writer.WritePackedUInt32((uint) value.connId);
            writer.Write(value.playerName);
            writer.Write(value.isReady);
            writer.WritePackedUInt32((uint) value.number);
            writer.Write(value.rtt);
        }

        /// <summary>
        /// A count, then each PlayerInfo record; _ReadArrayPlayerInfo_None reads it back.
        /// </summary>
        public static void _WriteArrayPlayerInfo_None(NetworkWriter writer, PlayerInfo[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    _WritePlayerInfo_None(writer, value[i]);
                }
            }
        }

        /// <summary>
        /// Reads the five PlayerInfo fields in the writer's order; reordering either side shifts
        /// every later field.
        /// </summary>
        public static PlayerInfo _ReadPlayerInfo_None(NetworkReader reader)
        {
            return new PlayerInfo { 
                connId = (int) reader.ReadPackedUInt32(),
                playerName = reader.ReadString(),
                isReady = reader.ReadBoolean(),
                number = (int) reader.ReadPackedUInt32(),
                rtt = reader.ReadSingle()
            };
        }

        /// <summary>
        /// A zero count gives an empty array, so a null array that was sent arrives empty.
        /// </summary>
        public static PlayerInfo[] _ReadArrayPlayerInfo_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new PlayerInfo[0];
            }
            PlayerInfo[] infoArray = new PlayerInfo[num];
            for (int i = 0; i < num; i++)
            {
                infoArray[i] = _ReadPlayerInfo_None(reader);
            }
            return infoArray;
        }

        /// <summary>
        /// A ushort count, then each string through NetworkWriter.Write(string).
        /// </summary>
        public static void _WriteArrayString_None(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// The counterpart of _WriteArrayString_None and of the WriteStringArray variants, which
        /// all share its layout.
        /// </summary>
        public static string[] _ReadArrayString_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new string[0];
            }
            string[] strArray = new string[num];
            for (int i = 0; i < num; i++)
            {
                strArray[i] = reader.ReadString();
            }
            return strArray;
        }

        /// <summary>
        /// Same bytes as _WriteArrayString_None; _ReadArrayString_None reads it.
        /// </summary>
        public static void WriteStringArray(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// Identical in output to WriteStringArray and _WriteArrayString_None.
        /// </summary>
        public static void WriteStringArray2(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// Also identical in output to _WriteArrayString_None.
        /// </summary>
        public static void WriteStringArray3(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// Two strings, taskId then dependencyValue, matched by
        /// _ReadTaskDependencyValueMessage_None.
        /// </summary>
        public static void _WriteTaskDependencyValueMessage_None(NetworkWriter writer, TaskDependencyValueMessage value)
        {
            writer.Write(value.taskId);
            writer.Write(value.dependencyValue);
        }

        /// <summary>
        /// A count-prefixed list of those two-string records.
        /// </summary>
        public static void _WriteArrayTaskDependencyValueMessage_None(NetworkWriter writer, TaskDependencyValueMessage[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    _WriteTaskDependencyValueMessage_None(writer, value[i]);
                }
            }
        }

        /// <summary>
        /// The taskId string, then timesCompleted packed as a uint.
        /// </summary>
        public static void _WriteDependencyCompletionCounterMessage_None(NetworkWriter writer, DependencyCompletionCounterMessage value)
        {
            writer.Write(value.taskId);
            writer.WritePackedUInt32(value.timesCompleted);
        }

        /// <summary>
        /// A count-prefixed list of completion-counter records.
        /// </summary>
        public static void _WriteArrayDependencyCompletionCounterMessage_None(NetworkWriter writer, DependencyCompletionCounterMessage[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    _WriteDependencyCompletionCounterMessage_None(writer, value[i]);
                }
            }
        }

        /// <summary>
        /// The taskId string, then timeStamp and daysPassed, each packed as a uint.
        /// </summary>
        public static void _WriteTimeLimitedTaskDataMessage_None(NetworkWriter writer, TimeLimitedTaskDataMessage value)
        {
            writer.Write(value.taskId);
            writer.WritePackedUInt32(value.timeStamp);
            writer.WritePackedUInt32((uint) value.daysPassed);
        }

        /// <summary>
        /// A count-prefixed list of time-limited task records.
        /// </summary>
        public static void _WriteArrayTimeLimitedTaskDataMessage_None(NetworkWriter writer, TimeLimitedTaskDataMessage[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    _WriteTimeLimitedTaskDataMessage_None(writer, value[i]);
                }
            }
        }

        /// <summary>
        /// The questId string, then daysPassed packed as a uint.
        /// </summary>
        public static void _WritePeriodicQuestMessage_None(NetworkWriter writer, PeriodicQuestMessage value)
        {
            writer.Write(value.questId);
            writer.WritePackedUInt32((uint) value.daysPassed);
        }

        /// <summary>
        /// A count-prefixed list of periodic quest records.
        /// </summary>
        public static void _WriteArrayPeriodicQuestMessage_None(NetworkWriter writer, PeriodicQuestMessage[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    _WritePeriodicQuestMessage_None(writer, value[i]);
                }
            }
        }

        /// <summary>
        /// Two strings in the writer's order: taskId, then dependencyValue.
        /// </summary>
        public static TaskDependencyValueMessage _ReadTaskDependencyValueMessage_None(NetworkReader reader)
        {
            return new TaskDependencyValueMessage { 
                taskId = reader.ReadString(),
                dependencyValue = reader.ReadString()
            };
        }

        /// <summary>
        /// Count-prefixed; zero yields an empty array.
        /// </summary>
        public static TaskDependencyValueMessage[] _ReadArrayTaskDependencyValueMessage_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new TaskDependencyValueMessage[0];
            }
            TaskDependencyValueMessage[] messageArray = new TaskDependencyValueMessage[num];
            for (int i = 0; i < num; i++)
            {
                messageArray[i] = _ReadTaskDependencyValueMessage_None(reader);
            }
            return messageArray;
        }

        /// <summary>
        /// timesCompleted is read as a packed uint and cast to ushort, so only 0 to 65535 return
        /// intact; 70000 would come back as 4464.
        /// </summary>
        public static DependencyCompletionCounterMessage _ReadDependencyCompletionCounterMessage_None(NetworkReader reader)
        {
            return new DependencyCompletionCounterMessage { 
                taskId = reader.ReadString(),
                timesCompleted = (ushort) reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// A zero count returns an empty array rather than null.
        /// </summary>
        public static DependencyCompletionCounterMessage[] _ReadArrayDependencyCompletionCounterMessage_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new DependencyCompletionCounterMessage[0];
            }
            DependencyCompletionCounterMessage[] messageArray = new DependencyCompletionCounterMessage[num];
            for (int i = 0; i < num; i++)
            {
                messageArray[i] = _ReadDependencyCompletionCounterMessage_None(reader);
            }
            return messageArray;
        }

        /// <summary>
        /// taskId, timeStamp and daysPassed in the writer's order; daysPassed is narrowed to
        /// ushort, keeping 0 to 65535.
        /// </summary>
        public static TimeLimitedTaskDataMessage _ReadTimeLimitedTaskDataMessage_None(NetworkReader reader)
        {
            return new TimeLimitedTaskDataMessage { 
                taskId = reader.ReadString(),
                timeStamp = reader.ReadPackedUInt32(),
                daysPassed = (ushort) reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// Count-prefixed, with an empty array for zero.
        /// </summary>
        public static TimeLimitedTaskDataMessage[] _ReadArrayTimeLimitedTaskDataMessage_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new TimeLimitedTaskDataMessage[0];
            }
            TimeLimitedTaskDataMessage[] messageArray = new TimeLimitedTaskDataMessage[num];
            for (int i = 0; i < num; i++)
            {
                messageArray[i] = _ReadTimeLimitedTaskDataMessage_None(reader);
            }
            return messageArray;
        }

        /// <summary>
        /// questId first, then daysPassed cast down to ushort.
        /// </summary>
        public static PeriodicQuestMessage _ReadPeriodicQuestMessage_None(NetworkReader reader)
        {
            return new PeriodicQuestMessage { 
                questId = reader.ReadString(),
                daysPassed = (ushort) reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// An empty array, not null, when the count is zero.
        /// </summary>
        public static PeriodicQuestMessage[] _ReadArrayPeriodicQuestMessage_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new PeriodicQuestMessage[0];
            }
            PeriodicQuestMessage[] messageArray = new PeriodicQuestMessage[num];
            for (int i = 0; i < num; i++)
            {
                messageArray[i] = _ReadPeriodicQuestMessage_None(reader);
            }
            return messageArray;
        }

        /// <summary>
        /// uid, id, Satiety, followerUid and Name in that order, as
        /// _WriteDomesticateCreatureInfo_None writes them; the uids are packed and Satiety is a
        /// float.
        /// </summary>
        public static DomesticateCreatureInfo _ReadDomesticateCreatureInfo_None(NetworkReader reader)
        {
            DomesticateCreatureInfo info = new DomesticateCreatureInfo {
                uid = reader.ReadPackedUInt32(),
                id = reader.ReadString(),
                Satiety = reader.ReadSingle(),
                followerUid = reader.ReadPackedUInt32(),
                Name = reader.ReadString()
            };
            return info;
        }

        /// <summary>
        /// Must stay in step with the reader above, one field at a time.
        /// </summary>
        public static void _WriteDomesticateCreatureInfo_None(NetworkWriter writer, DomesticateCreatureInfo value)
        {
            writer.WritePackedUInt32(value.uid);
            writer.Write(value.id);
            writer.Write(value.Satiety);
            writer.WritePackedUInt32(value.followerUid);
            writer.Write(value.Name);
        }

        /// <summary>
        /// idHash and count travel as packed uints cast back to int, so negative hashes survive;
        /// health is a float.
        /// </summary>
        public static ChestItem _ReadChestItem_None(NetworkReader reader)
        {
            ChestItem item = new ChestItem {
                idHash = (int) reader.ReadPackedUInt32(),
                count = (int) reader.ReadPackedUInt32(),
                health = reader.ReadSingle()
            };
            return item;
        }

        /// <summary>
        /// A ushort count, then one ChestItem record each; zero gives an empty array.
        /// </summary>
        public static ChestItem[] _ReadArrayChestItem_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            if (num == 0)
            {
                return new ChestItem[0];
            }
            ChestItem[] itemArray = new ChestItem[num];
            for (int i = 0; i < num; i++)
            {
                itemArray[i] = _ReadChestItem_None(reader);
            }
            return itemArray;
        }

        /// <summary>
        /// Mirror of _ReadChestItem_None: idHash, count, health.
        /// </summary>
        public static void _WriteChestItem_None(NetworkWriter writer, ChestItem value)
        {
            writer.WritePackedUInt32((uint) value.idHash);
            writer.WritePackedUInt32((uint) value.count);
            writer.Write(value.health);
        }

        /// <summary>
        /// A count-prefixed list of ChestItem records; null is sent as count 0.
        /// </summary>
        public static void _WriteArrayChestItem_None(NetworkWriter writer, ChestItem[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    _WriteChestItem_None(writer, value[i]);
                }
            }
        }

        /// <summary>
        /// Same output as _WriteArrayChestItem_None, readable by _ReadArrayChestItem_None.
        /// </summary>
        public static void WriteChestItemArray(NetworkWriter writer, ChestItem[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    _WriteChestItem_None(writer, value[i]);
                }
            }
        }

        /// <summary>
        /// Same output as _WriteArrayUInt32_None; read back with _ReadArrayUInt32_None.
        /// </summary>
        public static void WriteUInt32Array(NetworkWriter writer, uint[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.WritePackedUInt32(value[i]);
                }
            }
        }

        /// <summary>
        /// Another writer with the _WriteArrayString_None layout.
        /// </summary>
        public static void WriteStringArray4(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// Same layout as _WriteArrayVector3_None; read with _ReadArrayVector3_None.
        /// </summary>
        public static void WriteVector3Array2(NetworkWriter writer, Vector3[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// Identical in output to WriteVector3Array and WriteVector3Array2.
        /// </summary>
        public static void WriteVector3Array3(NetworkWriter writer, Vector3[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// The owner travels as a four-byte int but passes through a byte both ways, so only its
        /// low eight bits survive: 3 stays 3, while 258 would arrive as 2. The other fields follow
        /// the order of _WriteThrowData_None.
        /// </summary>
        public static ThrowData _ReadThrowData_None(NetworkReader reader)
        {
            ThrowData data = new ThrowData {
                senderUid = reader.ReadPackedUInt32(),
                owner = (PlayerCharacter) ((byte) reader.ReadInt32()),
                uid = reader.ReadPackedUInt32(),
                id = reader.ReadString(),
                health = reader.ReadSingle(),
                count = (int) reader.ReadPackedUInt32(),
                position = reader.ReadVector3(),
                force = reader.ReadVector3(),
                isAttack = reader.ReadBoolean(),
                rotaion = reader.ReadVector3()
            };
            return data;
        }

        /// <summary>
        /// senderUid, owner, uid, id, health, count, position, force, isAttack, rotaion; the reader
        /// above must consume exactly this sequence.
        /// </summary>
        public static void _WriteThrowData_None(NetworkWriter writer, ThrowData value)
        {
            writer.WritePackedUInt32(value.senderUid);
            writer.Write((int) ((byte) value.owner));
            writer.WritePackedUInt32(value.uid);
            writer.Write(value.id);
            writer.Write(value.health);
            writer.WritePackedUInt32((uint) value.count);
            writer.Write(value.position);
            writer.Write(value.force);
            writer.Write(value.isAttack);
            writer.Write(value.rotaion);
        }

        /// <summary>
        /// uid, then owner through the same byte cast as ThrowData, idHash as a packed int, two
        /// Vector3s, a float health, and param packed last.
        /// </summary>
        public static CreateData _ReadCreateData_None(NetworkReader reader)
        {
            CreateData data = new CreateData {
                uid = reader.ReadPackedUInt32(),
                owner = (PlayerCharacter) ((byte) reader.ReadInt32()),
                idHash = (int) reader.ReadPackedUInt32(),
                position = reader.ReadVector3(),
                eulerAngles = reader.ReadVector3(),
                health = reader.ReadSingle(),
                param = (int) reader.ReadPackedUInt32()
            };
            return data;
        }

        /// <summary>
        /// The order here is uid, owner, idHash, position, eulerAngles, health, param, as the
        /// reader expects.
        /// </summary>
        public static void _WriteCreateData_None(NetworkWriter writer, CreateData value)
        {
            writer.WritePackedUInt32(value.uid);
            writer.Write((int) ((byte) value.owner));
            writer.WritePackedUInt32((uint) value.idHash);
            writer.Write(value.position);
            writer.Write(value.eulerAngles);
            writer.Write(value.health);
            writer.WritePackedUInt32((uint) value.param);
        }

        /// <summary>
        /// Unlike CreateData, the owner comes last here, after level; the order is specific to each
        /// type and must match _WriteBuildData_None.
        /// </summary>
        public static BuildData _ReadBuildData_None(NetworkReader reader)
        {
            BuildData data = new BuildData {
                uid = reader.ReadPackedUInt32(),
                id = reader.ReadString(),
                position = reader.ReadVector3(),
                eulerAngles = reader.ReadVector3(),
                level = (int) reader.ReadPackedUInt32(),
                owner = (PlayerCharacter) ((byte) reader.ReadInt32())
            };
            return data;
        }

        /// <summary>
        /// Mirror of the reader: uid, id, position, eulerAngles, level, owner.
        /// </summary>
        public static void _WriteBuildData_None(NetworkWriter writer, BuildData value)
        {
            writer.WritePackedUInt32(value.uid);
            writer.Write(value.id);
            writer.Write(value.position);
            writer.Write(value.eulerAngles);
            writer.WritePackedUInt32((uint) value.level);
            writer.Write((int) ((byte) value.owner));
        }

        /// <summary>
        /// The Index first via _ReadIndex_None, then name, then state as a full Int32 cast to
        /// TerminalState, then withItem.
        /// </summary>
        public static PerformData _ReadPerformData_None(NetworkReader reader)
        {
            PerformData data = new PerformData {
                index = _ReadIndex_None(reader),
                name = reader.ReadString(),
                state = (TerminalState) reader.ReadInt32(),
                withItem = reader.ReadBoolean()
            };
            return data;
        }

        /// <summary>
        /// state is written as a four-byte int, not packed, to pair with the reader's ReadInt32.
        /// </summary>
        public static void _WritePerformData_None(NetworkWriter writer, PerformData value)
        {
            _WriteIndex_None(writer, value.index);
            writer.Write(value.name);
            writer.Write((int) value.state);
            writer.Write(value.withItem);
        }

        /// <summary>
        /// Same layout as _WriteArrayString_None.
        /// </summary>
        public static void WriteStringArray5(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// Also matches _WriteArrayString_None and is read with _ReadArrayString_None.
        /// </summary>
        public static void WriteStringArray6(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort num = (ushort) value.Length;
                writer.Write(num);
                for (ushort i = 0; i < value.Length; i = (ushort) (i + 1))
                {
                    writer.Write(value[i]);
                }
            }
        }

        /// <summary>
        /// Two strings, four packed counts cast back to int, then the endReached flag.
        /// </summary>
        public static ResultsPlayerInfo _ReadResultsPlayerInfo_None(NetworkReader reader)
        {
            ResultsPlayerInfo info = new ResultsPlayerInfo {
                character = reader.ReadString(),
                name = reader.ReadString(),
                daysCount = (int) reader.ReadPackedUInt32(),
                deathsCount = (int) reader.ReadPackedUInt32(),
                totalDaysCount = (int) reader.ReadPackedUInt32(),
                skillsCount = (int) reader.ReadPackedUInt32(),
                endReached = reader.ReadBoolean()
            };
            return info;
        }

        /// <summary>
        /// character, name, daysCount, deathsCount, totalDaysCount, skillsCount, endReached; any
        /// change must be mirrored in _ReadResultsPlayerInfo_None.
        /// </summary>
        public static void _WriteResultsPlayerInfo_None(NetworkWriter writer, ResultsPlayerInfo value)
        {
            writer.Write(value.character);
            writer.Write(value.name);
            writer.WritePackedUInt32((uint) value.daysCount);
            writer.WritePackedUInt32((uint) value.deathsCount);
            writer.WritePackedUInt32((uint) value.totalDaysCount);
            writer.WritePackedUInt32((uint) value.skillsCount);
            writer.Write(value.endReached);
        }
    }
}
