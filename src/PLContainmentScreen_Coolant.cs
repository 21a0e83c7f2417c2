/*
 * Builds the coolant controls of a containment system: SetupUI fetches two toggles and two sliders
 * by parameter name and places them on a 512 by 512 panel. Update refreshes the panel for the
 * COOLANT category and then each control. DoInput scales the mouse position by 512, converts it to
 * panel space and passes it to all four controls.
 */
using UnityEngine;

public class PLContainmentScreen_Coolant : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		base.ScreenID = ScreenIDs.PLContainmentScreen_Coolant;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.MyPanel = this.CreatePanel("Coolant", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.ThermalRegulation = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.THERMAL_REGULATION) as ContainmentSystemParameter_Toggle);
		// The as cast gives null rather than an exception if the parameter is not a slider.
		this.AntiFreezeMix = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.ANTIFREEZE_MIX) as ContainmentSystemParameter_Slider);
		this.CoolantMixerSpeed = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.COOLANT_MIXER_SPEED) as ContainmentSystemParameter_Slider);
		this.CoolantMixerPower = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.COOLANT_MIXER_POWER) as ContainmentSystemParameter_Toggle);
		// The rows share x 100 and width 360 and sit 100 apart, from y -100 to -400. The first
		// toggle is 30 high, while both sliders and the second toggle get 60.
		this.ContainmentSysParameter_CreateUI(this.ThermalRegulation, new Rect(100f, -100f, 360f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.AntiFreezeMix, new Rect(100f, -200f, 360f, 60f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.CoolantMixerSpeed, new Rect(100f, -300f, 360f, 60f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.CoolantMixerPower, new Rect(100f, -400f, 360f, 60f), this.MyPanel);
	}

	public override bool UIIsSetup()
	{
		// Becomes true once SetupUI has created MyPanel.
		return base.UIIsSetup() && this.MyPanel != null;
	}

	public override void Update()
	{
		base.Update();
		this.ContainmentSys_ScreenUpdate_Base(this.MyPanel, ContainmentSystemParameterCategory.COOLANT, this.ContainmentSystem);
		this.ContainmentSysParameter_UIUpdate(this.ThermalRegulation);
		this.ContainmentSysParameter_UIUpdate(this.AntiFreezeMix);
		this.ContainmentSysParameter_UIUpdate(this.CoolantMixerSpeed);
		this.ContainmentSysParameter_UIUpdate(this.CoolantMixerPower);
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		// For example, a location of (1, 0.5) becomes (512, 256) before screenPointToUI.
		Vector2 vector = this.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		this.ContainmentSysParameter_UIInput(this.ThermalRegulation, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.AntiFreezeMix, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.CoolantMixerSpeed, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.CoolantMixerPower, inCapturingMouse, vector, targetScreen);
	}

	/// <summary>
	/// Must be set before SetupUI, which reads the parameters from it.
	/// </summary>
	public PLContainmentSystem ContainmentSystem;

	private UISprite MyPanel;

	private ContainmentSystemParameter_Toggle ThermalRegulation;

	private ContainmentSystemParameter_Slider AntiFreezeMix;

	private ContainmentSystemParameter_Slider CoolantMixerSpeed;

	private ContainmentSystemParameter_Toggle CoolantMixerPower;
}
