/*
 * Draws a horizontal bar whose fill tracks a value read through a getter delegate on each OnInput
 * call. While the mouse is over the bar and captured, a second sprite previews the fraction under
 * the cursor, and a click stores that fraction and reports it to the owning screen.
 */
using UnityEngine;

public class PLUIEditableHorizontalBar
{
	public PLUIEditableHorizontalBar(PLUIScreen inScreen)
	{
		this.MyScreen = inScreen;
	}

	/// <summary>
	/// Rounds up to the next tenth, so 0.43 becomes ceil(4.3) / 10 = 0.5.
	/// </summary>
	private float ApplyStepping(float inFloat)
	{
		return (float)Mathf.CeilToInt(inFloat * 10f) / 10f;
	}

	public void OnInput(Vector2 mousePos, bool inCapturingMouse)
	{
		Rect uirectOfWidget = this.MyScreen.GetUIRectOfWidget(this.BarOverSprite);
		// The value is reloaded on every call, so a clicked value stays in MyValue only until the
		// next call.
		this.MyValue = this.ApplyStepping(this.MyGetValueFunction());
		this.BarOverFilledSprite.fillAmount = this.MyValue;
		// The label shows double the value, so 0.5 reads 100%.
		this.BarLabel.text = Mathf.RoundToInt(200f * this.MyValue).ToString() + "%";
		// Color.Lerp clamps t, so values up to 0.5 stay FullColor and only values from 0.5 to 1
		// blend toward ZeroColor.
		this.BarOverFilledSprite.color = Color.Lerp(this.FullColor, this.ZeroColor, (this.MyValue - 0.5f) * 2f);
		if (PLUIScreen.PointWithinUIRect(mousePos, uirectOfWidget) && inCapturingMouse)
		{
			float previewValue = this.ApplyStepping((mousePos.x - uirectOfWidget.x) / uirectOfWidget.width);
			this.BarOverFilledPreviewSprite.fillAmount = previewValue;
			this.BarLabel.text = Mathf.RoundToInt(200f * previewValue).ToString() + "%";
			this.BarOverFilledSprite.color = Color.Lerp(this.BarOverFilledSprite.color, Color.black, 0.75f);
			this.BarOverFilledPreviewSprite.color = Color.Lerp(this.FullColor, this.ZeroColor, (previewValue - 0.5f) * 2f);
			this.BarOverSprite.color = Color.Lerp(this.BarOverFilledPreviewSprite.color, Color.white, 0.5f);
			if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.CLICK))
			{
				// The screen is notified only on a change, so holding the button over one spot
				// doesn't notify it repeatedly.
				if (this.MyValue != previewValue)
				{
					this.MyValue = previewValue;
					this.MyScreen.OnEditValue(this);
				}
				this.MyScreen.mouseUpFrame = false;
			}
		}
		else
		{
			this.BarLabel.text = Mathf.RoundToInt(200f * this.MyValue).ToString() + "%";
			this.BarOverSprite.color = Color.white;
			this.BarOverFilledPreviewSprite.fillAmount = 0f;
		}
	}

	public UISprite BarOverFilledSprite;

	public UISprite BarOverFilledPreviewSprite;

	public UISprite BarOverSprite;

	public UILabel BarLabel;

	public PLUIScreen MyScreen;

	public float MyValue;

	public PLUIScreen.GetFloatValue MyGetValueFunction;

	public Color ZeroColor = new Color(0.6f, 0f, 0f, 1f);

	public Color FullColor = new Color(0f, 0.5f, 0f, 1f);
}
