// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat: a float held as a plain value, no encryption.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        public float value;

        private ObscuredFloat(float value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);

        public static implicit operator float(ObscuredFloat value) => value.value;

        public static ObscuredFloat operator ++(ObscuredFloat input) => new ObscuredFloat(input.value + 1f);

        public static ObscuredFloat operator --(ObscuredFloat input) => new ObscuredFloat(input.value - 1f);

        public bool Equals(ObscuredFloat other) => value.Equals(other.value);

        public override bool Equals(object obj) => obj is ObscuredFloat o && Equals(o);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
    }
}
