/*
 * Runtime mission. Each Update registers it with the server's mission list, resolves its campaign
 * data by type ID, and builds objectives once, restoring saved progress from MyData. It then
 * checks every objective; the master client fails the mission on an instant-failure objective and
 * calls OnMissionSuccess when a pickup mission's objectives first all complete. CreateObjective
 * turns each objective's key/value data into a concrete objective type.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLMissionBase : PLMonoBehaviour
{
	/// <summary>
	/// -1 until assigned; it is the key used to look up the campaign data.
	/// </summary>
	public int MissionTypeID = -1;

	public bool Abandoned;

	public bool Ended;

	public bool IsPickupMission;

	/// <summary>
	/// All objectives' completion as of the last Update; used to detect the moment they become
	/// complete.
	/// </summary>
	public bool m_ObjectivesAreCompleted;

	public float Lifetime;

	public MissionData MyMissionData;

	public MissionDataBlock MyData;

	public List<PLMissionObjective> Objectives = new List<PLMissionObjective>();

	protected override void Update()
	{
		base.Update();
		Lifetime += Time.deltaTime;
		// Registration runs every frame until it succeeds, so missions created before the server
		// exists still get added.
		if (PLServer.Instance != null && !PLServer.Instance.AllMissions.Contains(this))
		{
			PLServer.Instance.AllMissions.Add(this);
		}
		if (MyMissionData == null && PLCampaignIO.Instance != null)
		{
			MyMissionData = PLCampaignIO.Instance.GetMissionOfTypeID(MissionTypeID);
			// The Count check keeps objectives from being built twice, for example if
			// MyMissionData is ever cleared and found again.
			if (MyMissionData != null && Objectives.Count == 0)
			{
				SetupObjectives();
			}
		}
		// Abandoned or ended missions stop evaluating objectives.
		if (MyMissionData == null || Abandoned || Ended)
		{
			return;
		}
		bool allCompleted = true;
		foreach (PLMissionObjective objective in Objectives)
		{
			objective.CheckIfCompleted();
			// The failure check runs only on the master client, and returning at once skips
			// completion tracking for that frame.
			if (PhotonNetwork.isMasterClient && objective.CheckForInstantMissionFailure())
			{
				FailMission();
				return;
			}
			allCompleted &= objective.IsCompleted;
		}
		bool wereCompleted = m_ObjectivesAreCompleted;
		m_ObjectivesAreCompleted = allCompleted;
		// Success fires only on the false-to-true transition, and only for pickup missions.
		if (allCompleted && !wereCompleted && IsPickupMission && PhotonNetwork.isMasterClient)
		{
			OnMissionSuccess();
		}
	}

	private void SetupObjectives()
	{
		foreach (ObjectiveData data in MyMissionData.Objectives)
		{
			PLMissionObjective objective = CreateObjective(data);
			objective.ScriptName = data.GetValueFromKey("ScriptName");
			objective.RawCustomText = data.GetValueFromKey("CustomText");
			Objectives.Add(objective);
		}
		// Saved progress is copied by index, bounded by both the objective count and the saved
		// array length; the other saved arrays are read at the same index.
		if (MyData != null)
		{
			for (int i = 0; i < Objectives.Count && i < MyData.ObjectivesCompleted.Length; i++)
			{
				Objectives[i].IsCompleted = MyData.ObjectivesCompleted[i];
				Objectives[i].AmountCompleted = MyData.ObjectivesAmountCompleted[i];
				Objectives[i].AmountNeeded = MyData.ObjectivesAmountNeeded[i];
				Objectives[i].HasShownCompletedMessage = MyData.ObjectivesShownCompletedMessage[i];
			}
		}
	}

	/// <summary>
	/// Missing or non-numeric values yield defaultValue, because int.TryParse returns false for
	/// null and unparsable text.
	/// </summary>
	private static int DataInt(ObjectiveData data, string key, int defaultValue)
	{
		int result;
		if (!int.TryParse(data.GetValueFromKey(key), out result))
		{
			return defaultValue;
		}
		return result;
	}

	/// <summary>
	/// ObjType picks the objective class; unknown numbers become a custom objective. Amount
	/// defaults to 1.
	/// </summary>
	private static PLMissionObjective CreateObjective(ObjectiveData data)
	{
		int amount = DataInt(data, "Amount", 1);
		switch (data.ObjType)
		{
		case 1:
			return new PLMissionObjective_KillShipOfType((EShipType)DataInt(data, "ShipType", 0), amount);
		case 2:
			return new PLMissionObjective_KillShipOfName(data.GetValueFromKey("Name"), amount);
		case 3:
			return new PLMissionObjective_ReachSector(DataInt(data, "SectorID", 0));
		case 4:
			return new PLMissionObjective_KillEnemyOfType((EPawnType)DataInt(data, "PawnType", 0), amount, (ESectorVisualIndication)DataInt(data, "SectorType", 0));
		case 5:
			return new PLMissionObjective_KillEnemyOfName(data.GetValueFromKey("Name"), amount, (ESectorVisualIndication)DataInt(data, "SectorType", 0));
		case 6:
			return new PLMissionObjective_PickupItem((EPawnItemType)DataInt(data, "ItemType", 0), DataInt(data, "SubType", 0), amount);
		case 7:
			// Remove is true unless the value is exactly "false", so a missing key means true.
			return new PLMissionObjective_PickupComponent((ESlotType)DataInt(data, "CompType", 0), DataInt(data, "SubType", 0), data.GetValueFromKey("Name"), amount, data.GetValueFromKey("Remove") != "false");
		case 8:
			return new PLMissionObjective_TalkToNPC(data.GetValueFromKey("ActorID"));
		case 9:
			// KillAll is true only when the value is exactly "true".
			return new PLMissionObjective_ReachSectorOfType((ESectorVisualIndication)DataInt(data, "SectorType", 0), data.GetValueFromKey("Name"), data.GetValueFromKey("KillAll") == "true");
		case 10:
			return new PLMissionObjective_MaintainRepMin(DataInt(data, "FactionID", 0), DataInt(data, "Rep", 0));
		case 11:
			return new PLMissionObjective_MaintainRepMax(DataInt(data, "FactionID", 0), DataInt(data, "Rep", 0));
		case 12:
			return new PLMissionObjective_DestroySpaceObject(data.GetValueFromKey("TargetName"), data.GetValueFromKey("Name"), amount);
		case 13:
			return new PLMissionObjective_RepairPlanetObject(data.GetValueFromKey("TargetName"), data.GetValueFromKey("Name"), amount);
		case 14:
			return new PLMissionObjective_DestroyPlanetObject(data.GetValueFromKey("TargetName"), data.GetValueFromKey("Name"), amount);
		case 15:
			return new PLMissionObjective_EnterVolumeOfName(data.GetValueFromKey("Name"));
		case 16:
			return new PLMissionObjective_CompleteWithinJumpCount(DataInt(data, "Jumps", 1));
		case 17:
			return new PLMissionObjective_CompleteWarpDropoff(data.GetValueFromKey("TargetName"), data.GetValueFromKey("Name"));
		case 18:
			return new PLMissionObjective_DestroySectorCommanders(amount);
		case 19:
			return new PLMissionObjective_HuntsmanMissionsCompleted(amount);
		default:
			return new PLMissionObjective_Custom(amount);
		}
	}

	/// <summary>
	/// Setting Abandoned is enough to stop the objective checks in Update.
	/// </summary>
	public virtual void FailMission()
	{
		Abandoned = true;
	}

	protected virtual void OnMissionSuccess()
	{
	}

	/// <summary>
	/// Clearing the flag lets a later Update treat full completion as a new transition.
	/// </summary>
	public virtual void OnMissionFailure()
	{
		m_ObjectivesAreCompleted = false;
	}
}
