/*
 * Runs a networked long-range comms dialogue for one pickup mission. The master client builds a
 * dialogue actor from the matching campaign pickup-mission data, drives its lines and sends each
 * current line's ID to the other clients, who apply it once their own actor exists. ResetDialogue
 * starts LateResetDialogue. It runs when the master sees the target selected, and for a single
 * client when a joining client's sync request arrives. LateResetDialogue waits for the serialized
 * mission ID, creates the actor once, and on the master begins the dialogue and selects this
 * target. Update asks for the initial sync, times line expiry and, on the master, destroys the
 * object once it has gone about nine seconds without a live, visible mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLHailTarget_StartPickupMission : PLHailTarget
{
	public int PickupMissionID
	{
		get
		{
			return this.m_PickupMissionID;
		}
		set
		{
			this.m_PickupMissionID = value;
		}
	}

	public override void Start()
	{
		base.Start();
		// The object is kept across scene loads, so the dialogue actor and sync flags outlive a
		// scene change.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.AvailableInWarp = true;
	}

	public override void OnSelectedFromCommsScreen()
	{
		base.OnSelectedFromCommsScreen();
		// Only the master broadcasts, so each peer, the master included, restarts the dialogue
		// from one trigger.
		if (PhotonNetwork.isMasterClient)
		{
			base.GetComponent<PhotonView>().RPC("ResetDialogue", PhotonTargets.All, new object[0]);
		}
	}

	/// <summary>
	/// Rebuilds the choice list from the actor's available lines, keeping only non-null player
	/// lines. Each choice calls back into OnSelectLineData, which calls this again, so the list
	/// follows the dialogue's new position.
	/// </summary>
	private void CreateChoices()
	{
		this.m_AllChoices.Clear();
		foreach (LineData lineData in this.DialogueActorInstance.AllAvailableChoices())
		{
			if (lineData != null && lineData.IsPlayerLine)
			{
				this.m_AllChoices.Add(new PLHailChoice_LineData(lineData, new PLHailChoiceDelegateLineData(this.OnSelectLineData)));
			}
		}
	}

	/// <summary>
	/// Registered as the actor's NewLineCallback in LateResetDialogue. On every peer it refreshes
	/// the choices and sets newLineFlag, so Update computes the line's expiry once the current line
	/// can be read.
	/// </summary>
	private void OnNewLine()
	{
		if (PhotonNetwork.isMasterClient)
		{
			base.GetComponent<PhotonView>().RPC("ClientGetCurrentLine", PhotonTargets.Others, new object[]
			{
				this.DialogueActorInstance.GetIDOfLine(this.DialogueActorInstance.GetCurrentLine())
			});
		}
		this.CreateChoices();
		this.newLineFlag = true;
	}

	/// <summary>
	/// Sent from Update by a non-master client. It runs on the master and answers only that sender.
	/// </summary>
	[PunRPC]
	public void NewClientInitialSync(PhotonMessageInfo pmi)
	{
		base.StartCoroutine(this.SafeNewClientInitialSync(pmi));
	}

	private IEnumerator SafeNewClientInitialSync(PhotonMessageInfo pmi)
	{
		// Polls up to 10 times at 0.5 s intervals (about 5 s) for the PhotonView and the actor. It
		// then sends the sender a reset and the current line ID. On timeout it only logs which of
		// the two was missing.
		int loops = 0;
		while (loops < 10 && (base.GetComponent<PhotonView>() == null || this.DialogueActorInstance == null))
		{
			int num = loops;
			loops = num + 1;
			yield return new WaitForSeconds(0.5f);
		}
		if (base.GetComponent<PhotonView>() != null && this.DialogueActorInstance != null)
		{
			base.GetComponent<PhotonView>().RPC("ResetDialogue", pmi.sender, new object[0]);
			base.GetComponent<PhotonView>().RPC("ClientGetCurrentLine", pmi.sender, new object[]
			{
				this.DialogueActorInstance.GetIDOfLine(this.DialogueActorInstance.GetCurrentLine())
			});
		}
		else
		{
			if (base.GetComponent<PhotonView>() == null)
			{
				Debug.Log("SafeNewClientInitialSync Failed! PhotonView == null");
			}
			if (this.DialogueActorInstance == null)
			{
				Debug.Log("SafeNewClientInitialSync Failed! DialogueActorInstance == null");
			}
		}
		yield break;
	}

	public override bool IsLinePercentVisible(LineData line)
	{
		// Every line counts as visible until an actor with a PDA exists. After that, a line is
		// visible only if MakeLinePercentVisible recorded its ID.
		if (this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null)
		{
			int idoflineData = this.DialogueActorInstance.GetIDOfLine(line);
			return this.tempLinesShownPercent_Academy.Contains(idoflineData);
		}
		return true;
	}

	public override void MakeLinePercentVisible(LineData line)
	{
		if (this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null)
		{
			int idoflineData = this.DialogueActorInstance.GetIDOfLine(line);
			// Add does not check for an existing ID, so repeated calls store duplicates. The
			// Contains check above gives the same answer either way.
			this.tempLinesShownPercent_Academy.Add(idoflineData);
		}
	}

	[PunRPC]
	public void ClientGetCurrentLine(int lineID)
	{
		base.StartCoroutine(this.SafeClientGetCurrentLine(lineID));
	}

	/// <summary>
	/// Waits in 0.1 s steps until LateResetDialogue has created the actor, so a line ID that
	/// arrives early is applied after setup rather than dropped.
	/// </summary>
	private IEnumerator SafeClientGetCurrentLine(int lineID)
	{
		while (!this.dialogueActorIsSetup)
		{
			yield return new WaitForSeconds(0.1f);
		}
		this.DialogueActorInstance.SetCurrentLine(this.DialogueActorInstance.GetLineFromID(lineID));
		yield break;
	}

	[PunRPC]
	public virtual void ResetDialogue()
	{
		Debug.Log("SPM: ResetDialogue");
		base.StartCoroutine(this.LateResetDialogue());
	}

	private IEnumerator LateResetDialogue()
	{
		// abp gates the coroutine. A run continues only while abp is true and clears it at once,
		// so overlapping resets return here. In this class only the master sets it back to true,
		// after the dialogue begins.
		if (!this.abp)
		{
			yield break;
		}
		this.abp = false;
		// PickupMissionID stays -1 until serialization or the setter supplies it. The coroutine
		// also waits, checking every frame, until the base class has registered this target in
		// AllHailTargets.
		while (this.PickupMissionID == -1 || !PLHailTarget.AllHailTargets.Contains(this))
		{
			yield return 0;
		}
		// The actor is built only for the first mission whose ID matches. If none matches,
		// dialogueActorIsSetup stays false and the rest of the coroutine is skipped.
		if (!this.dialogueActorIsSetup)
		{
			foreach (PickupMissionData pickupMissionData in PLCampaignIO.Instance.GetAllPickupMissionData())
			{
				if (pickupMissionData.MissionID == this.PickupMissionID)
				{
					this.dialogueActorIsSetup = true;
					this.DialogueActorInstance = base.gameObject.AddComponent<PLDialogueActorInstance>();
					this.DialogueActorInstance.ShipDialogue = true;
					this.DialogueActorInstance.ActorName = pickupMissionData.LongRangeDialogueActorID;
					this.DialogueActorInstance.DisplayName = pickupMissionData.LongRangeDialogueDisplayName;
					this.DialogueActorInstance.UpdateActorTypeData();
					this.DialogueActorInstance.UpdatePDA();
					this.DialogueActorInstance.LineActionCallback = new PLLineActionCallback(this.OnDialogueActionCallback);
					this.DialogueActorInstance.NewLineCallback = new PLNewLineCallback(this.OnNewLine);
					break;
				}
			}
		}
		if (this.dialogueActorIsSetup)
		{
			// BeginDialogue must wait until the actor's PDA exists and has finished its initial
			// setup.
			while (this.DialogueActorInstance.GetPDA() == null || !this.DialogueActorInstance.GetPDA().InitialSetupComplete)
			{
				yield return 0;
			}
			// The academy ship, when present, replaces the player ship as the ship whose hail
			// selection is checked.
			PLShipInfo refShip = PLEncounterManager.Instance.PlayerShip;
			if (PLAcademyShipInfo.Instance != null)
			{
				refShip = PLAcademyShipInfo.Instance;
			}
			// Nothing more happens if this target is already selected on the ship. Otherwise the
			// coroutine waits while another target is selected. Then the master begins the
			// dialogue, re-arms abp, builds the choices and selects this target.
			if (refShip != null && refShip.CurrentHailTargetSelection != this)
			{
				while (refShip == null || (refShip.CurrentHailTargetSelection != null && refShip.CurrentHailTargetSelection != this))
				{
					yield return 0;
				}
				if (PhotonNetwork.isMasterClient)
				{
					this.DialogueActorInstance.ShipDialogue = true;
					this.DialogueActorInstance.BeginDialogue();
					this.abp = true;
					this.CreateChoices();
					PLCommsScreen.SelectHailTarget(this, refShip);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Handles "Diplomacy" line actions. The parameter is a whole-number percent, scaled by 0.01
	/// and clamped to 0..1: "35" gives 0.35 and "150" gives 1. A parameter that is not an integer
	/// makes int.Parse throw.
	/// </summary>
	public void OnDialogueActionCallback(string inAction, string inParam, LineData inLine)
	{
		if (inAction != null && inAction == "Diplomacy")
		{
			this.DialogueActorInstance.StartCoroutine(this.DialogueActorInstance.LateProcessRandomChanceOnLine(Mathf.Clamp01((float)int.Parse(inParam) * 0.01f), inLine));
		}
	}

	/// <summary>
	/// This and the two methods below return an empty string until the actor exists.
	/// </summary>
	public override string GetCurrentDialogueText()
	{
		if (this.DialogueActorInstance != null)
		{
			return this.DialogueActorInstance.GetTextHistory();
		}
		return "";
	}

	public override string GetCurrentDialogueLeft()
	{
		if (this.DialogueActorInstance != null)
		{
			return this.DialogueActorInstance.GetTextHistoryLeft();
		}
		return "";
	}

	public override string GetCurrentDialogueRight()
	{
		if (this.DialogueActorInstance != null)
		{
			return this.DialogueActorInstance.GetTextHistoryRight();
		}
		return "";
	}

	public override void Update()
	{
		base.Update();
		this.Lifetime += Time.deltaTime;
		// Each instance on a verified non-master client asks the master for the initial sync
		// exactly once.
		if (!this.HasDone_NewClientInitialSync && !PhotonNetwork.isMasterClient && PhotonNetwork.player != null && PhotonNetwork.player.Verified)
		{
			this.HasDone_NewClientInitialSync = true;
			base.GetComponent<PhotonView>().RPC("NewClientInitialSync", PhotonTargets.MasterClient, new object[0]);
		}
		if (!this.dialogueActorIsSetup)
		{
			return;
		}
		if (this.DialogueActorInstance != null)
		{
			this.DialogueActorInstance.ShipDialogue = true;
		}
		PLShipInfo plshipInfo = PLEncounterManager.Instance.PlayerShip;
		if (PLAcademyShipInfo.Instance != null)
		{
			plshipInfo = PLAcademyShipInfo.Instance;
		}
		if (plshipInfo != null)
		{
			// On the master, TimeWithoutCurrentLine grows only while this target is selected, abp
			// is set and the actor has no current line. Past 2 s the comms selection is cleared.
			if (plshipInfo.CurrentHailTargetSelection == this && PhotonNetwork.isMasterClient && this.DialogueActorInstance.GetCurrentLine() == null && this.abp)
			{
				this.TimeWithoutCurrentLine += Time.deltaTime;
				if (this.TimeWithoutCurrentLine > 2f)
				{
					PLCommsScreen.SelectHailTarget(null, plshipInfo);
				}
			}
			if (this.newLineFlag && this.DialogueActorInstance != null && this.DialogueActorInstance.GetCurrentLine() != null)
			{
				this.newLineFlag = false;
				// The expiry is in estimated server milliseconds. With the server at 100000 ms and
				// a LineTimer of 5, it becomes 105000. Clearing the flag makes this happen once
				// per new line.
				this.LineExpirationTimeServerMs = PLServer.Instance.GetEstimatedServerMs() + this.DialogueActorInstance.GetCurrentLine().LineTimer * 1000;
			}
			// After 3 s of lifetime, on the master, once this target was selected and is no longer
			// the current one, TimeWithoutMission grows in two cases. The first is when no mission
			// has a MissionTypeID equal to PickupMissionID, or the first such mission is abandoned
			// or ended. The second is when the pickup data is hidden. Both can add in the same
			// frame. Beyond 9 s the object is destroyed across the network.
			if (PhotonNetwork.isMasterClient && this.Lifetime > 3f && this.HasBeenSelected && plshipInfo.CurrentHailTargetSelection != this)
			{
				bool flag = false;
				foreach (PLMissionBase plmissionBase in PLServer.Instance.AllMissions)
				{
					if (plmissionBase.MissionTypeID == this.PickupMissionID)
					{
						flag = true;
						if (!plmissionBase.Abandoned && !plmissionBase.Ended)
						{
							break;
						}
						this.TimeWithoutMission += Time.deltaTime;
						break;
					}
				}
				if (!flag)
				{
					this.TimeWithoutMission += Time.deltaTime;
				}
				foreach (PickupMissionData pickupMissionData in PLCampaignIO.Instance.GetAllPickupMissionData())
				{
					if (pickupMissionData.MissionID == this.PickupMissionID && pickupMissionData.Hidden)
					{
						this.TimeWithoutMission += Time.deltaTime;
					}
				}
				if (this.TimeWithoutMission > 9f)
				{
					PhotonNetwork.Destroy(base.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// The localized name is looked up and cached; if several missions match, the last match wins.
	/// If none matches, the cache stays empty and the lookup repeats on every call. The localized
	/// suffix is always appended.
	/// </summary>
	public override string GetName()
	{
		if (this.m_DisplayName == "")
		{
			foreach (PickupMissionData pickupMissionData in PLCampaignIO.Instance.GetAllPickupMissionData())
			{
				if (pickupMissionData.MissionID == this.PickupMissionID)
				{
					this.m_DisplayName = PLLocalize.Localize(pickupMissionData.LongRangeDialogueDisplayName, false);
				}
			}
		}
		return this.m_DisplayName + PLLocalize.Localize(" (LONG RANGE)", false);
	}

	private void OnSelectLineData(LineData inLineData, bool authority, bool local)
	{
		this.DialogueActorInstance.SelectChoice(inLineData, authority, local);
		this.CreateChoices();
	}

	/// <summary>
	/// The base class's stream data is written or read first, then PickupMissionID, so both sides
	/// keep the same order.
	/// </summary>
	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			stream.SendNext(this.PickupMissionID);
			return;
		}
		this.PickupMissionID = (int)stream.ReceiveNext();
	}

	/// <summary>
	/// Set once in LateResetDialogue when the actor is created. Update and SafeClientGetCurrentLine
	/// wait on it.
	/// </summary>
	private bool dialogueActorIsSetup;

	private PLDialogueActorInstance m_DialogueActorInstance;

	/// <summary>
	/// -1 means the mission ID has not arrived yet; LateResetDialogue waits while it holds this
	/// value.
	/// </summary>
	private int m_PickupMissionID = -1;

	private float Lifetime;

	private float TimeWithoutMission;

	private bool HasDone_NewClientInitialSync;

	private string m_DisplayName = "";

	public PLDialogueActorInstance DialogueActorInstance
	{
		get
		{
			return this.m_DialogueActorInstance;
		}
		set
		{
			this.m_DialogueActorInstance = value;
		}
	}

	private float TimeWithoutCurrentLine;

	/// <summary>
	/// IDs of lines recorded by MakeLinePercentVisible and checked by IsLinePercentVisible.
	/// </summary>
	private List<int> tempLinesShownPercent_Academy = new List<int>();
}
