// Stand-in for CodeStage Anti-Cheat Toolkit (ACTk): ObscuredFloat, a float that holds its value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable, IFormattable
    {
        /// <summary>
        /// Holds the plain float; ACTk's ObscuredFloat keeps it encrypted with a key, so
        /// GetDecrypted here just returns this field.
        /// </summary>
        private float value;

        public ObscuredFloat(float v) { value = v; }
        public float GetDecrypted() => value;
        public static implicit operator ObscuredFloat(float v) => new ObscuredFloat(v);
        public static implicit operator float(ObscuredFloat o) => o.value;
        public static ObscuredFloat operator ++(ObscuredFloat o) => (float)(o.value + 1);
        public static ObscuredFloat operator --(ObscuredFloat o) => (float)(o.value - 1);
        public bool Equals(ObscuredFloat o) => value.Equals(o.value);
        public override bool Equals(object o) => o is ObscuredFloat x && Equals(x);
        public override int GetHashCode() => value.GetHashCode();
        public int CompareTo(ObscuredFloat o) => value.CompareTo(o.value);
        public int CompareTo(object o) => o is ObscuredFloat x ? CompareTo(x) : value.CompareTo(o);
        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
        public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);
    }
}
