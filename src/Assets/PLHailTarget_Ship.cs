/*
 * Puts a ship into the hail/comms dialogue system and keeps its dialogue state in step across
 * Photon clients. On the master, `Start` (and later `ResetDialogue_Ship` on everyone) runs
 * `LateResetDialogue`. That coroutine waits for the ship ID and registration, then attaches a
 * `PLDialogueActorInstance` built from the matching ship info and begins dialogue. `OnNewLine` and
 * `CreateChoices` then rebuild the player's choices whenever the line changes.
 * `OnDialogueActionCallback` applies a line's game effects. `Update`, the RPCs and
 * `OnPhotonSerializeView` let late-joining clients catch up, pass the current line and per-actor
 * flags to others, and remove the object once its ship is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLHailTarget_Ship : PLHailTarget
{
	public override void Start()
	{
		base.Start();
		// Kept across scene loads, so this target outlives level changes.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		if (PhotonNetwork.isMasterClient)
		{
			// Only the master passes `isStart` = true, which is what later allows the automatic
			// hail-on-start selection.
			base.StartCoroutine(this.LateResetDialogue(true));
		}
	}

	public PLDialogueActorInstance GetDAI()
	{
		return this.DialogueActorInstance;
	}

	public override bool IsLinePercentVisible(LineData line)
	{
		// Reads the line IDs stored on the ship-specific persistent actor. With no actor or no
		// persistent data, every line counts as visible; with non-ship persistent data, the method
		// also falls through to true.
		if (this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null)
		{
			int lineID = this.DialogueActorInstance.GetIDOfLine(line);
			PLPersistantDialogueActorShip shipActor = this.DialogueActorInstance.GetPDA() as PLPersistantDialogueActorShip;
			if (shipActor != null)
			{
				return shipActor.LinesToShowPercent.Contains(lineID);
			}
		}
		return true;
	}

	public override void MakeLinePercentVisible(LineData line)
	{
		if (this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null)
		{
			int lineID = this.DialogueActorInstance.GetIDOfLine(line);
			PLPersistantDialogueActorShip shipActor = this.DialogueActorInstance.GetPDA() as PLPersistantDialogueActorShip;
			// The `Contains` check keeps each line ID at most once in `LinesToShowPercent`, so the
			// count from `GetLinePercentVisibleCount` is a count of distinct lines.
			if (shipActor != null && !shipActor.LinesToShowPercent.Contains(lineID))
			{
				shipActor.LinesToShowPercent.Add(lineID);
			}
		}
	}

	public override int GetLinePercentVisibleCount()
	{
		if (this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null)
		{
			PLPersistantDialogueActorShip shipActor = this.DialogueActorInstance.GetPDA() as PLPersistantDialogueActorShip;
			if (shipActor != null)
			{
				return shipActor.LinesToShowPercent.Count;
			}
		}
		return 0;
	}

	public override void OnSelectedFromCommsScreen()
	{
		base.OnSelectedFromCommsScreen();
		if (PhotonNetwork.isMasterClient)
		{
			// Selecting the target on the master restarts the dialogue on every client, including
			// the master, through the RPC below.
			base.GetComponent<PhotonView>().RPC("ResetDialogue_Ship", PhotonTargets.All, new object[0]);
		}
	}

	private void CreateChoices()
	{
		// The choice list is rebuilt from scratch, so choices that `ShowLine` now rejects
		// disappear.
		this.m_AllChoices.Clear();
		foreach (LineData lineData in this.DialogueActorInstance.AllAvailableChoices())
		{
			if (lineData != null && this.ShowLine(lineData))
			{
				this.m_AllChoices.Add(new PLHailChoice_LineData(lineData, new PLHailChoiceDelegateLineData(this.OnSelectLineData)));
			}
		}
	}

	private bool ShowLine(LineData inLine)
	{
		// Only player lines become choices. A line carrying action type "11" or "12" is shown only
		// while the ship actor's `SpecialActionCompleted` is false, and never when there is no
		// ship actor.
		if (!inLine.IsPlayerLine)
		{
			return false;
		}
		if (this.DoesLineHaveSpecialAction(inLine))
		{
			if (this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null)
			{
				PLPersistantDialogueActorShip shipActor = this.DialogueActorInstance.GetPDA() as PLPersistantDialogueActorShip;
				if (shipActor != null)
				{
					return !shipActor.SpecialActionCompleted;
				}
			}
			return false;
		}
		return true;
	}

	private bool DoesLineHaveSpecialAction(LineData inLine)
	{
		foreach (LineActionData lineActionData in inLine.Actions)
		{
			// Returns on the first matching action. An empty `Actions` list yields false.
			if (lineActionData.Type == "11" || lineActionData.Type == "12")
			{
				return true;
			}
		}
		return false;
	}

	public bool Hostile()
	{
		return this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null && this.DialogueActorInstance.GetPDA().Hostile;
	}

	[PunRPC]
	public virtual void ResetDialogue_Ship()
	{
		// Non-master clients call this with `isStart` false, so only the master's `Start` can
		// trigger the automatic hail.
		base.StartCoroutine(this.LateResetDialogue(false));
	}

	[PunRPC]
	public void NewClientInitialSync_Ship(PhotonMessageInfo pmi)
	{
		// Answers a client that asked for sync. The client is always told to reset. It receives
		// the current line ID only if this side already has a dialogue actor.
		base.GetComponent<PhotonView>().RPC("ResetDialogue_Ship", pmi.sender, new object[0]);
		if (this.DialogueActorInstance == null)
		{
			return;
		}
		base.GetComponent<PhotonView>().RPC("ClientGetCurrentLine_Ship", pmi.sender, new object[]
		{
			this.DialogueActorInstance.GetIDOfLine(this.DialogueActorInstance.GetCurrentLine())
		});
	}

	private IEnumerator LateResetDialogue(bool isStart)
	{
		// While `abp` is false, `Update` will not clear the comms selection for a null current
		// line, which keeps the target selected during the reset below.
		this.abp = false;
		yield return new WaitForEndOfFrame();
		// Waits until `ShipID` is set (it starts at -1 and on clients arrives through
		// serialization) and this target is listed in `AllHailTargets`.
		while (this.ShipID == -1 || !PLHailTarget.AllHailTargets.Contains(this))
		{
			yield return new WaitForEndOfFrame();
		}
		if (!this.dialogueActorIsSetup)
		{
			foreach (PLShipInfoBase shipInfo in PLEncounterManager.Instance.AllShips.Values)
			{
				// A ship whose `SelectedActorID` is empty gets no dialogue actor.
				// `dialogueActorIsSetup` stays false, and the rest of the coroutine is skipped.
				if (shipInfo != null && shipInfo.ShipID == this.ShipID && shipInfo.SelectedActorID != "")
				{
					this.dialogueActorIsSetup = true;
					// The actor is added only once per object, because `dialogueActorIsSetup`
					// guards later resets. The callbacks connect line actions and line changes
					// back to this class.
					this.DialogueActorInstance = base.gameObject.AddComponent<PLDialogueActorInstance>();
					this.DialogueActorInstance.ShipDialogue = true;
					this.DialogueActorInstance.ActorName = shipInfo.SelectedActorID;
					this.DialogueActorInstance.DisplayName = shipInfo.ShipNameValue;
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
			// Dialogue starts only after the persistent actor finishes initial setup and the
			// player ship exists and is out of warp, polled every 0.2 s.
			while (this.DialogueActorInstance.GetPDA() == null || !this.DialogueActorInstance.GetPDA().InitialSetupComplete)
			{
				yield return new WaitForSeconds(0.2f);
			}
			while (PLEncounterManager.Instance.PlayerShip == null || PLEncounterManager.Instance.PlayerShip.InWarp)
			{
				yield return new WaitForSeconds(0.2f);
			}
			this.DialogueActorInstance.ShipDialogue = true;
			this.DialogueActorInstance.BeginDialogue();
			this.abp = true;
			this.CreateChoices();
			PLEncounterManager.Instance.PlayerShip.UpdateHailTargets();
			// The auto-hail replaces the current comms selection only when that selection is
			// empty, is not a ship target, or is a non-hostile ship.
			if (this.DialogueActorInstance.ActorTypeData.HailOnStart && isStart && PhotonNetwork.isMasterClient)
			{
				PLHailTarget_Ship currentShipTarget = PLEncounterManager.Instance.PlayerShip.CurrentHailTargetSelection as PLHailTarget_Ship;
				if (PLEncounterManager.Instance.PlayerShip.CurrentHailTargetSelection == null || currentShipTarget == null || !currentShipTarget.Hostile())
				{
					PLCommsScreen.SelectHailTarget(this, PLEncounterManager.Instance.PlayerShip);
				}
			}
		}
		yield break;
	}

	public static float GetIntimidationBonus()
	{
		float bonus = 0f;
		// Adds 0.05 per rank of talent index 43 on the player returned for class 0, plus the
		// player ship's stat bonus. Example: rank 3 gives 0.15, plus a ship bonus of 0.1 gives
		// 0.25.
		PLPlayer captain = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
		if (captain != null)
		{
			bonus += (float)captain.Talents[43] * 0.05f;
		}
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			bonus += PLEncounterManager.Instance.PlayerShip.MyStats.IntimidationBonus;
		}
		return bonus;
	}

	public static float GetDiplomaticBonus()
	{
		float bonus = 0f;
		// Same sum as `GetIntimidationBonus`, using talent index 42 and the ship's
		// `DiplomacyBonus`.
		PLPlayer captain = PLServer.Instance.GetCachedFriendlyPlayerOfClass(0);
		if (captain != null)
		{
			bonus += (float)captain.Talents[42] * 0.05f;
		}
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			bonus += PLEncounterManager.Instance.PlayerShip.MyStats.DiplomacyBonus;
		}
		return bonus;
	}

	/// <summary>
	/// Runs the effect named by a dialogue line action. `inParam` is parsed with `int.Parse` for
	/// the credit, fuel, intimidate and diplomacy actions, so a non-numeric or empty parameter
	/// throws there. Unknown actions do nothing.
	/// </summary>
	public void OnDialogueActionCallback(string inAction, string inParam, LineData inLine)
	{
		string action = inAction;
		if (action != null)
		{
			if (!(action == "Extort_Credits"))
			{
				if (!(action == "Extort_Fuel"))
				{
					if (!(action == "Open_Trading_Window"))
					{
						if (!(action == "Intimidate"))
						{
							if (!(action == "Diplomacy"))
							{
								if (!(action == "Lower_Shields"))
								{
									if (!(action == "SetShipAsFlagged"))
									{
										if (!(action == "SetShipAsNOTFlagged"))
										{
											if (!(action == "GiveCrate"))
											{
												if (action == "SellCrate")
												{
													// An empty parameter sells one crate. The sale needs
													// enough crates on the player ship and a faction ID
													// of 3.
													int crateCount = 1;
													if (inParam != "")
													{
														crateCount = int.Parse(inParam);
													}
													if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.FBCrateSupply >= crateCount && PLEncounterManager.Instance.PlayerShip.FactionID == 3)
													{
														PLEncounterManager.Instance.PlayerShip.FBCrateSupply -= crateCount;
														PLServer server = PLServer.Instance;
														// Example with 2 crates: biscuits sold goes up by
														// 200, and credits by 1000, or by 2000 when fragment
														// 6 is collected.
														server.PlayerCrew_BiscuitsSold += 100 * crateCount;
														if (PLServer.Instance != null && PLServer.Instance.IsFragmentCollected(6))
														{
															PLServer.Instance.CurrentCrewCredits += 100 * crateCount * 2 * 5;
														}
														else
														{
															PLServer.Instance.CurrentCrewCredits += 100 * crateCount * 5;
														}
														PLShipInfo buyerShip = PLEncounterManager.Instance.GetShipFromID(this.ShipID) as PLShipInfo;
														// The buyer only takes crates while below its
														// maximum, then is clamped. For example, supply 9,
														// max 10, plus 2 gives 11, which is clamped to 10.
														if (buyerShip != null && buyerShip.FBCrateSupply < buyerShip.FBCrateSupplyMax)
														{
															buyerShip.FBCrateSupply += crateCount;
															buyerShip.FBCrateSupply = Mathf.Clamp(buyerShip.FBCrateSupply, 0, buyerShip.FBCrateSupplyMax);
														}
													}
												}
											}
											else if (PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.FBCrateSupply > 0)
											{
												// Gives away exactly one crate, ignoring `inParam`.
												// The player loses the crate even when the receiving
												// ship is full.
												PLEncounterManager.Instance.PlayerShip.FBCrateSupply--;
												PLShipInfo receiverShip = PLEncounterManager.Instance.GetShipFromID(this.ShipID) as PLShipInfo;
												if (receiverShip != null && receiverShip.FBCrateSupply < receiverShip.FBCrateSupplyMax)
												{
													receiverShip.FBCrateSupply++;
												}
											}
										}
										else if (PLEncounterManager.Instance.PlayerShip != null)
										{
											PLShipInfoBase unflaggedShip = PLEncounterManager.Instance.GetShipFromID(this.ShipID);
											if (unflaggedShip != null)
											{
												unflaggedShip.IsFlagged = false;
											}
										}
									}
									else if (PLEncounterManager.Instance.PlayerShip != null)
									{
										PLShipInfoBase flaggedShip = PLEncounterManager.Instance.GetShipFromID(this.ShipID);
										if (flaggedShip != null)
										{
											flaggedShip.IsFlagged = true;
											if (PLServer.Instance != null && PhotonNetwork.isMasterClient && flaggedShip.GetIsPlayerShip())
											{
												// The log entry is written only on the master and
												// only when the flagged ship is a player ship, so it
												// appears once.
												PLServer.Instance.AddToShipLog("CRW", "Your ship has been flagged!", Color.white, false, null, null, -1, 0);
											}
										}
									}
								}
								else if (PLEncounterManager.Instance.PlayerShip != null)
								{
									PLShieldGenerator shields = PLEncounterManager.Instance.PlayerShip.MyStats.GetShipComponent<PLShieldGenerator>(ESlotType.E_COMP_SHLD, false);
									if (shields != null)
									{
										// Drains the player ship's shield generator to zero, if
										// one is fitted.
										shields.Current = 0f;
									}
								}
							}
							else if (PLEncounterManager.Instance.GetShipFromID(this.ShipID) != null)
							{
								if (this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null)
								{
									PLPersistantDialogueActorShip shipActor = this.DialogueActorInstance.GetPDA() as PLPersistantDialogueActorShip;
									if (shipActor != null)
									{
										// Marking the special action done hides lines with action
										// types "11" or "12" from later choices (see `ShowLine`).
										shipActor.SpecialActionCompleted = true;
									}
								}
								if (PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
								{
									PLGameProgressManager.Instance.OnDiplomacyAttempt();
								}
								// Success chance is percent × 0.01 plus the diplomatic bonus,
								// clamped to 0–1. For example, "40" with a 0.25 bonus gives 0.65;
								// "90" with 0.25 gives 1.15, clamped to 1.
								this.DialogueActorInstance.StartCoroutine(this.DialogueActorInstance.LateProcessRandomChanceOnLine(Mathf.Clamp01((float)int.Parse(inParam) * 0.01f + PLHailTarget_Ship.GetDiplomaticBonus()), inLine));
							}
						}
						else if (PLEncounterManager.Instance.GetShipFromID(this.ShipID) != null)
						{
							if (this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null)
							{
								PLPersistantDialogueActorShip intimidatedActor = this.DialogueActorInstance.GetPDA() as PLPersistantDialogueActorShip;
								if (intimidatedActor != null)
								{
									intimidatedActor.SpecialActionCompleted = true;
								}
							}
							// Same chance formula as Diplomacy, using the intimidation bonus
							// instead.
							this.DialogueActorInstance.StartCoroutine(this.DialogueActorInstance.LateProcessRandomChanceOnLine(Mathf.Clamp01((float)int.Parse(inParam) * 0.01f + PLHailTarget_Ship.GetIntimidationBonus()), inLine));
						}
					}
					else
					{
						PLShipInfoBase traderShip = PLEncounterManager.Instance.GetShipFromID(this.ShipID);
						if (traderShip != null)
						{
							// Points the item shop menu at the trader info on the hailed ship's
							// object.
							PLTabMenu.Instance.ItemShopMenu.SetTraderInfo(traderShip.GetComponent<PLTraderInfo>());
						}
					}
				}
				else if (PLEncounterManager.Instance.GetShipFromID(this.ShipID) != null && PLEncounterManager.Instance.PlayerShip != null)
				{
					// The fuel amount is added as given, so a negative parameter removes capsules.
					// Only a positive amount reports an extortion attempt.
					int fuelCapsules = int.Parse(inParam);
					PLEncounterManager.Instance.PlayerShip.NumberOfFuelCapsules += fuelCapsules;
					if (fuelCapsules > 0 && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
					{
						PLGameProgressManager.Instance.OnExtortionAttempt();
					}
				}
			}
			else if (PLEncounterManager.Instance.GetShipFromID(this.ShipID) != null)
			{
				int credits = int.Parse(inParam);
				// Credits are added as given. Only a positive amount reports an extortion attempt,
				// and only when the local player's class is 0.
				PLServer.Instance.CurrentCrewCredits += credits;
				if (credits > 0 && PLNetworkManager.Instance.LocalPlayer != null && PLNetworkManager.Instance.LocalPlayer.GetClassID() == 0)
				{
					PLGameProgressManager.Instance.OnExtortionAttempt();
				}
			}
		}
	}

	public override void Update()
	{
		base.Update();
		this.Lifetime += Time.deltaTime;
		// A non-master client asks the master for a full sync exactly once, after one second of
		// lifetime and once its Photon player is verified.
		if (!this.HasDone_NewClientInitialSync && this.Lifetime > 1f && PhotonNetwork.isMasterClient == false && PhotonNetwork.player != null && PhotonNetwork.player.Verified)
		{
			this.HasDone_NewClientInitialSync = true;
			base.GetComponent<PhotonView>().RPC("NewClientInitialSync_Ship", PhotonTargets.MasterClient, new object[0]);
		}
		if (this.dialogueActorIsSetup)
		{
			if (this.DialogueActorInstance != null)
			{
				this.DialogueActorInstance.ShipDialogue = true;
			}
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				// On the master, a selected target whose dialogue has no current line is
				// deselected, but only after `LateResetDialogue` has set `abp`.
				if (PLEncounterManager.Instance.PlayerShip.CurrentHailTargetSelection == this && PhotonNetwork.isMasterClient && this.DialogueActorInstance.GetCurrentLine() == null && this.abp)
				{
					PLCommsScreen.SelectHailTarget(null, PLEncounterManager.Instance.PlayerShip);
				}
				if (this.newLineFlag && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp && this.DialogueActorInstance != null && this.DialogueActorInstance.GetCurrentLine() != null)
				{
					this.newLineFlag = false;
					// Expiry is stored in estimated server milliseconds so all clients share one
					// deadline. For example, a 10 s `LineTimer` at server time 50000 gives 60000.
					this.LineExpirationTimeServerMs = PLServer.Instance.GetEstimatedServerMs() + this.DialogueActorInstance.GetCurrentLine().LineTimer * 1000;
				}
				// After three seconds of lifetime, the master searches all ships for this target's
				// `ShipID`.
				if (PhotonNetwork.isMasterClient && this.Lifetime > 3f)
				{
					bool shipExists = false;
					using (Dictionary<int, PLShipInfoBase>.ValueCollection.Enumerator enumerator = PLEncounterManager.Instance.AllShips.Values.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							if (enumerator.Current != null && enumerator.Current.ShipID == this.ShipID)
							{
								shipExists = true;
								break;
							}
						}
					}
					if (!shipExists)
					{
						// Missing time builds up frame by frame and resets to zero as soon as the
						// ship reappears. The network object is destroyed after more than 3 s
						// missing in a row.
						this.TimeWithoutShip += Time.deltaTime;
					}
					else
					{
						this.TimeWithoutShip = 0f;
					}
					if (this.TimeWithoutShip > 3f)
					{
						PhotonNetwork.Destroy(base.gameObject);
					}
				}
			}
		}
	}

	public override string GetName()
	{
		// The name is cached after lookup. If no ship matches, or the ship's name is empty, the
		// lookup repeats on the next call. Without a `break`, the last matching ship wins.
		if (this.m_DisplayName == "")
		{
			foreach (PLShipInfoBase shipInfo in PLEncounterManager.Instance.AllShips.Values)
			{
				if (shipInfo != null && shipInfo.ShipID == this.ShipID)
				{
					this.m_DisplayName = shipInfo.ShipNameValue;
				}
			}
		}
		return this.m_DisplayName;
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

	private void OnSelectLineData(LineData inLineData, bool authority, bool local)
	{
		this.DialogueActorInstance.SelectChoice(inLineData, authority, local);
	}

	[PunRPC]
	public void ClientGetCurrentLine_Ship(int lineID)
	{
		// Line IDs can arrive before this client has created its dialogue actor, so applying them
		// is delayed until setup finishes.
		base.StartCoroutine(this.SafeClientGetCurrentLine(lineID));
	}

	private IEnumerator SafeClientGetCurrentLine(int lineID)
	{
		// Polls every 0.1 s. If setup never happens (for example, the ship has no selected actor),
		// the coroutine keeps waiting.
		while (!this.dialogueActorIsSetup)
		{
			yield return new WaitForSeconds(0.1f);
		}
		this.DialogueActorInstance.SetCurrentLine(this.DialogueActorInstance.GetLineFromID(lineID));
		yield break;
	}

	private void OnNewLine()
	{
		if (PhotonNetwork.isMasterClient)
		{
			// The master pushes the new line ID to other clients, which apply it through
			// `SafeClientGetCurrentLine`.
			int lineID = this.DialogueActorInstance.GetIDOfLine(this.DialogueActorInstance.GetCurrentLine());
			base.GetComponent<PhotonView>().RPC("ClientGetCurrentLine_Ship", PhotonTargets.Others, new object[]
			{
				lineID
			});
		}
		this.CreateChoices();
		// Lets `Update` compute the line's expiry time once the ship is out of warp.
		this.newLineFlag = true;
	}

	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		// Each write sends five values in a fixed order: ship ID, expiry, hostile, line ID array,
		// special-action flag. Placeholders stand in when actor data is missing, so the reader
		// always finds five values in the same order.
		if (stream.isWriting)
		{
			stream.SendNext(this.ShipID);
			stream.SendNext(this.LineExpirationTimeServerMs);
			if (this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null)
			{
				stream.SendNext(this.DialogueActorInstance.GetPDA().Hostile.GetDecrypted());
				PLPersistantDialogueActorShip shipActor = this.DialogueActorInstance.GetPDA() as PLPersistantDialogueActorShip;
				if (shipActor != null)
				{
					stream.SendNext(PLServer.ObscuredIntListToIntArray(shipActor.LinesToShowPercent));
					stream.SendNext(shipActor.SpecialActionCompleted.GetDecrypted());
					return;
				}
				int[] array = new int[0];
				stream.SendNext(array);
				stream.SendNext(true);
				return;
			}
			stream.SendNext(false);
			stream.SendNext(new int[0]);
			stream.SendNext(true);
		}
		else
		{
			// All five values are read before the null checks, keeping the stream aligned even
			// when this client has no dialogue actor yet. In that case the received values are
			// discarded.
			this.ShipID = (int)stream.ReceiveNext();
			this.LineExpirationTimeServerMs = (int)stream.ReceiveNext();
			bool hostile = (bool)stream.ReceiveNext();
			int[] lineIDs = (int[])stream.ReceiveNext();
			bool specialActionCompleted = (bool)stream.ReceiveNext();
			if (this.DialogueActorInstance != null && this.DialogueActorInstance.GetPDA() != null)
			{
				this.DialogueActorInstance.GetPDA().Hostile = hostile;
				PLPersistantDialogueActorShip shipActor = this.DialogueActorInstance.GetPDA() as PLPersistantDialogueActorShip;
				if (shipActor != null)
				{
					// The received list replaces the local one entirely, so local additions are
					// overwritten by the writer's state.
					shipActor.LinesToShowPercent = new List<ObscuredInt>();
					foreach (int lineID in lineIDs)
					{
						shipActor.LinesToShowPercent.Add(lineID);
					}
					shipActor.SpecialActionCompleted = specialActionCompleted;
				}
			}
		}
	}

	/// <summary>
	/// -1 means the ship ID is not yet known. `LateResetDialogue` waits while it remains -1.
	/// </summary>
	public int ShipID = -1;

	/// <summary>
	/// Set once the dialogue actor component has been added. It gates `Update`, the reset coroutine
	/// and client line sync.
	/// </summary>
	private bool dialogueActorIsSetup;

	private PLDialogueActorInstance DialogueActorInstance;

	private string m_DisplayName = "";

	/// <summary>
	/// Seconds since this object started updating. It gates the client sync request (over 1 s) and
	/// the master's missing-ship check (over 3 s).
	/// </summary>
	private float Lifetime;

	private float TimeWithoutShip;

	/// <summary>
	/// Ensures the client sends `NewClientInitialSync_Ship` only once per object.
	/// </summary>
	private bool HasDone_NewClientInitialSync;
}
