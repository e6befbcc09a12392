// Stand-in for UnityEngine.Networking.MessageBase, NetworkMessage and MsgType; the default Serialize does what UNet's weaver generates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking
{
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    // Without the weaver, a message that does not override Serialize/Deserialize sends its public fields in declaration
    // order, as the weaver would: integers and enums packed, arrays as a ushort count then the elements, classes and
    // structs field by field.
    public abstract class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) => FieldSerializer.WriteFields(writer, this);

        public virtual void Deserialize(NetworkReader reader) => FieldSerializer.ReadFields(reader, this);
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }

        public void ReadMessage<TMsg>(TMsg msg) where TMsg : MessageBase => msg.Deserialize(reader);
    }

    public class MsgType
    {
        public const short Rpc = 2;
        public const short Command = 5;
        public const short InternalHighest = 31;
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Error = 34;
        public const short Ready = 35;
        public const short NotReady = 36;
        public const short AddPlayer = 37;
        public const short Highest = 47;

        static readonly string[] s_Labels =
        {
            "none", "ObjectDestroy", "Rpc", "ObjectSpawn", "Owner", "Command", "LocalPlayerTransform", "SyncEvent", "UpdateVars", "SyncList",
            "ObjectSpawnScene", "NetworkInfo", "SpawnFinished", "ObjectHide", "CRC", "LocalClientAuthority", "LocalChildTransform", "Fragment",
            "PeerClientAuthority", "", "", "", "", "", "", "", "", "", "", "", "", "",
            "Connect", "Disconnect", "Error", "Ready", "NotReady", "AddPlayer", "RemovePlayer", "Scene", "Animation", "AnimationParams",
            "AnimationTrigger", "LobbyReadyToBegin", "LobbySceneLoaded", "LobbyAddPlayerFailed", "LobbyReturnToLobby", "ReconnectPlayer"
        };

        public static string MsgTypeToString(short value)
        {
            if (value < 0 || value > Highest) return string.Empty;
            string result = s_Labels[value];
            return string.IsNullOrEmpty(result) ? "[" + value + "]" : result;
        }
    }

    internal class EmptyMessage : MessageBase
    {
    }

    internal class IntegerMessage : MessageBase
    {
        public int value;
    }

    internal class AddPlayerMessage : MessageBase
    {
        public short playerControllerId;
        public byte[] msgData;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((ushort)playerControllerId);
            writer.WriteBytesFull(msgData);
        }

        public override void Deserialize(NetworkReader reader)
        {
            playerControllerId = (short)reader.ReadUInt16();
            msgData = reader.ReadBytesAndSize();
        }
    }

    internal static class FieldSerializer
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MessageBase) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            fields = chain.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(f => !f.IsNotSerialized && !f.IsInitOnly).OrderBy(f => f.MetadataToken)).ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        internal static void WriteFields(NetworkWriter writer, object obj)
        {
            foreach (FieldInfo f in Fields(obj.GetType())) Write(writer, f.FieldType, f.GetValue(obj));
        }

        internal static void ReadFields(NetworkReader reader, object obj)
        {
            foreach (FieldInfo f in Fields(obj.GetType())) f.SetValue(obj, Read(reader, f.FieldType));
        }

        static void Write(NetworkWriter writer, Type type, object value)
        {
            if (type.IsEnum) type = Enum.GetUnderlyingType(type);
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: writer.Write((bool)value); return;
                case TypeCode.Char: writer.WritePackedUInt32((char)value); return;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32: writer.WritePackedUInt32(unchecked((uint)Convert.ToInt64(value))); return;
                case TypeCode.Int64: writer.WritePackedUInt64(unchecked((ulong)(long)value)); return;
                case TypeCode.UInt64: writer.WritePackedUInt64((ulong)value); return;
                case TypeCode.Single: writer.Write((float)value); return;
                case TypeCode.Double: writer.Write((double)value); return;
                case TypeCode.String: writer.Write((string)value); return;
            }
            if (type == typeof(Vector2)) writer.Write((Vector2)value);
            else if (type == typeof(Vector3)) writer.Write((Vector3)value);
            else if (type == typeof(Quaternion)) writer.Write((Quaternion)value);
            else if (type == typeof(NetworkInstanceId)) writer.Write((NetworkInstanceId)value);
            else if (type == typeof(byte[])) writer.WriteBytesFull((byte[])value);
            else if (type.IsArray)
            {
                var array = (Array)value;
                int count = array == null ? 0 : array.Length;
                writer.Write((ushort)count);
                for (int i = 0; i < count; i++) Write(writer, type.GetElementType(), array.GetValue(i));
            }
            else if (type.IsClass || (type.IsValueType && !type.IsPrimitive))
            {
                WriteFields(writer, value ?? Activator.CreateInstance(type, true));
            }
            else
            {
                throw new ArgumentException("UNet cannot serialize a field of type " + type);
            }
        }

        static object Read(NetworkReader reader, Type type)
        {
            Type raw = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
            object value;
            switch (Type.GetTypeCode(raw))
            {
                case TypeCode.Boolean: return reader.ReadBoolean();
                case TypeCode.Char: return (char)reader.ReadPackedUInt32();
                case TypeCode.SByte: value = unchecked((sbyte)reader.ReadPackedUInt32()); break;
                case TypeCode.Byte: value = unchecked((byte)reader.ReadPackedUInt32()); break;
                case TypeCode.Int16: value = unchecked((short)reader.ReadPackedUInt32()); break;
                case TypeCode.UInt16: value = unchecked((ushort)reader.ReadPackedUInt32()); break;
                case TypeCode.Int32: value = unchecked((int)reader.ReadPackedUInt32()); break;
                case TypeCode.UInt32: value = reader.ReadPackedUInt32(); break;
                case TypeCode.Int64: value = unchecked((long)reader.ReadPackedUInt64()); break;
                case TypeCode.UInt64: value = reader.ReadPackedUInt64(); break;
                case TypeCode.Single: return reader.ReadSingle();
                case TypeCode.Double: return reader.ReadDouble();
                case TypeCode.String: return reader.ReadString();
                default: return ReadObject(reader, type);
            }
            return type.IsEnum ? Enum.ToObject(type, value) : value;
        }

        static object ReadObject(NetworkReader reader, Type type)
        {
            if (type == typeof(Vector2)) return reader.ReadVector2();
            if (type == typeof(Vector3)) return reader.ReadVector3();
            if (type == typeof(Quaternion)) return reader.ReadQuaternion();
            if (type == typeof(NetworkInstanceId)) return reader.ReadNetworkId();
            if (type == typeof(byte[])) return reader.ReadBytesAndSize();
            if (type.IsArray)
            {
                int count = reader.ReadUInt16();
                Array array = Array.CreateInstance(type.GetElementType(), count);
                for (int i = 0; i < count; i++) array.SetValue(Read(reader, type.GetElementType()), i);
                return array;
            }
            object obj = Activator.CreateInstance(type, true);
            ReadFields(reader, obj);
            return obj;
        }
    }
}
