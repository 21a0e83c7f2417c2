// Stand-in for the Unity engine (UnityEngine): Color, Color32 and ColorUtility, with real colour arithmetic.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);

        public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;

        public static Color Lerp(Color a, Color b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Color LerpUnclamped(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

        public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        public static Color operator *(Color a, float f) => new Color(a.r * f, a.g * f, a.b * f, a.a * f);
        public static Color operator /(Color a, float f) => new Color(a.r / f, a.g / f, a.b / f, a.a / f);
        public static bool operator ==(Color a, Color b) => (Vector4)a == (Vector4)b;
        public static bool operator !=(Color a, Color b) => !(a == b);
        /// <summary>
        /// Unity also converts a Vector4 back to a Color implicitly. Only the Color-to-Vector4
        /// direction exists here.
        /// </summary>
        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);

        public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
        public override bool Equals(object other) => other is Color c && Equals(c);
        public override int GetHashCode() => ((Vector4)this).GetHashCode();
        public override string ToString() => string.Format("RGBA({0}, {1}, {2}, {3})",
            r.ToString("F3", CultureInfo.InvariantCulture), g.ToString("F3", CultureInfo.InvariantCulture), b.ToString("F3", CultureInfo.InvariantCulture), a.ToString("F3", CultureInfo.InvariantCulture));
    }

    [Serializable]
    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString;
            // Unity also accepts a fixed set of colour names without a '#', such as "red" or
            // "cyan". Here any string not starting with '#' fails.
            if (s[0] != '#') return false;
            s = s.Substring(1);
            foreach (char ch in s) if (!Uri.IsHexDigit(ch)) return false;
            int H(int i, int n) => n == 1 ? Convert.ToInt32(new string(s[i], 2), 16) : Convert.ToInt32(s.Substring(i, 2), 16);
            switch (s.Length)
            {
                case 3: color = new Color32((byte)H(0, 1), (byte)H(1, 1), (byte)H(2, 1), 255); return true;
                case 4: color = new Color32((byte)H(0, 1), (byte)H(1, 1), (byte)H(2, 1), (byte)H(3, 1)); return true;
                case 6: color = new Color32((byte)H(0, 2), (byte)H(2, 2), (byte)H(4, 2), 255); return true;
                case 8: color = new Color32((byte)H(0, 2), (byte)H(2, 2), (byte)H(4, 2), (byte)H(6, 2)); return true;
                default: return false;
            }
        }
    }
}
