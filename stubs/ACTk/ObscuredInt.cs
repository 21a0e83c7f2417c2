// Stand-in for CodeStage Anti-Cheat Toolkit (ACTk): ObscuredInt, a int that holds its value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable, IFormattable
    {
        /// <summary>
        /// Holds the plain int; ACTk's ObscuredInt keeps it encrypted with a key, so GetDecrypted
        /// here just returns this field.
        /// </summary>
        private int value;

        public int GetDecrypted() => value;
        public static implicit operator ObscuredInt(int v) => new ObscuredInt { value = v };
        public static implicit operator int(ObscuredInt o) => o.value;
        public static ObscuredInt operator ++(ObscuredInt o) => (int)(o.value + 1);
        public static ObscuredInt operator --(ObscuredInt o) => (int)(o.value - 1);
        public bool Equals(ObscuredInt o) => value.Equals(o.value);
        public override bool Equals(object o) => o is ObscuredInt x && Equals(x);
        public override int GetHashCode() => value.GetHashCode();
        public int CompareTo(ObscuredInt o) => value.CompareTo(o.value);
        public int CompareTo(object o) => o is ObscuredInt x ? CompareTo(x) : value.CompareTo(o);
        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
        public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);
    }
}
