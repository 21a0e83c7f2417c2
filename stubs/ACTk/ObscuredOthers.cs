// Stand-in for CodeStage Anti-Cheat Toolkit (ACTk): the obscured types src/ only names (typeof checks on RPC
// parameters); each holds its value and converts both ways (the integer vectors, whose engine types src/ never
// uses, hold their components).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Stores the plain value, as every struct in this file does; ACTk's versions keep it encrypted
    /// and also offer GetDecrypted and equality members.
    /// </summary>
    [Serializable]
    public struct ObscuredSByte
    {
        private sbyte value;
        public static implicit operator ObscuredSByte(sbyte v) => new ObscuredSByte { value = v };
        public static implicit operator sbyte(ObscuredSByte o) => o.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredUShort
    {
        private ushort value;
        public static implicit operator ObscuredUShort(ushort v) => new ObscuredUShort { value = v };
        public static implicit operator ushort(ObscuredUShort o) => o.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredULong
    {
        private ulong value;
        public static implicit operator ObscuredULong(ulong v) => new ObscuredULong { value = v };
        public static implicit operator ulong(ObscuredULong o) => o.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredDouble
    {
        private double value;
        public static implicit operator ObscuredDouble(double v) => new ObscuredDouble { value = v };
        public static implicit operator double(ObscuredDouble o) => o.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredDecimal
    {
        private decimal value;
        public static implicit operator ObscuredDecimal(decimal v) => new ObscuredDecimal { value = v };
        public static implicit operator decimal(ObscuredDecimal o) => o.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredChar
    {
        private char value;
        public static implicit operator ObscuredChar(char v) => new ObscuredChar { value = v };
        public static implicit operator char(ObscuredChar o) => o.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredVector2
    {
        private Vector2 value;
        public static implicit operator ObscuredVector2(Vector2 v) => new ObscuredVector2 { value = v };
        public static implicit operator Vector2(ObscuredVector2 o) => o.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredVector2Int
    {
        /// <summary>
        /// ACTk's ObscuredVector2Int keeps its components encrypted and converts implicitly to and
        /// from Vector2Int, which this struct does not.
        /// </summary>
        public int x, y;
        public override string ToString() => $"({x}, {y})";
    }

    [Serializable]
    public struct ObscuredVector3Int
    {
        public int x, y, z;
        public override string ToString() => $"({x}, {y}, {z})";
    }

    [Serializable]
    public struct ObscuredQuaternion
    {
        private Quaternion value;
        public static implicit operator ObscuredQuaternion(Quaternion v) => new ObscuredQuaternion { value = v };
        public static implicit operator Quaternion(ObscuredQuaternion o) => o.value;
        public override string ToString() => value.ToString();
    }
}
