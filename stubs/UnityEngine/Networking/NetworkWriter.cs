// Stand-in for UnityEngine.Networking.NetworkWriter: UNet's byte encoding (little-endian, packed integers, ushort-prefixed UTF8).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine.Networking
{
    [StructLayout(LayoutKind.Explicit)]
    internal struct FloatBits
    {
        [FieldOffset(0)] public float floatValue;
        [FieldOffset(0)] public uint intValue;
        [FieldOffset(0)] public double doubleValue;
        [FieldOffset(0)] public ulong longValue;
    }

    public class NetworkWriter
    {
        internal const int k_MaxStringLength = 1024 * 32;
        internal static readonly UTF8Encoding s_Encoding = new UTF8Encoding();

        byte[] m_Buffer;
        int m_Pos;

        public NetworkWriter()
        {
            m_Buffer = new byte[64];
        }

        internal int Length => m_Pos;

        public byte[] ToArray()
        {
            var result = new byte[m_Pos];
            Array.Copy(m_Buffer, result, m_Pos);
            return result;
        }

        public byte[] AsArray() => m_Buffer;

        public void SeekZero()
        {
            m_Pos = 0;
        }

        public void StartMessage(short msgType)
        {
            SeekZero();
            Write((ushort)0);
            Write(msgType);
        }

        // The size in the header counts the payload only (the 4 header bytes excluded).
        public void FinishMessage()
        {
            ushort sz = (ushort)(m_Pos - 4);
            m_Buffer[0] = (byte)(sz & 0xff);
            m_Buffer[1] = (byte)(sz >> 8);
        }

        void Grow(int count)
        {
            int needed = m_Pos + count;
            if (needed <= m_Buffer.Length) return;
            int size = Math.Max(m_Buffer.Length * 2, 64);
            while (size < needed) size *= 2;
            Array.Resize(ref m_Buffer, size);
        }

        void WriteRaw(ulong value, int count)
        {
            Grow(count);
            for (int i = 0; i < count; i++) m_Buffer[m_Pos++] = (byte)(value >> (8 * i));
        }

        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
            {
                Write((byte)value);
            }
            else if (value <= 2287)
            {
                Write((byte)((value - 240) / 256 + 241));
                Write((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                Write((byte)249);
                Write((byte)((value - 2288) / 256));
                Write((byte)((value - 2288) % 256));
            }
            else if (value <= 16777215)
            {
                Write((byte)250);
                WriteRaw(value, 3);
            }
            else
            {
                Write((byte)251);
                WriteRaw(value, 4);
            }
        }

        public void Write(NetworkInstanceId value) => WritePackedUInt32(value.Value);

        public void Write(byte value) => WriteRaw(value, 1);

        public void Write(sbyte value) => WriteRaw((byte)value, 1);

        public void Write(char value) => WriteRaw((byte)value, 1);

        public void Write(bool value) => WriteRaw(value ? 1u : 0u, 1);

        public void Write(short value) => WriteRaw((ushort)value, 2);

        public void Write(ushort value) => WriteRaw(value, 2);

        public void Write(int value) => WriteRaw((uint)value, 4);

        public void Write(uint value) => WriteRaw(value, 4);

        public void Write(long value) => WriteRaw((ulong)value, 8);

        public void Write(ulong value) => WriteRaw(value, 8);

        public void Write(float value) => WriteRaw(new FloatBits { floatValue = value }.intValue, 4);

        public void Write(double value) => WriteRaw(new FloatBits { doubleValue = value }.longValue, 8);

        public void Write(string value)
        {
            if (value == null)
            {
                Write((ushort)0);
                return;
            }
            byte[] bytes = s_Encoding.GetBytes(value);
            if (bytes.Length >= k_MaxStringLength) throw new IndexOutOfRangeException("Serialize(string) too long: " + value.Length);
            Write((ushort)bytes.Length);
            Write(bytes, 0, bytes.Length);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            Grow(count);
            Array.Copy(buffer, offset, m_Buffer, m_Pos, count);
            m_Pos += count;
        }

        public void WriteBytesAndSize(byte[] buffer, int count)
        {
            if (buffer == null || count == 0)
            {
                Write((ushort)0);
                return;
            }
            if (count > ushort.MaxValue) throw new IndexOutOfRangeException("NetworkWriter WriteBytesAndSize: buffer is too large (" + count + ") bytes. The maximum buffer size is 64K bytes.");
            Write((ushort)count);
            Write(buffer, 0, count);
        }

        public void WriteBytesFull(byte[] buffer) => WriteBytesAndSize(buffer, buffer == null ? 0 : buffer.Length);

        public void Write(Vector2 value)
        {
            Write(value.x);
            Write(value.y);
        }

        public void Write(Vector3 value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
        }

        public void Write(Quaternion value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
            Write(value.w);
        }
    }
}
