// Stand-in for CodeStage Anti-Cheat Toolkit (ACTk): ObscuredBool, a bool that holds its value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        /// <summary>
        /// Stored plain here, whereas ACTk keeps the value encrypted in memory.
        /// </summary>
        private bool value;

        public bool GetDecrypted() => value;
        public static implicit operator ObscuredBool(bool v) => new ObscuredBool { value = v };
        public static implicit operator bool(ObscuredBool o) => o.value;
        public bool Equals(ObscuredBool o) => value == o.value;
        public override bool Equals(object o) => o is ObscuredBool x && Equals(x);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }
}
