// Stand-in for NGUI: UILabel, a text widget (text and its settings are kept; no glyphs are laid out).
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = "";
    [SerializeField] Font mTrueTypeFont;
    [SerializeField] int mFontSize = 16;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] int mSpacingX;
    [SerializeField] int mSpacingY;
    [SerializeField] int mMaxLineCount;

    /// <summary>
    /// These setters only store the value, while NGUI's also mark the label for reprocessing and
    /// redrawing.
    /// </summary>
    public string text { get => mText; set => mText = value ?? ""; }
    public Font trueTypeFont { get => mTrueTypeFont; set => mTrueTypeFont = value; }
    public int fontSize { get => mFontSize; set => mFontSize = Mathf.Clamp(value, 0, 256); }
    public Overflow overflowMethod { get => mOverflow; set => mOverflow = value; }
    public int spacingX { get => mSpacingX; set => mSpacingX = value; }
    public int spacingY { get => mSpacingY; set => mSpacingY = value; }
    public int maxLineCount { get => mMaxLineCount; set => mMaxLineCount = value; }
    public bool multiLine { get => mMaxLineCount != 1; set { if ((mMaxLineCount != 1) != value) mMaxLineCount = value ? 0 : 1; } }
}
