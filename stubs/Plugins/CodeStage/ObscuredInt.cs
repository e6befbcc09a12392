// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredInt: an int held as a plain value, no encryption.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        public int value;

        private ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);

        public static implicit operator int(ObscuredInt value) => value.value;

        public static ObscuredInt operator ++(ObscuredInt input) => new ObscuredInt(input.value + 1);

        public static ObscuredInt operator --(ObscuredInt input) => new ObscuredInt(input.value - 1);

        public bool Equals(ObscuredInt other) => value == other.value;

        public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value.ToString();
    }
}
