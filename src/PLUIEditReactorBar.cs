/*
 * Drives one reactor power-limit bar picked by MyID. Each OnInput call reads the limit and usage
 * through delegates, sizes the bar from this conduit's max usage against the largest conduit
 * input, and places a triangle marker at the limit. Pressing over the bar sets a new stepped limit
 * from the cursor and reports it to the screen, with sounds and an audio parameter marking the
 * press and release. The bar flashes red while the reactor temperature is critical.
 */
using UnityEngine;

public class PLUIEditableReactorEditBar
{
	public PLUIEditableReactorEditBar(PLUIScreen inScreen)
	{
		this.MyScreen = inScreen;
	}

	public static float ApplyStepping(float inFloat)
	{
		// Rounds to the nearest 1/25, so 0.47 becomes round(11.75) / 25 = 0.48.
		return (float)Mathf.Round(inFloat * 25f) / 25f;
	}

	public void OnInput(Vector2 mousePos, float maxConduitInput, bool inCapturingMouse)
	{
		Rect uirectOfWidget = this.MyScreen.GetUIRectOfWidget(this.BarBG);
		this.MyLimit = PLUIEditableReactorEditBar.ApplyStepping(this.MyGetValueFunction(this.MyID));
		// Infinity passes through ApplyStepping unchanged and is shown as a full limit of 1.
		if (this.MyLimit == float.PositiveInfinity)
		{
			this.MyLimit = 1f;
		}
		float usageLevel = this.MyGetUsageValueFunction(this.MyID);
		float maxUsageOfConduitID = this.MyScreen.MyScreenHubBase.OptionalShipInfo.MyStats.GetMaxUsageOfConduitID(this.MyID);
		// A zero input is swapped for 0.0001 to avoid dividing by zero. For example, a max usage
		// of 50 against an input of 100 gives 0.5 × 300 = 150 pixels.
		float barWidth = Mathf.Clamp01(maxUsageOfConduitID / ((maxConduitInput == 0f) ? 0.0001f : maxConduitInput)) * 300f;
		int barHeight = 50;
		this.BarBG.width = (int)barWidth;
		this.BarInnerBG.width = this.BarBG.width - 4;
		this.BarUsage.width = (int)(barWidth * usageLevel);
		if (this.BarLimitTriangle.cachedTransform != null)
		{
			this.BarLimitTriangle.cachedTransform.localPosition = new Vector3(barWidth * this.MyLimit - 8f, 12f, 0f);
		}
		if (PLUIScreen.PointWithinUIRect(mousePos, uirectOfWidget) && inCapturingMouse)
		{
			if (PLInput.Instance.GetButton(PLInputBase.EInputActionName.CLICK))
			{
				// isSelected marks the first frame of a press, so the select sound and parameter
				// are sent once per press. Releasing over the bar sends the release sound and
				// clears the flag.
				if (!this.isSelected)
				{
					PLMusic.PostEvent(this.UISelectSound, this.MyScreen.gameObject);
					this.isSelected = true;
					AkSoundEngine.SetRTPCValue(this.PowerLevelRTPC, this.MyLimit, this.MyScreen.gameObject);
				}
				// This divides by barWidth rather than the widget rect's width, so the limit is
				// the cursor's fraction of the drawn bar.
				float newLimit = PLUIEditableReactorEditBar.ApplyStepping((mousePos.x - uirectOfWidget.x) / barWidth);
				if (this.MyLimit != newLimit)
				{
					this.MyLimit = newLimit;
					this.MyScreen.OnEditValue(this, true);
				}
			}
			else if (this.isSelected)
			{
				AkSoundEngine.SetRTPCValue(this.PowerLevelRTPC, this.MyLimit, this.MyScreen.gameObject);
				PLMusic.PostEvent(this.UIReleaseSound, this.MyScreen.gameObject);
				this.isSelected = false;
			}
		}
		this.BarBG.height = barHeight;
		this.BarInnerBG.height = barHeight - 4;
		this.BarUsage.height = barHeight;
		if (this.MyScreen.MyScreenHubBase.OptionalShipInfo != null && this.MyScreen.MyScreenHubBase.OptionalShipInfo.IsReactorTempCritical())
		{
			// The bar alternates between full red and 80% red every quarter second.
			if (Time.time % 0.5f < 0.25f)
			{
				this.BarBG.color = Color.red;
				this.BarUsage.color = Color.red;
				return;
			}
			this.BarBG.color = Color.red * 0.8f;
			this.BarUsage.color = Color.red * 0.8f;
			return;
		}
		else
		{
			this.BarBG.color = PLUIScreen.UI_PoweredBlue;
			this.BarUsage.color = PLUIScreen.UI_PoweredBlue;
			return;
		}
	}

	public UITexture BarBG;

	public UITexture BarInnerBG;

	public UITexture BarUsage;

	public UITexture BarLimitTriangle;

	public PLUIScreen MyScreen;

	public float MyLimit;

	public int MyID;

	public PLEngineerReactorScreen.GetPowerLevel MyGetValueFunction;

	public PLEngineerReactorScreen.GetPowerUsageLevel MyGetUsageValueFunction;

	public bool isSelected;

	public Color ZeroColor = new Color(0.6f, 0f, 0f, 1f);

	public Color FullColor = new Color(0f, 0.5f, 0f, 1f);

	public string UISelectSound = "play_sx_ui_ship_generic_slider_click";

	public string UIReleaseSound = "play_sx_ui_ship_generic_slider_tonal";

	public string PowerLevelRTPC = "ui_powerLevel";
}
