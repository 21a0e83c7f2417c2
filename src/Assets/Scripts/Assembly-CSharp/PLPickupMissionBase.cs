/*
 * Runs pickup missions from a PickupMissionData. When mission data first appears it applies the
 * starting rewards, guarded by RanStartRewards. Each frame the master client then checks failure
 * requirements, and hidden missions turn off objective completion messages. Success and failure
 * each apply their own reward list and announce the result unless hidden. When the data asks for
 * it, they reset dialogue on the hail target that started this mission. ProcessReward acts only on
 * the master client, so other clients skip every reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLPickupMissionBase : PLMissionBase
{
	public bool RanStartRewards;

	/// <summary>
	/// Cast of MyMissionData cached on first sight; stays null until data exists, and until then
	/// the mission checks and rewards here do nothing.
	/// </summary>
	private PickupMissionData pickupMissionData;

	protected override void Start()
	{
		base.Start();
		base.IsPickupMission = true;
	}

	protected override void Update()
	{
		base.Update();
		if (pickupMissionData == null && base.MyMissionData != null)
		{
			pickupMissionData = base.MyMissionData as PickupMissionData;
			// The flag is set before processing so starting rewards run at most once; on
			// non-master clients it is still set though nothing is applied.
			if (!RanStartRewards)
			{
				RanStartRewards = true;
				using (List<RewardData>.Enumerator enumerator = pickupMissionData.StartingRewards.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ProcessReward(enumerator.Current, "due to mission start");
					}
				}
			}
		}
		if (!(pickupMissionData != null) || base.Abandoned || base.Ended)
		{
			return;
		}
		// Master client only, after more than 5 seconds of lifetime, and only when failure
		// requirements exist; the ALLMUSTMATCH flag is passed through to the requirement check.
		if (PhotonNetwork.isMasterClient && pickupMissionData.FailureRequirements.Count > 0 && base.Lifetime > 5f && PLServer.Instance.DoesRequirementListPass(pickupMissionData.FailureRequirements, pickupMissionData.FailureRequirements_ALLMUSTMATCH))
		{
			FailMission();
		}
		if (!pickupMissionData.Hidden)
		{
			return;
		}
		// Hidden missions clear ShowCompletedMessage on every objective each frame.
		foreach (PLMissionObjective objective in base.Objectives)
		{
			if (objective != null)
			{
				objective.ShowCompletedMessage = false;
			}
		}
	}

	/// <summary>
	/// Calls base first, then OnMissionFailure, so failure rewards and announcements follow any
	/// call to FailMission.
	/// </summary>
	public override void FailMission()
	{
		base.FailMission();
		OnMissionFailure();
	}

	/// <summary>
	/// Applies one reward by its type code; codes other than 1 to 8 do nothing.
	/// </summary>
	private void ProcessReward(RewardData inRwd, string humanNameForAction)
	{
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		switch (inRwd.RwdType)
		{
		case 1:
			PLServer.Instance.CurrentCrewCredits += inRwd.RewardAmount;
			// The "+#;-#" format gives the sign explicitly: 250 logs "+250", -100 logs "-100".
			PLServer.Instance.AddToShipLog_ThreeString_LocalizeStringOne("CR", "[STR1] Credits ([STR0])", Color.white, false, humanNameForAction, inRwd.RewardAmount.ToString("+#;-#"), "", null, null, -1, 0);
			break;
		case 2:
			if (PLServer.Instance.ClassInfos[0] != null)
			{
				// The item ID is taken from the shared PawnInvItemIDCounter, which is then
				// incremented.
				PLServer.Instance.ClassInfos[0].ClassLockerInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, inRwd.RewardDataA, inRwd.RewardDataB, inRwd.RewardAmount, -1);
			}
			break;
		case 3:
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				// Builds a component from a hash of RewardDataA, RewardDataB and RewardAmount and
				// places it in a cargo slot.
				uint shipComponentHash = PLShipComponent.createHashFromInfo(inRwd.RewardDataA, inRwd.RewardDataB, inRwd.RewardAmount, 0, 12);
				PLEncounterManager.Instance.PlayerShip.MyStats.AddShipComponent(PLShipComponent.CreateShipComponentFromHash((int)shipComponentHash, null), -1, ESlotType.E_COMP_CARGO);
			}
			break;
		case 4:
			PLServer.Instance.CurrentCrewXP += inRwd.RewardAmount;
			PLServer.Instance.AddToShipLog_ThreeString_LocalizeStringOne("XP", "[STR1] XP ([STR0])", Color.white, false, humanNameForAction, inRwd.RewardAmount.ToString("+0.##;-#.##"), "", null, null, -1, 0);
			break;
		case 5:
			// Chaos added is RewardDataD times the galaxy ChaosScalar, but the log shows the
			// unscaled value: D 2 with scalar 0.5 adds 1 and logs "+2".
			PLServer.Instance.ChaosLevel += inRwd.RewardDataD * PLGlobal.Instance.Galaxy.GenerationSettings.ChaosScalar;
			PLServer.Instance.AddToShipLog_ThreeString_LocalizeStringOne("CHAOS", "[STR1] Chaos ([STR0])", Color.white, false, humanNameForAction, inRwd.RewardDataD.ToString("+0.##;-#.##"), "", null, null, -1, 0);
			break;
		case 6:
			// RewardDataA both indexes RepLevels and picks the faction name for the log.
			PLServer.Instance.RepLevels[inRwd.RewardDataA] += inRwd.RewardAmount;
			PLServer.Instance.AddToShipLog_ThreeString_LocalizeStringOne("REP", "[STR1] Rep for [STR2] ([STR0])", Color.white, false, humanNameForAction, inRwd.RewardAmount.ToString("+0.##;-#.##"), PLGlobal.GetFactionTextForFactionID(inRwd.RewardDataA), null, null, -1, 0);
			break;
		case 7:
			// Only flags an unflagged ship, so the log entry is written once.
			if (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.IsFlagged)
			{
				PLEncounterManager.Instance.PlayerShip.IsFlagged = true;
				if (PLServer.Instance != null && PhotonNetwork.isMasterClient && base.MyMissionData != null)
				{
					PLServer.Instance.AddToShipLog_OneStringLocalized("CRW", "Your ship has been flagged due to mission: [STR0]", Color.white, false, base.MyMissionData.Name, null, null, -1, 0);
				}
			}
			break;
		case 8:
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				// Clears the flag without writing a log entry.
				PLEncounterManager.Instance.PlayerShip.IsFlagged = false;
			}
			break;
		}
	}

	protected override void OnMissionSuccess()
	{
		// Returns before calling base when data is missing, whereas OnMissionFailure calls base
		// first.
		if (!(pickupMissionData != null))
		{
			return;
		}
		base.OnMissionSuccess();
		using (List<RewardData>.Enumerator enumerator = pickupMissionData.SuccessRewards.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ProcessReward(enumerator.Current, "due to mission success");
			}
		}
		using (List<PLMissionObjective>.Enumerator enumerator2 = base.Objectives.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				enumerator2.Current?.OnMissionCompleted();
			}
		}
		// Ended is set only after rewards and objective notifications, which stops the per-frame
		// checks in Update.
		base.Ended = true;
		if (!pickupMissionData.Hidden)
		{
			PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, "MISSION COMPLETED", Color.yellow, 2, "MSN");
			PLServer.Instance.photonView.RPC("RegisterMissionProgress_Completed", PhotonTargets.All, pickupMissionData.MissionID);
		}
		if (!pickupMissionData.CallOnSuccess)
		{
			return;
		}
		// Resets dialogue on all clients for the first hail target whose PickupMissionID matches
		// this mission, then stops searching.
		foreach (PLHailTarget aLLHailTarget in PLHailTarget.AllHailTargets)
		{
			if (!(aLLHailTarget != null))
			{
				continue;
			}
			PLHailTarget_StartPickupMission component = aLLHailTarget as PLHailTarget_StartPickupMission;
			if (component != null && component.PickupMissionID == pickupMissionData.MissionID)
			{
				((Component)component).GetComponent<PhotonView>().RPC("ResetDialogue", PhotonTargets.All);
				break;
			}
		}
	}

	public override void OnMissionFailure()
	{
		base.OnMissionFailure();
		// Base failure handling has already run even when data is missing.
		if (!(pickupMissionData != null))
		{
			return;
		}
		if (!pickupMissionData.Hidden)
		{
			PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, "MISSION FAILED", Color.red, 5, "MSN");
		}
		using (List<RewardData>.Enumerator enumerator = pickupMissionData.FailureRewards.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ProcessReward(enumerator.Current, "due to mission failure");
			}
		}
		if (!pickupMissionData.CallOnFailure)
		{
			return;
		}
		foreach (PLHailTarget aLLHailTarget in PLHailTarget.AllHailTargets)
		{
			if (!(aLLHailTarget != null))
			{
				continue;
			}
			PLHailTarget_StartPickupMission component = aLLHailTarget as PLHailTarget_StartPickupMission;
			if (component != null && component.PickupMissionID == pickupMissionData.MissionID)
			{
				((Component)component).GetComponent<PhotonView>().RPC("ResetDialogue", PhotonTargets.All);
				break;
			}
		}
	}
}
