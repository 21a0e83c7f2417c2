/*
 * Builds the power controls of a containment system: SetupUI fetches one toggle and four sliders
 * by parameter name and places them on a 512 by 512 panel. Update refreshes the panel for the
 * POWER category and then each control. DoInput converts the mouse location to panel space and
 * passes it to all five controls.
 */
using UnityEngine;

public class PLContainmentScreen_Power : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		base.ScreenID = ScreenIDs.PLContainmentScreen_Power;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.MyPanel = this.CreatePanel("Power", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.AllocationEqualizer = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.ALLOCATION_EQUALIZER) as ContainmentSystemParameter_Toggle);
		this.PowerDensityRegulator = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.POWER_DENSITY_REGULATOR) as ContainmentSystemParameter_Slider);
		// The three reactor outputs are separate parameters, each cast with as, so a type mismatch
		// leaves only that field null.
		this.PowerOutput_Reactor1 = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.POWER_OUTPUT_1) as ContainmentSystemParameter_Slider);
		this.PowerOutput_Reactor2 = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.POWER_OUTPUT_2) as ContainmentSystemParameter_Slider);
		this.PowerOutput_Reactor3 = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.POWER_OUTPUT_3) as ContainmentSystemParameter_Slider);
		// The toggle and the regulator slider are wide rows at the top. The three reactor sliders
		// are 120 by 120 squares side by side at y -340, with x at 20, 180 and 340, which leaves
		// 40 units between them.
		this.ContainmentSysParameter_CreateUI(this.AllocationEqualizer, new Rect(14f, -70f, 460f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.PowerDensityRegulator, new Rect(30f, -140f, 460f, 40f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.PowerOutput_Reactor1, new Rect(20f, -340f, 120f, 120f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.PowerOutput_Reactor2, new Rect(180f, -340f, 120f, 120f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.PowerOutput_Reactor3, new Rect(340f, -340f, 120f, 120f), this.MyPanel);
	}

	public override bool UIIsSetup()
	{
		// Reports setup as done only after MyPanel is created.
		return base.UIIsSetup() && this.MyPanel != null;
	}

	public override void Update()
	{
		base.Update();
		// Passing POWER selects this screen's category in the shared panel refresh.
		this.ContainmentSys_ScreenUpdate_Base(this.MyPanel, ContainmentSystemParameterCategory.POWER, this.ContainmentSystem);
		this.ContainmentSysParameter_UIUpdate(this.AllocationEqualizer);
		this.ContainmentSysParameter_UIUpdate(this.PowerDensityRegulator);
		this.ContainmentSysParameter_UIUpdate(this.PowerOutput_Reactor1);
		this.ContainmentSysParameter_UIUpdate(this.PowerOutput_Reactor2);
		this.ContainmentSysParameter_UIUpdate(this.PowerOutput_Reactor3);
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		// The incoming location is scaled by 512 before conversion; for example (0.5, 0.5) becomes
		// (256, 256).
		Vector2 vector = this.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		this.ContainmentSysParameter_UIInput(this.AllocationEqualizer, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.PowerDensityRegulator, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.PowerOutput_Reactor1, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.PowerOutput_Reactor2, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.PowerOutput_Reactor3, inCapturingMouse, vector, targetScreen);
	}

	/// <summary>
	/// Must be set before SetupUI, which reads every parameter from it.
	/// </summary>
	public PLContainmentSystem ContainmentSystem;

	private UISprite MyPanel;

	private ContainmentSystemParameter_Toggle AllocationEqualizer;

	private ContainmentSystemParameter_Slider PowerDensityRegulator;

	private ContainmentSystemParameter_Slider PowerOutput_Reactor1;

	private ContainmentSystemParameter_Slider PowerOutput_Reactor2;

	private ContainmentSystemParameter_Slider PowerOutput_Reactor3;
}
