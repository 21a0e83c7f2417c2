/*
 * Drives a menu titled "Start Crew" by forwarding its lifecycle to the PLUICreateGameMenu
 * singleton: the constructor sets AllowInGame, Start calls Enter, each Draw calls Activate, and
 * OnClose calls Exit before the base close. The class also holds IMGUI helpers that lay out a
 * ship's stat sheet, a tinted two-line stat box and a password and private-room panel. It also has
 * a factory that builds a ship info component for a ship type. The editable values those helpers
 * read and write, such as Password and m_IsPrivateRoom, live in private fields kept between draw
 * calls.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class PLCreateGameMenu : PLMenu
{
	/// <summary>
	/// AllowInGame is set only if the singleton already exists; when it is null the argument is
	/// dropped. Start later calls Enter on the singleton with no such check, so it must exist by
	/// then.
	/// </summary>
	public PLCreateGameMenu(bool allowInGame = false)
	{
		if (PLUICreateGameMenu.Instance != null)
		{
			PLUICreateGameMenu.Instance.AllowInGame = allowInGame;
		}
	}

	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		MenuTitle = "Start Crew";
		PLUICreateGameMenu.Instance.Enter();
	}

	/// <summary>
	/// Maps a ship type to a component class, creates a new GameObject named after the enum value
	/// with that component added, and returns it through GetComponent&lt;PLShipInfo&gt;. For
	/// example, E_CARRIER gives an object named "E_CARRIER" carrying PLCarrierInfo. An enum value
	/// with no case returns null before any object is made. The new object is not destroyed here,
	/// so the caller owns its lifetime.
	/// </summary>
	private PLShipInfo CreateShipInfoFromType(EShipType inType)
	{
		Type type = typeof(PLShipInfo);
		switch (inType)
		{
			case EShipType.E_INTREPID:
				type = typeof(PLIntrepidInfo);
				break;
			case EShipType.E_WDCRUISER:
				type = typeof(PLCruiserInfo);
				break;
			case EShipType.E_CARRIER:
				type = typeof(PLCarrierInfo);
				break;
			case EShipType.E_STARGAZER:
				type = typeof(PLStarGazerInfo);
				break;
			case EShipType.E_ROLAND:
				type = typeof(PLRolandInfo);
				break;
			case EShipType.E_DESTROYER:
				type = typeof(PLWDDestroyerInfo);
				break;
			case EShipType.E_OUTRIDER:
				type = typeof(PLOutriderInfo);
				break;
			default:
				return null;
		}
		if (type != null)
		{
			GameObject gameObject = new GameObject(inType.ToString(), new Type[] { type });
			// GetComponent<PLShipInfo> finds the added component only if that type is PLShipInfo
			// or derives from it; otherwise this returns null.
			return gameObject.GetComponent<PLShipInfo>();
		}
		return null;
	}

	public override void OnClose()
	{
		// Exit here pairs with the Enter called in Start.
		PLUICreateGameMenu.Instance.Exit();
		base.OnClose();
	}

	private void ShipSelectionUpdated()
	{
		// Time.time is in seconds since the game started, so this records when the selection last
		// changed.
		LastShipSelectionTime = Time.time;
	}

	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// inputEnabled is ignored; all drawing is handed to the singleton through Activate.
	/// </summary>
	public override void Draw(bool inputEnabled = true)
	{
		PLUICreateGameMenu.Instance.Activate();
	}

	/// <summary>
	/// Lays out a fixed stat sheet. num is the running y offset below inDrawArea.y + borderMargin:
	/// it grows 20 per row and 40 before each new heading. That puts the headings at 0, 80, 180 and
	/// 280 and the last row at 340. Names sit at borderMargin and values 260 to the right of that.
	/// </summary>
	private void DrawShipStats(Rect inDrawArea, PLShipInfo inShipInfo)
	{
		float num = 0f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "HULL STATS", PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tArmor", PLGlobal.Instance.guiStyleMenuSmallLabel);
		// Armor, energy defense, deflection and max thrust are shown times ten and rounded by the
		// "0" format, so a HullDefense of 2.71 displays as 27. The other values are rounded as
		// they are.
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), (inShipInfo.MyStats.HullArmor * 10f).ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tEnergy Defense", PLGlobal.Instance.guiStyleMenuSmallLabel);
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), (inShipInfo.MyStats.HullDefense * 10f).ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 40f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "SHIELD STATS", PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tCharge Rate", PLGlobal.Instance.guiStyleMenuSmallLabel);
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), inShipInfo.MyStats.ShieldsChargeRate.ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tRecovery Rate", PLGlobal.Instance.guiStyleMenuSmallLabel);
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), inShipInfo.MyStats.ShieldsRecoveryRate.ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tDeflection", PLGlobal.Instance.guiStyleMenuSmallLabel);
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), (inShipInfo.MyStats.ShieldsDeflection * 10f).ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 40f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "CPU STATS", PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tGeneral Purpose", PLGlobal.Instance.guiStyleMenuSmallLabel);
		// ComputingPower is read at indices 0, 1 and 2, so it needs at least three entries or
		// these lines throw IndexOutOfRangeException.
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), inShipInfo.MyStats.ComputingPower[0].ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tShield Coprocessor", PLGlobal.Instance.guiStyleMenuSmallLabel);
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), inShipInfo.MyStats.ComputingPower[1].ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tCyber Defense", PLGlobal.Instance.guiStyleMenuSmallLabel);
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), inShipInfo.MyStats.ComputingPower[2].ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 40f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "OTHER STATS", PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tO2 Fill Rate", PLGlobal.Instance.guiStyleMenuSmallLabel);
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), inShipInfo.MyStats.OxygenRefillRate.ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tMax Thrust", PLGlobal.Instance.guiStyleMenuSmallLabel);
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), (inShipInfo.MyStats.ThrustOutputMax * 10f).ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
		num += 20f;
		GUI.Label(new Rect(inDrawArea.x + borderMargin, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), "\tWarp Charge Rate", PLGlobal.Instance.guiStyleMenuSmallLabel);
		GUI.Label(new Rect(inDrawArea.x + borderMargin + 260f, inDrawArea.y + borderMargin + num, inDrawArea.width, 120f), inShipInfo.MyStats.WarpChargeRate.ToString("0"), PLGlobal.Instance.guiStyleMenuSmallLabel);
	}

	/// <summary>
	/// Everything runs only on the Repaint event, as Graphics.DrawTexture is meant for repaint
	/// passes; layout and input events draw nothing. The rect is filled with WhitePixel tinted by
	/// inColor over its full 0..1 source area with zero borders. Then both strings are drawn over
	/// that same rect with the top and bottom styles.
	/// </summary>
	private void DrawVitalStat(Rect inRect, Color inBottomColor, Color inColor, string inTop, string inBottom)
	{
		if (Event.current.type == EventType.Repaint)
		{
			Graphics.DrawTexture(inRect, PLGlobal.Instance.WhitePixel, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, inColor);
			GUI.Label(inRect, inTop, PLGlobal.Instance.guiStyleVitalStatTop);
			// The color is written into the shared guiStyleVitalStatBottom, so it stays on that
			// style for any later label drawn with it until set again.
			PLGlobal.Instance.guiStyleVitalStatBottom.normal.textColor = inBottomColor;
			GUI.Label(inRect, inBottom, PLGlobal.Instance.guiStyleVitalStatBottom);
		}
	}

	/// <summary>
	/// Positions are built relative to inDrawArea and passed through PLGlobal.Instance.Offset. num
	/// is the label column, num3 is the control column 180 to its right, and num2 is the row y.
	/// With a borderMargin of 8, labels sit at x 24 and controls at x 204, with the password row at
	/// y 40 and the toggle row at y 90.
	/// </summary>
	private void DrawGameSettings(Rect inDrawArea)
	{
		Rect position = new Rect(borderMargin, borderMargin, 250f, 50f);
		GUI.Label(PLGlobal.Instance.Offset(inDrawArea, position), "Game Settings", PLGlobal.Instance.guiStyleMenuSubheader);
		float num = borderMargin * 3f;
		float num2 = borderMargin * 5f;
		float num3 = num + 180f;
		GUI.Label(PLGlobal.Instance.Offset(inDrawArea, new Rect(num, num2, 200f, 30f)), "Password", PLGlobal.Instance.guiStyleMenuSmallLabel);
		// IMGUI returns the edited text instead of changing it in place, so assigning back to
		// Password is what keeps typed characters between frames.
		Password = GUI.PasswordField(PLGlobal.Instance.Offset(inDrawArea, new Rect(num3, num2, 200f, 30f)), Password, '*', PLGlobal.Instance.guiStyleMenuTextField);
		num2 += 50f;
		// The style is picked from the value before this frame's toggle, using the Active style
		// when on, so a click changes the look on the next GUI pass.
		if (m_IsPrivateRoom)
		{
			m_IsPrivateRoom = GUI.Toggle(PLGlobal.Instance.Offset(inDrawArea, new Rect(num3, num2, 25f, 25f)), m_IsPrivateRoom, "", PLGlobal.Instance.guiStyleMenuToggleActive);
		}
		else
		{
			m_IsPrivateRoom = GUI.Toggle(PLGlobal.Instance.Offset(inDrawArea, new Rect(num3, num2, 25f, 25f)), m_IsPrivateRoom, "", PLGlobal.Instance.guiStyleMenuToggle);
		}
		// The label starts 40 right of the 25-wide toggle and 12.5 below its top, half the
		// toggle's height.
		GUI.Label(PLGlobal.Instance.Offset(inDrawArea, new Rect(num3 + 40f, num2 + 12.5f, 200f, 25f)), "Private Room", PLGlobal.Instance.guiStyleMenuMiddleLeftLabel);
	}

	private PLGameModeInfo CurrentGameMode;

	private List<PLShipInfo> AllCreatedShipInfos = new List<PLShipInfo>();

	private int CurrentSelectedShipIndex;

	private string GameName = "PULSAR Game";

	private string ShipName = "U.S.S. Intrepid";

	/// <summary>
	/// Starts empty and is rewritten on every DrawGameSettings call.
	/// </summary>
	private string Password = "";

	/// <summary>
	/// Read and written by DrawGameSettings; false by default, so the plain toggle style shows
	/// first.
	/// </summary>
	private bool m_IsPrivateRoom;

	private bool m_IsOfflineRoom;

	private bool m_IsIronmanModeActive;

	/// <summary>
	/// Written by ShipSelectionUpdated and stays at its default 0 until the first selection change.
	/// </summary>
	private float LastShipSelectionTime;

	private EShipType[] AvailableShipTypes;

	private float LastStartGameTime;
}
