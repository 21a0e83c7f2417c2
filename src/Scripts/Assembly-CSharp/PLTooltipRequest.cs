/*
 * Holds the ware, cursor position and optional price for one tooltip, and draws it with
 * immediate-mode GUI. Draw lays out a fixed 420 × 250 box beside the cursor, clamps it onto the
 * screen, and fills it with labels from the ware's name, icon, stat lines and description. A price
 * of -1 means no price line is drawn.
 */
using UnityEngine;

public class PLTooltipRequest
{
    public PLTooltipRequest(PLWare inComp, Vector2 inMousePos, int inPrice = -1)
    {
        this.Ware = inComp;
        this.MousePos = inMousePos;
        this.Price = inPrice;
    }

    public virtual void Draw()
    {
        if (this.Ware != null)
        {
            float num = 250f;
            float num2 = 420f;
            float num3 = 3f;
            float num4 = 4f;
            // Everything is drawn only on Repaint events. Layout and input events draw nothing.
            if (Event.current.type == EventType.Repaint)
            {
                // The box starts 3 × (4 + 4) = 24 px right of the cursor and 15 px below it.
                this.tooltipRect = new Rect(this.MousePos.x + num3 * (4f + num4), this.MousePos.y + 15f, num2, num);
                // Keeps the border on screen. On a 1920-wide screen x stays between 15 and 1920 −
                // 426 = 1494, and y between 3 and Screen.height − 256.
                this.tooltipRect.x = Mathf.Clamp(this.tooltipRect.x, num3 * (1f + num4), (float)Screen.width - (num2 + num3 * 2f));
                this.tooltipRect.y = Mathf.Clamp(this.tooltipRect.y, num3, (float)Screen.height - (num + num3 * 2f));
                // The frame reaches 15 px left of the box (3 × (1 + 4)) and 3 px past every other
                // edge. The width grows by 18 and the height by 6.
                Rect rect = new Rect(this.tooltipRect.x - num3 * (1f + num4), this.tooltipRect.y - num3, this.tooltipRect.width + num3 * (2f + num4), this.tooltipRect.height + num3 * 2f);
                Color colorBGForWare = Color.white;
                colorBGForWare = PLGlobal.GetColorBGForWare(this.Ware);
                Graphics.DrawTexture(rect, PLGlobal.Instance.WhitePixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, colorBGForWare);
                // A black pixel stays black under any tint, so the colour shows only in the frame.
                Graphics.DrawTexture(this.tooltipRect, PLGlobal.Instance.BlackPixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, colorBGForWare);
                GUI.color = colorBGForWare;
                // Contraband wins over Experimental, so at most one tag is drawn.
                if (this.Ware.Contraband)
                {
                    GUI.Label(new Rect(this.tooltipRect.x + 10f, this.tooltipRect.y + 12f, num2 - 20f, 50f), "CONTRABAND", PLGlobal.Instance.guiStyleComponentMenuExtraLineRight);
                }
                else if (this.Ware.Experimental)
                {
                    GUI.Label(new Rect(this.tooltipRect.x + 10f, this.tooltipRect.y + 12f, num2 - 20f, 50f), "EXPERIMENTAL", PLGlobal.Instance.guiStyleComponentMenuExtraLineRight);
                }
                GUI.Label(new Rect(this.tooltipRect.x + 10f, this.tooltipRect.y + 22f, num2 - 20f, 50f), this.Ware.GetItemName(false), PLGlobal.Instance.guiStyleComponentMenuSlotTitle);
                // The icon starts 60 px down and is 64 px square. 120 is the height of the
                // description area, so the stat rows start 180 px down.
                float num5 = 60f;
                float num6 = 120f;
                float num7 = 64f;
                GUI.DrawTexture(new Rect(this.tooltipRect.x + 10f, this.tooltipRect.y + num5, num7, num7), this.Ware.IconTexture());
                GUI.color = Color.white;
                // The label and value columns sit at x + 10 and x + 129. The extra-line pair
                // repeats them 210 px further right. Each left string must have its lines in step
                // with its right string.
                GUI.Label(new Rect(this.tooltipRect.x + 10f, this.tooltipRect.y + num5 + num6, 165f, num7), this.Ware.GetStatLineLeft(), PLGlobal.Instance.guiStyleComponentMenuExtraLineLeft);
                GUI.Label(new Rect(this.tooltipRect.x + 65f + num7, this.tooltipRect.y + num5 + num6, 60f, num7), this.Ware.GetStatLineRight(), PLGlobal.Instance.guiStyleComponentMenuExtraLineRight);
                GUI.Label(new Rect(this.tooltipRect.x + 10f + 210f, this.tooltipRect.y + num5 + num6, 165f, num7), this.Ware.GetExtraLineLeft(), PLGlobal.Instance.guiStyleComponentMenuExtraLineLeft);
                GUI.Label(new Rect(this.tooltipRect.x + 65f + num7 + 210f, this.tooltipRect.y + num5 + num6, 60f, num7), this.Ware.GetExtraLineRight(), PLGlobal.Instance.guiStyleComponentMenuExtraLineRight);
                GUI.Label(new Rect(this.tooltipRect.x + 20f + num7, this.tooltipRect.y + 70f, num2 - 30f - num7, num6), this.Ware.Desc, PLGlobal.Instance.guiStyleMenuExtraSmallLabel);
                if (this.Price != -1)
                {
                    GUI.color = Color.yellow;
                    // N0 adds group separators for the current culture, e.g. 2500 shows as "2,500
                    // Cr" in English cultures.
                    GUI.Label(new Rect(this.tooltipRect.x + 10f, this.tooltipRect.y + 40f, 200f, 30f), this.Price.ToString("N0") + " Cr", PLGlobal.Instance.guiStyleTraderItemPrice);
                    GUI.color = Color.white;
                }
            }
        }
    }

    public PLWare Ware;

    public int Price;

    public Vector2 MousePos;

    public GameObject VisualObj;

    protected Rect tooltipRect;
}
