/*
 * Shows eight auxiliary reactor slots as rows, each with a name, a scaled power value and an
 * ON/OFF switch, and lets the user or a bot flip each slot. The state of a slot is one bit of the
 * ship info's AuxConfig byte, where bit i belongs to slot i. SetupUI builds the widgets into
 * parallel lists, Update reads AuxConfig every frame to animate each switch box and its colors,
 * and DoInput and OptimizeForBot change bits and broadcast RPCs to all clients. Update and DoInput
 * index the lists from 0 to numAuxSys - 1, so the lists must hold that many rows by the time they
 * run.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLEngineerAuxReactorScreen : PLUIScreen
{
	private UISprite MyPanel;

	/// <summary>
	/// The five lists are parallel: index i in each list belongs to the same row and to bit i of
	/// AuxConfig.
	/// </summary>
	private List<UILabel> AllAuxSystemNameLabel = new List<UILabel>();

	private List<UILabel> AllAuxSystemPowerLabel = new List<UILabel>();

	private List<UILabel> AllAuxSystemPowerLabel_On = new List<UILabel>();

	private List<UILabel> AllAuxSystemPowerLabel_Off = new List<UILabel>();

	private List<UITexture> AllAuxSystemPowerLabel_Box = new List<UITexture>();

	private UILabel TotalOutput;

	/// <summary>
	/// Eight slots match the eight bits of the byte that AuxConfig is cast to when a bit is set or
	/// cleared.
	/// </summary>
	private int numAuxSys = 8;

	private AudioSource MyAudioSource;

	protected override void Start()
	{
		base.Start();
		ScreenID = 11;
	}

	protected override void SetupUI()
	{
		base.SetupUI();
		// The panel is 512 by 512 with a top-left pivot, so rows further down the panel have more
		// negative y values.
		MyPanel = CreatePanel("Aux Reactor Config", Vector3.zero, new Vector2(512f, 512f), UI_White, null, UIWidget.Pivot.TopLeft);
		CreateSprite(MyScreenHubBase.ScreenThemeAtlas, "small_button_fill", new Vector3(256f, -75f), new Vector2(480f, 60f), UI_PoweredBlue, MyPanel.transform, UIWidget.Pivot.Center);
		CreateLabel(PLLocalize.Localize("TOTAL AUX BOOST", false), new Vector3(30f, -75f), 15, UI_White, MyPanel.transform, UIWidget.Pivot.Left);
		TotalOutput = CreateLabel("OUTPUT", new Vector3(480f, -75f), 22, UI_White, MyPanel.transform, UIWidget.Pivot.Right);
		TotalOutput.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
		if (MyScreenHubBase.OptionalShipInfo != null)
		{
			// Rows start at y = -130 and step down by 48, so row 7 sits at -130 - 7 * 48 = -466,
			// still inside the panel.
			float num = -130f;
			for (int i = 0; i < Mathf.Min(numAuxSys, PLGlobal.Instance.AuxSystemNames.Length); i++)
			{
				UILabel uILabel = CreateLabel(PLLocalize.Localize(PLGlobal.Instance.AuxSystemNames[i], false), new Vector3(30f, num), 16, UI_White, MyPanel.transform, UIWidget.Pivot.Left);
				// The raw amount shown here is replaced in Update by the amount scaled with the
				// power factor.
				UILabel uILabel2 = CreateLabel(MyScreenHubBase.OptionalShipInfo.AuxSystemPowerAmounts[i].ToString("0"), new Vector3(320f, num), 14, UI_White, MyPanel.transform, UIWidget.Pivot.Right);
				// The 80 by 35 box starts at the ON position, and Update slides it between the ON
				// and OFF labels.
				UITexture uITexture = CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(450f, num), new Vector2(80f, 35f), UI_White, MyPanel.transform, UIWidget.Pivot.Center);
				UILabel uILabel3 = CreateLabel("ON", new Vector3(450f, num), 16, UI_White, MyPanel.transform, UIWidget.Pivot.Center);
				UILabel uILabel4 = CreateLabel("OFF", new Vector3(375f, num), 16, UI_White, MyPanel.transform, UIWidget.Pivot.Center);
				uILabel.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
				uILabel3.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
				uILabel4.trueTypeFont = PLGlobal.Instance.NormalBoldFont;
				AllAuxSystemNameLabel.Add(uILabel);
				AllAuxSystemPowerLabel.Add(uILabel2);
				AllAuxSystemPowerLabel_On.Add(uILabel3);
				AllAuxSystemPowerLabel_Off.Add(uILabel4);
				AllAuxSystemPowerLabel_Box.Add(uITexture);
				num -= 48f;
			}
		}
	}

	public override void Update()
	{
		base.Update();
		UpdatePanelToTargetRootPanelColor(MyPanel);
		if (MyScreenHubBase != null && MyScreenHubBase.OptionalShipInfo != null)
		{
			TotalOutput.text = "+" + MyScreenHubBase.OptionalShipInfo.AuxOutputPowerAmount.ToString("0") + " MW";
			for (int i = 0; i < numAuxSys; i++)
			{
				// Builds the mask for slot i, so for i = 3 the mask is 8, and an AuxConfig of
				// 0b00001000 means only slot 3 is on.
				int num = 1 << i;
				int num2 = MyScreenHubBase.OptionalShipInfo.AuxConfig & num;
				// This is the easing rate: each frame closes deltaTime * 4 of the remaining gap
				// for colors and twice that for the box, which at 60 fps is about 0.067 and 0.133.
				float num3 = 4f;
				// For example, an amount of 12.4 with a factor of 1.5 gives 18.6, which rounds to
				// 19.
				AllAuxSystemPowerLabel[i].text = Mathf.RoundToInt(MyScreenHubBase.OptionalShipInfo.AuxSystemPowerAmounts[i] * MyScreenHubBase.OptionalShipInfo.GetAuxPowerFactor()).ToString();
				// A set bit slides the box under ON and fades the row to grey, while a clear bit
				// moves the box under OFF and turns the row blue.
				if (num2 != 0)
				{
					AllAuxSystemPowerLabel_Box[i].transform.localPosition = Vector3.Lerp(AllAuxSystemPowerLabel_Box[i].transform.localPosition, AllAuxSystemPowerLabel_On[i].transform.localPosition, Time.deltaTime * 2f * num3);
					AllAuxSystemNameLabel[i].color = Color.Lerp(AllAuxSystemNameLabel[i].color, UI_Grey, Time.deltaTime * num3);
					AllAuxSystemPowerLabel[i].color = Color.Lerp(AllAuxSystemPowerLabel[i].color, UI_DarkGrey, Time.deltaTime * num3);
					AllAuxSystemPowerLabel_On[i].color = Color.Lerp(AllAuxSystemPowerLabel_On[i].color, Color.black, Time.deltaTime * num3);
					AllAuxSystemPowerLabel_Off[i].color = Color.Lerp(AllAuxSystemPowerLabel_Off[i].color, UI_Grey, Time.deltaTime * num3);
					AllAuxSystemPowerLabel_Box[i].color = Color.Lerp(AllAuxSystemPowerLabel_Box[i].color, UI_Grey, Time.deltaTime * num3);
				}
				else
				{
					AllAuxSystemPowerLabel_Box[i].transform.localPosition = Vector3.Lerp(AllAuxSystemPowerLabel_Box[i].transform.localPosition, AllAuxSystemPowerLabel_Off[i].transform.localPosition, Time.deltaTime * 2f * num3);
					AllAuxSystemNameLabel[i].color = Color.Lerp(AllAuxSystemNameLabel[i].color, UI_PoweredBlue, Time.deltaTime * num3);
					AllAuxSystemPowerLabel[i].color = Color.Lerp(AllAuxSystemPowerLabel[i].color, UI_PoweredBlue, Time.deltaTime * num3);
					AllAuxSystemPowerLabel_On[i].color = Color.Lerp(AllAuxSystemPowerLabel_On[i].color, UI_Grey, Time.deltaTime * num3);
					AllAuxSystemPowerLabel_Off[i].color = Color.Lerp(AllAuxSystemPowerLabel_Off[i].color, Color.black, Time.deltaTime * num3);
					AllAuxSystemPowerLabel_Box[i].color = Color.Lerp(AllAuxSystemPowerLabel_Box[i].color, UI_PoweredBlue, Time.deltaTime * num3);
				}
			}
		}
	}

	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		// inMouseLoc is scaled by the 512-unit panel size before it is converted to UI space.
		Vector2 mouseLoc = screenPointToUI(new Vector3(inMouseLoc.x * 512f, inMouseLoc.y * 512f, 0f));
		if (MyScreenHubBase.OptionalShipInfo != null)
		{
			for (int i = 0; i < numAuxSys; i++)
			{
				int num = 1 << i;
				int num2 = MyScreenHubBase.OptionalShipInfo.AuxConfig & num;
				Rect uIRectOfWidget = GetUIRectOfWidget(AllAuxSystemPowerLabel_On[i]);
				Rect uIRectOfWidget2 = GetUIRectOfWidget(AllAuxSystemPowerLabel_Off[i]);
				// Since the width setter keeps xMin, each hit box spans 30 units on either side of
				// the label's original left edge and runs from yMin + 17.5 to yMin + 52.5.
				uIRectOfWidget.xMin -= 30f;
				uIRectOfWidget2.xMin -= 30f;
				uIRectOfWidget.yMin += 17.5f;
				uIRectOfWidget2.yMin += 17.5f;
				uIRectOfWidget.width = 60f;
				uIRectOfWidget.height = 35f;
				uIRectOfWidget2.width = 60f;
				uIRectOfWidget2.height = 35f;
				// LastHoverButton is shared by both switch labels, so the hover sound plays once
				// each time the pointer enters a label, not on every frame.
				if (inCapturingMouse && PointWithinUIRect(mouseLoc, uIRectOfWidget))
				{
					AllAuxSystemPowerLabel_On[i].alpha = 1f;
					AllAuxSystemPowerLabel_On[i].color = Color.white;
					if (LastHoverButton != AllAuxSystemPowerLabel_On[i])
					{
						LastHoverButton = AllAuxSystemPowerLabel_On[i];
						PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
					}
					// The click acts only while the bit is clear, so holding the button does not
					// send the RPC again: the bit is set here at once, and later frames see it as
					// on.
					if (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.click) && num2 == 0)
					{
						mouseUpFrame = false;
						MyScreenHubBase.OptionalShipInfo.AuxConfig_LastLocalEditTime = Time.time;
						MyScreenHubBase.OptionalShipInfo.AuxConfig = (byte)(MyScreenHubBase.OptionalShipInfo.AuxConfig | (1 << i));
						PLServer.Instance.photonView.RPC("SetAuxReactorConfigOn", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, i);
					}
				}
				else
				{
					// Clearing the tracker when the pointer leaves lets the hover sound play again
					// on the next entry.
					if (AllAuxSystemPowerLabel_On[i] == LastHoverButton)
					{
						LastHoverButton = null;
					}
					AllAuxSystemPowerLabel_On[i].alpha = 0.85f;
				}
				if (inCapturingMouse && PointWithinUIRect(mouseLoc, uIRectOfWidget2))
				{
					AllAuxSystemPowerLabel_Off[i].alpha = 1f;
					AllAuxSystemPowerLabel_Off[i].color = Color.white;
					if (LastHoverButton != AllAuxSystemPowerLabel_Off[i])
					{
						LastHoverButton = AllAuxSystemPowerLabel_Off[i];
						PlaySoundEventOnAllClonedScreens("play_ship_generic_internal_computer_ui_hover");
					}
					// This mirrors the ON branch: it acts only while the bit is set, and it clears
					// the bit with the inverted mask.
					if (((PLInputBase)PLInput.Instance).GetButton(PLInputBase.EInputActionName.click) && num2 != 0)
					{
						mouseUpFrame = false;
						MyScreenHubBase.OptionalShipInfo.AuxConfig = (byte)(MyScreenHubBase.OptionalShipInfo.AuxConfig & ~(1 << i));
						PLServer.Instance.photonView.RPC("SetAuxReactorConfigOff", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, i);
					}
				}
				else
				{
					if (AllAuxSystemPowerLabel_Off[i] == LastHoverButton)
					{
						LastHoverButton = null;
					}
					AllAuxSystemPowerLabel_Off[i].alpha = 0.85f;
				}
			}
		}
	}

	public override bool SuitableForClass(int inClassID)
	{
		return inClassID == 4;
	}

	public override void OptimizeForBot(PLBot inBot)
	{
		base.OptimizeForBot(inBot);
		// Priority IDs 73 to 80 map to slots 0 to 7 in order, and any priority level above 0 marks
		// a slot as wanted on.
		bool[] array = new bool[numAuxSys];
		array[0] = (inBot.PlayerOwner.GetPriorityLevel(73) > 0);
		array[1] = (inBot.PlayerOwner.GetPriorityLevel(74) > 0);
		array[2] = (inBot.PlayerOwner.GetPriorityLevel(75) > 0);
		array[3] = (inBot.PlayerOwner.GetPriorityLevel(76) > 0);
		array[4] = (inBot.PlayerOwner.GetPriorityLevel(77) > 0);
		array[5] = (inBot.PlayerOwner.GetPriorityLevel(78) > 0);
		array[6] = (inBot.PlayerOwner.GetPriorityLevel(79) > 0);
		array[7] = (inBot.PlayerOwner.GetPriorityLevel(80) > 0);
		for (int i = 0; i < numAuxSys; i++)
		{
			int num = 1 << i;
			// Only slots whose current bit differs from the wanted state get an RPC, and AuxConfig
			// itself is not changed here.
			if (((MyScreenHubBase.OptionalShipInfo.AuxConfig & num) != 0) != array[i])
			{
				MyScreenHubBase.OptionalShipInfo.AuxConfig_LastLocalEditTime = Time.time;
				if (!array[i])
				{
					PLServer.Instance.photonView.RPC("SetAuxReactorConfigOff", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, i);
				}
				else
				{
					PLServer.Instance.photonView.RPC("SetAuxReactorConfigOn", PhotonTargets.All, MyScreenHubBase.OptionalShipInfo.ShipID, i);
				}
			}
		}
	}

	public override bool UIIsSetup()
	{
		// The screen counts as set up only after the base setup has finished and the panel exists.
		if (base.UIIsSetup())
		{
			return MyPanel != null;
		}
		return false;
	}
}
