// Stand-in for Unity UI (UnityEngine.UI): Text — a label holding its string and font settings; its layout size comes from
// TextGenerator's character-count metric.
namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the label's text and settings and takes its sizes from TextGenerator, which, unlike
    /// Unity, counts characters and uses no font, so font changes no size here.
    /// </summary>
    public class Text : Graphic
    {
        readonly TextGenerator m_Generator = new TextGenerator(), m_LayoutGenerator = new TextGenerator();

        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public bool alignByGeometry { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool supportRichText { get; set; } = true;
        public TextAnchor alignment { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }

        /// <summary>
        /// Unlike Unity, which also passes font, alignment and best-fit values, this copies only
        /// four properties and the extents.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            fontSize = fontSize, lineSpacing = lineSpacing, richText = supportRichText,
            horizontalOverflow = horizontalOverflow, generationExtents = extents
        };

        // The generator holds the text as laid out in the current rect.
        public TextGenerator cachedTextGenerator { get { m_Generator.Populate(text, GetGenerationSettings(rectTransform.rect.size)); return m_Generator; } }
        public TextGenerator cachedTextGeneratorForLayout => m_LayoutGenerator;

        public float preferredWidth => m_LayoutGenerator.GetPreferredWidth(text, GetGenerationSettings(Vector2.zero));
        public float preferredHeight => m_LayoutGenerator.GetPreferredHeight(text, GetGenerationSettings(new Vector2(rectTransform.rect.size.x, 0f)));
    }
}

namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
    }

    // Lays text out without a font: every character is half the font size wide, a line is fontSize * lineSpacing high,
    // lines wrap at the extents' width when wrapping is on, rich-text tags take no room.
    public sealed class TextGenerator
    {
        public Rect rectExtents { get; private set; }

        static string[] Lines(string text, TextGenerationSettings s)
        {
            text = text ?? "";
            if (s.richText) text = System.Text.RegularExpressions.Regex.Replace(text, "<[^<>]*>", "");
            return text.Split('\n');
        }
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float w = 0f;
            foreach (var line in Lines(str, settings)) w = Mathf.Max(w, line.Length * settings.fontSize * 0.5f);
            return w;
        }
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            float width = settings.generationExtents.x, charW = settings.fontSize * 0.5f;
            int lines = 0;
            foreach (var line in Lines(str, settings))
                lines += settings.horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f && charW > 0f
                    ? Mathf.Max(1, Mathf.CeilToInt(line.Length * charW / width)) : 1;
            return lines * settings.fontSize * settings.lineSpacing;
        }
        /// <summary>
        /// Unlike Unity's public Populate, which returns a success flag, this one is internal and
        /// returns nothing.
        /// </summary>
        internal void Populate(string str, TextGenerationSettings settings)
        {
            float w = GetPreferredWidth(str, settings);
            if (settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0f) w = Mathf.Min(w, settings.generationExtents.x);
            rectExtents = new Rect(0f, 0f, w, string.IsNullOrEmpty(str) ? 0f : GetPreferredHeight(str, settings));
        }
    }
}
