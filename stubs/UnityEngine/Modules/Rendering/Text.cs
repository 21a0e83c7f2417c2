// Stand-in for the Unity engine (UnityEngine): TextAsset, Font and the text layout enums.
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Only Normal and Italic exist here; Unity's FontStyle also has Bold (1) and BoldAndItalic
    /// (3).
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal = 0, Italic = 2 }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => (byte[])m_Bytes.Clone();
        public override string ToString() => text;
    }

    public class Font : Object
    {
    }
}
