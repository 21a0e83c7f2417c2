/*
 * Shows a radial picker of command cards for the pawn the player is looking at, and issues the
 * chosen command to that pawn. Update adds the VR right-tool axes into a clamped virtual stick and
 * maps its dominant direction to one of four slots in currentSelection. OnGUI draws the primary or
 * secondary command list while the left or right mouse button is held. When that button is
 * released, it adds the command at currentSelection to the pawn's controller. In every other case
 * it clears IsCommandHUDActive and zeroes the card scales, so the cards grow in from nothing the
 * next time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLCommandHUD : MonoBehaviour
{
	public PLGame MyGame;

	private Texture2D CommandCircle;

	private float mouseX;

	private float mouseY;

	public int currentSelection = 0;

	/// <summary>
	/// Current draw scale of each of the four card slots, eased toward a target in DrawCommands and
	/// zeroed when the HUD closes.
	/// </summary>
	private float[] CardScales = new float[4];

	private void Start()
	{
		CommandCircle = (Texture2D)Resources.Load("command_cards/command_selection");
	}

	private void Update()
	{
		// The axis values are added up rather than read directly: each frame adds three times the
		// axis value, so the stick position holds after the input returns to zero.
		mouseX += PLInput.Instance.GetAxis(PLInputBase.EInputActionName.ES_VR_RIGHT_TOOL_VERTICAL) * 3f;
		mouseY += PLInput.Instance.GetAxis(PLInputBase.EInputActionName.ES_VR_RIGHT_TOOL_HORIZONTAL) * 3f;
		// Clamped to ±8. For example, an axis held at 1 goes 3, 6, then stops at 8.
		mouseX = Mathf.Clamp(mouseX, -8f, 8f);
		mouseY = Mathf.Clamp(mouseY, -8f, 8f);
		// Dead zone: while both components are within 0.2, the previous selection is kept.
		if (!(Mathf.Abs(mouseX) > 0.2f) && !(Mathf.Abs(mouseY) > 0.2f))
		{
			return;
		}

		// The larger magnitude wins, and on a tie the Y branch is used. For example, (5, -2)
		// selects slot 0 and (1, -4) selects slot 3.
		if (Mathf.Abs(mouseX) > Mathf.Abs(mouseY))
		{
			if (mouseX > 0f)
			{
				currentSelection = 0;
			}
			else if (mouseX < 0f)
			{
				currentSelection = 2;
			}
		}
		else
		{
			if (mouseY < 0f)
			{
				currentSelection = 3;
			}
			else if (mouseY > 0f)
			{
				currentSelection = 1;
			}
		}
	}

	private void OnGUI()
	{
		// Holding a button only draws the cards; the command is issued in the release branches
		// below. Because of the branch order, a held left button takes priority over the right.
		if (MyGame.LookingAtPawn != null && Input.GetMouseButton(0))
		{
			DrawCommands(MyGame.LookingAtPawn.MyController.GetPrimaryCommands());
		}
		else if (MyGame.LookingAtPawn != null && Input.GetMouseButton(1))
		{
			DrawCommands(MyGame.LookingAtPawn.MyController.GetSecondaryCommands());
		}
		else if (MyGame.LookingAtPawn != null && Input.GetMouseButtonUp(0) && Event.current.type == EventType.Repaint)
		{
			// OnGUI runs several times per frame, once per event, while GetMouseButtonUp stays
			// true for the whole frame, so limiting this to Repaint adds the command once.
			MyGame.LookingAtPawn.MyController.AddCommand(MyGame.LookingAtPawn.MyController.GetPrimaryCommands()[currentSelection]);
		}
		else if (MyGame.LookingAtPawn != null && Input.GetMouseButtonUp(1) && Event.current.type == EventType.Repaint)
		{
			MyGame.LookingAtPawn.MyController.AddCommand(MyGame.LookingAtPawn.MyController.GetSecondaryCommands()[currentSelection]);
		}
		else
		{
			// This runs when no pawn is targeted or no button is held or released. It hides the
			// HUD and restarts the grow-in animation.
			MyGame.IsCommandHUDActive = false;
			CardScales[0] = 0f;
			CardScales[1] = 0f;
			CardScales[2] = 0f;
			CardScales[3] = 0f;
		}
	}

	private void DrawCommands(List<PLCommand> Commands)
	{
		MyGame.IsCommandHUDActive = true;
		Vector2 vector = new Vector2((float)Screen.width * 0.5f, (float)Screen.height * 0.5f);
		// Turns the selection ring toward the stick: Atan2 gives radians, and 57.29578 converts
		// them to degrees.
		float num = Mathf.Atan2(mouseX, mouseY) * 57.29578f;
		float num2 = 120f;
		Rect rect = new Rect(vector.x - num2 * 0.5f, vector.y - num2 * 0.5f, num2, num2);
		// GUI.matrix is saved and restored so the rotation applies only to the ring and not to the
		// cards.
		Matrix4x4 matrix = GUI.matrix;
		GUIUtility.RotateAroundPivot(num, rect.center);
		GUI.DrawTexture(rect, CommandCircle);
		GUI.matrix = matrix;
		int count = Commands.Count;
		for (int i = 0; i < count; i++)
		{
			// Cards are spaced evenly on an 80-pixel radius, and Sin is negated because GUI y
			// grows downward. With four cards, index 0 sits right, 1 above, 2 left and 3 below,
			// matching the slots chosen in Update.
			float f = (float)Math.PI * 2f * ((float)i / (float)count);
			Vector2 vector2 = new Vector2(Mathf.Cos(f), (0f - Mathf.Sin(f)));
			Vector2 vector3 = vector + vector2 * 80f;
			float num3 = 1f;
			GUI.color = Color.white;
			if (currentSelection != i)
			{
				GUI.color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
				num3 = 0.6f;
			}
			// Eases toward 1 for the selected card and 0.6 for the others, closing about
			// 5·deltaTime of the remaining gap each frame.
			CardScales[i] = Mathf.Lerp(CardScales[i], num3, Time.deltaTime * 5f);
			// Each card's rect is shifted so it extends outward from its anchor. The right card is
			// centred vertically, the left card ends at the anchor, the top card ends above it,
			// and the bottom card is centred horizontally.
			switch (i)
			{
			case 0:
				vector3.y -= (float)Commands[i].CommandCardTex.height * CardScales[i] * 0.5f;
				break;
			case 2:
				vector3.x -= (float)Commands[i].CommandCardTex.width * CardScales[i];
				vector3.y -= (float)Commands[i].CommandCardTex.height * CardScales[i] * 0.5f;
				break;
			case 1:
				vector3.x -= (float)Commands[i].CommandCardTex.width * CardScales[i] * 0.5f;
				vector3.y -= (float)Commands[i].CommandCardTex.height * CardScales[i];
				break;
			case 3:
				vector3.x -= (float)Commands[i].CommandCardTex.width * CardScales[i] * 0.5f;
				break;
			}
			GUI.DrawTexture(new Rect(vector3.x, vector3.y, (float)Commands[i].CommandCardTex.width * CardScales[i], (float)Commands[i].CommandCardTex.height * CardScales[i]), Commands[i].CommandCardTex);
			GUI.color = Color.white;
		}
	}
}
