/*
 * Runs the High Rollers liar's dice venue: wins at the small tables by players from the player's
 * ship earn crew chips, and three chips or an unlocked flag open the big final table. Winning the
 * big table clears the flag and, for the player's ship, collects fragment 3. The master keeps the
 * chip count in the encounter's persistent data while on level 128, and streams chips, flag and
 * ship ID to other clients in a fixed order. Update shows the chips and help text on a canvas that
 * is visible only while the local player is on a planet.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class PLHighRollersShipInfo : PLShipInfo
{
	public PLLiarsDiceGame[] SmallGames;

	public PLLiarsDiceGame BigGame;

	public Canvas HighRollerUICanvas;

	public Image Chip1;

	public Image Chip2;

	public Image Chip3;

	public Image Chip2Shadow;

	public Image Chip3Shadow;

	public Text ChipCount;

	public Text Help;

	/// <summary>
	/// Counts small-table wins by players whose starting ship is the player's ship. It is restored
	/// from and saved to persistent data on the master.
	/// </summary>
	public int CrewChips;

	/// <summary>
	/// Set when a human joins the big table with at least 3 chips, and cleared when the big table
	/// is won.
	/// </summary>
	public bool FinalGameAvailable;

	/// <summary>
	/// True until the master's first Update on level 128. That first pass reads the stored chip
	/// count, and every later pass writes it back.
	/// </summary>
	private bool firstLoad_PersistantChips = true;

	public override void OnLiarsDiceGameWin(PLPlayer player, PLLiarsDiceGame game)
	{
		base.OnLiarsDiceGameWin(player, game);
		if (!(player != null))
		{
			return;
		}
		// Array.IndexOf returns -1 when the game is not one of the small tables, so a big-table
		// win never adds a chip.
		if (player.StartingShip == PLEncounterManager.Instance.PlayerShip && Array.IndexOf(SmallGames, game) != -1)
		{
			CrewChips++;
		}
		if (game == BigGame)
		{
			FinalGameAvailable = false;
			if (player.StartingShip == PLEncounterManager.Instance.PlayerShip)
			{
				PLServer.Instance.CollectFragment(3);
			}
		}
	}

	public override void OnLiarsDiceGameJoin(PLPlayer player, PLLiarsDiceGame game)
	{
		base.OnLiarsDiceGameJoin(player, game);
		// Bots never set the flag, and it is only set when it is not already set and the crew
		// holds 3 or more chips.
		if (game == BigGame && !player.IsBot && !FinalGameAvailable && CrewChips >= 3)
		{
			FinalGameAvailable = true;
		}
	}

	/// <summary>
	/// Awake and OnDisable are overridden with empty bodies, so the base implementations do not run
	/// for this ship.
	/// </summary>
	protected override void Awake()
	{
	}

	protected override void Start()
	{
		if (HighRollerUICanvas == null)
		{
			HighRollerUICanvas = GetComponentInChildren<Canvas>();
		}
		BigGame.SetIterationsFactor(5f);
		if (PhotonNetwork.isMasterClient)
		{
			SetShipID(PLServer.ServerSpaceTargetIDCounter++);
		}
	}

	public override void OnDisable()
	{
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The reader must take values in the same order the writer sends them: chips, flag, then
		// ship ID.
		if (stream.isWriting)
		{
			stream.SendNext(CrewChips);
			stream.SendNext(FinalGameAvailable);
			stream.SendNext(ShipID);
			return;
		}
		CrewChips = (int)stream.ReceiveNext();
		FinalGameAvailable = (bool)stream.ReceiveNext();
		SetShipID((int)stream.ReceiveNext());
	}

	public override void Update()
	{
		if (PhotonNetwork.isMasterClient)
		{
			PLPersistantEncounterInstance cPEI = PLEncounterManager.Instance.GetCPEI();
			if (cPEI != null && cPEI.MyPersistantData != null && cPEI.LevelID == 128)
			{
				// On the first pass a stored value replaces the in-memory count, and int.Parse
				// throws if the stored string is not an integer. If no value is stored, 0 is
				// stored.
				if (firstLoad_PersistantChips)
				{
					firstLoad_PersistantChips = false;
					if (cPEI.MyPersistantData.MiscPersistantData.ContainsKey("CrewChips"))
					{
						CrewChips = int.Parse(cPEI.MyPersistantData.MiscPersistantData["CrewChips"]);
					}
					else
					{
						CrewChips = 0;
						cPEI.MyPersistantData.MiscPersistantData.Add("CrewChips", CrewChips.ToString());
					}
				}
				else
				{
					cPEI.MyPersistantData.MiscPersistantData["CrewChips"] = CrewChips.ToString();
				}
			}
		}
		// The canvas follows the local player's OnPlanet state each frame and is hidden while
		// there is no local player.
		HighRollerUICanvas.enabled = PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.OnPlanet;
		// This repeats the join rule: the big table is usable with 3 or more chips, or while the
		// flag is set.
		BigGame.LocalPlayerCanUse = CrewChips >= 3 || FinalGameAvailable;
		Color color = new Color(0.2f, 0.2f, 0.2f, 1f);
		Chip1.color = ((CrewChips > 0) ? Color.white : color);
		// Up to 3 chips, the three icons are shown lit or dark grey, so 2 chips gives two white
		// icons and one grey. Above 3, only the first icon stays, with a count, for example "x 5".
		if (CrewChips > 3)
		{
			Chip2.enabled = false;
			Chip3.enabled = false;
			Chip2Shadow.enabled = false;
			Chip3Shadow.enabled = false;
			ChipCount.text = "x " + CrewChips;
			ChipCount.enabled = true;
		}
		else
		{
			Chip2.enabled = true;
			Chip3.enabled = true;
			Chip2Shadow.enabled = true;
			Chip3Shadow.enabled = true;
			Chip2.color = ((CrewChips > 1) ? Color.white : color);
			Chip3.color = ((CrewChips > 2) ? Color.white : color);
			ChipCount.enabled = false;
		}
		if (CrewChips >= 3)
		{
			Help.text = "Final Table Available";
		}
		else if (FinalGameAvailable)
		{
			Help.text = "Final Table Available";
		}
		else
		{
			Help.text = "Earn 3 Chips To Join Finals Game";
		}
	}
}
