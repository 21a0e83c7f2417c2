/*
 * Runs a networked Liar's Dice table that can sit on a ship or on a planet, where bots fill the
 * extra seats. The master client owns the rules: it deals five dice per player, rotates turns,
 * accepts raises and challenges through RPCs, awards points, and plays for bots (or for a human
 * idle past the timeout) through AI_TakeTurns. Other clients get the shared turn state through
 * OnPhotonSerializeView and per-player dice through RPCs. Update runs every frame on all clients
 * and handles membership, win detection, the UI state, the local dice, the challenge reveal and
 * the scoreboard. A challenge is resolved in a coroutine that holds turns during the reveal, then
 * rerolls and picks the next player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLLiarsDiceGame : PLMonoBehaviour
{
	/// <summary>
	/// A null ship, or one without InteriorDynamic, marks a planet table; most branches in this
	/// class choose between ship seating and PlanetGame_SeatTransforms with that test.
	/// </summary>
	public PLShipInfo MyShip;

	public Transform CameraTransform;

	public Canvas Canvas;

	private PLGraphicRaycaster Raycaster;

	public PLTeleportationLocationInstance MyTLI;

	/// <summary>
	/// Indexed by die face 0–5; GetTargetDiceRotation uses identity for any face outside this
	/// array.
	/// </summary>
	public Vector3[] Face_Rotation_EulerAngles;

	/// <summary>
	/// Applied only while rolling, between the roll transform's rotation and the face rotation.
	/// </summary>
	public Vector3 Alternate_Face_Rotation_EulerAngles_Offset;

	public Vector3 Face_Rotation_OffsetForSideView;

	public Vector3 Face_Rotation_OffsetForMyDiceView;

	public Vector3 Face_Rotation_OffsetForChallengeDiceView;

	public Vector3 CurrentBet_DiceOffset;

	/// <summary>
	/// Seat poses for planet tables, indexed by class ID. Update turns every active seat after the
	/// first into a bot.
	/// </summary>
	public Transform[] PlanetGame_SeatTransforms;

	public GameObject AutoTurnWarningRoot;

	public UnityEngine.UI.Text AutoTurnWarningTimeLeft;

	/// <summary>
	/// Parallel to MyDiceRollTransforms: while rolling, die i is snapped to roll transform i.
	/// </summary>
	public Transform[] MyDiceTransforms;

	public MeshRenderer[] MyDiceTransforms_MR;

	/// <summary>
	/// Filled in Start; after a roll each die lerps back to its entry here.
	/// </summary>
	public Vector3[] MyDiceTransforms_InitialLocalPos;

	public Transform[] MyDiceRollTransforms;

	public Animator DiceRollAnims;

	public Transform MyBetDiceTransform;

	public MeshRenderer MyBetDiceTransform_MR;

	/// <summary>
	/// IsCurrentlyRolling reports true for 6 seconds after this time.
	/// </summary>
	private float LastRollStartedTime;

	/// <summary>
	/// IsCurrentlyChallenging reports true for 9 seconds after this time. The master sets it when
	/// it resolves a challenge, and every client sets it when it plays the reveal.
	/// </summary>
	private float LastChallengeTime;

	/// <summary>
	/// Makes the rules menu open at most once per instance, the first time the local player sits
	/// here.
	/// </summary>
	private bool ShownHelpMenuForFirstPlay;

	public UnityEngine.UI.Image PreviewFaceButtonImage_Up;

	public UnityEngine.UI.Image PreviewFaceButtonImage_Down;

	public UnityEngine.UI.Image PreviewCountButtonImage_Up;

	public UnityEngine.UI.Image PreviewCountButtonImage_Down;

	public UnityEngine.UI.Image CallBluffButtonImage;

	public UnityEngine.UI.Image RaiseButtonImage;

	public UnityEngine.UI.Text MyBetCount;

	public UnityEngine.UI.Text BetText;

	public UnityEngine.UI.Text WinnerName;

	public UnityEngine.UI.Text WaitingForPlayersText;

	public UnityEngine.UI.Image CurrentPlayerBG;

	public UnityEngine.UI.Text[] PlayerNames;

	public UnityEngine.UI.Text[] PlayerWins;

	public ParticleSystem[] PlayerWins_PS;

	public RectTransform TurnOrderRoot;

	public Transform CurrentBetTransform;

	public UnityEngine.UI.Text CurrentBetCount;

	public UnityEngine.UI.Text TitleText;

	public UnityEngine.UI.Image Title;

	/// <summary>
	/// A value of default(Vector3) means "not set yet", so the first frame snaps to the target
	/// instead of lerping.
	/// </summary>
	private Vector3 OtherPlayerTargetPosSmooth;

	private Quaternion OtherPlayerTargetRotSmooth;

	private Pathfinding.GraphNode ClosestNodeForTransitions;

	public GameObject DicePrefab;

	public GameObject ChallengeDiceRoot;

	public GameObject RollingVisuals;

	/// <summary>
	/// Display labels for faces 0–5, filled in Start and used in raise announcements.
	/// </summary>
	private string[] FaceTexts;

	/// <summary>
	/// Limits AI_TakeTurns to one decision per second.
	/// </summary>
	private float LastAIUpdateTime;

	/// <summary>
	/// Indexed by StateID. Only the object whose index equals StateID is shown, so StateID -1 hides
	/// them all.
	/// </summary>
	public GameObject[] States;

	/// <summary>
	/// Recomputed in Update as "at least one player is listed", and also overwritten by the
	/// master's stream.
	/// </summary>
	private ObscuredBool m_Game_IsActive;

	/// <summary>
	/// Player whose turn it is. An ID that resolves to no player makes GetNewCurrentPlayer pick a
	/// random dealt-in player.
	/// </summary>
	private ObscuredInt CurrentTurn_PlayerID;

	/// <summary>
	/// Face 0–5 of the standing bid. After a challenge it is reset to 0, together with a count of
	/// 0.
	/// </summary>
	private ObscuredByte CurrentTurn_LastDieFace;

	/// <summary>
	/// Written only on the master. It stays false while turns are paused after a reroll or while a
	/// winner is shown.
	/// </summary>
	private ObscuredBool Game_AllowTurnsToAdvance;

	private ObscuredFloat CurrentTurn_Time;

	public bool Game_IsActive
	{
		get
		{
			return this.m_Game_IsActive;
		}
		set
		{
			this.m_Game_IsActive = value;
		}
	}

	public bool LocalPlayerCanUse
	{
		get
		{
			return this.m_LocalPlayerCanUse;
		}
		set
		{
			this.m_LocalPlayerCanUse = value;
		}
	}

	/// <summary>
	/// Scales the 50 candidate bids AI_TakeTurns samples per decision; a factor of 0.5 gives 25
	/// candidates.
	/// </summary>
	public void SetIterationsFactor(float inFactor)
	{
		this.IterationsFactor = inFactor;
	}

	/// <summary>
	/// Only planet tables (those with seat transforms) can refuse: any listed non-bot player blocks
	/// the local player from joining. Bots, and missing players, never block.
	/// </summary>
	public bool LocalPlayerCanJoinRightNow()
	{
		if (this.PlanetGame_SeatTransforms != null && this.PlanetGame_SeatTransforms.Length != 0)
		{
			foreach (int playerID in this.CurrentlyPlaying_PlayerIDs)
			{
				PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(playerID);
				if (playerFromPlayerID != null && !playerFromPlayerID.IsBot)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// A bid counts as higher exactly when its count is larger; the face arguments are not used in
	/// the comparison.
	/// </summary>
	private static bool IsDieGreaterThan(byte face1, byte count1, byte face2, byte count2)
	{
		return count1 > count2;
	}

	/// <summary>
	/// On a ship, wraps the name in a rich-text color tag from the player's class color, provided
	/// the class ID indexes ClassColors. Otherwise it returns the plain name.
	/// </summary>
	private string GetColoredPlayerName(PLPlayer player)
	{
		if (this.MyShip != null && this.MyShip.InteriorDynamic != null && player.GetClassID() >= 0 && PLGlobal.Instance.ClassColors.Length > player.GetClassID())
		{
			return "<color='#" + PLPlayer.ColorToHex(PLGlobal.Instance.ClassColors[player.GetClassID()]) + "'>" + player.GetPlayerName(false) + " </color>";
		}
		return player.GetPlayerName(false);
	}

	/// <summary>
	/// Opens the rules only when no other menu is active, so it never stacks on an open menu.
	/// </summary>
	public void OpenRulesMenu()
	{
		if (PLNetworkManager.Instance.MainMenu.GetActiveMenuCount() == 0)
		{
			PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLLiarsDiceRulesMenu());
		}
	}

	public int GetCurrentTurn_PlayerID()
	{
		return (int)this.CurrentTurn_PlayerID;
	}

	/// <summary>
	/// Master-side handler for a raise sent by the current player's client, or called directly by
	/// the AI. It stores the bid, announces it to all clients, then hands the turn on.
	/// </summary>
	[PunRPC]
	public void Raise(byte face, byte count)
	{
		this.CurrentTurn_LastDieFace = face;
		this.CurrentTurn_LastDieCount = count;
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID((int)this.CurrentTurn_PlayerID);
		if (playerFromPlayerID != null)
		{
			base.photonView.RPC("SendTitleMessage", PhotonTargets.All, new object[]
			{
				this.GetColoredPlayerName(playerFromPlayerID) + " has raised the bid to " + this.CurrentTurn_LastDieCount.ToString() + " x " + this.FaceTexts[(int)(byte)this.CurrentTurn_LastDieFace],
				3
			});
		}
		// GetNewCurrentPlayer also moves the raiser into PrevTurn_PlayerID and restarts the turn
		// clock, so the raiser is the player a later challenge targets.
		this.CurrentTurn_PlayerID = this.GetNewCurrentPlayer();
		PLPlayer playerFromPlayerID2 = PLServer.Instance.GetPlayerFromPlayerID((int)this.CurrentTurn_PlayerID);
		if (playerFromPlayerID2 != null && playerFromPlayerID2.GetPhotonPlayer() != null)
		{
			// Only the new current player's client receives the bid, as count then face to match
			// JustBecameMyTurn, so its raise preview starts from the standing bid.
			base.photonView.RPC("JustBecameMyTurn", playerFromPlayerID2.GetPhotonPlayer(), new object[]
			{
				this.CurrentTurn_LastDieCount.GetDecrypted(),
				this.CurrentTurn_LastDieFace.GetDecrypted()
			});
		}
	}

	/// <summary>
	/// Tallies each face across every listed player's dice. Example: dice {0,0,3} and {0,5} give
	/// {0:3, 3:1, 5:1}; a face nobody rolled has no key.
	/// </summary>
	private Dictionary<int, int> GetTotalCountsForEachDieFace()
	{
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		for (int i = 0; i < this.CurrentlyPlaying_PlayerIDs.Count; i++)
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID((int)this.CurrentlyPlaying_PlayerIDs[i]);
			if (playerFromPlayerID != null)
			{
				foreach (byte b in playerFromPlayerID.LocalGame_MyDice)
				{
					int num = (int)b;
					if (dictionary.ContainsKey(num))
					{
						dictionary[num]++;
					}
					else
					{
						dictionary.Add(num, 1);
					}
				}
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Spawns one reveal die per face, in array order. Update then lays these dice out in rows,
	/// turns each to show its face, lights the dice that match the bid face, and shrinks them away
	/// after 8 seconds.
	/// </summary>
	[PunRPC]
	public void PlayChallenge(byte[] dice)
	{
		this.LastChallengeTime = Time.time;
		foreach (byte face in dice)
		{
			PLLiarsDiceGame.DiceVisual diceVisual = new PLLiarsDiceGame.DiceVisual();
			diceVisual.Root = global::UnityEngine.Object.Instantiate<GameObject>(this.DicePrefab);
			diceVisual.Root.SetActive(true);
			diceVisual.Face = face;
			diceVisual.Speed = UnityEngine.Random.Range(1f, 2f);
			// Planet tables put the reveal dice on layer 10.
			if (this.MyShip == null || this.MyShip.InteriorDynamic == null)
			{
				diceVisual.Root.layer = 10;
			}
			if (diceVisual.Root.GetComponent<Renderer>() != null)
			{
				if (diceVisual.Root.GetComponent<Renderer>().materials.Length >= 1)
				{
					diceVisual.Mat0_StartingColor = diceVisual.Root.GetComponent<Renderer>().materials[0].color;
				}
				if (diceVisual.Root.GetComponent<Renderer>().materials.Length >= 2)
				{
					diceVisual.Mat1_StartingColor = diceVisual.Root.GetComponent<Renderer>().materials[1].color;
				}
			}
			diceVisual.PS = diceVisual.Root.GetComponent<ParticleSystem>();
			if (diceVisual.PS != null)
			{
				diceVisual.PSEmm = diceVisual.PS.emission;
			}
			// Passing false keeps the prefab's local transform, so the local-space layout in
			// Update applies under ChallengeDiceRoot.
			diceVisual.Root.transform.SetParent(this.ChallengeDiceRoot.transform, false);
			this.ChallengeDiceVisuals.Add(diceVisual);
		}
	}

	/// <summary>
	/// The order follows CurrentlyPlaying_PlayerIDs and then each player's dice. The reveal grid
	/// fills rows of five in that same order, so with five dice each, every row is one player's
	/// hand.
	/// </summary>
	private byte[] GetAllFaces()
	{
		List<byte> list = new List<byte>();
		foreach (int playerID in this.CurrentlyPlaying_PlayerIDs)
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(playerID);
			if (playerFromPlayerID != null)
			{
				foreach (ObscuredByte b in playerFromPlayerID.LocalGame_MyDice)
				{
					list.Add(b.GetDecrypted());
				}
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// The in-progress flag stops a second challenge coroutine from starting while one is still
	/// resolving.
	/// </summary>
	[PunRPC]
	public void CallBluff()
	{
		if (!this.CallBluffOverTime_InProgress)
		{
			base.StartCoroutine(this.CallBluffOverTime());
		}
	}

	/// <summary>
	/// Stores the banner text that Update shows for 6 seconds, and plays the matching table sound.
	/// </summary>
	[PunRPC]
	public void SendTitleMessage(string titleMessage, int sfxType)
	{
		this.LastTitleMessage = titleMessage;
		this.LastTitleMessageTime = Time.time;
		this.PlaySFXForTable((ELiarsDiceSFXType)sfxType);
	}

	/// <summary>
	/// Sounds play only when the local pawn is at this table's teleport location and within 5 units
	/// (squared distance under 25).
	/// </summary>
	public void PlaySFXForTable(ELiarsDiceSFXType sfxType)
	{
		if (PLNetworkManager.Instance.MyLocalPawn != null && this.MyTLI == PLNetworkManager.Instance.MyLocalPawn.MyCurrentTLI && (PLNetworkManager.Instance.MyLocalPawn.transform.position - base.transform.position).sqrMagnitude < 25f)
		{
			switch (sfxType)
			{
			case ELiarsDiceSFXType.E_BLUFF_SUCCESS:
				PLMusic.PostEvent("play_sx_ui_liarsdice_bluff_success", base.gameObject);
				break;
			case ELiarsDiceSFXType.E_BLUFF_FAILURE:
				PLMusic.PostEvent("play_sx_ui_liarsdice_bluff_fail", base.gameObject);
				break;
			case ELiarsDiceSFXType.E_RAISE:
				PLMusic.PostEvent("play_sx_ui_liarsdice_raise", base.gameObject);
				break;
			case ELiarsDiceSFXType.E_CHALLENGE:
				PLMusic.PostEvent("play_sx_ui_liarsdice_challenge", base.gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// Master-side challenge resolution. It announces the challenge, tests the standing bid against
	/// every player's dice, sends the reveal, waits for the reveal animation, scores a point,
	/// rerolls, and starts the next round with a new current player.
	/// </summary>
	private IEnumerator CallBluffOverTime()
	{
		this.CallBluffOverTime_InProgress = true;
		PLPlayer curPlayer = PLServer.Instance.GetPlayerFromPlayerID((int)this.CurrentTurn_PlayerID);
		PLPlayer prevPlayer = PLServer.Instance.GetPlayerFromPlayerID((int)this.PrevTurn_PlayerID);
		if (curPlayer != null && prevPlayer != null)
		{
			base.photonView.RPC("SendTitleMessage", PhotonTargets.All, new object[]
			{
				this.GetColoredPlayerName(curPlayer) + " has challenged the bid of " + this.GetColoredPlayerName(prevPlayer),
				4
			});
		}
		Dictionary<int, int> dictionary = this.GetTotalCountsForEachDieFace();
		bool bluffSuccess = false;
		// The bid holds when the real total for the bid face is at least the bid count. Example: a
		// bid of 4 x face 2 against 5 dice showing face 2 holds, which counts as bluffSuccess
		// here.
		if (dictionary.ContainsKey((int)this.CurrentTurn_LastDieFace.GetDecrypted()) && (int)dictionary[(int)this.CurrentTurn_LastDieFace] >= (int)this.CurrentTurn_LastDieCount)
		{
			this.SendRPCToAllPlayers_InGameAndNearby("Event_BluffSuccess", new object[]
			{
				this.CurrentTurn_PlayerID.GetDecrypted(),
				this.GetAllFaces()
			});
			bluffSuccess = true;
		}
		else
		{
			this.SendRPCToAllPlayers_InGameAndNearby("Event_BluffFailed", new object[]
			{
				this.CurrentTurn_PlayerID.GetDecrypted(),
				this.GetAllFaces()
			});
			bluffSuccess = false;
		}
		this.LastChallengeTime = Time.time;
		// Waits 4 seconds, then polls until IsCurrentlyChallenging expires, 9 seconds after
		// LastChallengeTime, so the reveal can finish before scores change.
		yield return new WaitForSeconds(4f);
		while (this.IsCurrentlyChallenging())
		{
			yield return new WaitForSeconds(1f);
		}
		// When the bid held, the player who made it (prevPlayer) scores. Otherwise the challenger
		// (curPlayer) scores.
		if (bluffSuccess)
		{
			if (prevPlayer != null)
			{
				prevPlayer.DiceGameWins++;
				// Update compares this time with the last one it saw to play the score particle
				// burst.
				prevPlayer.LastDiceGameWinPointTime = Time.time;
			}
			if (prevPlayer != null)
			{
				base.photonView.RPC("SendTitleMessage", PhotonTargets.All, new object[]
				{
					this.GetColoredPlayerName(curPlayer) + "'s challenge was not successful! " + this.GetColoredPlayerName(prevPlayer) + " has earned a point!",
					2
				});
			}
		}
		else
		{
			if (curPlayer != null)
			{
				curPlayer.DiceGameWins++;
				curPlayer.LastDiceGameWinPointTime = Time.time;
			}
			if (prevPlayer != null && curPlayer != null)
			{
				base.photonView.RPC("SendTitleMessage", PhotonTargets.All, new object[]
				{
					this.GetColoredPlayerName(curPlayer) + "'s challenge was successful! " + this.GetColoredPlayerName(curPlayer) + " has earned a point!",
					1
				});
			}
		}
		// A count of 0 means any bid with a count of 1 or more beats the reset bid.
		this.CurrentTurn_LastDieCount = (byte)0;
		this.CurrentTurn_LastDieFace = (byte)0;
		this.ReRollDice();
		if (PLServer.Instance != null)
		{
			// On planet tables, calls SyncNow on each bot's PLHighRollerCPUPlayerNetworking after
			// the reroll, spaced 0.1 seconds apart.
			if (this.MyShip == null || this.MyShip.InteriorDynamic == null)
			{
				foreach (PLPlayer player in PLServer.Instance.AllPlayers)
				{
					if (player != null && player.CurrentlyInLiarsDiceGame == this && player.IsBot)
					{
						PLHighRollerCPUPlayerNetworking component = player.GetComponent<PLHighRollerCPUPlayerNetworking>();
						if (component != null)
						{
							component.SyncNow();
							yield return new WaitForSeconds(0.1f);
						}
					}
				}
			}
			// After 2 more seconds the next player is chosen. PrevTurn_PlayerID is then cleared,
			// so that player cannot challenge and must open with a raise.
			yield return new WaitForSeconds(2f);
			this.CurrentTurn_PlayerID = this.GetNewCurrentPlayer();
			this.PrevTurn_PlayerID = -1;
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID((int)this.CurrentTurn_PlayerID);
			if (playerFromPlayerID != null && playerFromPlayerID.GetPhotonPlayer() != null)
			{
				base.photonView.RPC("JustBecameMyTurn", playerFromPlayerID.GetPhotonPlayer(), new object[]
				{
					this.CurrentTurn_LastDieCount.GetDecrypted(),
					this.CurrentTurn_LastDieFace.GetDecrypted()
				});
			}
			// The flag is cleared only here, which lets CallBluff start a new resolution.
			this.CallBluffOverTime_InProgress = false;
		}
	}

	/// <summary>
	/// Sends the RPC to each non-bot player seated at this table; bots have no remote client to
	/// receive it.
	/// </summary>
	private void SendRPCToAllPlayers(string rpcName, params object[] objs)
	{
		using (List<PLPlayer>.Enumerator enumerator = PLServer.Instance.AllPlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPlayer plplayer = enumerator.Current;
				if (plplayer != null && plplayer.CurrentlyInLiarsDiceGame == this && !plplayer.IsBot)
				{
					base.photonView.RPC(rpcName, plplayer.GetPhotonPlayer(), objs);
				}
			}
		}
	}

	/// <summary>
	/// Sends the RPC to seated humans and to any other human whose pawn is within 10 units (squared
	/// distance under 100), so nearby spectators also see the reveal.
	/// </summary>
	private void SendRPCToAllPlayers_InGameAndNearby(string rpcName, params object[] objs)
	{
		using (List<PLPlayer>.Enumerator enumerator = PLServer.Instance.AllPlayers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLPlayer plplayer = enumerator.Current;
				if (plplayer != null && !plplayer.IsBot)
				{
					if (plplayer.CurrentlyInLiarsDiceGame == this)
					{
						base.photonView.RPC(rpcName, plplayer.GetPhotonPlayer(), objs);
					}
					else if (plplayer.GetPawn() != null && (base.transform.position - plplayer.GetPawn().transform.position).sqrMagnitude < 100f)
					{
						base.photonView.RPC(rpcName, plplayer.GetPhotonPlayer(), objs);
					}
				}
			}
		}
	}

	/// <summary>
	/// Both outcomes play the same reveal; the winner is announced separately by SendTitleMessage.
	/// </summary>
	[PunRPC]
	public void Event_BluffSuccess(int playerID, byte[] faces)
	{
		this.PlayChallenge(faces);
	}

	[PunRPC]
	public void Event_BluffFailed(int playerID, byte[] faces)
	{
		this.PlayChallenge(faces);
	}

	public void ClickRaise()
	{
	}

	/// <summary>
	/// Cycles the preview face through 0–5, wrapping 5 to 0.
	/// </summary>
	public void RaiseDieFace_Up()
	{
		this.LocalRaisePreview_Face++;
		if ((int)this.LocalRaisePreview_Face > 5)
		{
			this.LocalRaisePreview_Face = (byte)0;
		}
	}

	/// <summary>
	/// Cycles downward, wrapping 0 to 5.
	/// </summary>
	public void RaiseDieFace_Down()
	{
		if ((int)this.LocalRaisePreview_Face == 0)
		{
			this.LocalRaisePreview_Face = (byte)5;
		}
		else
		{
			this.LocalRaisePreview_Face--;
		}
	}

	/// <summary>
	/// The count is capped at 25, although Update already hides the up button once the count
	/// reaches 20.
	/// </summary>
	public void RaiseDieCount_Up()
	{
		this.LocalRaisePreview_Count++;
		if ((int)this.LocalRaisePreview_Count > 25)
		{
			this.LocalRaisePreview_Count = (byte)25;
		}
	}

	/// <summary>
	/// Keeps the preview count at 1 or above: decrementing from 1 gives 0, which is raised back to
	/// 1.
	/// </summary>
	public void RaiseDieCount_Down()
	{
		this.LocalRaisePreview_Count--;
		if ((int)this.LocalRaisePreview_Count < 1)
		{
			this.LocalRaisePreview_Count = (byte)1;
		}
	}

	/// <summary>
	/// Shares a 2-second throttle with SendCallBluffMessage. The timestamp is updated even when the
	/// raise is rejected, so a rejected raise also starts the wait.
	/// </summary>
	public void SendRaiseMessage()
	{
		if (Time.time - (float)this.LastGameMessageSentTime > 2f)
		{
			this.LastGameMessageSentTime = Time.time;
			// Checked against this client's copy of the bid, which comes from JustBecameMyTurn and
			// the stream. The master does not check again in Raise.
			if (PLLiarsDiceGame.IsDieGreaterThan((byte)this.LocalRaisePreview_Face, (byte)this.LocalRaisePreview_Count, (byte)this.CurrentTurn_LastDieFace, (byte)this.CurrentTurn_LastDieCount))
			{
				base.photonView.RPC("Raise", PhotonTargets.MasterClient, new object[]
				{
					this.LocalRaisePreview_Face.GetDecrypted(),
					this.LocalRaisePreview_Count.GetDecrypted()
				});
				return;
			}
			PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't raise since it's not higher than current bid!", false);
		}
	}

	/// <summary>
	/// The challenge is sent to the master, which resolves it in CallBluffOverTime.
	/// </summary>
	public void SendCallBluffMessage()
	{
		if (Time.time - (float)this.LastGameMessageSentTime > 2f)
		{
			this.LastGameMessageSentTime = Time.time;
			base.photonView.RPC("CallBluff", PhotonTargets.MasterClient, new object[0]);
		}
	}

	/// <summary>
	/// Offsets are drawn from [-100000, 100000) and decide the seating order in Update's sort. A
	/// value of 0 counts as "not rolled yet", so a drawn 0 is rolled again later.
	/// </summary>
	private void RollTurnOrder(PLPlayer player)
	{
		player.TurnOrderRandomOffset = UnityEngine.Random.Range(-100000, 100000);
		// Only planet bots are broadcast from here.
		if (PhotonNetwork.isMasterClient && (this.MyShip == null || this.MyShip.InteriorDynamic == null) && player.IsBot)
		{
			base.photonView.RPC("SyncPlayerTurnOrder", PhotonTargets.Others, new object[]
			{
				player.GetPlayerID(),
				player.TurnOrderRandomOffset.GetDecrypted()
			});
		}
	}

	/// <summary>
	/// Replaces a player's table membership, dealt-in flag, score, turn order and dice with the
	/// sender's values.
	/// </summary>
	[PunRPC]
	public void SyncPlayerData(int plyrID, byte[] dice, bool dealtIn, int wins, int turnOrder)
	{
		if (PLServer.Instance == null)
		{
			return;
		}
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(plyrID);
		if (playerFromPlayerID != null)
		{
			playerFromPlayerID.CurrentlyInLiarsDiceGame = this;
			playerFromPlayerID.DiceGame_DealtIn = dealtIn;
			playerFromPlayerID.DiceGameWins = wins;
			playerFromPlayerID.TurnOrderRandomOffset = turnOrder;
			playerFromPlayerID.LocalGame_MyDice.Clear();
			for (int i = 0; i < dice.Length; i++)
			{
				playerFromPlayerID.LocalGame_MyDice.Add(dice[i]);
			}
		}
	}

	[PunRPC]
	public void SyncPlayerTurnOrder(int plyrID, int turnOrder)
	{
		if (PLServer.Instance == null)
		{
			return;
		}
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(plyrID);
		if (playerFromPlayerID != null)
		{
			playerFromPlayerID.TurnOrderRandomOffset = turnOrder;
		}
	}

	/// <summary>
	/// Master only. It deals every player at this table back in with five fresh dice, plays the
	/// roll animation on each human client, and pauses turns for 5 seconds.
	/// </summary>
	private void ReRollDice()
	{
		if (!PhotonNetwork.isMasterClient || PLServer.Instance == null)
		{
			return;
		}
		this.PrevTurn_PlayerID = -1;
		foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
		{
			if (plplayer != null && plplayer.CurrentlyInLiarsDiceGame == this)
			{
				plplayer.DiceGame_DealtIn = true;
				this.RollDiceForPlayer(plplayer);
				if (plplayer.GetPhotonPlayer() != null)
				{
					base.photonView.RPC("PlayRoll", plplayer.GetPhotonPlayer(), new object[0]);
					// Update keeps Game_AllowTurnsToAdvance false until this time passes.
					this.LastServerPauseTurnsTime = Time.time + 5f;
				}
			}
		}
	}

	/// <summary>
	/// Faces are 0–5 because the int overload of Random.Range excludes its upper bound.
	/// </summary>
	public void RollDiceForPlayer(PLPlayer player)
	{
		player.LocalGame_MyDice.Clear();
		for (int i = 0; i < 5; i++)
		{
			player.LocalGame_MyDice.Add((byte)UnityEngine.Random.Range(0, 6));
		}
	}

	/// <summary>
	/// Registers the table in AllGames and keeps it across scene loads. It then caches renderers
	/// and the dice rest positions, finds the owning ship through a PLShipConnection if needed, and
	/// takes the teleport location from the ship or the screen hub.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		global::UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		PLLiarsDiceGame.AllGames.Add(this);
		this.FaceTexts = new string[]
		{
			"[1]",
			"[2]",
			"[3]",
			"[4]",
			"[5]",
			"[6]"
		};
		this.Raycaster = this.Canvas.GetComponent<PLGraphicRaycaster>();
		this.Raycaster.MouseInputFlipInReflection = true;
		PLLocalize.Instance.SetupAllAutoComponentsFromRoot(this.Canvas.gameObject);
		this.DicePrefab.SetActive(false);
		this.MyBetDiceTransform_MR = this.MyBetDiceTransform.GetComponent<MeshRenderer>();
		// Die i uses index i in both the rest-position array and the renderer array, since the
		// loop fills both together.
		this.MyDiceTransforms_InitialLocalPos = new Vector3[this.MyDiceTransforms.Length];
		this.MyDiceTransforms_MR = new MeshRenderer[this.MyDiceRollTransforms.Length];
		for (int i = 0; i < this.MyDiceTransforms.Length; i++)
		{
			this.MyDiceTransforms_InitialLocalPos[i] = this.MyDiceTransforms[i].localPosition;
			this.MyDiceTransforms_MR[i] = this.MyDiceTransforms[i].GetComponent<MeshRenderer>();
		}
		if (base.GetComponentInParent<PLShipInfo>() == null)
		{
			PLShipConnection componentInParent = base.GetComponentInParent<PLShipConnection>();
			if (componentInParent != null)
			{
				this.MyShip = componentInParent.MyShip;
			}
		}
		// A ship with an interior supplies the teleport location; otherwise the enclosing screen
		// hub's optional location is used.
		if (this.MyShip != null && this.MyShip.InteriorDynamic != null && this.MyShip.MyTLI != null)
		{
			this.MyTLI = this.MyShip.MyTLI;
			return;
		}
		PLScreenHubBase componentInParent2 = base.GetComponentInParent<PLScreenHubBase>();
		if (componentInParent2 != null)
		{
			this.MyTLI = componentInParent2.OptionalTLI;
		}
	}

	/// <summary>
	/// Keeps AllGames free of destroyed tables, balancing the Add in Start.
	/// </summary>
	private void OnDestroy()
	{
		PLLiarsDiceGame.AllGames.Remove(this);
	}

	/// <summary>
	/// Tries up to 100 random listed IDs and returns the first one that belongs to a dealt-in
	/// player. It returns -1 when the list is empty or no attempt succeeds.
	/// </summary>
	private int GetRandomDealtInPlayer()
	{
		if (this.CurrentlyPlaying_PlayerIDs.Count == 0)
		{
			return -1;
		}
		for (int i = 0; i < 100; i++)
		{
			int num = (int)this.CurrentlyPlaying_PlayerIDs[UnityEngine.Random.Range(0, this.CurrentlyPlaying_PlayerIDs.Count)];
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(num);
			if (playerFromPlayerID != null && playerFromPlayerID.DiceGame_DealtIn)
			{
				return num;
			}
		}
		return -1;
	}

	/// <summary>
	/// Side effects: the current player becomes PrevTurn_PlayerID and the turn clock restarts. The
	/// search walks the list circularly from the current player's index. Example: with [A,B,C] and
	/// current B, it checks C and then A, and never B itself. If none qualifies, a random dealt-in
	/// player is used.
	/// </summary>
	private int GetNewCurrentPlayer()
	{
		this.PrevTurn_PlayerID = this.CurrentTurn_PlayerID;
		this.LastNewPlayerTimeMs = PLServer.Instance.GetEstimatedServerMs();
		if (PLServer.Instance.GetPlayerFromPlayerID((int)this.CurrentTurn_PlayerID) == null || (int)this.CurrentTurn_PlayerID == -1)
		{
			return this.GetRandomDealtInPlayer();
		}
		if (this.CurrentlyPlaying_PlayerIDs.Contains(this.CurrentTurn_PlayerID))
		{
			int num = this.CurrentlyPlaying_PlayerIDs.IndexOf(this.CurrentTurn_PlayerID);
			for (int i = 0; i < this.CurrentlyPlaying_PlayerIDs.Count; i++)
			{
				int index = i + num + 1;
				index %= this.CurrentlyPlaying_PlayerIDs.Count;
				PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID((int)this.CurrentlyPlaying_PlayerIDs[index]);
				if (playerFromPlayerID != null && playerFromPlayerID.DiceGame_DealtIn && playerFromPlayerID.GetPlayerID() != (int)this.CurrentTurn_PlayerID)
				{
					return playerFromPlayerID.GetPlayerID();
				}
			}
		}
		return this.GetRandomDealtInPlayer();
	}

	/// <summary>
	/// Fires one of eight animator triggers, "Roll" or "Roll2" through "Roll8", chosen at random.
	/// It also starts the 6-second rolling window.
	/// </summary>
	[PunRPC]
	private void PlayRoll()
	{
		this.LastRollStartedTime = Time.time;
		List<string> list = new List<string>();
		list.Add("Roll");
		int num = 8;
		for (int i = 1; i < num; i++)
		{
			list.Add("Roll" + (i + 1).ToString());
		}
		this.DiceRollAnims.SetTrigger(list[UnityEngine.Random.Range(0, list.Count)]);
	}

	/// <summary>
	/// Sets both the bid and the local preview, so the preview starts as the current bid and the
	/// player adjusts it from there.
	/// </summary>
	[PunRPC]
	private void JustBecameMyTurn(byte lastDieCount, byte lastDieFace)
	{
		this.CurrentTurn_LastDieCount = lastDieCount;
		this.CurrentTurn_LastDieFace = lastDieFace;
		this.LocalRaisePreview_Count = this.CurrentTurn_LastDieCount;
		this.LocalRaisePreview_Face = this.CurrentTurn_LastDieFace;
	}

	public bool IsCurrentlyRolling()
	{
		return Time.time - this.LastRollStartedTime < 6f;
	}

	public bool IsCurrentlyChallenging()
	{
		return Time.time - this.LastChallengeTime < 9f;
	}

	/// <summary>
	/// Planet tables swap the local player's own class ID for 0, so the local player always views
	/// from seat 0 while bots sit in the later seats. Ships use the ship's sit reference for the
	/// class. Both lift the view 1.2 units; when no reference is found the result is the origin
	/// with no rotation.
	/// </summary>
	public static void GetCameraPosAndRotForClassID(PLLiarsDiceGame MyGame, int classID, out Vector3 worldPos, out Quaternion worldRot)
	{
		if (MyGame.MyShip == null || MyGame.MyShip.InteriorDynamic == null)
		{
			if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == classID)
			{
				classID = 0;
			}
			worldPos = MyGame.GetDefaultCameraWorldPos(classID) + Vector3.up * 1.2f;
			worldRot = MyGame.GetDefaultCameraWorldRot(classID);
			return;
		}
		Transform sitRefForClassID = MyGame.MyShip.GetSitRefForClassID(classID, MyGame);
		if (sitRefForClassID != null)
		{
			worldPos = sitRefForClassID.position + Vector3.up * 1.2f;
			worldRot = sitRefForClassID.rotation;
			return;
		}
		worldPos = Vector3.zero;
		worldRot = Quaternion.identity;
	}

	/// <summary>
	/// Out-of-range class IDs, including -1, fall back to the origin.
	/// </summary>
	private Vector3 GetDefaultCameraWorldPos(int classID)
	{
		if (classID >= 0 && classID < this.PlanetGame_SeatTransforms.Length)
		{
			return this.PlanetGame_SeatTransforms[classID].position;
		}
		return Vector3.zero;
	}

	private Quaternion GetDefaultCameraWorldRot(int classID)
	{
		if (classID >= 0 && classID < this.PlanetGame_SeatTransforms.Length)
		{
			return this.PlanetGame_SeatTransforms[classID].rotation;
		}
		return Quaternion.identity;
	}

	/// <summary>
	/// Counts listed players who exist and are dealt in. Update treats 1 or fewer as "waiting".
	/// </summary>
	private int CountDealtInPlayers()
	{
		int num = 0;
		foreach (int num2 in this.CurrentlyPlaying_PlayerIDs)
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(num2);
			if (playerFromPlayerID != null && playerFromPlayerID.DiceGame_DealtIn)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Master-side decision for the current player. It runs for bots, and for humans only after 60
	/// idle seconds in a game active for over 20 seconds. It estimates the total dice by padding
	/// the player's own hand with random faces, samples candidate raises, then challenges, raises,
	/// or does nothing until the next try.
	/// </summary>
	public void AI_TakeTurns()
	{
		if (!PhotonNetwork.isMasterClient || this.IsCurrentlyChallenging() || this.IsCurrentlyRolling())
		{
			return;
		}
		// Gives each new turn at least 3 seconds before an automatic move.
		if (PLServer.Instance.GetEstimatedServerMs() - (int)this.LastNewPlayerTimeMs <= 3000)
		{
			return;
		}
		if (Time.time - this.LastAIUpdateTime <= 1f)
		{
			return;
		}
		// No AI moves while a challenge is resolving, or while turns are paused for a roll or a
		// win.
		if (this.CallBluffOverTime_InProgress || !this.Game_AllowTurnsToAdvance)
		{
			return;
		}
		this.LastAIUpdateTime = Time.time;
		PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID((int)this.CurrentTurn_PlayerID);
		PLPlayer playerFromPlayerID2 = PLServer.Instance.GetPlayerFromPlayerID((int)this.PrevTurn_PlayerID);
		// True once a human has let the turn run past 60 seconds, which matches the 60-second
		// countdown shown in Update.
		bool flag = (float)this.GameIsActive_Time > 20f && PLServer.Instance.GetEstimatedServerMs() - (int)this.LastNewPlayerTimeMs > 60000;
		if (playerFromPlayerID == null || (!playerFromPlayerID.IsBot && !flag))
		{
			return;
		}
		// Tallies the player's own dice by face.
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		foreach (byte b in playerFromPlayerID.LocalGame_MyDice)
		{
			int num = (int)b;
			if (!dictionary.ContainsKey(num))
			{
				dictionary.Add(num, 1);
			}
			else
			{
				dictionary[num]++;
			}
		}
		// Pads the tally to five dice per dealt-in player using random faces. Example: 3 dealt in
		// gives 15 dice, so 10 random faces are added to the player's own 5.
		int num2 = this.CountDealtInPlayers();
		int num3 = 5 * num2;
		for (int i = 5; i < num3; i++)
		{
			int num4 = UnityEngine.Random.Range(0, 6);
			if (!dictionary.ContainsKey(num4))
			{
				dictionary.Add(num4, 1);
			}
			else
			{
				dictionary[num4]++;
			}
		}
		// Scores the standing bid against this estimate; a candidate must beat it to be chosen.
		float betScore = this.GetBetScore((byte)this.CurrentTurn_LastDieFace, (byte)this.CurrentTurn_LastDieCount, ref dictionary);
		int num5 = (int)this.CurrentTurn_LastDieFace;
		int num6 = (int)this.CurrentTurn_LastDieCount;
		float num7 = betScore;
		int num8 = 50;
		num8 = Mathf.RoundToInt((float)num8 * (float)this.IterationsFactor);
		for (int j = 0; j < num8; j++)
		{
			int num9;
			int num10;
			// Half the time, when a higher face exists, the candidate takes a higher face with a
			// small random count. Otherwise it takes a count above the bid and any face. Counts
			// stay below round(dealtIn * 1.7); with 3 dealt in the bound is 5, so counts reach at
			// most 4.
			if ((byte)this.CurrentTurn_LastDieFace < 5 && UnityEngine.Random.value < 0.5f)
			{
				num9 = UnityEngine.Random.Range((byte)this.CurrentTurn_LastDieFace + 1, 6);
				if (num9 == (int)this.CurrentTurn_LastDieFace)
				{
					num10 = UnityEngine.Random.Range((int)this.CurrentTurn_LastDieCount, Mathf.RoundToInt((float)num2 * 1.7f));
				}
				else
				{
					num10 = UnityEngine.Random.Range(1, Mathf.RoundToInt((float)num2 * 1.7f));
				}
			}
			else
			{
				num10 = UnityEngine.Random.Range((byte)this.CurrentTurn_LastDieCount + 1, Mathf.RoundToInt((float)num2 * 1.7f));
				num9 = UnityEngine.Random.Range(0, 6);
			}
			if (PLLiarsDiceGame.IsDieGreaterThan((byte)num9, (byte)num10, (byte)this.CurrentTurn_LastDieFace, (byte)this.CurrentTurn_LastDieCount))
			{
				float betScore2 = this.GetBetScore(num9, num10, ref dictionary);
				if (betScore2 > num7)
				{
					num7 = betScore2;
					num5 = num9;
					num6 = num10;
				}
			}
		}
		// True when the player's own count of the bid face is below the bid count. Every challenge
		// branch below requires this.
		bool flag2 = playerFromPlayerID.LiarsDice_DieCountOfFace((byte)this.CurrentTurn_LastDieFace) < (byte)this.CurrentTurn_LastDieCount;
		// Challenges when the estimated total for the bid face, divided by the bid count, exceeds
		// 1.33. Example: a bid of 3 against an estimate of 5 gives 1.67.
		if (playerFromPlayerID2 != null && playerFromPlayerID2 != playerFromPlayerID && flag2 && dictionary.ContainsKey((int)this.CurrentTurn_LastDieFace.GetDecrypted()) && this.PercentDifference_ints(this.CurrentTurn_LastDieCount.GetDecrypted(), dictionary[(int)this.CurrentTurn_LastDieFace]) > 1.33f)
		{
			this.CallBluff();
			return;
		}
		// Also challenges when the estimate has no die of the bid face at all and the bid is above
		// 2.
		if (playerFromPlayerID2 != null && playerFromPlayerID2 != playerFromPlayerID && flag2 && !dictionary.ContainsKey((int)this.CurrentTurn_LastDieFace.GetDecrypted()) && (int)this.CurrentTurn_LastDieCount > 2)
		{
			this.CallBluff();
			return;
		}
		// Raises with the best candidate when it outscored the standing bid, or on a 6.5% random
		// chance, provided the candidate is a higher bid.
		if ((num7 > betScore || UnityEngine.Random.value < 0.065f) && PLLiarsDiceGame.IsDieGreaterThan((byte)num5, (byte)num6, (byte)this.CurrentTurn_LastDieFace, (byte)this.CurrentTurn_LastDieCount))
		{
			this.Raise((byte)num5, (byte)num6);
			return;
		}
		// The last fallback is a challenge, and it needs a previous bidder who is not this same
		// player.
		if (playerFromPlayerID2 != null && playerFromPlayerID2 != playerFromPlayerID && flag2)
		{
			this.CallBluff();
		}
	}

	/// <summary>
	/// Equal to b / a. Example: a = 3, b = 5 gives 1 + 2/3 ≈ 1.67.
	/// </summary>
	private float PercentDifference_ints(int a, int b)
	{
		return 1f + (float)(b - a) / (float)a;
	}

	/// <summary>
	/// Returns 0 when the estimate has fewer dice of the face than the count. Otherwise it jitters
	/// the total by ±5%, rounds it, measures the margin over count in steps of 0.1 clamped to 0–1,
	/// and peaks the closeness term at a margin of 0.05. Example: total 4, count 3 gives 1 - 0.1 =
	/// 0.9, then 1 - |0.9 - 0.95| = 0.95, which is scaled by the standing bid's face + 1 and offset
	/// by its count + 1.
	/// </summary>
	private float GetBetScore(int face, int count, ref Dictionary<int, int> totals)
	{
		if (!totals.ContainsKey(face) || count > totals[face])
		{
			return 0f;
		}
		int num = Mathf.RoundToInt((float)totals[face] * UnityEngine.Random.Range(0.95f, 1.05f));
		float num2 = 1f - Mathf.Clamp01(((float)num - (float)count) * 0.1f);
		num2 = 1f - Mathf.Abs(num2 - 0.95f);
		return num2 * ((float)this.CurrentTurn_LastDieFace + 1f) + ((float)this.CurrentTurn_LastDieCount + 1f);
	}

	/// <summary>
	/// Physics.SyncTransforms pushes the new position to physics before OnTeleport runs, so the
	/// pawn is not resolved from its old place.
	/// </summary>
	public void MovePlayerToSafeSpot(PLPlayer player)
	{
		if (player != null && player.GetPawn() != null)
		{
			player.GetPawn().transform.position = player.GetPawn().LastPositionOutOfLiarsDiceGame;
			Physics.SyncTransforms();
			player.GetPawn().OnTeleport();
		}
	}

	/// <summary>
	/// Waits 5 seconds after a win, then gives every listed player a new random turn order.
	/// </summary>
	private IEnumerator RollTurnOrderForAllPlayers()
	{
		yield return new WaitForSeconds(5f);
		foreach (int num in this.CurrentlyPlaying_PlayerIDs)
		{
			PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(num);
			if (playerFromPlayerID != null)
			{
				this.RollTurnOrder(playerFromPlayerID);
			}
		}
	}

	/// <summary>
	/// Per-frame driver. It runs a one-time planet setup, animates the reveal dice, shows the panel
	/// for StateID, and on the master also detects wins, refreshes membership and paces turns. It
	/// then derives the UI state, bet display, local dice, scoreboard and canvas scale.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		// One-time planet setup once a planet game exists. It scales the table to the enclosing
		// collider and turns every active seat after the first into a named bot player.
		if (!this.planetSetupWithoutShipCompleted && (this.MyShip == null || this.MyShip.InteriorDynamic == null))
		{
			PLGamePlanet plgamePlanet = PLNetworkManager.Instance.CurrentGame as PLGamePlanet;
			if (plgamePlanet != null)
			{
				this.planetSetupWithoutShipCompleted = true;
				PLPlayer[] componentsInChildren = plgamePlanet.PlanetRoot.GetComponentsInChildren<PLPlayer>();
				float num = 1f;
				// The largest half-extent of the parent collider sets the target scale; without a
				// collider it stays 1.
				MeshCollider componentInParent = base.GetComponentInParent<MeshCollider>();
				if (componentInParent != null)
				{
					num = Mathf.Max(new float[]
					{
						componentInParent.bounds.extents.x,
						componentInParent.bounds.extents.y,
						componentInParent.bounds.extents.z
					});
				}
				// Divides the target by the current world scale on each axis to set the local
				// scale.
				base.transform.localScale = new Vector3(num / base.transform.lossyScale.x, num / base.transform.lossyScale.y, num / base.transform.lossyScale.z);
				int num2 = 0;
				foreach (Transform transform in this.PlanetGame_SeatTransforms)
				{
					if (transform.gameObject.activeSelf)
					{
						PLPlayer component = transform.GetComponent<PLPlayer>();
						if (component != null)
						{
							// The seat's PLPlayer component is disabled on every active seat,
							// including the first, which does not become a bot.
							component.enabled = false;
							if (num2 > 0)
							{
								component.IsBot = true;
								int num3 = Array.IndexOf<PLPlayer>(componentsInChildren, component);
								// Bot IDs are negative and based on the bot's index among the
								// planet's players; index 3 gives -1003.
								component.SetPlayerID(-(1000 + num3));
								component.SetClassID(num2);
								if (!PLServer.Instance.AllPlayers.Contains(component))
								{
									PLServer.Instance.AllPlayers.Add(component);
								}
								component.CurrentlyInLiarsDiceGame = this;
								// The seed is the planet index plus the galaxy seed, so every
								// client picks the same NPC name for a given seat.
								PLRand plrand = new PLRand(num3 + (int)PLServer.Instance.GalaxySeed);
								component.SetPlayerName(PLServer.Instance.NPCNames[plrand.Next(0, PLServer.Instance.NPCNames.Count)]);
								// Only the master adds the bot networking component.
								if (PhotonNetwork.isMasterClient)
								{
									component.gameObject.AddComponent<PLHighRollerCPUPlayerNetworking>();
								}
							}
						}
						num2++;
					}
				}
			}
		}
		// Grid cursor for the reveal: column num5, row num6. The row starts at -2 for spectators
		// not seated here, which shifts their reveal two rows back.
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		if (PLNetworkManager.Instance.LocalPlayer == null || PLNetworkManager.Instance.LocalPlayer.CurrentlyInLiarsDiceGame != this)
		{
			num6 = -2;
		}
		int num7 = 5;
		int num8 = 5;
		int num9 = 0;
		foreach (PLLiarsDiceGame.DiceVisual diceVisual in this.ChallengeDiceVisuals)
		{
			diceVisual.Lifetime += Time.deltaTime;
			// After 8 seconds a reveal die shrinks toward zero and is destroyed once its scale
			// falls below 0.005.
			if (diceVisual.Lifetime > 8f)
			{
				diceVisual.Root.transform.localScale = Vector3.Lerp(diceVisual.Root.transform.localScale, Vector3.zero, Mathf.Clamp01(Time.deltaTime * 9f));
				if (diceVisual.Root.transform.localScale.x < 0.005f)
				{
					global::UnityEngine.Object.Destroy(diceVisual.Root);
					diceVisual.Root = null;
				}
			}
			if (diceVisual.Root != null)
			{
				diceVisual.Root.transform.localRotation = Quaternion.Lerp(diceVisual.Root.transform.localRotation, Quaternion.Euler(this.Face_Rotation_OffsetForChallengeDiceView) * this.GetTargetDiceRotation((int)diceVisual.Face, false), Mathf.Clamp01(Time.deltaTime * 2f * diceVisual.Speed));
				// With 0.07 spacing and 5 columns, x runs from -0.14 to 0.14 in steps of 0.07. The
				// z position starts at 0.25 - 0.175 = 0.075 and adds 0.07 per row.
				float num10 = 0.07f;
				float num11 = num10 * (float)num7 * -0.5f;
				float num12 = 0.25f + num10 * (float)num8 * -0.5f;
				// Each later die begins its highlight 0.04 seconds after the one before, starting
				// at 2 seconds: the 11th die starts at 2.4 seconds.
				float num13 = 2f + (float)num9 * 0.04f;
				Vector3 vector = new Vector3(num11 + (float)num5 * num10 + num10 * 0.5f, 0f, num12 + (float)num6 * num10);
				diceVisual.Root.transform.localPosition = Vector3.Lerp(diceVisual.Root.transform.localPosition, vector, Mathf.Clamp01(Time.deltaTime * 4f * diceVisual.Speed));
				if (diceVisual.PS != null)
				{
					// Particles run only on dice that match the bid face, once their highlight
					// delay has passed.
					diceVisual.PSEmm.enabled = (diceVisual.Face == (byte)this.CurrentTurn_LastDieFace && diceVisual.Lifetime > num13);
				}
				num5++;
				if (num5 >= num7)
				{
					num6++;
					num5 = 0;
				}
				if (diceVisual.MeshRenderer == null)
				{
					diceVisual.MeshRenderer = diceVisual.Root.GetComponent<MeshRenderer>();
				}
				if (diceVisual.MeshRenderer != null)
				{
					if (diceVisual.Lifetime > num13)
					{
						// After the delay, matching dice glow white × 8 and all other dice fade to
						// black; before it, every die ramps toward white × 8.
						diceVisual.CurEmissionColor = Color.Lerp(diceVisual.CurEmissionColor, (diceVisual.Face != (byte)this.CurrentTurn_LastDieFace) ? Color.black : (Color.white * 8f), Mathf.Clamp01(Time.deltaTime * 2f));
					}
					else
					{
						diceVisual.CurEmissionColor = Color.Lerp(diceVisual.CurEmissionColor, Color.white * 8f, Mathf.Clamp01(Time.deltaTime * 5f));
					}
					diceVisual.MeshRenderer.materials[1].SetColor("_EmissionColor", diceVisual.CurEmissionColor);
					if (this.MyShip != null)
					{
						diceVisual.MeshRenderer.materials[1].SetColor("_Color", PLGlobal.Instance.Galaxy.GetFactionColorForID(this.MyShip.FactionID));
					}
				}
			}
			num9++;
		}
		// Drops the entries whose objects were destroyed above.
		this.ChallengeDiceVisuals.RemoveAll((PLLiarsDiceGame.DiceVisual item) => item.Root == null);
		foreach (GameObject gameObject in this.States)
		{
			// Panel 3 (the winner) stays visible during a roll; the other panels hide until the
			// roll ends.
			PLGlobal.SafeGameObjectSetActive(gameObject, num4 == (int)this.StateID && ((int)this.StateID == 3 || !this.IsCurrentlyRolling()));
			num4++;
		}
		// Master-side win check, done only while no winner is set. The first listed player at or
		// above m_MaxScoreBeforeReset wins: the ship is notified, every player at the table drops
		// to 0 points, and turn order is shuffled again after 5 seconds.
		if (PhotonNetwork.isMasterClient && this.Game_IsActive && (int)this.m_WinningPlayerID == -1)
		{
			using (List<ObscuredInt>.Enumerator enumerator3 = this.CurrentlyPlaying_PlayerIDs.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					int num14 = enumerator3.Current;
					PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(num14);
					if (playerFromPlayerID != null)
					{
						// Gives turn orders to players who have none yet, for the seating sort
						// below.
						if ((int)playerFromPlayerID.TurnOrderRandomOffset == 0)
						{
							this.RollTurnOrder(playerFromPlayerID);
						}
						if ((int)playerFromPlayerID.DiceGameWins >= (int)this.m_MaxScoreBeforeReset)
						{
							this.m_WinningPlayerID = num14;
							this.m_LastWinningPlayerSetTime = Time.time;
							if (this.MyShip != null)
							{
								this.MyShip.OnLiarsDiceGameWin(playerFromPlayerID, this);
							}
							foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
							{
								if (plplayer != null && plplayer.CurrentlyInLiarsDiceGame == this)
								{
									plplayer.DiceGameWins = 0;
								}
							}
							playerFromPlayerID.DiceGameWins = 0;
							base.StartCoroutine(this.RollTurnOrderForAllPlayers());
							break;
						}
					}
				}
			}
		}
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.CurrentlyInLiarsDiceGame == this && !this.ShownHelpMenuForFirstPlay)
		{
			this.ShownHelpMenuForFirstPlay = true;
			this.OpenRulesMenu();
		}
		// On about one master frame in 20, rebuilds the player list from every player at this
		// table with a class assigned, and tells the ship about each of them.
		if (PhotonNetwork.isMasterClient && UnityEngine.Random.Range(0, 20) == 0)
		{
			this.CurrentlyPlaying_PlayerIDs.Clear();
			foreach (PLPlayer plplayer2 in PLServer.Instance.AllPlayers)
			{
				if (plplayer2 != null && plplayer2.CurrentlyInLiarsDiceGame == this && plplayer2.GetClassID() != -1)
				{
					if (this.MyShip != null)
					{
						this.MyShip.OnLiarsDiceGameJoin(plplayer2, this);
					}
					this.CurrentlyPlaying_PlayerIDs.Add(plplayer2.GetPlayerID());
				}
			}
			// Sorts by turn-order offset and breaks ties by player ID, so every ordering is
			// deterministic for the same offsets.
			this.CurrentlyPlaying_PlayerIDs.Sort(delegate(ObscuredInt aPID, ObscuredInt bPID)
			{
				PLPlayer playerFromPlayerID2 = PLServer.Instance.GetPlayerFromPlayerID((int)aPID);
				PLPlayer playerFromPlayerID3 = PLServer.Instance.GetPlayerFromPlayerID((int)bPID);
				if (playerFromPlayerID2 != null && playerFromPlayerID3 != null && (int)playerFromPlayerID2.TurnOrderRandomOffset != (int)playerFromPlayerID3.TurnOrderRandomOffset)
				{
					return playerFromPlayerID2.TurnOrderRandomOffset.CompareTo(playerFromPlayerID3.TurnOrderRandomOffset);
				}
				return aPID.CompareTo(bPID);
			});
			// If the current player has left, the turn passes on, and no one is left able to
			// challenge.
			if (!this.CurrentlyPlaying_PlayerIDs.Contains(this.CurrentTurn_PlayerID))
			{
				this.CurrentTurn_PlayerID = this.GetNewCurrentPlayer();
				this.PrevTurn_PlayerID = -1;
			}
		}
		for (int i = 0; i < this.MyDiceTransforms.Length; i++)
		{
			// While rolling, each die follows its animated roll transform; afterwards it lerps
			// back to its rest position.
			if (this.IsCurrentlyRolling())
			{
				this.MyDiceTransforms[i].transform.position = this.MyDiceRollTransforms[i].position;
			}
			else
			{
				this.MyDiceTransforms[i].transform.localPosition = Vector3.Lerp(this.MyDiceTransforms[i].transform.localPosition, this.MyDiceTransforms_InitialLocalPos[i], Mathf.Clamp01(Time.deltaTime * 3f));
			}
			if (this.MyShip != null)
			{
				this.MyDiceTransforms_MR[i].materials[1].SetColor("_EmissionColor", PLGlobal.Instance.Galaxy.GetFactionColorForID(this.MyShip.FactionID));
				this.MyDiceTransforms_MR[i].materials[1].SetColor("_Color", PLGlobal.Instance.Galaxy.GetFactionColorForID(this.MyShip.FactionID));
			}
		}
		if (PhotonNetwork.isMasterClient)
		{
			// Turns advance once the post-reroll pause has ended and no winner is being shown.
			this.Game_AllowTurnsToAdvance = ((float)this.LastServerPauseTurnsTime < Time.time && (int)this.m_WinningPlayerID == -1);
		}
		PLGlobal.SafeGameObjectSetActive(this.RollingVisuals, this.IsCurrentlyRolling() && (int)this.StateID != 3);
		// The canvas and its raycaster exist only while someone is seated.
		this.m_Game_IsActive = (this.CurrentlyPlaying_PlayerIDs.Count > 0);
		this.Canvas.enabled = this.m_Game_IsActive;
		this.Raycaster.enabled = this.m_Game_IsActive;
		// Seated players see a small canvas and small reveal dice. Other viewers get a larger
		// canvas and dice scaled ×2.5 so they can read the table from a distance.
		Vector3 one = Vector3.one * 0.00025f;
		float num15 = 0.2f;
		if (PLNetworkManager.Instance.LocalPlayer == null || PLNetworkManager.Instance.LocalPlayer.CurrentlyInLiarsDiceGame == null)
		{
			one = Vector3.one * 0.00065f;
			num15 = 2.5f;
		}
		this.ChallengeDiceRoot.transform.localScale = Vector3.one * num15;
		// Mirrors the canvas horizontally while the local reflection flip is active.
		if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
		{
			one.x *= -1f;
		}
		if (this.Canvas.transform.localScale != one)
		{
			this.Canvas.transform.localScale = one;
		}
		if (this.m_Game_IsActive)
		{
			this.GameIsActive_Time = (float)this.GameIsActive_Time + Time.deltaTime;
			// The banner shows for 6 seconds, is hidden in the winner state, and fades in over its
			// first second.
			if (Time.time - (float)this.LastTitleMessageTime < 6f && (int)this.StateID != 3)
			{
				this.TitleText.enabled = true;
				this.TitleText.text = this.LastTitleMessage;
				this.TitleText.color = Color.white * Mathf.Clamp01(Time.time - (float)this.LastTitleMessageTime);
			}
			else
			{
				this.TitleText.enabled = false;
			}
			this.Canvas.worldCamera = PLCameraSystem.GetACamera();
			int num16 = 0;
			// AI_TakeTurns returns at once on non-master clients.
			this.AI_TakeTurns();
			PLPlayer plplayer3 = PLServer.Instance.GetPlayerFromPlayerID((int)this.CurrentTurn_PlayerID);
			// In the challenge state the bet display sits by the local player's own seat.
			if ((int)this.StateID == 2)
			{
				plplayer3 = PLNetworkManager.Instance.LocalPlayer;
			}
			// This active state is reset again near the end of Update, so this line only decides
			// whether the block below runs this frame.
			PLGlobal.SafeGameObjectSetActive(this.CurrentBetTransform.gameObject, plplayer3 != null && (int)this.StateID != 3);
			if (this.CurrentBetTransform.gameObject.activeSelf)
			{
				Vector3 vector2;
				Quaternion quaternion;
				PLLiarsDiceGame.GetCameraPosAndRotForClassID(this, plplayer3.GetClassID(), out vector2, out quaternion);
				if (this.OtherPlayerTargetPosSmooth == default(Vector3))
				{
					this.OtherPlayerTargetPosSmooth = vector2;
					this.OtherPlayerTargetRotSmooth = quaternion;
				}
				else
				{
					this.OtherPlayerTargetPosSmooth = Vector3.Lerp(this.OtherPlayerTargetPosSmooth, vector2, Time.deltaTime * 3f);
					this.OtherPlayerTargetRotSmooth = Quaternion.Lerp(this.OtherPlayerTargetRotSmooth, quaternion, Time.deltaTime * 3f);
				}
				Vector3 normalized = (this.OtherPlayerTargetRotSmooth * Vector3.forward).normalized;
				// Places the bet display 0.5 units in front of the smoothed seat pose and 0.3
				// units down, facing the viewer's eye rotation.
				this.CurrentBetTransform.position = this.OtherPlayerTargetPosSmooth + normalized * 0.5f - Vector3.up * 0.3f;
				this.CurrentBetTransform.rotation = PLCameraSystem.GetCenterEyeAnchor().rotation;
				this.MyBetDiceTransform.position = this.CurrentBetTransform.TransformPoint(this.CurrentBet_DiceOffset);
				if (this.IsCurrentlyChallenging())
				{
					this.CurrentBetCount.text = this.CurrentTurn_LastDieCount.ToString();
				}
				else if ((int)this.CurrentTurn_PlayerID == (int)PLNetworkManager.Instance.LocalPlayerID)
				{
					this.CurrentBetCount.text = this.LocalRaisePreview_Count.ToString();
				}
				else
				{
					this.CurrentBetCount.text = this.CurrentTurn_LastDieCount.ToString();
				}
			}
			// Seconds since the turn began, using the server clock. Example: at 55 seconds the
			// warning reads "5 seconds until auto turn"; from 60 seconds on, AI_TakeTurns may move
			// for the player.
			float num17 = 0.001f * (float)(PLServer.Instance.GetEstimatedServerMs() - (int)this.LastNewPlayerTimeMs);
			PLGlobal.SafeGameObjectSetActive(this.AutoTurnWarningRoot, this.CurrentBetTransform.gameObject.activeSelf && (int)PLNetworkManager.Instance.LocalPlayerID == (int)this.CurrentTurn_PlayerID && num17 > 52f);
			if (this.AutoTurnWarningRoot.activeSelf)
			{
				if (num17 < 60f)
				{
					this.AutoTurnWarningTimeLeft.text = (60f - num17).ToString("0") + PLLocalize.Localize(" seconds until auto turn", false);
				}
				else
				{
					this.AutoTurnWarningTimeLeft.text = PLLocalize.Localize("No selection - Taking auto turn", false);
				}
			}
			if ((int)this.m_WinningPlayerID != -1)
			{
				// The winner panel stays up until the master clears the winner 12 seconds after
				// the win and deals again.
				this.StateID = 3;
				PLPlayer playerFromPlayerID2 = PLServer.Instance.GetPlayerFromPlayerID((int)this.m_WinningPlayerID);
				if (playerFromPlayerID2 != null)
				{
					if (playerFromPlayerID2 == PLNetworkManager.Instance.LocalPlayer)
					{
						PLNetworkManager.Instance.UnlockAchievement(PLNetworkManager.ESteamAchievements.LIARS_DICE_WIN);
					}
					this.WinnerName.text = playerFromPlayerID2.GetPlayerName(false);
					this.WinnerName.color = this.GetColorForPlayer(playerFromPlayerID2);
				}
				else
				{
					this.WinnerName.text = "";
				}
				if (PhotonNetwork.isMasterClient && Time.time - (float)this.m_LastWinningPlayerSetTime > 12f)
				{
					this.m_WinningPlayerID = -1;
					this.ReRollDice();
				}
			}
			else if (this.CountDealtInPlayers() <= 1)
			{
				// With one dealt-in player or none, the table waits. Having more than one listed
				// player means a deal is about to happen.
				this.StateID = 0;
				if (this.CurrentlyPlaying_PlayerIDs.Count > 1)
				{
					this.WaitingForPlayersText.text = PLLocalize.Localize("Game starting soon ...", false);
				}
				else
				{
					this.WaitingForPlayersText.text = PLLocalize.Localize("Waiting for players", false);
				}
			}
			else if (this.IsCurrentlyChallenging())
			{
				// During a reveal the bet die shows the challenged face.
				this.StateID = 2;
				num16 = (int)this.CurrentTurn_LastDieFace;
			}
			else if (this.CurrentlyPlaying_PlayerIDs.Count > 1)
			{
				// The master repairs a current player who no longer exists.
				if (PhotonNetwork.isMasterClient && PLServer.Instance.GetPlayerFromPlayerID((int)this.CurrentTurn_PlayerID) == null)
				{
					this.CurrentTurn_PlayerID = this.GetNewCurrentPlayer();
				}
				if ((int)this.CurrentTurn_PlayerID == (int)PLNetworkManager.Instance.LocalPlayerID)
				{
					this.StateID = 1;
					num16 = (int)this.LocalRaisePreview_Face;
					// Call Bluff needs an earlier bid this round, as well as the shared 2-second
					// throttle and active turns.
					PLGlobal.SafeGameObjectSetActive(this.CallBluffButtonImage.gameObject, Time.time - (float)this.LastGameMessageSentTime > 2f && (int)this.PrevTurn_PlayerID != -1 && this.Game_AllowTurnsToAdvance);
					PLGlobal.SafeGameObjectSetActive(this.RaiseButtonImage.gameObject, Time.time - (float)this.LastGameMessageSentTime > 2f && this.Game_AllowTurnsToAdvance && PLLiarsDiceGame.IsDieGreaterThan((byte)this.LocalRaisePreview_Face, (byte)this.LocalRaisePreview_Count, (byte)this.CurrentTurn_LastDieFace, (byte)this.CurrentTurn_LastDieCount));
					// The down arrows hide once lowering the preview would stop it from beating
					// the standing bid.
					this.PreviewCountButtonImage_Up.enabled = ((int)this.LocalRaisePreview_Count < 20);
					this.PreviewFaceButtonImage_Up.enabled = ((int)this.LocalRaisePreview_Face < 5);
					this.PreviewFaceButtonImage_Down.enabled = ((int)this.LocalRaisePreview_Face > 0 && PLLiarsDiceGame.IsDieGreaterThan((byte)this.LocalRaisePreview_Face, (byte)this.LocalRaisePreview_Count, (byte)this.CurrentTurn_LastDieFace, (byte)this.CurrentTurn_LastDieCount));
					this.PreviewCountButtonImage_Down.enabled = ((int)this.LocalRaisePreview_Count > 1 && PLLiarsDiceGame.IsDieGreaterThan((byte)this.LocalRaisePreview_Face, (byte)this.LocalRaisePreview_Count, (byte)this.CurrentTurn_LastDieFace, (byte)this.CurrentTurn_LastDieCount));
				}
				else
				{
					// Another player's turn: no panel is shown, and the bet die shows the standing
					// bid's face.
					this.StateID = -1;
					num16 = (int)this.CurrentTurn_LastDieFace;
				}
			}
			this.Title.enabled = this.TitleText.enabled;
			if (this.MyBetDiceTransform.gameObject.activeSelf)
			{
				// num16 is the face chosen for this state; it stays 0 when no branch above set it.
				this.MyBetDiceTransform.localRotation = Quaternion.Lerp(this.MyBetDiceTransform.localRotation, this.GetTargetDiceRotation(num16, false), Mathf.Clamp01(Time.deltaTime * 5f));
				if (this.MyShip != null)
				{
					this.MyBetDiceTransform_MR.materials[1].SetColor("_EmissionColor", PLGlobal.Instance.Galaxy.GetFactionColorForID(this.MyShip.FactionID));
					this.MyBetDiceTransform_MR.materials[1].SetColor("_Color", PLGlobal.Instance.Galaxy.GetFactionColorForID(this.MyShip.FactionID));
				}
			}
		}
		else
		{
			this.GameIsActive_Time = 0f;
		}
		int num20 = 0;
		foreach (Transform transform2 in this.MyDiceTransforms)
		{
			// The local dice appear only in state 1 or -1, and only for a dealt-in local player
			// with a die for that slot.
			PLGlobal.SafeGameObjectSetActive(transform2.gameObject, this.m_Game_IsActive && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.CurrentlyInLiarsDiceGame != null && num20 < PLNetworkManager.Instance.LocalPlayer.LocalGame_MyDice.Count && (int)this.StateID != 0 && (int)this.StateID != 2 && (int)this.StateID != 3 && PLNetworkManager.Instance.LocalPlayer.DiceGame_DealtIn);
			if (transform2.gameObject.activeSelf)
			{
				if (this.IsCurrentlyRolling())
				{
					// While rolling, the world rotation of the roll transform is converted into
					// the parent's local space and composed with the face rotation, so each die
					// tumbles and lands showing its real face.
					transform2.localRotation = Quaternion.Inverse(transform2.parent.rotation) * this.MyDiceRollTransforms[num20].rotation * Quaternion.Euler(this.Alternate_Face_Rotation_EulerAngles_Offset) * this.GetTargetDiceRotation((int)PLNetworkManager.Instance.LocalPlayer.LocalGame_MyDice[num20], true);
				}
				else
				{
					transform2.localRotation = Quaternion.Lerp(transform2.localRotation, this.GetTargetDiceRotation((int)PLNetworkManager.Instance.LocalPlayer.LocalGame_MyDice[num20], true), Mathf.Clamp01(Time.deltaTime * 5f));
				}
			}
			num20++;
		}
		bool flag = false;
		int num21 = 0;
		foreach (UnityEngine.UI.Text text in this.PlayerNames)
		{
			if (this.CurrentlyPlaying_PlayerIDs.Count > num21)
			{
				int num22 = (int)this.CurrentlyPlaying_PlayerIDs[num21];
				PLPlayer playerFromPlayerID3 = PLServer.Instance.GetPlayerFromPlayerID(num22);
				if (playerFromPlayerID3 != null)
				{
					this.PlayerNames[num21].text = playerFromPlayerID3.GetPlayerName(false);
					this.PlayerWins[num21].text = playerFromPlayerID3.DiceGameWins.ToString();
					// The first time a player is seen, their point time is recorded without
					// playing the burst; the burst plays only for points scored after that.
					if (!this.PlayerWins_PS_LastPlayedTime.ContainsKey(playerFromPlayerID3.GetPlayerID()))
					{
						this.PlayerWins_PS_LastPlayedTime.Add(playerFromPlayerID3.GetPlayerID(), playerFromPlayerID3.LastDiceGameWinPointTime);
					}
					if (playerFromPlayerID3.LastDiceGameWinPointTime > this.PlayerWins_PS_LastPlayedTime[playerFromPlayerID3.GetPlayerID()])
					{
						this.PlayerWins_PS_LastPlayedTime[playerFromPlayerID3.GetPlayerID()] = playerFromPlayerID3.LastDiceGameWinPointTime;
						this.PlayerWins_PS[num21].Play();
					}
					// Players who are not dealt in are drawn at 30% opacity.
					float a = 1f;
					if (!playerFromPlayerID3.DiceGame_DealtIn)
					{
						a = 0.3f;
					}
					if (num22 == (int)this.CurrentTurn_PlayerID)
					{
						this.CurrentPlayerBG.transform.position = Vector3.Lerp(this.CurrentPlayerBG.transform.position, this.PlayerNames[num21].transform.position, Mathf.Clamp01(Time.deltaTime * 3f));
						this.CurrentPlayerBG.color = Color.Lerp(this.CurrentPlayerBG.color, PLInGameUI.FromAlpha(this.GetColorForPlayer(playerFromPlayerID3), a), Mathf.Clamp01(Time.deltaTime * 3f));
						this.PlayerNames[num21].color = Color.Lerp(this.PlayerNames[num21].color, PLInGameUI.FromAlpha(Color.black, a), Mathf.Clamp01(Time.deltaTime * 3f));
						flag = true;
					}
					else
					{
						this.PlayerNames[num21].color = Color.Lerp(this.PlayerNames[num21].color, PLInGameUI.FromAlpha(this.GetColorForPlayer(playerFromPlayerID3), a), Mathf.Clamp01(Time.deltaTime * 3f));
					}
					this.PlayerWins[num21].color = PLInGameUI.FromAlpha(this.GetColorForPlayer(playerFromPlayerID3), a);
				}
				else
				{
					this.PlayerNames[num21].text = "";
					this.PlayerWins[num21].text = "";
				}
			}
			else
			{
				this.PlayerNames[num21].text = "";
				this.PlayerWins[num21].text = "";
			}
			num21++;
		}
		// Centres the turn-order row: each missing slot up to 5 shifts it by 300. Example: 3
		// players give (5 - 3) × 600 × 0.5 = 600.
		float num23 = (float)(5 - Mathf.Min(this.CurrentlyPlaying_PlayerIDs.Count, 5)) * 600f;
		this.TurnOrderRoot.anchoredPosition3D = new Vector3(num23 * 0.5f, 1000f, 0f);
		PLGlobal.SafeGameObjectSetActive(this.MyBetDiceTransform.gameObject, this.m_Game_IsActive && (int)this.StateID != 0 && (int)this.StateID != 3 && !this.IsCurrentlyRolling());
		PLGlobal.SafeGameObjectSetActive(this.CurrentBetTransform.gameObject, this.m_Game_IsActive && (int)this.StateID != 0 && (int)this.StateID != 3 && !this.IsCurrentlyRolling());
		PLGlobal.SafeGameObjectSetActive(this.CurrentPlayerBG.gameObject, this.m_Game_IsActive && flag);
		if (PhotonNetwork.isMasterClient)
		{
			bool flag2 = this.CurrentlyPlaying_PlayerIDs.Count > 1;
			// When the table goes from one player to two or more, the master deals after 2
			// seconds; dropping back to one deals nothing.
			if ((bool)this.enoughPlayersForGameCached != flag2)
			{
				this.enoughPlayersForGameCached = flag2;
				if (flag2)
				{
					base.StartCoroutine(this.ReRollDiceShortly());
				}
			}
		}
	}

	private Color GetColorForPlayer(PLPlayer player)
	{
		// Planet tables use a uniform light grey; ships use the class color.
		if (this.MyShip == null || this.MyShip.InteriorDynamic == null)
		{
			return Color.white * 0.9f;
		}
		return PLPlayer.GetClassColorFromID(player.GetClassID());
	}

	private IEnumerator ReRollDiceShortly()
	{
		yield return new WaitForSeconds(2f);
		this.ReRollDice();
	}

	public void CameraUpdate()
	{
		// Seated local players view from their own seat. Anyone else gets a view one unit from the
		// table centre, raised 1.2 units, in the direction of the viewer's eye.
		if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.CurrentlyInLiarsDiceGame == this)
		{
			Vector3 position;
			Quaternion rotation;
			PLLiarsDiceGame.GetCameraPosAndRotForClassID(this, PLNetworkManager.Instance.LocalPlayer.GetClassID(), out position, out rotation);
			this.CameraTransform.position = position;
			this.CameraTransform.rotation = rotation;
			return;
		}
		Vector3 a = base.transform.position + Vector3.up * 1.2f;
		this.CameraTransform.position = a + (PLCameraSystem.GetCenterEyeAnchor().position - a).normalized;
		this.CameraTransform.rotation = PLCameraSystem.GetCenterEyeAnchor().rotation;
	}

	/// <summary>
	/// Looks up the face rotation, then pre-rotates it by the view offset for the player's own dice
	/// or for the side view.
	/// </summary>
	private Quaternion GetTargetDiceRotation(int face, bool myDice)
	{
		Quaternion q;
		if (face >= 0 && face < this.Face_Rotation_EulerAngles.Length)
		{
			q = Quaternion.Euler(this.Face_Rotation_EulerAngles[face]);
		}
		else
		{
			q = Quaternion.identity;
		}
		if (myDice)
		{
			return Quaternion.Euler(this.Face_Rotation_OffsetForMyDiceView) * q;
		}
		return Quaternion.Euler(this.Face_Rotation_OffsetForSideView) * q;
	}

	protected void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The order of writes must match the order of reads below exactly: game flags, turn IDs,
		// the bid, the winner, the turn clock, the list length and its entries, then the ship ID.
		if (stream.isWriting)
		{
			stream.SendNext(this.m_Game_IsActive.GetDecrypted());
			stream.SendNext(this.Game_AllowTurnsToAdvance.GetDecrypted());
			stream.SendNext(this.CurrentTurn_PlayerID.GetDecrypted());
			stream.SendNext(this.CurrentTurn_LastDieFace.GetDecrypted());
			stream.SendNext(this.CurrentTurn_LastDieCount.GetDecrypted());
			stream.SendNext(this.PrevTurn_PlayerID.GetDecrypted());
			stream.SendNext(this.m_WinningPlayerID.GetDecrypted());
			stream.SendNext(this.LastNewPlayerTimeMs.GetDecrypted());
			int count = this.CurrentlyPlaying_PlayerIDs.Count;
			stream.SendNext(count);
			for (int i = 0; i < count; i++)
			{
				stream.SendNext(this.CurrentlyPlaying_PlayerIDs[i].GetDecrypted());
			}
			if (this.MyShip != null)
			{
				stream.SendNext(this.MyShip.ShipID);
				return;
			}
			// A ship ID of -1 means no ship.
			stream.SendNext(-1);
			return;
		}
		else
		{
			this.m_Game_IsActive = (bool)stream.ReceiveNext();
			this.Game_AllowTurnsToAdvance = (bool)stream.ReceiveNext();
			this.CurrentTurn_PlayerID = (int)stream.ReceiveNext();
			this.CurrentTurn_LastDieFace = (byte)stream.ReceiveNext();
			this.CurrentTurn_LastDieCount = (byte)stream.ReceiveNext();
			this.PrevTurn_PlayerID = (int)stream.ReceiveNext();
			this.m_WinningPlayerID = (int)stream.ReceiveNext();
			this.LastNewPlayerTimeMs = (int)stream.ReceiveNext();
			int num = (int)stream.ReceiveNext();
			this.CurrentlyPlaying_PlayerIDs.Clear();
			for (int j = 0; j < num; j++)
			{
				this.CurrentlyPlaying_PlayerIDs.Add((int)stream.ReceiveNext());
			}
			// The receiving side resolves its ship from the ID and registers this table with it,
			// or clears the ship when the ID is -1.
			int num2 = (int)stream.ReceiveNext();
			if (num2 == -1)
			{
				if (this.MyShip != null)
				{
					this.MyShip = null;
				}
			}
			else
			{
				this.MyShip = (PLEncounterManager.Instance.GetShipFromID(num2) as PLShipInfo);
				if (this.MyShip != null)
				{
					this.MyShip.SetLiarsDice(this);
				}
			}
			return;
		}
	}

	private bool m_LocalPlayerCanUse = true;

	private string LastTitleMessage = "";

	private ObscuredFloat LastTitleMessageTime = 0f;

	private ObscuredFloat GameIsActive_Time = 0f;

	private Dictionary<int, float> PlayerWins_PS_LastPlayedTime = new Dictionary<int, float>();

	/// <summary>
	/// Every live table, added in Start and removed in OnDestroy.
	/// </summary>
	public static List<PLLiarsDiceGame> AllGames = new List<PLLiarsDiceGame>();

	/// <summary>
	/// Server time in milliseconds when the current turn began, set by GetNewCurrentPlayer and
	/// synced to clients.
	/// </summary>
	private ObscuredInt LastNewPlayerTimeMs = int.MinValue;

	/// <summary>
	/// Points needed to win a round; the win check uses &gt;=.
	/// </summary>
	private ObscuredInt m_MaxScoreBeforeReset = 3;

	private List<PLLiarsDiceGame.DiceVisual> ChallengeDiceVisuals = new List<PLLiarsDiceGame.DiceVisual>();

	/// <summary>
	/// UI state: 0 waiting, 1 local player's turn, 2 reveal, 3 winner, -1 another player's turn.
	/// </summary>
	private ObscuredInt StateID = 0;

	private ObscuredByte CurrentTurn_LastDieCount = (byte)1;

	/// <summary>
	/// The player whose bid can be challenged. -1 means no bid has been made this round.
	/// </summary>
	private ObscuredInt PrevTurn_PlayerID = -1;

	private ObscuredFloat IterationsFactor = 1f;

	/// <summary>
	/// The local player's raise being edited: face 0–5 and count from 1 up to 25.
	/// </summary>
	private ObscuredByte LocalRaisePreview_Face = (byte)0;

	private ObscuredByte LocalRaisePreview_Count = (byte)1;

	/// <summary>
	/// -1 means no winner is being shown.
	/// </summary>
	private ObscuredInt m_WinningPlayerID = -1;

	private ObscuredFloat m_LastWinningPlayerSetTime = float.MinValue;

	/// <summary>
	/// The last "two or more players" result, so the master deals only when it changes.
	/// </summary>
	private ObscuredBool enoughPlayersForGameCached = false;

	private ObscuredFloat LastGameMessageSentTime = 0f;

	private ObscuredFloat LastServerPauseTurnsTime = 0f;

	/// <summary>
	/// Seated player IDs in turn order, rebuilt and sorted by the master and sent to clients in
	/// full.
	/// </summary>
	private List<ObscuredInt> CurrentlyPlaying_PlayerIDs = new List<ObscuredInt>();

	private ObscuredBool CallBluffOverTime_InProgress = false;

	private bool planetSetupWithoutShipCompleted;

	/// <summary>
	/// One animated die in the challenge reveal, covering its object, face, age, per-die lerp speed
	/// and current glow color.
	/// </summary>
	private class DiceVisual
	{
		public GameObject Root;

		public byte Face;

		public MeshRenderer MeshRenderer;

		public float Lifetime;

		public Color Mat0_StartingColor;

		public Color Mat1_StartingColor;

		public ParticleSystem PS;

		public ParticleSystem.EmissionModule PSEmm;

		public Color CurEmissionColor;

		public float Speed = 1f;
	}
}
