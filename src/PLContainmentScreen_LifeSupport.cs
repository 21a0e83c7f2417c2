/*
 * Builds the life-support controls of a containment system: two toggles, three sliders and one
 * multiple-choice control, fetched by parameter name in SetupUI and laid out on a 512 by 512
 * panel. Update runs the shared refresh for the LIFE_SUPPORT category and then refreshes each
 * control. DoInput turns the mouse location into panel coordinates and offers it to all six
 * controls.
 */
using UnityEngine;

public class PLContainmentScreen_LifeSupport : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		base.ScreenID = ScreenIDs.PLContainmentScreen_LifeSupport;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.MyPanel = this.CreatePanel("Life Support", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		// Each lookup uses as, so a parameter stored under a different type leaves its field null.
		this.Vent_Toggle = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.VENT) as ContainmentSystemParameter_Toggle);
		this.AutoFood_Toggle = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.AUTO_FOOD_DIST) as ContainmentSystemParameter_Toggle);
		this.Oxygen_Slider = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.OXYGEN) as ContainmentSystemParameter_Slider);
		this.Nitrogen_Slider = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.NITROGEN) as ContainmentSystemParameter_Slider);
		this.Methane_Slider = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.METHANE) as ContainmentSystemParameter_Slider);
		this.Respirator = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.RESPIRATOR) as ContainmentSystemParameter_MultipleChoice);
		// The toggles are full-width rows (x 14, width 460) at y -70 and -120. The three sliders
		// are 40 high at x 55, 70 apart (-180, -250, -320). The multiple-choice control sits on
		// the right at x 280, 200 wide and 60 high, at y -415.
		this.ContainmentSysParameter_CreateUI(this.Vent_Toggle, new Rect(14f, -70f, 460f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.AutoFood_Toggle, new Rect(14f, -120f, 460f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.Oxygen_Slider, new Rect(55f, -180f, 400f, 40f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.Nitrogen_Slider, new Rect(55f, -250f, 400f, 40f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.Methane_Slider, new Rect(55f, -320f, 400f, 40f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.Respirator, new Rect(280f, -415f, 200f, 60f), this.MyPanel);
	}

	public override bool UIIsSetup()
	{
		// False until SetupUI has created MyPanel.
		return base.UIIsSetup() && this.MyPanel != null;
	}

	public override void Update()
	{
		base.Update();
		// The category passed here ties this screen to the life-support parameters in the shared
		// refresh.
		this.ContainmentSys_ScreenUpdate_Base(this.MyPanel, ContainmentSystemParameterCategory.LIFE_SUPPORT, this.ContainmentSystem);
		this.ContainmentSysParameter_UIUpdate(this.Vent_Toggle);
		this.ContainmentSysParameter_UIUpdate(this.AutoFood_Toggle);
		this.ContainmentSysParameter_UIUpdate(this.Oxygen_Slider);
		this.ContainmentSysParameter_UIUpdate(this.Nitrogen_Slider);
		this.ContainmentSysParameter_UIUpdate(this.Methane_Slider);
		this.ContainmentSysParameter_UIUpdate(this.Respirator);
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		// The 512 scale matches the panel size; (0.25, 0.75) becomes (128, 384) before conversion.
		Vector2 vector = this.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		this.ContainmentSysParameter_UIInput(this.Vent_Toggle, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.AutoFood_Toggle, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.Oxygen_Slider, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.Nitrogen_Slider, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.Methane_Slider, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.Respirator, inCapturingMouse, vector, targetScreen);
	}

	/// <summary>
	/// Must be assigned before SetupUI; it is also read on every Update.
	/// </summary>
	public PLContainmentSystem ContainmentSystem;

	private UISprite MyPanel;

	private ContainmentSystemParameter_Toggle Vent_Toggle;

	private ContainmentSystemParameter_Toggle AutoFood_Toggle;

	private ContainmentSystemParameter_Slider Oxygen_Slider;

	private ContainmentSystemParameter_Slider Nitrogen_Slider;

	private ContainmentSystemParameter_Slider Methane_Slider;

	private ContainmentSystemParameter_MultipleChoice Respirator;
}
