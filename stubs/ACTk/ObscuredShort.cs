// Stand-in for CodeStage Anti-Cheat Toolkit (ACTk): ObscuredShort, a short that holds its value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredShort : IEquatable<ObscuredShort>, IComparable<ObscuredShort>, IComparable, IFormattable
    {
        /// <summary>
        /// Holds the plain short; ACTk's ObscuredShort keeps it encrypted with a key, so
        /// GetDecrypted here just returns this field.
        /// </summary>
        private short value;

        public short GetDecrypted() => value;
        public static implicit operator ObscuredShort(short v) => new ObscuredShort { value = v };
        public static implicit operator short(ObscuredShort o) => o.value;
        public static ObscuredShort operator ++(ObscuredShort o) => (short)(o.value + 1);
        public static ObscuredShort operator --(ObscuredShort o) => (short)(o.value - 1);
        public bool Equals(ObscuredShort o) => value.Equals(o.value);
        public override bool Equals(object o) => o is ObscuredShort x && Equals(x);
        public override int GetHashCode() => value.GetHashCode();
        public int CompareTo(ObscuredShort o) => value.CompareTo(o.value);
        public int CompareTo(object o) => o is ObscuredShort x ? CompareTo(x) : value.CompareTo(o);
        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
        public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);
    }
}
