/*
 * Builds the material-research controls of a containment system: SetupUI fetches two
 * multiple-choice controls, a slider and three toggles by parameter name and places them in one
 * column on a 512 by 512 panel. Update refreshes the panel for the MAT_RESEARCH category and then
 * each control. DoInput maps the mouse location to panel coordinates and hands it to all six
 * controls.
 */
using UnityEngine;

public class PLContainmentScreen_MaterialResearch : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		base.ScreenID = ScreenIDs.PLContainmentScreen_MaterialResearch;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.MyPanel = this.CreatePanel("Material Research", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		// A parameter whose stored type differs from the cast leaves its field null, because as
		// does not throw.
		this.NanoBot_Sensitivity = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.NANOBOT_SENS) as ContainmentSystemParameter_MultipleChoice);
		this.NanoBot_Mode = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.NANOBOT_MODE) as ContainmentSystemParameter_MultipleChoice);
		this.CompositeScanner_Power = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.COMPOSITESCANNER_POWER) as ContainmentSystemParameter_Slider);
		this.Fullerene_Composer_Enabled = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.FULLERENE_COMPOSER) as ContainmentSystemParameter_Toggle);
		this.BioMaterial_Composer_Enabled = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.BIOMAT_COMPOSER) as ContainmentSystemParameter_Toggle);
		this.DeepTissueScanner_Enabled = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.DEEP_TISSUE_SCANNER) as ContainmentSystemParameter_Toggle);
		// Unlike the other containment screens, all six controls share one column (x 52, width
		// 400, height 30), stepping 60 down from y -70 to -370. That includes the slider, which
		// therefore gets only 30 units of height.
		this.ContainmentSysParameter_CreateUI(this.NanoBot_Sensitivity, new Rect(52f, -70f, 400f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.NanoBot_Mode, new Rect(52f, -130f, 400f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.CompositeScanner_Power, new Rect(52f, -190f, 400f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.Fullerene_Composer_Enabled, new Rect(52f, -250f, 400f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.BioMaterial_Composer_Enabled, new Rect(52f, -310f, 400f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.DeepTissueScanner_Enabled, new Rect(52f, -370f, 400f, 30f), this.MyPanel);
	}

	public override bool UIIsSetup()
	{
		// True once MyPanel exists, which SetupUI ensures.
		return base.UIIsSetup() && this.MyPanel != null;
	}

	public override void Update()
	{
		base.Update();
		// The shared panel refresh comes first, followed by a per-control refresh in the same
		// order as the layout.
		this.ContainmentSys_ScreenUpdate_Base(this.MyPanel, ContainmentSystemParameterCategory.MAT_RESEARCH, this.ContainmentSystem);
		this.ContainmentSysParameter_UIUpdate(this.NanoBot_Sensitivity);
		this.ContainmentSysParameter_UIUpdate(this.NanoBot_Mode);
		this.ContainmentSysParameter_UIUpdate(this.CompositeScanner_Power);
		this.ContainmentSysParameter_UIUpdate(this.Fullerene_Composer_Enabled);
		this.ContainmentSysParameter_UIUpdate(this.BioMaterial_Composer_Enabled);
		this.ContainmentSysParameter_UIUpdate(this.DeepTissueScanner_Enabled);
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		// The mouse location is scaled by 512 before screenPointToUI; (0.1, 0.9) becomes (51.2,
		// 460.8).
		Vector2 vector = this.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		this.ContainmentSysParameter_UIInput(this.NanoBot_Sensitivity, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.NanoBot_Mode, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.CompositeScanner_Power, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.Fullerene_Composer_Enabled, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.BioMaterial_Composer_Enabled, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.DeepTissueScanner_Enabled, inCapturingMouse, vector, targetScreen);
	}

	/// <summary>
	/// Read by SetupUI for the lookups and by Update, so it must be assigned before setup.
	/// </summary>
	public PLContainmentSystem ContainmentSystem;

	private UISprite MyPanel;

	private ContainmentSystemParameter_MultipleChoice NanoBot_Sensitivity;

	private ContainmentSystemParameter_MultipleChoice NanoBot_Mode;

	private ContainmentSystemParameter_Slider CompositeScanner_Power;

	private ContainmentSystemParameter_Toggle Fullerene_Composer_Enabled;

	private ContainmentSystemParameter_Toggle BioMaterial_Composer_Enabled;

	private ContainmentSystemParameter_Toggle DeepTissueScanner_Enabled;
}
