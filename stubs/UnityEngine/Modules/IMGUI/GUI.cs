// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI (GUI, GUIUtility, GUIStyle, GUIContent, Event, Gizmos).
// Nothing is drawn and no input reaches these controls: buttons are never clicked, fields hand back the value they were given.
using System;

namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static int depth { get; set; }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Button(Rect position, string text) => false;
        public static bool Button(Rect position, string text, GUIStyle style) => false;
        public static bool Toggle(Rect position, bool value, string text) => value;
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => value;
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) => text;
        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) => password;
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            Vector3 p = pivotPoint;
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public GUIContent(string text) { this.text = text; }
    }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        // No glyph metrics exist here: text is measured with a fixed advance of half the font size and a line height of 1.2 times it.
        float Size => fontSize > 0 ? fontSize : 13f;
        float LineHeight => Mathf.Round(Size * 1.2f);

        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content.text ?? "").Split('\n');
            int longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * Size * 0.5f, lines.Length * LineHeight);
        }

        /// <summary>
        /// Wrapping here cuts each line into fixed runs of characters rather than at word breaks,
        /// as Unity does with real glyph widths: with fontSize 10 and width 40, perLine is 8, so a
        /// 20-character line takes 3 rows of 12 pixels, 36 in all. A fontSize of 0 is measured as
        /// 13 here, whereas Unity then takes the font's own size.
        /// </summary>
        public float CalcHeight(GUIContent content, float width)
        {
            int perLine = Math.Max(1, (int)(width / (Size * 0.5f)));
            int lines = 0;
            foreach (var l in (content.text ?? "").Split('\n'))
                lines += wordWrap ? Math.Max(1, (l.Length + perLine - 1) / perLine) : 1;
            return lines * LineHeight;
        }
    }

    public enum EventType { Repaint = 7 }

    public class Event
    {
        public static Event current { get; set; }
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }
}
