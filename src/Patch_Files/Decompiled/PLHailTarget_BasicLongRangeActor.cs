/*
 * Runs a long-range dialogue contact that is kept across scene loads and synced over Photon. The
 * master client starts dialogue on every peer with ResetDialogue. LateResetDialogue waits until
 * the actor ID is known, builds a dialogue actor once, begins the dialogue and selects this
 * target. The master pushes each new line's ID to clients, and clients ask the master for a resync
 * once they are verified. Update closes a finished conversation and destroys the contact when it
 * has gone unselected for too long.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLHailTarget_BasicLongRangeActor : PLHailTarget
{
	public string ActorID
	{
		get
		{
			return this.m_ActorID;
		}
		set
		{
			this.m_ActorID = value;
		}
	}

	public string DisplayName
	{
		get
		{
			return this.m_DisplayName;
		}
		set
		{
			this.m_DisplayName = value;
		}
	}

	public override void Start()
	{
		base.Start();
		// Keeping the object through scene loads and marking it available in warp lets the contact
		// stay reachable while travelling.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.AvailableInWarp = true;
	}

	public override void OnSelectedFromCommsScreen()
	{
		base.OnSelectedFromCommsScreen();
		// Only the master broadcasts the reset, and the RPC reaches all peers including the
		// master, so every peer restarts the dialogue together.
		if (PhotonNetwork.isMasterClient)
		{
			base.GetComponent<PhotonView>().RPC("ResetDialogue", PhotonTargets.All, new object[0]);
		}
	}

	private void CreateChoices()
	{
		// The list is rebuilt from scratch each time, and only non-null player lines become
		// choices.
		this.m_AllChoices.Clear();
		List<LineData> list = this.DialogueActorInstance.AllAvailableChoices();
		foreach (LineData lineData in list)
		{
			if (lineData != null && lineData.IsPlayerLine)
			{
				this.m_AllChoices.Add(new PLHailChoice_LineData(lineData, new PLHailChoiceDelegateLineData(this.OnSelectLineData)));
			}
		}
	}

	private void OnNewLine()
	{
		// This runs as the dialogue actor's new-line callback. The master sends the new line's ID
		// so clients jump to the same line, and every peer then rebuilds its choices.
		if (PhotonNetwork.isMasterClient)
		{
			base.GetComponent<PhotonView>().RPC("ClientGetCurrentLine", PhotonTargets.Others, new object[]
			{
				this.DialogueActorInstance.GetIDOfLine(this.DialogueActorInstance.GetCurrentLine())
			});
		}
		this.CreateChoices();
	}

	[PunRPC]
	public void NewClientInitialSync(PhotonMessageInfo pmi)
	{
		// Resetting first and sending the line ID second means the client's line coroutine waits
		// for its actor setup before it applies the line.
		base.GetComponent<PhotonView>().RPC("ResetDialogue", pmi.sender, new object[0]);
		if (this.DialogueActorInstance == null)
		{
			return;
		}
		base.GetComponent<PhotonView>().RPC("ClientGetCurrentLine", pmi.sender, new object[]
		{
			this.DialogueActorInstance.GetIDOfLine(this.DialogueActorInstance.GetCurrentLine())
		});
	}

	[PunRPC]
	public void ClientGetCurrentLine(int lineID)
	{
		base.StartCoroutine(this.SafeClientGetCurrentLine(lineID));
	}

	private IEnumerator SafeClientGetCurrentLine(int lineID)
	{
		// The line ID can arrive before LateResetDialogue has built the actor, so this polls every
		// 0.1 s instead of dropping the line.
		while (!this.dialogueActorIsSetup)
		{
			yield return new WaitForSeconds(0.1f);
		}
		Debug.Log("SafeClientGetCurrentLine: " + lineID.ToString());
		if (this.DialogueActorInstance != null)
		{
			this.DialogueActorInstance.SetCurrentLine(this.DialogueActorInstance.GetLineFromID(lineID));
		}
		yield break;
	}

	[PunRPC]
	public virtual void ResetDialogue()
	{
		base.StartCoroutine(this.LateResetDialogue());
	}

	private IEnumerator LateResetDialogue()
	{
		this.dialogueHasBegun = false;
		// Clients also wait for OnPhotonSerializeView to deliver the actor ID; without it the
		// actor would be built with an empty name.
		while (PLEncounterManager.Instance.PlayerShip == null || this.ActorID == "" || !PLHailTarget.AllHailTargets.Contains(this) || (!PhotonNetwork.isMasterClient && !this.recievedActorIDFromServer))
		{
			yield return new WaitForEndOfFrame();
		}
		// The actor component is added only once, and later resets reuse it and just begin the
		// dialogue again.
		if (!this.dialogueActorIsSetup)
		{
			this.dialogueActorIsSetup = true;
			this.DialogueActorInstance = base.gameObject.AddComponent<PLDialogueActorInstance>();
			this.DialogueActorInstance.ShipDialogue = true;
			this.DialogueActorInstance.ActorName = this.ActorID;
			this.DialogueActorInstance.DisplayName = this.DisplayName;
			this.DialogueActorInstance.UpdateActorTypeData();
			this.DialogueActorInstance.UpdatePDA();
			this.DialogueActorInstance.NewLineCallback = new PLNewLineCallback(this.OnNewLine);
		}
		if (this.dialogueActorIsSetup)
		{
			while (this.DialogueActorInstance.GetPDA() == null || !this.DialogueActorInstance.GetPDA().InitialSetupComplete)
			{
				yield return new WaitForSeconds(0.2f);
			}
			if (!PhotonNetwork.isMasterClient)
			{
				Debug.Log("Client: SPM.LateResetDialogue: BeginDialogue  " + this.ActorID);
			}
			this.DialogueActorInstance.ShipDialogue = true;
			this.DialogueActorInstance.BeginDialogue();
			this.dialogueHasBegun = true;
			this.CreateChoices();
			// If another target is selected, this waits for the selection to clear, and then only
			// the master selects this target.
			if (PLEncounterManager.Instance.PlayerShip.CurrentHailTargetSelection != this)
			{
				while (PLEncounterManager.Instance.PlayerShip == null || PLEncounterManager.Instance.PlayerShip.CurrentHailTargetSelection != null)
				{
					yield return new WaitForSeconds(0.2f);
				}
				if (PhotonNetwork.isMasterClient)
				{
					PLCommsScreen.SelectHailTarget(this, PLEncounterManager.Instance.PlayerShip);
				}
			}
		}
		yield break;
	}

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
		this.TimeSinceNewClient += Time.deltaTime;
		// Each client sends this once, after Photon marks its player as verified.
		if (!this.HasDone_NewClientInitialSync && !PhotonNetwork.isMasterClient && PhotonNetwork.player != null && PhotonNetwork.player.Verified)
		{
			this.HasDone_NewClientInitialSync = true;
			base.GetComponent<PhotonView>().RPC("NewClientInitialSync", PhotonTargets.MasterClient, new object[0]);
		}
		if (this.dialogueActorIsSetup)
		{
			if (this.DialogueActorInstance != null)
			{
				this.DialogueActorInstance.ShipDialogue = true;
			}
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				// The master ends a conversation with no current line, but only after the dialogue
				// has begun and 16 s have passed.
				if (PLEncounterManager.Instance.PlayerShip.CurrentHailTargetSelection == this && PhotonNetwork.isMasterClient && this.DialogueActorInstance.GetCurrentLine() == null && this.dialogueHasBegun && this.Lifetime > 16f)
				{
					PLCommsScreen.SelectHailTarget(null, PLEncounterManager.Instance.PlayerShip);
				}
				// After the first 8 s, the master adds up unselected time; once the total passes
				// 30 s it destroys the object on all peers.
				if (PhotonNetwork.isMasterClient && this.Lifetime > 8f && PLEncounterManager.Instance.PlayerShip.CurrentHailTargetSelection != this)
				{
					this.TimeWithoutBeingSelected += Time.deltaTime;
					if (this.TimeWithoutBeingSelected > 30f)
					{
						PhotonNetwork.Destroy(base.gameObject);
					}
				}
			}
		}
	}

	private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		this.TimeSinceNewClient = 0f;
	}

	public override string GetName()
	{
		return PLLocalize.Localize(this.DisplayName, false) + PLLocalize.Localize(" (LONG RANGE)", false);
	}

	private void OnSelectLineData(LineData inLineData, bool authority, bool local)
	{
		this.DialogueActorInstance.SelectChoice(inLineData, authority, local);
		this.CreateChoices();
	}

	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			// Random.Range(0, 5) returns 0 to 4, so about one write in five carries the ID and
			// name, and every write does for 9 s after a player connects. The reader consumes the
			// flag first and then the two strings in the same order.
			if (UnityEngine.Random.Range(0, 5) == 0 || this.TimeSinceNewClient < 9f)
			{
				stream.SendNext(true);
				stream.SendNext(this.ActorID);
				stream.SendNext(this.DisplayName);
				return;
			}
			stream.SendNext(false);
			return;
		}
		else
		{
			if ((bool)stream.ReceiveNext())
			{
				this.ActorID = (string)stream.ReceiveNext();
				this.DisplayName = (string)stream.ReceiveNext();
				this.recievedActorIDFromServer = true;
			}
			return;
		}
	}

	private string m_ActorID = "";

	private string m_DisplayName = "";

	private bool dialogueActorIsSetup;

	private PLDialogueActorInstance DialogueActorInstance;

	private float Lifetime;

	private float TimeWithoutBeingSelected;

	private float TimeSinceNewClient;

	private bool HasDone_NewClientInitialSync;

	private bool dialogueHasBegun;

	private bool recievedActorIDFromServer;
}
