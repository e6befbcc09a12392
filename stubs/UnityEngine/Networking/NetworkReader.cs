// Stand-in for UnityEngine.Networking.NetworkReader: reads what NetworkWriter writes.
using System;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        readonly byte[] m_Buffer;
        readonly int m_Length;
        int m_Pos;

        public NetworkReader(NetworkWriter writer)
            : this(writer.ToArray())
        {
        }

        public NetworkReader(byte[] buffer)
        {
            m_Buffer = buffer ?? new byte[0];
            m_Length = m_Buffer.Length;
        }

        public uint Position => (uint)m_Pos;

        ulong ReadRaw(int count)
        {
            if (m_Pos + count > m_Length) throw new IndexOutOfRangeException("NetworkReader:ReadBytes out of range: (" + count + ") " + ToString());
            ulong value = 0;
            for (int i = 0; i < count; i++) value |= (ulong)m_Buffer[m_Pos++] << (8 * i);
            return value;
        }

        public uint ReadPackedUInt32()
        {
            ulong value = ReadPackedUInt64();
            if (value > uint.MaxValue) throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + value);
            return (uint)value;
        }

        public ulong ReadPackedUInt64()
        {
            byte a0 = ReadByte();
            if (a0 < 241) return a0;
            if (a0 <= 248) return 240 + 256 * (ulong)(a0 - 241) + ReadByte();
            if (a0 == 249) return 2288 + 256 * (ulong)ReadByte() + ReadByte();
            return ReadRaw(a0 - 247);
        }

        public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(ReadPackedUInt32());

        public byte ReadByte() => (byte)ReadRaw(1);

        public bool ReadBoolean() => ReadRaw(1) == 1;

        public short ReadInt16() => (short)ReadRaw(2);

        public ushort ReadUInt16() => (ushort)ReadRaw(2);

        public int ReadInt32() => (int)ReadRaw(4);

        public uint ReadUInt32() => (uint)ReadRaw(4);

        public float ReadSingle() => new FloatBits { intValue = (uint)ReadRaw(4) }.floatValue;

        public string ReadString()
        {
            ushort numBytes = ReadUInt16();
            if (numBytes == 0) return "";
            if (numBytes >= NetworkWriter.k_MaxStringLength) throw new IndexOutOfRangeException("ReadString() too long: " + numBytes);
            return NetworkWriter.s_Encoding.GetString(ReadBytes(numBytes));
        }

        public byte[] ReadBytes(int count)
        {
            if (count < 0 || m_Pos + count > m_Length) throw new IndexOutOfRangeException("NetworkReader:ReadBytes out of range: (" + count + ") " + ToString());
            var result = new byte[count];
            Array.Copy(m_Buffer, m_Pos, result, 0, count);
            m_Pos += count;
            return result;
        }

        public byte[] ReadBytesAndSize()
        {
            ushort sz = ReadUInt16();
            return sz == 0 ? null : ReadBytes(sz);
        }

        public Vector2 ReadVector2() => new Vector2(ReadSingle(), ReadSingle());

        public Vector3 ReadVector3() => new Vector3(ReadSingle(), ReadSingle(), ReadSingle());

        public Quaternion ReadQuaternion() => new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(this);
            return msg;
        }

        public override string ToString() => "NetBuf sz:" + m_Length + " pos:" + m_Pos;
    }
}
