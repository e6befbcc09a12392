// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredBool: a bool held as a plain value, no encryption.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        public bool value;

        private ObscuredBool(bool value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);

        public static implicit operator bool(ObscuredBool value) => value.value;

        public bool Equals(ObscuredBool other) => value == other.value;

        public override bool Equals(object obj) => obj is ObscuredBool o && Equals(o);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value.ToString();
    }
}
