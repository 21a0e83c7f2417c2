/*
 * Base of mission objectives. Each one registers in a static list when constructed, so static
 * event handlers in subclasses can find and count them. CheckIfCompleted is polled, and subclasses
 * extend it with count checks. Shown text is the stored text plus a subclass suffix.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLMissionObjective
{
	/// <summary>
	/// Filled by every constructor and emptied only by ClearObjectives.
	/// </summary>
	public static List<PLMissionObjective> AllMissionObjectives = new List<PLMissionObjective>();

	public bool IsCompleted;

	public int AmountCompleted;

	public int AmountNeeded = 1;

	public bool HasShownCompletedMessage;

	public bool MyMissionIsCompleted;

	public string ScriptName = "";

	public string RawCustomText = "";

	protected string m_ObjectiveText = "";

	protected bool m_ShowCompletedMessage = true;

	public string ObjectiveText => m_ObjectiveText + CustomPostString();

	public string CustomText => RawCustomText + CustomPostString();

	public bool ShowCompletedMessage
	{
		get
		{
			return m_ShowCompletedMessage;
		}
		set
		{
			m_ShowCompletedMessage = value;
		}
	}

	public PLMissionObjective()
	{
		AllMissionObjectives.Add(this);
	}

	public static void ClearObjectives()
	{
		AllMissionObjectives.Clear();
	}

	/// <summary>
	/// True when any completed objective has this script name; one match is enough.
	/// </summary>
	public static bool IDIsCompleted(string inScriptName)
	{
		foreach (PLMissionObjective objective in AllMissionObjectives)
		{
			if (objective != null && objective.IsCompleted && objective.ScriptName == inScriptName)
			{
				return true;
			}
		}
		return false;
	}

	public virtual void CheckIfCompleted()
	{
		if (MyMissionIsCompleted)
		{
			IsCompleted = true;
		}
		if (IsCompleted && !HasShownCompletedMessage)
		{
			// This is set before the master-client check, so every client marks the message as
			// shown. Only the master sends it, and at most once per objective.
			HasShownCompletedMessage = true;
			if (m_ShowCompletedMessage && PhotonNetwork.isMasterClient && PLServer.Instance != null)
			{
				PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, "OBJECTIVE COMPLETED", Color.yellow, 0, "MSN");
			}
		}
	}

	public virtual bool CheckForInstantMissionFailure()
	{
		return false;
	}

	public virtual void OnMissionCompleted()
	{
		MyMissionIsCompleted = true;
		IsCompleted = true;
	}

	protected virtual string CustomPostString()
	{
		return "";
	}
}
