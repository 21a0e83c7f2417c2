// Stand-in for the A* Pathfinding Project (Pathfinding): Int3, integer node coordinates (1 unit = 1/1000 world unit).
using System;
using UnityEngine;

namespace Pathfinding
{
    public struct Int3 : IEquatable<Int3>
    {
        const float FloatPrecision = 1000f, PrecisionFactor = 0.001f;

        public int x, y, z;

        public Int3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
        public Int3(Vector3 p) { x = Mathf.RoundToInt(p.x * FloatPrecision); y = Mathf.RoundToInt(p.y * FloatPrecision); z = Mathf.RoundToInt(p.z * FloatPrecision); }

        public static explicit operator Int3(Vector3 p) => new Int3(p);
        public static explicit operator Vector3(Int3 i) => new Vector3(i.x * PrecisionFactor, i.y * PrecisionFactor, i.z * PrecisionFactor);
        public static bool operator ==(Int3 a, Int3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Int3 a, Int3 b) => !(a == b);
        public bool Equals(Int3 o) => this == o;
        public override bool Equals(object o) => o is Int3 i && this == i;
        public override int GetHashCode() => x * 73856093 ^ y * 19349663 ^ z * 83492791;
        public override string ToString() => "( " + x + ", " + y + ", " + z + ")";
    }
}
