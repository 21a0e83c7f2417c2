// Stand-in for CodeStage Anti-Cheat Toolkit (ACTk): ObscuredVector3, a Vector3 that holds its value.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredVector3
    {
        private Vector3 value;

        public Vector3 GetDecrypted() => value;
        public float x => value.x;
        public float y => value.y;
        public float z => value.z;
        public static implicit operator ObscuredVector3(Vector3 v) => new ObscuredVector3 { value = v };
        public static implicit operator Vector3(ObscuredVector3 o) => o.value;
        public override string ToString() => value.ToString();
    }
}
