/*
 * Lets the user pick which joystick axis feeds an input action, invert it, clear it or set its
 * offset. Draw lists ten axes per named joystick, brightening each button by how much that axis
 * moved lately, and picking one writes it to the axis and closes the menu. Update copies the
 * offset slider into the axis and decays the movement values.
 */
using System.Collections.Generic;

using TeamUtility.IO;

using UnityEngine;

public class PLSetupJoystickAxisMenu : PLMenu
{
	public PLSetupJoystickAxisMenu(PLInputAction inAction, PLInputAxis inAxis)
	{
		this.MyAxis = inAxis;
		this.MyAction = inAction;
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		this.MenuTitle = "Setup Joystick Axis (" + this.MyAction.Name + ")";
		this.OffsetSlider = new PLSlider(this, this.OffsetToSliderValue(this.MyAxis.Offset));
	}

	/// <summary>
	/// Maps an offset in -1..1 to a slider value in 0..1: an offset of -0.4 gives 0.3, and
	/// SliderValueToOffset reverses it.
	/// </summary>
	private float OffsetToSliderValue(float inOffset)
	{
		return (inOffset + 1f) * 0.5f;
	}

	private float SliderValueToOffset(float inSliderValue)
	{
		return (inSliderValue - 0.5f) * 2f;
	}

	public override void Draw(bool inputEnabled = true)
	{
		base.Draw(inputEnabled);
		if (GUI.Button(new Rect(this.BorderRect.x + this.borderMargin, this.BorderRect.yMax - 32f - this.borderMargin, 80f, 32f), "Back", PLGlobal.Instance.guiStyleMenuButton) && inputEnabled)
		{
			this.MainMenu.CloseActiveMenu();
		}
		float num = 50f;
		float num2 = 50f;
		this.MyAxis.Invert = GUI.Toggle(new Rect(this.BorderRect.x + num2, this.BorderRect.y + num, 240f, 30f), this.MyAxis.Invert, "Invert Axis");
		num += 50f;
		if (GUI.Button(new Rect(this.BorderRect.x + num2, this.BorderRect.y + num, 240f, 30f), "None", PLGlobal.Instance.guiStyleControlMenu_ControlDesc))
		{
			// ID "-1" marks the axis as unassigned, shown as None in the controls menu.
			this.MyAxis.ID = "-1";
			PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
			return;
		}
		if (this.MyAxis != null)
		{
			GUI.Label(new Rect(this.BorderRect.x + num2 + 300f, this.BorderRect.y + num, 100f, 30f), "Offset (" + this.MyAxis.Offset.ToString("0.0") + ")");
			this.OffsetSlider.Draw(new Rect(this.BorderRect.x + num2 + 380f, this.BorderRect.y + num, 240f, 30f), inputEnabled);
		}
		num += 50f;
		int num3 = 0;
		// num3 counts every joystick name, empty ones included, so it stays the joystick's
		// position in this list, which the "joy_N_axis_i" names use.
		foreach (string b in InputManager.GetJoystickNames())
		{
			if (b != "")
			{
				// Each shown joystick gets its own column, 250 units right of the previous one,
				// starting 150 below the border top.
				num = 150f;
				GUI.Label(new Rect(this.BorderRect.x + num2, this.BorderRect.y + num, 360f, 30f), b, PLGlobal.Instance.guiStyleControlMenu_ControlName);
				num += 25f;
				for (int i = 0; i < 10; i++)
				{
					string text = "joy_" + num3 + "_axis_" + i;
					if (!this.CachedAxisValueDelta.ContainsKey(text))
					{
						this.CachedAxisValueDelta.Add(text, 0f);
						this.CachedAxisValue.Add(text, 0f);
					}
					// Accumulates how far the raw axis value moved since the last draw.
					this.CachedAxisValueDelta[text] += Mathf.Abs(Input.GetAxisRaw(text) - this.CachedAxisValue[text]);
					this.CachedAxisValue[text] = Input.GetAxisRaw(text);
					Color color = Color.white;
					if (this.MyAxis.ID == i.ToString() && this.MyAxis.JoystickID == num3)
					{
						color = new Color(0.5f, 0.5f, 1f);
					}
					// Brightness is 0.7 at rest and full once the accumulated movement reaches 1:
					// 0.7 + 1² × 0.3.
					GUI.color = color * Mathf.Clamp01(0.7f + Mathf.Pow(this.CachedAxisValueDelta[text], 2f) * 0.3f);
					if (GUI.Button(new Rect(this.BorderRect.x + num2, this.BorderRect.y + num, 240f, 30f), "Joystick Axis " + i.ToString() + "   =  " + Input.GetAxisRaw(text).ToString("0.0"), PLGlobal.Instance.guiStyleControlMenu_ControlDesc))
					{
						this.MyAxis.ID = i.ToString();
						this.MyAxis.JoystickID = num3;
						PLNetworkManager.Instance.MainMenu.CloseActiveMenu();
						return;
					}
					GUI.color = Color.white;
					num += 35f;
				}
				num2 += 250f;
			}
			num3++;
		}
	}

	public override void Update()
	{
		base.Update();
		if (this.MyAxis != null)
		{
			// The slider value overwrites the axis offset every frame.
			this.MyAxis.Offset = this.SliderValueToOffset(this.OffsetSlider.CurrentValue);
		}
		// Keys are copied first so the dictionary is not enumerated while its values are
		// rewritten.
		List<string> list = new List<string>();
		foreach (string item in this.CachedAxisValueDelta.Keys)
		{
			list.Add(item);
		}
		foreach (string text in list)
		{
			this.CachedAxisValueDelta[text] = Mathf.Clamp01(this.CachedAxisValueDelta[text]);
			// Clamped to 0..1, then moved toward 0 by a fraction of deltaTime each frame, e.g. 1
			// at 60 fps drops to about 0.98.
			this.CachedAxisValueDelta[text] = Mathf.Lerp(this.CachedAxisValueDelta[text], 0f, Time.deltaTime);
		}
	}

	private PLInputAxis MyAxis;

	private PLInputAction MyAction;

	private PLSlider OffsetSlider;

	private Dictionary<string, float> CachedAxisValue = new Dictionary<string, float>();

	private Dictionary<string, float> CachedAxisValueDelta = new Dictionary<string, float>();
}
