// Stand-in for the Unity engine (UnityEngine): Random — seeded pseudo-random numbers (seed set by UnityEngine.StandIn.Settings).
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random s_Rng = new System.Random(0);

        /// <summary>
        /// NextDouble never reaches 1, so unlike Unity, whose value and float Range include the
        /// maximum, these never return the upper bound.
        /// </summary>
        public static float value => (float)s_Rng.NextDouble();
        public static float Range(float min, float max) => min + value * (max - min);
        public static int Range(int min, int max) => min == max ? min : min < max ? s_Rng.Next(min, max) : s_Rng.Next(max + 1, min + 1);
        public static float RandomRange(float min, float max) => Range(min, max);

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a)); }
        }
        public static Quaternion rotationUniform
        {
            get
            {
                float u1 = value, u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
        public static Quaternion rotation => rotationUniform;
    }
}
