/*
 * Menu for joining online rooms. Most of the visible screen comes from PLUIPlayMenu, which Start
 * enters and Draw activates while input is enabled. menuLifetime counts time with input enabled
 * and resets to zero whenever Draw is called without input. ActuallyJoinRoom checks a room's
 * player count before joining and puts the loader into its network-wait state. DrawRoom draws one
 * list row with immediate-mode GUI and returns true when that row is clicked.
 */
using System;
using UnityEngine;

public class PLJoinGameMenu : PLMenu
{
	public override void Start(PLMainMenu inMainMenu)
	{
		base.Start(inMainMenu);
		borderMinHeight = 500f;
		PLUIPlayMenu.Instance.Enter();
	}

	public override void Update()
	{
		base.Update();
		if (m_InputEnabled)
		{
			menuLifetime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Rooms without the CurrentPlayersPlusBots property, or already at maxPlayers, are ignored.
	/// For example, 5 out of 5 will not join.
	/// </summary>
	public void ActuallyJoinRoom(RoomInfo room)
	{
		if (!room.customProperties.ContainsKey("CurrentPlayersPlusBots"))
		{
			return;
		}
		if ((int)room.customProperties["CurrentPlayersPlusBots"] >= room.maxPlayers)
		{
			return;
		}
		PLNetworkManager.Instance.JoinRoom(room);
		// Starts the network-wait coroutine by name on the network manager, and marks the loader
		// as waiting.
		PLNetworkManager.Instance.StartCoroutine("ServerWaitForNetwork");
		PLLoader.Instance.IsWaitingOnNetwork = true;
	}

	public override void Draw(bool inputEnabled = true)
	{
		if (!inputEnabled)
		{
			menuLifetime = 0f;
			return;
		}
		PLUIPlayMenu.Instance.Activate();
	}

	/// <summary>
	/// Each row is RoomHeight tall at index times RoomHeight, so index 4 sits at y = 120. The mouse
	/// position is moved into scroll content space by subtracting the scroll area's origin and
	/// adding the scroll offset. Only rows whose bottom is below the scroll top can be hovered.
	/// </summary>
	private bool DrawRoom(RoomInfo room, int index)
	{
		Rect rect = new Rect(0f, RoomHeight * (float)index, BorderRect.width - 5f, RoomHeight);
		Color white = Color.white;
		Color color = Color.black;
		bool flag = false;
		if (rect.yMax > m_ScrollPosition.y)
		{
			flag = true;
		}
		if (flag && rect.Contains(MousePosition - new Vector2(scrollSSRect.x, scrollSSRect.y) + m_ScrollPosition))
		{
			white = Color.black;
			color = Color.white * 0.75f;
			GUI.color = color;
			GUI.DrawTexture(rect, PLGlobal.Instance.WhitePixel);
			GUI.color = Color.white;
			// A click counts only after inputDelay has passed. It clears mouseUpThisFrame so a
			// single release cannot select more than one row.
			if (mouseUpThisFrame && this.lifetime > inputDelay && m_InputEnabled)
			{
				this.mouseUpThisFrame = false;
				return true;
			}
		}
		else
		{
			GUI.color = color;
			GUI.DrawTexture(rect, PLGlobal.Instance.WhitePixel);
			GUI.color = Color.white;
		}
		if (room.customProperties.ContainsKey("Private") && (bool)room.customProperties["Private"])
		{
			GUI.DrawTexture(new Rect(rect.x + 5f, rect.y + 5f, 16f, 16f), PLGlobal.Instance.LockedIcon);
		}
		string text = "N/A";
		if (room.customProperties.ContainsKey("Ship_Type"))
		{
			string value = (string)room.customProperties["Ship_Type"];
			// The property holds an EShipType member name; Enum.Parse throws if it is not one.
			// Types not listed in the switch show "N/A".
			switch ((EShipType)Enum.Parse(typeof(EShipType), value))
			{
			case EShipType.E_INTREPID:
				text = "Intrepid";
				break;
			case EShipType.E_INTREPID_SC:
				text = "Intrepid SC";
				break;
			case EShipType.E_ROLAND:
				text = "Roland";
				break;
			case EShipType.E_DESTROYER:
				text = "W.D. Destroyer";
				break;
			case EShipType.E_ANNIHILATOR:
				text = "W.D. Annihilator";
				break;
			case EShipType.E_CARRIER:
				text = "Carrier";
				break;
			case EShipType.E_WDCRUISER:
				text = "W.D. Cruiser";
				break;
			case EShipType.E_STARGAZER:
				text = "Stargazer";
				break;
			case EShipType.E_OUTRIDER:
				text = "Outrider";
				break;
			}
		}
		PLGlobal.Instance.guiStyleMenuJoinGameName.normal.textColor = white;
		PLGlobal.Instance.guiStyleMenuJoinGameNumPlayers.normal.textColor = white;
		// The column matching SortMode is drawn at full white and the others at 70%: 0 is the room
		// name, 1 the ship name, 2 the ship type and 3 the player count.
		if (SortMode == 0)
		{
			GUI.color = Color.white;
		}
		else
		{
			GUI.color = Color.white * 0.7f;
		}
		GUI.Label(new Rect(rect.x + 30f, rect.y, width * 0.8f, rect.height), room.name, PLGlobal.Instance.guiStyleMenuJoinGameName);
		if (SortMode == 1)
		{
			GUI.color = Color.white;
		}
		else
		{
			GUI.color = Color.white * 0.7f;
		}
		GUI.Label(new Rect(rect.x + 230f, rect.y, width * 0.8f, rect.height), (string)room.customProperties["Ship_Name"], PLGlobal.Instance.guiStyleMenuJoinGameName);
		if (SortMode == 2)
		{
			GUI.color = Color.white;
		}
		else
		{
			GUI.color = Color.white * 0.7f;
		}
		GUI.Label(new Rect(rect.x + 430f, rect.y, width * 0.8f, rect.height), text, PLGlobal.Instance.guiStyleMenuJoinGameName);
		if (SortMode == 3)
		{
			GUI.color = Color.white;
		}
		else
		{
			GUI.color = Color.white * 0.7f;
		}
		if (room.customProperties.ContainsKey("CurrentPlayersPlusBots"))
		{
			// Shows the count of players plus bots against the maximum, for example "3 / 5", or "-
			// / 5" when the room does not publish the count.
			GUI.Label(new Rect(rect.x, rect.y, width * 0.95f, rect.height), room.customProperties["CurrentPlayersPlusBots"].ToString() + " / " + room.maxPlayers.ToString(), PLGlobal.Instance.guiStyleMenuJoinGameNumPlayers);
		}
		else
		{
			GUI.Label(new Rect(rect.x, rect.y, width * 0.95f, rect.height), "- / " + room.maxPlayers.ToString(), PLGlobal.Instance.guiStyleMenuJoinGameNumPlayers);
		}
		GUI.color = Color.white;
		return false;
	}

	private Vector2 m_ScrollPosition;

	private float RoomHeight = 30f;

	private float menuLifetime;

	private Rect scrollSSRect;

	/// <summary>
	/// Selects which column DrawRoom highlights, with values 0 to 3.
	/// </summary>
	private int SortMode;
}
