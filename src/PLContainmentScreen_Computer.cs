/*
 * Builds the computer controls of a containment system on a 512 by 512 panel. SetupUI looks up
 * seven parameters from ContainmentSystem by name, casts each to its control type and creates a
 * control for it at a fixed rectangle. Update refreshes the panel through the shared base routine
 * for the COMPUTER category and then each control. DoInput converts the mouse position to panel
 * coordinates and offers it to every control. ContainmentSystem must be assigned before SetupUI
 * runs, because the lookups read it there.
 */
using UnityEngine;

public class PLContainmentScreen_Computer : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		base.ScreenID = ScreenIDs.PLContainmentScreen_Computer;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		this.MyPanel = this.CreatePanel("Computer", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		// The as cast yields null instead of throwing if the stored parameter has another type;
		// that null is then passed on to the UI helpers.
		this.CPU1_FanSpeed = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.CPU_1_FAN_SPEED) as ContainmentSystemParameter_MultipleChoice);
		this.CPU2_FanSpeed = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.CPU_2_FAN_SPEED) as ContainmentSystemParameter_MultipleChoice);
		this.ErrorCheckingMode = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.ERROR_CHECKING_MODE) as ContainmentSystemParameter_MultipleChoice);
		this.ParityMode = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.PARITY_MODE) as ContainmentSystemParameter_MultipleChoice);
		this.ForceUnmanagedCode = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.FORCE_UNMANAGED_CODE) as ContainmentSystemParameter_Toggle);
		this.Mode71 = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.MODE_71) as ContainmentSystemParameter_Toggle);
		this.Mode989 = (this.ContainmentSystem.GetParameter(ContainmentSystemParameterName.MODE_989) as ContainmentSystemParameter_Toggle);
		// The four choice rows sit at x 52, width 400, stepping 60 down from y -70 (-70, -130,
		// -190, -250); the three toggles continue the steps at -310, -370 and -430 but are wider,
		// at x 14 and width 460.
		this.ContainmentSysParameter_CreateUI(this.CPU1_FanSpeed, new Rect(52f, -70f, 400f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.CPU2_FanSpeed, new Rect(52f, -130f, 400f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.ErrorCheckingMode, new Rect(52f, -190f, 400f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.ParityMode, new Rect(52f, -250f, 400f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.ForceUnmanagedCode, new Rect(14f, -310f, 460f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.Mode71, new Rect(14f, -370f, 460f, 30f), this.MyPanel);
		this.ContainmentSysParameter_CreateUI(this.Mode989, new Rect(14f, -430f, 460f, 30f), this.MyPanel);
	}

	public override bool UIIsSetup()
	{
		// True only once SetupUI has created MyPanel.
		return base.UIIsSetup() && this.MyPanel != null;
	}

	public override void Update()
	{
		base.Update();
		// The panel-level refresh for the COMPUTER category runs first, then each control is
		// refreshed from its parameter.
		this.ContainmentSys_ScreenUpdate_Base(this.MyPanel, ContainmentSystemParameterCategory.COMPUTER, this.ContainmentSystem);
		this.ContainmentSysParameter_UIUpdate(this.CPU1_FanSpeed);
		this.ContainmentSysParameter_UIUpdate(this.CPU2_FanSpeed);
		this.ContainmentSysParameter_UIUpdate(this.ErrorCheckingMode);
		this.ContainmentSysParameter_UIUpdate(this.ParityMode);
		this.ContainmentSysParameter_UIUpdate(this.ForceUnmanagedCode);
		this.ContainmentSysParameter_UIUpdate(this.Mode71);
		this.ContainmentSysParameter_UIUpdate(this.Mode989);
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		// The incoming location is scaled by 512, the panel's size, before conversion; for example
		// (0.5, 0.25) becomes (256, 128).
		Vector2 vector = this.screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		// Every control gets the same converted point and capture flag, in layout order.
		this.ContainmentSysParameter_UIInput(this.CPU1_FanSpeed, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.CPU2_FanSpeed, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.ErrorCheckingMode, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.ParityMode, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.ForceUnmanagedCode, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.Mode71, inCapturingMouse, vector, targetScreen);
		this.ContainmentSysParameter_UIInput(this.Mode989, inCapturingMouse, vector, targetScreen);
	}

	/// <summary>
	/// Public so that the owner can assign the system; SetupUI and Update both read it.
	/// </summary>
	public PLContainmentSystem ContainmentSystem;

	private UISprite MyPanel;

	private ContainmentSystemParameter_MultipleChoice CPU1_FanSpeed;

	private ContainmentSystemParameter_MultipleChoice CPU2_FanSpeed;

	private ContainmentSystemParameter_MultipleChoice ErrorCheckingMode;

	private ContainmentSystemParameter_MultipleChoice ParityMode;

	private ContainmentSystemParameter_Toggle ForceUnmanagedCode;

	private ContainmentSystemParameter_Toggle Mode71;

	private ContainmentSystemParameter_Toggle Mode989;
}
