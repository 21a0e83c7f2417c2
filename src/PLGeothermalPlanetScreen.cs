/*
 * Animates a decorative geothermal readout. It has three stacked 512x512 images that spin
 * independently, and eight pump labels in four columns of two. Update drives each image with a
 * velocity that random-walks and is clamped to -1..1. It also occasionally rerolls each pump
 * reading to a value near 100.
 */
using System;
using UnityEngine;

public class PLGeothermalPlanetScreen : PLUIScreen
{
	protected override void SetupUI()
	{
		base.SetupUI();
		this.Circle1 = base.CreateTexture(PLGlobal.Instance.GeothermalImages[0], Vector3.zero, new Vector2(512f, 512f), this.UI_White, base.MyRootPanel.transform, UIWidget.Pivot.Center);
		this.Circle2 = base.CreateTexture(PLGlobal.Instance.GeothermalImages[1], Vector3.zero, new Vector2(512f, 512f), this.UI_White, base.MyRootPanel.transform, UIWidget.Pivot.Center);
		this.Circle3 = base.CreateTexture(PLGlobal.Instance.GeothermalImages[2], Vector3.zero, new Vector2(512f, 512f), this.UI_White, base.MyRootPanel.transform, UIWidget.Pivot.Center);
		// The first loop uses i * -20 while the others use index % 2. Both give row offsets 0 and
		// -20, so each column holds two labels at y = -180 and -200.
		this.PumpLabels = new UILabel[8];
		for (int i = 0; i < 2; i++)
		{
			this.PumpLabels[i] = base.CreateLabel("", new Vector3(-250f, -180f + (float)i * -20f), 13, this.UI_White, base.MyRootPanel.transform, UIWidget.Pivot.TopLeft);
		}
		for (int j = 2; j < 4; j++)
		{
			this.PumpLabels[j] = base.CreateLabel("", new Vector3(-110f, -180f + (float)(j % 2) * -20f), 13, this.UI_White, base.MyRootPanel.transform, UIWidget.Pivot.TopLeft);
		}
		for (int k = 4; k < 6; k++)
		{
			this.PumpLabels[k] = base.CreateLabel("", new Vector3(30f, -180f + (float)(k % 2) * -20f), 13, this.UI_White, base.MyRootPanel.transform, UIWidget.Pivot.TopLeft);
		}
		for (int l = 6; l < 8; l++)
		{
			this.PumpLabels[l] = base.CreateLabel("", new Vector3(170f, -180f + (float)(l % 2) * -20f), 13, this.UI_White, base.MyRootPanel.transform, UIWidget.Pivot.TopLeft);
		}
	}

	public override bool UIIsSetup()
	{
		return base.UIIsSetup() && this.Circle1 != null;
	}

	public override void Update()
	{
		base.Update();
		// Skipped until SetupUI has run, since the images and labels do not exist before then.
		if (this.UIIsSetup())
		{
			// At full velocity the outer-to-inner images turn at 250, 150 and 50 degrees per
			// second. Velocity sign sets the direction.
			this.Circle1.transform.localRotation *= Quaternion.Euler(0f, 0f, this.Circle1Vel * 250f * Time.deltaTime);
			this.Circle2.transform.localRotation *= Quaternion.Euler(0f, 0f, this.Circle2Vel * 150f * Time.deltaTime);
			this.Circle3.transform.localRotation *= Quaternion.Euler(0f, 0f, this.Circle3Vel * 50f * Time.deltaTime);
			// Each step adds a value in (-1, 1) scaled by another random factor and by deltaTime,
			// so velocities drift smoothly instead of jumping.
			this.Circle1Vel += UnityEngine.Random.Range(-1f, 1f) * UnityEngine.Random.Range(0f, 1f) * Time.deltaTime;
			this.Circle2Vel += UnityEngine.Random.Range(-1f, 1f) * UnityEngine.Random.Range(0f, 1f) * Time.deltaTime;
			this.Circle3Vel += UnityEngine.Random.Range(-1f, 1f) * UnityEngine.Random.Range(0f, 1f) * Time.deltaTime;
			this.Circle1Vel = Mathf.Clamp(this.Circle1Vel, -1f, 1f);
			this.Circle2Vel = Mathf.Clamp(this.Circle2Vel, -1f, 1f);
			this.Circle3Vel = Mathf.Clamp(this.Circle3Vel, -1f, 1f);
			for (int i = 0; i < this.PumpLabels.Length; i++)
			{
				// Each label has a 2-in-100 chance per frame to refresh. An empty label always
				// refreshes, which fills every label on the first frame.
				if (UnityEngine.Random.Range(0, 100) < 2 || this.PumpLabels[i].text == "")
				{
					// The reading is 100 minus 7 times three random factors, so it stays between
					// 93 and 100. For example, 7*0.5*0.5*0.5 = 0.875 gives 99.125, shown as "99".
					this.PumpLabels[i].text = "P" + (i + 1).ToString() + ": " + (100f - UnityEngine.Random.Range(0f, 7f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f)).ToString("0");
				}
			}
		}
	}

	private UITexture Circle1;

	private UITexture Circle2;

	private UITexture Circle3;

	private UILabel[] PumpLabels;

	private float Circle1Vel;

	private float Circle2Vel;

	private float Circle3Vel;
}
