// Stand-in for CodeStage Anti-Cheat Toolkit (ACTk): ObscuredString, a string holder compared by value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        /// <summary>
        /// Plain text; ACTk's ObscuredString keeps the characters encrypted and decodes them in
        /// GetDecrypted, while here that call returns this field.
        /// </summary>
        private readonly string value;

        private ObscuredString(string v) { value = v; }
        public string GetDecrypted() => value;
        public static implicit operator ObscuredString(string v) => v == null ? null : new ObscuredString(v);
        public static implicit operator string(ObscuredString o) => o?.value;
        public static bool operator ==(ObscuredString a, ObscuredString b) => ReferenceEquals(a, b) || (a is object && b is object && a.value == b.value);
        public static bool operator !=(ObscuredString a, ObscuredString b) => !(a == b);
        public bool Equals(ObscuredString o) => o is object && value == o.value;
        public override bool Equals(object o) => Equals(o as ObscuredString);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value;
    }
}
