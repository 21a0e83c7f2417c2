/*
 * Containment-system puzzle. Awake builds a fixed set of parameters grouped by category. Every
 * client records, per category, the last time any parameter's goal and target differed. Once
 * started and until completed, the master client shuffles one random parameter every
 * ShuffleInterval seconds and broadcasts it. Player edits arrive through ReceiveParameterUpdate;
 * the master applies them, rebroadcasts, and posts a line to every linked big screen through
 * BigScreen_AddLine.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLContainmentSystem : PLMonoBehaviour
{
	/// <summary>
	/// Filled in Awake; lookups by name return the first match, so each name should appear once.
	/// </summary>
	public List<ContainmentSystemParameter> Parameters = new List<ContainmentSystemParameter>();

	/// <summary>
	/// Seconds between master-client shuffles.
	/// </summary>
	public float ShuffleInterval = 45f;

	private bool m_HasStarted;

	private bool m_HasBeenCompleted;

	/// <summary>
	/// Starting at float.MinValue makes the first shuffle happen on the first Update after
	/// SetHasStarted.
	/// </summary>
	private float LastShuffleTime = float.MinValue;

	/// <summary>
	/// One slot per category, indexed by the category's integer value; a slot stays 0 until a
	/// parameter in that category first mismatches.
	/// </summary>
	private float[] LastCategory_HasErrorTime = new float[(int)ContainmentSystemParameterCategory.E_MAX];

	/// <summary>
	/// Adds parameters category by category: computer, life support, power, coolant and material
	/// research.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		ContainmentSystemParameterCategory computer = ContainmentSystemParameterCategory.COMPUTER;
		Parameters.Add(new ContainmentSystemParameter_MultipleChoice(ContainmentSystemParameterName.CPU_1_FAN_SPEED, computer, this, "25", "50", "75", "100", 1));
		Parameters.Add(new ContainmentSystemParameter_MultipleChoice(ContainmentSystemParameterName.CPU_2_FAN_SPEED, computer, this, "25", "50", "75", "100", 1));
		Parameters.Add(new ContainmentSystemParameter_MultipleChoice(ContainmentSystemParameterName.ERROR_CHECKING_MODE, computer, this, "NONE", "CRC", "ECC"));
		Parameters.Add(new ContainmentSystemParameter_MultipleChoice(ContainmentSystemParameterName.PARITY_MODE, computer, this, "EVEN", "ODD"));
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.FORCE_UNMANAGED_CODE, computer, false, this));
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.MODE_71, computer, false, this));
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.MODE_989, computer, false, this));
		ContainmentSystemParameterCategory lifeSupport = ContainmentSystemParameterCategory.LIFE_SUPPORT;
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.VENT, lifeSupport, false, this));
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.AUTO_FOOD_DIST, lifeSupport, true, this));
		Parameters.Add(new ContainmentSystemParameter_Slider(ContainmentSystemParameterName.OXYGEN, lifeSupport, this, 0f, 100f));
		Parameters.Add(new ContainmentSystemParameter_Slider(ContainmentSystemParameterName.NITROGEN, lifeSupport, this, 0f, 100f));
		Parameters.Add(new ContainmentSystemParameter_Slider(ContainmentSystemParameterName.METHANE, lifeSupport, this, 0f, 100f));
		Parameters.Add(new ContainmentSystemParameter_MultipleChoice(ContainmentSystemParameterName.RESPIRATOR, lifeSupport, this, "OFF", "LOW", "HIGH"));
		ContainmentSystemParameterCategory power = ContainmentSystemParameterCategory.POWER;
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.ALLOCATION_EQUALIZER, power, true, this));
		Parameters.Add(new ContainmentSystemParameter_Slider(ContainmentSystemParameterName.POWER_DENSITY_REGULATOR, power, this, 0f, 100f));
		Parameters.Add(new ContainmentSystemParameter_Slider(ContainmentSystemParameterName.POWER_OUTPUT_1, power, this, 0f, 100f, false));
		Parameters.Add(new ContainmentSystemParameter_Slider(ContainmentSystemParameterName.POWER_OUTPUT_2, power, this, 0f, 100f, false));
		Parameters.Add(new ContainmentSystemParameter_Slider(ContainmentSystemParameterName.POWER_OUTPUT_3, power, this, 0f, 100f, false));
		ContainmentSystemParameterCategory coolant = ContainmentSystemParameterCategory.COOLANT;
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.THERMAL_REGULATION, coolant, true, this));
		Parameters.Add(new ContainmentSystemParameter_Slider(ContainmentSystemParameterName.ANTIFREEZE_MIX, coolant, this, 0f, 100f));
		Parameters.Add(new ContainmentSystemParameter_Slider(ContainmentSystemParameterName.COOLANT_MIXER_SPEED, coolant, this, 0f, 100f));
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.COOLANT_MIXER_POWER, coolant, true, this));
		ContainmentSystemParameterCategory matResearch = ContainmentSystemParameterCategory.MAT_RESEARCH;
		Parameters.Add(new ContainmentSystemParameter_MultipleChoice(ContainmentSystemParameterName.NANOBOT_SENS, matResearch, this, "LOW", "MED", "HIGH"));
		Parameters.Add(new ContainmentSystemParameter_MultipleChoice(ContainmentSystemParameterName.NANOBOT_MODE, matResearch, this, "ALPHA", "BETA", "GAMMA"));
		Parameters.Add(new ContainmentSystemParameter_Slider(ContainmentSystemParameterName.COMPOSITESCANNER_POWER, matResearch, this, 0f, 100f));
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.FULLERENE_COMPOSER, matResearch, false, this));
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.BIOMAT_COMPOSER, matResearch, false, this));
		Parameters.Add(new ContainmentSystemParameter_Toggle(ContainmentSystemParameterName.DEEP_TISSUE_SCANNER, matResearch, false, this));
	}

	/// <summary>
	/// List.Find returns null when no parameter has that name, and callers must handle it.
	/// </summary>
	public ContainmentSystemParameter GetParameter(ContainmentSystemParameterName inName)
	{
		return Parameters.Find((ContainmentSystemParameter p) => p.DisplayName == inName);
	}

	/// <summary>
	/// Until this is called, Update never shuffles.
	/// </summary>
	public void SetHasStarted()
	{
		m_HasStarted = true;
	}

	public bool GetHasBeenCompleted()
	{
		return m_HasBeenCompleted;
	}

	/// <summary>
	/// Once set, shuffling stops for good; nothing shown clears it.
	/// </summary>
	public void FlagAsCompletedNow()
	{
		m_HasBeenCompleted = true;
	}

	/// <summary>
	/// Returns the Time.time of the most recent mismatch in the category, or 0 if none has
	/// happened.
	/// </summary>
	public float GetLastCategory_HasErrorTime(ContainmentSystemParameterCategory inCategory)
	{
		return LastCategory_HasErrorTime[(int)inCategory];
	}

	/// <summary>
	/// Error times update on every client each frame, while shuffling runs only on the master
	/// client.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		foreach (ContainmentSystemParameter parameter in Parameters)
		{
			if (!parameter.GoalAndTargetMatch())
			{
				LastCategory_HasErrorTime[(int)parameter.Category] = Time.time;
			}
		}
		if (PhotonNetwork.isMasterClient && m_HasStarted && !m_HasBeenCompleted && Time.time - LastShuffleTime > ShuffleInterval)
		{
			LastShuffleTime = Time.time;
			// Random.Range with int arguments excludes the upper bound, so any index from 0 to
			// Count - 1 can be picked.
			ContainmentSystemParameter shuffled = Parameters[Random.Range(0, Parameters.Count)];
			shuffled.Shuffle();
			// The parameter is marked changed and pushed to others before the error line is sent
			// to every client, this one included.
			shuffled.LastLocallyChangedTime = Time.time;
			shuffled.PushUpdateToOtherPlayers();
			photonView.RPC("BigScreen_AddLine", PhotonTargets.All, shuffled.GetStringErrorMessage());
		}
	}

	/// <summary>
	/// The int is cast back to a parameter name; names with no matching parameter are dropped.
	/// </summary>
	[PunRPC]
	public void ReceiveParameterUpdate(int inName, byte[] inData)
	{
		ContainmentSystemParameter parameter = GetParameter((ContainmentSystemParameterName)inName);
		if (parameter == null)
		{
			return;
		}
		parameter.UpdateFromData(inData);
		// Every client applies the data, but only the master stamps the change time, rebroadcasts
		// the parameter and announces the update.
		if (PhotonNetwork.isMasterClient)
		{
			parameter.LastLocallyChangedTime = Time.time;
			parameter.PushUpdateToOtherPlayers();
			photonView.RPC("BigScreen_AddLine", PhotonTargets.All, parameter.GetStringUpdateMessage());
		}
	}

	/// <summary>
	/// Searches the scene on every call and writes only to screens linked to this containment
	/// system.
	/// </summary>
	[PunRPC]
	public void BigScreen_AddLine(string inLine)
	{
		foreach (PLContainmentSystem_BigScreen bigScreen in Object.FindObjectsOfType<PLContainmentSystem_BigScreen>())
		{
			if (bigScreen.ContainmentSystem == this)
			{
				bigScreen.ActualAddLine(inLine);
			}
		}
	}
}
