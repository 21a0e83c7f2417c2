// Stand-in for CodeStage Anti-Cheat Toolkit (ACTk): ObscuredUInt, a uint that holds its value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredUInt : IEquatable<ObscuredUInt>, IComparable<ObscuredUInt>, IComparable, IFormattable
    {
        /// <summary>
        /// Holds the plain uint; ACTk's ObscuredUInt keeps it encrypted with a key, so GetDecrypted
        /// here just returns this field.
        /// </summary>
        private uint value;

        public uint GetDecrypted() => value;
        public static implicit operator ObscuredUInt(uint v) => new ObscuredUInt { value = v };
        public static implicit operator uint(ObscuredUInt o) => o.value;
        public static ObscuredUInt operator ++(ObscuredUInt o) => (uint)(o.value + 1);
        public static ObscuredUInt operator --(ObscuredUInt o) => (uint)(o.value - 1);
        public bool Equals(ObscuredUInt o) => value.Equals(o.value);
        public override bool Equals(object o) => o is ObscuredUInt x && Equals(x);
        public override int GetHashCode() => value.GetHashCode();
        public int CompareTo(ObscuredUInt o) => value.CompareTo(o.value);
        public int CompareTo(object o) => o is ObscuredUInt x ? CompareTo(x) : value.CompareTo(o);
        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
        public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);
    }
}
