// Stand-in for CodeStage Anti-Cheat Toolkit (ACTk): ObscuredLong, a long that holds its value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>, IComparable, IFormattable
    {
        /// <summary>
        /// Holds the plain long; ACTk's ObscuredLong keeps it encrypted with a key, so GetDecrypted
        /// here just returns this field.
        /// </summary>
        private long value;

        public long GetDecrypted() => value;
        public static implicit operator ObscuredLong(long v) => new ObscuredLong { value = v };
        public static implicit operator long(ObscuredLong o) => o.value;
        public static ObscuredLong operator ++(ObscuredLong o) => (long)(o.value + 1);
        public static ObscuredLong operator --(ObscuredLong o) => (long)(o.value - 1);
        public bool Equals(ObscuredLong o) => value.Equals(o.value);
        public override bool Equals(object o) => o is ObscuredLong x && Equals(x);
        public override int GetHashCode() => value.GetHashCode();
        public int CompareTo(ObscuredLong o) => value.CompareTo(o.value);
        public int CompareTo(object o) => o is ObscuredLong x ? CompareTo(x) : value.CompareTo(o);
        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
        public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);
    }
}
