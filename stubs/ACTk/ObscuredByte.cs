// Stand-in for CodeStage Anti-Cheat Toolkit (ACTk): ObscuredByte, a byte that holds its value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredByte : IEquatable<ObscuredByte>, IComparable<ObscuredByte>, IComparable, IFormattable
    {
        /// <summary>
        /// This stub stores the byte plain, whereas ACTk holds it encrypted and decrypts it on
        /// every read.
        /// </summary>
        private byte value;

        public byte GetDecrypted() => value;
        public static implicit operator ObscuredByte(byte v) => new ObscuredByte { value = v };
        public static implicit operator byte(ObscuredByte o) => o.value;
        public static ObscuredByte operator ++(ObscuredByte o) => (byte)(o.value + 1);
        public static ObscuredByte operator --(ObscuredByte o) => (byte)(o.value - 1);
        public bool Equals(ObscuredByte o) => value.Equals(o.value);
        public override bool Equals(object o) => o is ObscuredByte x && Equals(x);
        public override int GetHashCode() => value.GetHashCode();
        public int CompareTo(ObscuredByte o) => value.CompareTo(o.value);
        public int CompareTo(object o) => o is ObscuredByte x ? CompareTo(x) : value.CompareTo(o);
        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
        public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);
    }
}
