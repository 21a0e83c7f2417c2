/*
 * Runs one dialogue-capable NPC or hailed ship: it owns the actor's conversation state and drives
 * the dialogue tree that comes from the actor's campaign type data. Start and Update prepare the
 * pathfinding area, the persistent per-actor record fetched from the server, the type data and the
 * floating mission markers. Callers use BeginDialogue, SetCurrentLine and
 * SelectChoice/ExecuteAction to move through the tree. Each line's actions then run in the
 * LateExecuteAction coroutine, which may recurse into child lines, send RPCs to the master client,
 * or raise NewLineCallback and LineActionCallback so the UI and ship code can react. The text
 * history is kept as two columns that are padded with blank lines so they stay aligned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLDialogueActorInstance : MonoBehaviour
{
	/// <summary>
	/// Coroutine start: registers the instance, caches parent components, rolls the biscuit demand,
	/// then waits a random 0–3 s before the first pathfinding lookup, so actors spawned together do
	/// not all query at once.
	/// </summary>
	private IEnumerator Start()
	{
		AllDialogueActorInstances.Add(this);
		if (this.MyInterior == null)
		{
			this.MyInterior = base.GetComponentInParent<PLInterior>();
		}
		this.ParentCombatTarget = base.GetComponentInParent<PLCombatTarget>();
		this.ShipDialogue = false;
		this.MyAnimator = base.GetComponent<Animator>();
		// The product of two uniform rolls leans toward small values. For example, 0.5 × 0.4 =
		// 0.2, and 0.2 × 90 rounds to a desire count of 18. The full range is 0..90.
		float num = UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f);
		if (this.WillBuyBiscuits)
		{
			this.BiscuitBuyerData.BiscuitDesireCount = Mathf.RoundToInt(num * 90f);
		}
		else
		{
			this.BiscuitBuyerData.BiscuitDesireCount = 0;
		}
		// ShipDialogue was cleared just above, so this delayed lookup runs on every Start.
		if (!this.ShipDialogue)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 3f));
			this.UpdateGraphAndAreaIndex();
		}
		yield break;
	}

	public bool IsAreaIndex_Setup()
	{
		return this.AreaIndex_Setup;
	}

	/// <summary>
	/// Until a node has been found, this searches on every call. After that it re-searches only on
	/// the roughly 3-in-2000 chance per call, so a moved actor is eventually picked up again. If no
	/// graph or node is found, the old indices stay and AreaIndex_Setup stays false.
	/// </summary>
	private void UpdateGraphAndAreaIndex()
	{
		if (!this.AreaIndex_Setup || UnityEngine.Random.Range(0, 2000) < 3)
		{
			PLPathfinderGraphEntity plpathfinderGraphEntity = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(this.TLIInParent, base.transform);
			if (plpathfinderGraphEntity != null && plpathfinderGraphEntity.Graph != null)
			{
				this.GraphIndex = plpathfinderGraphEntity.GetGraphIndex();
				// The query point is one unit below the actor, so the nearest node is the one
				// under its feet rather than one level above.
				Pathfinding.NNInfoInternal nearest = plpathfinderGraphEntity.Graph.GetNearest(base.transform.position - Vector3.up);
				if (nearest.node != null)
				{
					this.AreaIndex = nearest.node.Area;
					this.AreaIndex_Setup = true;
				}
			}
		}
	}

	public PLPersistantDialogueActor GetPDA()
	{
		return this.MyPDA;
	}

	public int GetIDOfLine(LineData inLine)
	{
		int num = 0;
		foreach (LineData lineData in this.ActorTypeData.OpeningLines)
		{
			if (lineData != null)
			{
				Queue<LineData> queue = new Queue<LineData>();
				queue.Enqueue(lineData);
				while (queue.Count > 0)
				{
					LineData lineData2 = queue.Dequeue();
					if (lineData2 != null)
					{
						foreach (LineData item in lineData2.ChildLines)
						{
							queue.Enqueue(item);
						}
						num++;
						if (lineData2 == inLine)
						{
							return num;
						}
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Reverses GetIDOfLine with the same breadth-first walk. Returns null for IDs below 1, for IDs
	/// past the last line, or when there is no type data.
	/// </summary>
	public LineData GetLineFromID(int inID)
	{
		if (this.ActorTypeData != null)
		{
			int num = 0;
			foreach (LineData lineData in this.ActorTypeData.OpeningLines)
			{
				if (lineData != null)
				{
					Queue<LineData> queue = new Queue<LineData>();
					queue.Enqueue(lineData);
					while (queue.Count > 0)
					{
						LineData lineData2 = queue.Dequeue();
						if (lineData2 != null)
						{
							foreach (LineData item in lineData2.ChildLines)
							{
								queue.Enqueue(item);
							}
							num++;
							if (num == inID)
							{
								return lineData2;
							}
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns only the line breaks that the text would take once wrapped. This is used to pad the
	/// opposite history column by the same height.
	/// </summary>
	public string GetExtraNewLinesForText(string inText)
	{
		return this.AddNewLinesToText(inText, true);
	}

	/// <summary>
	/// Word-wraps text into lines ending in '\n' and honours "[newline]" tokens. The width per line
	/// is the given maximum divided by twice the HUD scale, with that divisor never below 0.85. For
	/// example, max 80 at HUD scale 0.5 gives 80 chars, and at 0.3 the divisor clamps to 0.85,
	/// giving 94. Ship dialogue ignores the scale. Empty input returns an empty string.
	/// </summary>
	public static string AddNewLinesToText(string inText, bool onlyReturnTheNewlines, int inLineCharacterCountMax, bool inShipDialogue)
	{
		string text = "";
		string text2 = inText;
		int num = 0;
		while (text2 != "")
		{
			float num2 = PLXMLOptionsIO.Instance.CurrentOptions.GetFloatValue("HUDScale") * 2f;
			num2 = Mathf.Max(num2, 0.85f);
			int num3 = Mathf.RoundToInt((float)inLineCharacterCountMax / num2);
			if (inShipDialogue)
			{
				num3 = inLineCharacterCountMax;
			}
			int num4 = Mathf.Min(text2.Length, num3);
			string text3 = text2.Substring(0, num4);
			bool flag = false;
			// A token that straddles the end of the chunk is not seen here, because the search
			// only covers the chunk.
			int num5 = text3.IndexOf("[newline]");
			// A leading token produces a bare line break, consumes the token and does not count
			// toward the 150-line cap.
			if (text3.StartsWith("[newline]"))
			{
				num4 = "[newline]".Length;
				text2 = text2.Substring(num4);
				text += "\n";
			}
			else
			{
				if (num5 != -1 && num5 < num4)
				{
					num4 = Mathf.Min(num4, num5);
					flag = true;
				}
				else if (text2[num4 - 1] != ' ' && text3.LastIndexOf(' ') > 10 && text2.Length > text3.Length)
				{
					num4 = Mathf.Min(num4, text3.LastIndexOf(' '));
				}
				// In newline-only mode, each wrapped line becomes a single '\n', so the line count
				// matches the full wrap exactly.
				if (onlyReturnTheNewlines)
				{
					text += "\n";
				}
				else
				{
					text = text + text2.Substring(0, num4) + "\n";
				}
				if (flag)
				{
					text2 = text2.Substring(num4 + "[newline]".Length);
				}
				else
				{
					text2 = text2.Substring(num4);
				}
				// Drops one leading space so that a wrapped line does not start indented.
				if (text2.Length > 0 && text2[0] == ' ')
				{
					text2 = text2.Substring(1);
				}
				num++;
				// Caps output at 151 wrapped lines, which ends the loop even if the text never
				// runs out.
				if (num > 150)
				{
					break;
				}
			}
		}
		return text;
	}

	public string AddNewLinesToText(string inText, bool onlyReturnTheNewlines = false)
	{
		return PLDialogueActorInstance.AddNewLinesToText(inText, onlyReturnTheNewlines, this.LineCharacterCountMax, this.ShipDialogue);
	}

	/// <summary>
	/// Does nothing if the line is already current. Otherwise it appends the chosen text variant:
	/// NPC lines go wrapped into the left column and player lines into the right, while the other
	/// column gets the same number of blank lines. A null line clears all histories.
	/// </summary>
	public void SetCurrentLine(LineData inLine)
	{
		if (this.CurrentLine != inLine)
		{
			this.CurrentLine = inLine;
			if (this.CurrentLine != null)
			{
				string randomLine = this.CurrentLine.GetRandomLine(this);
				this.TextHistory = this.TextHistory + "\n\n" + randomLine;
				if (!inLine.IsPlayerLine)
				{
					this.TextHistoryLeft = this.TextHistoryLeft + "\n" + this.AddNewLinesToText(randomLine, false);
					this.TextHistoryRight = this.TextHistoryRight + "\n" + this.GetExtraNewLinesForText(randomLine);
				}
				else
				{
					this.TextHistoryRight = this.TextHistoryRight + "\n" + this.AddNewLinesToText(randomLine, false);
					this.TextHistoryLeft = this.TextHistoryLeft + "\n" + this.GetExtraNewLinesForText(randomLine);
				}
			}
			else
			{
				this.TextHistory = "";
				this.TextHistoryLeft = "";
				this.TextHistoryRight = "";
			}
			if (this.NewLineCallback != null)
			{
				this.NewLineCallback();
			}
			// Resets the throttle so that the next Update re-evaluates the mission-marker flags
			// immediately.
			this.LastMissionStatusCheckTime = float.MinValue;
		}
	}

	public string GetTextHistory()
	{
		return this.TextHistory;
	}

	public string GetTextHistoryLeft()
	{
		return this.TextHistoryLeft;
	}

	public string GetTextHistoryRight()
	{
		return this.TextHistoryRight;
	}

	public LineData GetCurrentLine()
	{
		return this.CurrentLine;
	}

	/// <summary>
	/// Looks up type data only once, while none is set and the actor has a name. After the first
	/// success, later calls do nothing.
	/// </summary>
	public void UpdateActorTypeData()
	{
		if (PLCampaignIO.Instance != null && this.ActorTypeData == null && this.ActorName != "")
		{
			this.ActorTypeData = PLCampaignIO.Instance.GetActorTypeData(this.ActorName);
		}
	}

	/// <summary>
	/// Called every frame from Update. Until a persistent record exists, it fetches one from the
	/// server: an NPC's record is keyed by actor and display name, and a ship's by actor name and
	/// ship name. It then resets the per-line text width for the current language.
	/// </summary>
	public void UpdatePDA()
	{
		// Runs only on the master client or on a verified client.
		if (this.MyPDA == null && PLServer.Instance != null && this.DisplayName != "" && this.ActorName != "" && (PhotonNetwork.isMasterClient || (PhotonNetwork.player != null && PhotonNetwork.player.Verified)))
		{
			PLHailTarget_Ship component = base.GetComponent<PLHailTarget_Ship>();
			if (component == null)
			{
				this.MyPDA = PLServer.Instance.GetPDAForNPC(this.ActorName, this.DisplayName);
				// Clients treat the record as incomplete and ask the master once per instance for
				// its initial setup. The master marks its own copy complete right away.
				if (!PhotonNetwork.isMasterClient)
				{
					this.MyPDA.InitialSetupComplete = false;
					if (!this.RequestedInitialPDASetupFromServer)
					{
						this.RequestedInitialPDASetupFromServer = true;
						PLServer.Instance.photonView.RPC("ClientAskForPDAInitialSetup_NPC", PhotonTargets.MasterClient, new object[]
						{
							this.ActorName,
							this.DisplayName
						});
					}
				}
				else
				{
					this.MyPDA.InitialSetupComplete = true;
				}
			}
			else if (component.ShipID != -1)
			{
				PLShipInfoBase shipFromID = PLEncounterManager.Instance.GetShipFromID(component.ShipID);
				if (shipFromID != null)
				{
					this.MyPDA = PLServer.Instance.GetPDAForShip(this.ActorName, shipFromID.ShipNameValue);
					if (!PhotonNetwork.isMasterClient)
					{
						this.MyPDA.InitialSetupComplete = false;
						if (!this.RequestedInitialPDASetupFromServer)
						{
							this.RequestedInitialPDASetupFromServer = true;
							PLServer.Instance.photonView.RPC("ClientAskForPDAInitialSetup_Ship", PhotonTargets.MasterClient, new object[]
							{
								this.ActorName,
								shipFromID.ShipNameValue
							});
						}
					}
					else
					{
						this.MyPDA.InitialSetupComplete = true;
						PLPersistantDialogueActor myPDA = this.MyPDA;
						// The hostile flag and the ship's flagged status are only ever OR'ed in
						// here, so this setup never clears them.
						myPDA.Hostile |= shipFromID.WillBeHostileToShip(PLEncounterManager.Instance.PlayerShip);
						if (!shipFromID.GetIsPlayerShip())
						{
							ActorTypeData actorTypeData = PLCampaignIO.Instance.GetActorTypeData(this.ActorName);
							if (actorTypeData != null)
							{
								shipFromID.IsFlagged |= actorTypeData.ShipIsFlagged;
								// A hostile ship whose type data does not hail on start is made
								// hostile to the player ship at once.
								if (this.MyPDA.Hostile && !actorTypeData.HailOnStart)
								{
									shipFromID.AddHostileShip(PLEncounterManager.Instance.PlayerShip);
								}
							}
						}
					}
				}
			}
		}
		// Non-default languages get narrower NPC lines: 50 chars instead of 80. Ship dialogue
		// stays at 72 in every language.
		if (PLLocalize.Instance.CurrentLanguage != PLLocalize.Instance.DefaultLanguage_BuiltIn)
		{
			this.LineCharacterCountMax = ((!this.ShipDialogue) ? 50 : 72);
		}
		else
		{
			this.LineCharacterCountMax = ((!this.ShipDialogue) ? 80 : 72);
		}
	}

	/// <summary>
	/// Uses the teleport location above the actor in the hierarchy, or else falls back to the one
	/// named by a parent screen hub. The field stays null if neither exists.
	/// </summary>
	private void UpdateTLI()
	{
		this.TLIInParent = base.GetComponentInParent<PLTeleportationLocationInstance>();
		if (this.TLIInParent == null)
		{
			PLScreenHubBase componentInParent = base.GetComponentInParent<PLScreenHubBase>();
			if (componentInParent != null)
			{
				this.TLIInParent = componentInParent.OptionalTLI;
			}
		}
	}

	/// <summary>
	/// Per-frame upkeep. It disables itself once the parent combat target is dead and refreshes the
	/// persistent record and text width. For on-foot actors it also updates the pathfinding area
	/// after 4 s of life, turns the animator on only while local cameras can see this layer, looks
	/// up the teleport location, and keeps the mission markers in sync.
	/// </summary>
	private void Update()
	{
		this.Lifetime += Time.deltaTime;
		if (this.ParentCombatTarget != null && this.ParentCombatTarget.IsDead)
		{
			base.enabled = false;
			return;
		}
		this.UpdatePDA();
		if (!this.ShipDialogue)
		{
			if (this.Lifetime > 4f)
			{
				this.UpdateGraphAndAreaIndex();
			}
			if (this.MyAnimator != null)
			{
				this.MyAnimator.enabled = PLCameraSystem.Instance.LocalCamerasCanSeeLayer(base.gameObject.layer);
			}
			if (this.TLIInParent == null)
			{
				this.UpdateTLI();
			}
		}
		// Type-data lookup waits until the persistent record finishes setup. It is tried at most
		// once every 2 s, and even then only on a 1-in-50 roll per frame.
		if (this.MyPDA != null && this.MyPDA.InitialSetupComplete && PLCampaignIO.Instance != null && this.ActorTypeData == null && Time.time - this.LastAttemptGetActorTypeData > 2f && UnityEngine.Random.Range(0, 50) == 0 && this.ActorName != "")
		{
			this.LastAttemptGetActorTypeData = Time.time;
			this.UpdateActorTypeData();
		}
		if (!this.ShipDialogue)
		{
			if (this.HasMissionStartAvailable)
			{
				if (this.MissionStartObject == null)
				{
					// The marker is parented to the actor and floats 0.35 above DisplayTextHeight.
					// The layer is copied onto the marker and its direct children, so it is seen
					// by the same cameras as the actor.
					this.MissionStartObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load("MissionStartPrefab") as GameObject, base.transform);
					this.MissionStartObject.transform.position = base.transform.position + Vector3.up * (this.DisplayTextHeight + 0.35f);
					this.MissionStartObject.transform.rotation = Quaternion.identity;
					this.MissionStartObject.layer = base.gameObject.layer;
					foreach (object obj in this.MissionStartObject.transform)
					{
						Transform transform = (Transform)obj;
						transform.gameObject.layer = base.gameObject.layer;
					}
				}
			}
			else if (this.MissionStartObject != null)
			{
				UnityEngine.Object.Destroy(this.MissionStartObject);
			}
			if (this.HasMissionEndAvailable)
			{
				if (this.MissionEndObject == null)
				{
					this.MissionEndObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load("MissionEndPrefab") as GameObject, base.transform);
					this.MissionEndObject.transform.position = base.transform.position + Vector3.up * (this.DisplayTextHeight + 0.35f);
					this.MissionEndObject.transform.rotation = Quaternion.identity;
					this.MissionEndObject.layer = base.gameObject.layer;
					foreach (object obj2 in this.MissionEndObject.transform)
					{
						Transform transform2 = (Transform)obj2;
						transform2.gameObject.layer = base.gameObject.layer;
					}
				}
			}
			else if (this.MissionEndObject != null)
			{
				UnityEngine.Object.Destroy(this.MissionEndObject);
			}
		}
		// Every 4 s, collects each reachable line that passes its requirements. Action type "3"
		// (start mission) sets the start flag, and types "4" or "5" (end mission, complete
		// objective) set the end flag. The end marker wins, so both never show at once.
		if (this.ActorTypeData != null && Time.time - this.LastMissionStatusCheckTime > 4f)
		{
			this.LastMissionStatusCheckTime = Time.time;
			this.HasMissionStartAvailable = false;
			this.HasMissionEndAvailable = false;
			List<LineData> list = new List<LineData>();
			foreach (LineData lineData in this.ActorTypeData.OpeningLines)
			{
				if (lineData.PassesRequirements(this, null, null))
				{
					list.Add(lineData);
					this.AddAvailableLinesFromChildren(lineData, list);
				}
			}
			foreach (LineData lineData2 in list)
			{
				foreach (LineActionData lineActionData in lineData2.Actions)
				{
					if (lineActionData.Type == "3")
					{
						this.HasMissionStartAvailable = true;
					}
					else if (lineActionData.Type == "4" || lineActionData.Type == "5")
					{
						this.HasMissionEndAvailable = true;
					}
				}
			}
			if (this.HasMissionEndAvailable)
			{
				this.HasMissionStartAvailable = false;
			}
		}
	}

	/// <summary>
	/// Descends only through children that pass their requirements, so lines below a failing line
	/// are never collected.
	/// </summary>
	private void AddAvailableLinesFromChildren(LineData line, List<LineData> lines)
	{
		foreach (LineData lineData in line.ChildLines)
		{
			if (lineData.PassesRequirements(this, null, null))
			{
				lines.Add(lineData);
				this.AddAvailableLinesFromChildren(lineData, lines);
			}
		}
	}

	/// <summary>
	/// Runs a line's actions 0.5 s after it is chosen. An action guarded by (authority ||
	/// !ShipDialogue) runs for any caller in on-foot dialogue, but only on the authority path in
	/// ship dialogue. The line ID is computed first because the sell actions and the one-time-line
	/// record use it.
	/// </summary>
	private IEnumerator LateExecuteAction(LineData inLineData, bool isPlayerLine, bool authority, bool local)
	{
		yield return new WaitForSeconds(0.5f);
		int inID = this.GetIDOfLine(inLineData);
		foreach (LineActionData lineActionData in inLineData.Actions)
		{
			switch (lineActionData.Type)
			{
			case "":
			case "0":
				// Auto-advance: if a player line has children, the first child that passes its
				// requirements becomes current. The callback fires once for the player line and
				// once for the child. The child's text is added, and its own actions run and are
				// awaited.
				if ((authority || !this.ShipDialogue) && inLineData.ChildLines.Count > 0 && inLineData.IsPlayerLine)
				{
					bool flag = false;
					LineData currentLine = null;
					foreach (LineData lineData in inLineData.ChildLines)
					{
						if (lineData.PassesRequirements(this, null, null))
						{
							currentLine = lineData;
							flag = true;
							break;
						}
					}
					if (flag)
					{
						this.CurrentLine = inLineData;
						if (this.NewLineCallback != null)
						{
							this.NewLineCallback();
						}
						this.CurrentLine = currentLine;
						if (this.NewLineCallback != null)
						{
							this.NewLineCallback();
						}
						string randomLine = this.CurrentLine.GetRandomLine(this);
						if (randomLine != null)
						{
							this.TextHistory = this.TextHistory + "\n\n" + randomLine;
							// A player-spoken child goes into TextHistory only, not into either
							// column.
							if (!this.CurrentLine.IsPlayerLine)
							{
								this.TextHistoryLeft = this.TextHistoryLeft + "\n" + this.AddNewLinesToText(randomLine, false);
								this.TextHistoryRight = this.TextHistoryRight + "\n" + this.GetExtraNewLinesForText(randomLine);
							}
						}
						yield return base.StartCoroutine(this.LateExecuteAction(this.CurrentLine, this.CurrentLine.IsPlayerLine, authority, local));
					}
				}
				break;
			case "1":
				// Echoes the player's own line into the right column and pads the left column to
				// match.
				if ((authority || !this.ShipDialogue) && inLineData.IsPlayerLine)
				{
					string randomLine2 = inLineData.GetRandomLine(this);
					if (randomLine2 != null)
					{
						this.TextHistory = this.TextHistory + "\n\n" + randomLine2;
						this.TextHistoryRight = this.TextHistoryRight + "\n" + this.AddNewLinesToText(randomLine2, false);
						this.TextHistoryLeft = this.TextHistoryLeft + "\n" + this.GetExtraNewLinesForText(randomLine2);
					}
				}
				break;
			case "2":
				if (authority || !this.ShipDialogue)
				{
					// Climbs up by the given number of parents, at least 1, stopping at the root.
					// For example, "2" from a third-level line lands on its opening line. If that
					// line now fails its requirements, the dialogue restarts instead.
					int num = int.Parse(lineActionData.Parameter);
					if (num < 1)
					{
						num = 1;
					}
					int num2 = 0;
					while (num2 < num && this.CurrentLine != null && this.CurrentLine.ParentLineData != null)
					{
						this.CurrentLine = this.CurrentLine.ParentLineData;
						num2++;
					}
					if (this.CurrentLine != null && this.CurrentLine.PassesRequirements(this, null, null))
					{
						string randomLine3 = this.CurrentLine.GetRandomLine(this);
						if (randomLine3 != null)
						{
							this.TextHistory = this.TextHistory + "\n\n" + randomLine3;
							if (!this.CurrentLine.IsPlayerLine)
							{
								this.TextHistoryLeft = this.TextHistoryLeft + "\n" + this.AddNewLinesToText(randomLine3, false);
								this.TextHistoryRight = this.TextHistoryRight + "\n" + this.GetExtraNewLinesForText(randomLine3);
							}
							else
							{
								this.TextHistoryRight = this.TextHistoryRight + "\n" + this.AddNewLinesToText(randomLine3, false);
								this.TextHistoryLeft = this.TextHistoryLeft + "\n" + this.GetExtraNewLinesForText(randomLine3);
							}
						}
						if (this.NewLineCallback != null)
						{
							this.NewLineCallback();
						}
					}
					else
					{
						this.BeginDialogue();
					}
				}
				break;
			case "3":
				if (authority || !this.ShipDialogue)
				{
					PLServer.Instance.photonView.RPC("AttemptStartMissionOfTypeID", PhotonTargets.MasterClient, new object[]
					{
						int.Parse(lineActionData.Parameter),
						!this.ShipDialogue | local
					});
				}
				break;
			case "4":
				if (authority || !this.ShipDialogue)
				{
					PLServer.Instance.photonView.RPC("AttemptEndMissionOfTypeID", PhotonTargets.MasterClient, new object[]
					{
						int.Parse(lineActionData.Parameter)
					});
				}
				break;
			case "5":
				if (authority || !this.ShipDialogue)
				{
					PLServer.Instance.photonView.RPC("AttemptCompleteObjective", PhotonTargets.MasterClient, new object[]
					{
						lineActionData.Parameter
					});
				}
				break;
			case "6":
				// Opening trading depends only on the local flag, not on authority.
				if (local)
				{
					if (this.ShipDialogue)
					{
						this.LineActionCallback("Open_Trading_Window", lineActionData.Parameter, inLineData);
					}
					else
					{
						PLTabMenu.Instance.ItemShopMenu.SetTraderInfo(base.GetComponentInParent<PLTraderInfo>());
					}
				}
				break;
			case "7":
				if (authority || !this.ShipDialogue)
				{
					this.BeginDialogue();
				}
				break;
			case "8":
				if (authority || !this.ShipDialogue)
				{
					PLServer.Instance.photonView.RPC("AttemptForceEndMissionOfTypeID", PhotonTargets.MasterClient, new object[]
					{
						int.Parse(lineActionData.Parameter)
					});
				}
				break;
			case "9":
				if (authority || !this.ShipDialogue)
				{
					PLServer.Instance.photonView.RPC("AttemptAbandonMissionOfTypeID", PhotonTargets.MasterClient, new object[]
					{
						int.Parse(lineActionData.Parameter)
					});
				}
				break;
			case "10":
				if (authority || !this.ShipDialogue)
				{
					this.CurrentLine = null;
					if (this.NewLineCallback != null)
					{
						this.NewLineCallback();
					}
				}
				break;
			case "11":
				if (authority && this.LineActionCallback != null)
				{
					this.LineActionCallback("Intimidate", lineActionData.Parameter, inLineData);
				}
				break;
			case "12":
				if (authority && this.LineActionCallback != null)
				{
					this.LineActionCallback("Diplomacy", lineActionData.Parameter, inLineData);
				}
				break;
			case "13":
				if (authority || !this.ShipDialogue)
				{
					LineData currentLine2 = null;
					// Jumps to the line whose ScriptID matches the parameter, checking each
					// opening line and its descendants. If nothing matches, the current line is
					// left unchanged.
					foreach (LineData lineData2 in this.ActorTypeData.OpeningLines)
					{
						if (lineData2.ScriptID == lineActionData.Parameter)
						{
							currentLine2 = lineData2;
							break;
						}
						LineData lineData3 = this.FindLineDataWithScriptIDInChildren(lineActionData.Parameter, lineData2);
						if (lineData3 != null)
						{
							currentLine2 = lineData3;
							break;
						}
						foreach (LineData lineData4 in this.ActorTypeData.OpeningLines)
						{
							lineData3 = this.FindLineDataWithScriptIDInChildren(lineActionData.Parameter, lineData4);
							if (lineData3 != null)
							{
								currentLine2 = lineData3;
								break;
							}
						}
					}
					if (currentLine2 != null)
					{
						this.CurrentLine = currentLine2;
						if (this.NewLineCallback != null)
						{
							this.NewLineCallback();
						}
					}
				}
				break;
			case "14":
				if ((authority || !this.ShipDialogue) && this.GetPDA() != null)
				{
					this.GetPDA().Hostile = true;
				}
				break;
			case "15":
				if (authority || !this.ShipDialogue)
				{
					// The parameter is an integer percent, so "35" gives a 0.35 chance. The rest
					// of this line's actions wait until the chosen branch has finished.
					yield return base.StartCoroutine(this.LateProcessRandomChanceOnLine((float)int.Parse(lineActionData.Parameter) * 0.01f, inLineData));
				}
				break;
			case "16":
				if ((authority || !this.ShipDialogue) && this.LineActionCallback != null)
				{
					this.LineActionCallback("Extort_Credits", lineActionData.Parameter, inLineData);
				}
				break;
			case "17":
				if ((authority || !this.ShipDialogue) && this.LineActionCallback != null)
				{
					this.LineActionCallback("Extort_Fuel", lineActionData.Parameter, inLineData);
				}
				break;
			case "18":
				if ((authority || !this.ShipDialogue) && this.GetPDA() != null)
				{
					this.GetPDA().Hostile = false;
				}
				break;
			case "19":
				if ((authority || !this.ShipDialogue) && this.LineActionCallback != null)
				{
					this.LineActionCallback("Lower_Shields", lineActionData.Parameter, inLineData);
				}
				break;
			case "20":
				// Only the master changes chaos. The amount is scaled by the galaxy's chaos
				// scalar, so "2" at scalar 1.5 adds 3.0 and logs "3.0".
				if ((authority || !this.ShipDialogue) && PhotonNetwork.isMasterClient)
				{
					float num3 = 0f;
					if (float.TryParse(lineActionData.Parameter, out num3))
					{
						num3 *= PLGlobal.Instance.Galaxy.GenerationSettings.ChaosScalar;
						PLServer instance = PLServer.Instance;
						instance.ChaosLevel += num3;
						PLServer.Instance.AddToShipLog_OneString("CHAOS", "+[STR0] Chaos (due to dialogue)", Color.white, false, num3.ToString("0.0"), null, null, -1, 0);
					}
				}
				break;
			case "21":
				if ((authority || !this.ShipDialogue) && PhotonNetwork.isMasterClient)
				{
					int num4 = 0;
					// Reputation indices 0–4 are accepted. Other or unparsable values are ignored,
					// and the change is blocked, with a log entry, while long-range comms are
					// disabled.
					if (int.TryParse(lineActionData.Parameter, out num4) && num4 >= 0 && num4 < 5)
					{
						if (!PLServer.Instance.LongRangeCommsDisabled)
						{
							PLServer.Instance.RepLevels[num4]++;
							PLServer.Instance.AddToShipLog_OneStringLocalized("REP", "+1 Rep for [STR0] (due to dialogue)", Color.white, false, PLGlobal.GetFactionTextForFactionID(num4), null, null, -1, 0);
						}
						else
						{
							PLServer.Instance.AddToShipLog("REP", "Long range transmission blocked (prevented Reputation gain)", Color.white, false, null, null, -1, 0);
						}
					}
				}
				break;
			case "22":
				if ((authority || !this.ShipDialogue) && PhotonNetwork.isMasterClient)
				{
					int num5 = 0;
					if (int.TryParse(lineActionData.Parameter, out num5) && num5 >= 0 && num5 < 5)
					{
						if (!PLServer.Instance.LongRangeCommsDisabled)
						{
							PLServer.Instance.RepLevels[num5]--;
							PLServer.Instance.AddToShipLog_OneStringLocalized("REP", "-1 Rep for [STR0] (due to dialogue)", Color.white, false, PLGlobal.GetFactionTextForFactionID(num5), null, null, -1, 0);
						}
						else
						{
							PLServer.Instance.AddToShipLog("REP", "Long range transmission blocked (prevented Reputation loss)", Color.white, false, null, null, -1, 0);
						}
					}
				}
				break;
			case "23":
				if (authority && this.ShipDialogue && PhotonNetwork.isMasterClient && this.LineActionCallback != null)
				{
					this.LineActionCallback("SetShipAsFlagged", lineActionData.Parameter, inLineData);
				}
				break;
			case "24":
				if (authority && this.ShipDialogue && PhotonNetwork.isMasterClient && this.LineActionCallback != null)
				{
					this.LineActionCallback("SetShipAsNOTFlagged", lineActionData.Parameter, inLineData);
				}
				break;
			case "25":
				if (authority || !this.ShipDialogue)
				{
					// Ship dialogue on the master hands the sale to the callback. Otherwise the
					// crate count defaults to 1 when no parameter is given, and the master sells
					// directly while clients ask it over RPC.
					if (this.ShipDialogue && PhotonNetwork.isMasterClient)
					{
						if (this.LineActionCallback != null)
						{
							this.LineActionCallback("SellCrate", lineActionData.Parameter, inLineData);
						}
					}
					else
					{
						int num6 = 1;
						if (lineActionData.Parameter != "")
						{
							num6 = int.Parse(lineActionData.Parameter);
						}
						if (PhotonNetwork.isMasterClient)
						{
							PLServer.Instance.AttemptSellCrateFromDialogueActor(this.ActorName, this.DisplayName, num6, inID);
						}
						else
						{
							PLServer.Instance.photonView.RPC("AttemptSellCrateFromDialogueActor", PhotonTargets.MasterClient, new object[]
							{
								this.ActorName,
								this.DisplayName,
								num6,
								inID
							});
						}
					}
				}
				break;
			case "26":
				if (authority && this.ShipDialogue && PhotonNetwork.isMasterClient && this.LineActionCallback != null)
				{
					this.LineActionCallback("GiveCrate", lineActionData.Parameter, inLineData);
				}
				break;
			case "27":
				if (authority || !this.ShipDialogue)
				{
					int sellAmount = 0;
					if (int.TryParse(lineActionData.Parameter, out sellAmount))
					{
						// The biscuit progress hook runs on whichever machine executes the action,
						// before the master processes the sale.
						PLGameProgressManager.Instance.OnBiscuitsSold(sellAmount);
						if (PhotonNetwork.isMasterClient)
						{
							PLServer.Instance.AttemptSellBiscuitsFromDialogueActor(this.ActorName, this.DisplayName, sellAmount, inID);
						}
						else
						{
							PLServer.Instance.photonView.RPC("AttemptSellBiscuitsFromDialogueActor", PhotonTargets.MasterClient, new object[]
							{
								this.ActorName,
								this.DisplayName,
								sellAmount,
								inID
							});
						}
					}
				}
				break;
			case "28":
				if (authority && this.ShipDialogue && PhotonNetwork.isMasterClient && PLEncounterManager.Instance.PlayerShip != null)
				{
					PLEncounterManager.Instance.PlayerShip.IsFlagged = true;
					if (PLServer.Instance != null && PhotonNetwork.isMasterClient)
					{
						PLServer.Instance.AddToShipLog_OneStringLocalized("CRW", "Your ship has been flagged by [STR0]", Color.white, false, this.ActorName, null, null, -1, 0);
					}
				}
				break;
			case "29":
				if (authority && this.ShipDialogue && PhotonNetwork.isMasterClient && PLEncounterManager.Instance.PlayerShip != null)
				{
					PLEncounterManager.Instance.PlayerShip.IsFlagged = false;
				}
				break;
			case "30":
			{
				int maskValue = 0;
				if (authority && PhotonNetwork.isMasterClient && PLServer.Instance != null && int.TryParse(lineActionData.Parameter, out maskValue))
				{
					// Sets bit N for parameter "N". For example, "3" ORs in 8.
					PLServer.Instance.RacesWonBitfield |= 1 << maskValue;
				}
				break;
			}
			case "31":
				if (authority || !this.ShipDialogue)
				{
					int fragmentID = 0;
					if (int.TryParse(lineActionData.Parameter, out fragmentID))
					{
						// Fragment collection is sent to all clients rather than to the master
						// only.
						PLServer.Instance.photonView.RPC("CollectFragment", PhotonTargets.All, new object[]
						{
							fragmentID
						});
					}
				}
				break;
			}
		}
		// One-time lines are recorded by ID in the persistent record, at most once each.
		if (inLineData.OneTimeLine && !this.MyPDA.HasDisplayedLineOfID(inID))
		{
			this.MyPDA.LinesAleradyDisplayed.Add(inID);
		}
		// Clears the guard set by Safe_LateExecuteAction only after every nested action above has
		// been awaited, so a whole chain counts as one execution.
		if (authority)
		{
			this.lineIsExecuting = false;
		}
		yield break;
	}

	/// <summary>
	/// Ignores null lines. Otherwise it forwards to the guarded launcher.
	/// </summary>
	public void ExecuteAction(LineData inLineData, bool isPlayerLine = true, bool authority = false, bool local = true)
	{
		if (inLineData != null)
		{
			this.Safe_LateExecuteAction(inLineData, isPlayerLine, authority, local);
		}
	}

	/// <summary>
	/// Calls without authority always start a coroutine. An authority call is dropped while another
	/// authority execution is still running.
	/// </summary>
	public void Safe_LateExecuteAction(LineData inLineData, bool isPlayerLine, bool authority, bool local)
	{
		if (!authority)
		{
			base.StartCoroutine(this.LateExecuteAction(inLineData, isPlayerLine, authority, local));
			return;
		}
		if (!this.lineIsExecuting)
		{
			this.lineIsExecuting = true;
			base.StartCoroutine(this.LateExecuteAction(inLineData, isPlayerLine, authority, local));
		}
	}

	/// <summary>
	/// Master only. It needs a line with both a direct child tagged success and one tagged failure.
	/// It shows the line, rolls against inPercent, shows the chosen outcome in the left column,
	/// then runs that outcome's actions as authority, non-local. If either tag is missing, nothing
	/// happens.
	/// </summary>
	public IEnumerator LateProcessRandomChanceOnLine(float inPercent, LineData inLine)
	{
		if (PhotonNetwork.isMasterClient)
		{
			LineData successLine = this.FindLineDataWithTagInChildren(ELineTag.LT_SUCCESS, inLine, false);
			LineData failureLine = this.FindLineDataWithTagInChildren(ELineTag.LT_FAILURE, inLine, false);
			if (failureLine != null && successLine != null)
			{
				this.CurrentLine = inLine;
				if (this.NewLineCallback != null)
				{
					this.NewLineCallback();
				}
				if (UnityEngine.Random.Range(0f, 1f) < inPercent)
				{
					this.CurrentLine = successLine;
				}
				else
				{
					this.CurrentLine = failureLine;
				}
				if (this.CurrentLine != null)
				{
					string randomLine = this.CurrentLine.GetRandomLine(this);
					this.TextHistory = this.TextHistory + "\n\n" + randomLine;
					this.TextHistoryLeft = this.TextHistoryLeft + "\n" + this.AddNewLinesToText(randomLine, false);
					this.TextHistoryRight = this.TextHistoryRight + "\n" + this.GetExtraNewLinesForText(randomLine);
				}
				if (this.NewLineCallback != null)
				{
					this.NewLineCallback();
				}
				yield return base.StartCoroutine(this.LateExecuteAction(this.CurrentLine, this.CurrentLine.IsPlayerLine, true, false));
			}
		}
		yield break;
	}

	/// <summary>
	/// Returns the first direct child with the tag. When recursive is set, it also checks each
	/// child's direct children, but looks no deeper than that.
	/// </summary>
	public LineData FindLineDataWithTagInChildren(ELineTag inTag, LineData inLine, bool recursive = false)
	{
		foreach (LineData lineData in inLine.ChildLines)
		{
			if (lineData.LineTag == inTag)
			{
				return lineData;
			}
			if (recursive)
			{
				LineData lineData2 = this.FindLineDataWithTagInChildren(inTag, lineData, false);
				if (lineData2 != null)
				{
					return lineData2;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Depth-first, pre-order search through every descendant. Returns the first line whose
	/// ScriptID matches, or null.
	/// </summary>
	public LineData FindLineDataWithScriptIDInChildren(string inScriptID, LineData inLine)
	{
		foreach (LineData lineData in inLine.ChildLines)
		{
			if (lineData.ScriptID == inScriptID)
			{
				return lineData;
			}
			LineData lineData2 = this.FindLineDataWithScriptIDInChildren(inScriptID, lineData);
			if (lineData2 != null)
			{
				return lineData2;
			}
		}
		return null;
	}

	public void SelectChoice(LineData inLineData, bool authority = false, bool local = true)
	{
		this.ExecuteAction(inLineData, inLineData.IsPlayerLine, authority, local);
	}

	/// <summary>
	/// Returns the current line's children that pass their requirements. The same list instance is
	/// reused and cleared on each call, so callers must copy it before calling again.
	/// </summary>
	public List<LineData> AllAvailableChoices()
	{
		this.m_AvailableChoices.Clear();
		if (this.CurrentLine != null)
		{
			foreach (LineData lineData in this.CurrentLine.ChildLines)
			{
				if (lineData != null && lineData.PassesRequirements(this, null, null))
				{
					this.m_AvailableChoices.Add(lineData);
				}
			}
		}
		return this.m_AvailableChoices;
	}

	/// <summary>
	/// Restarts the conversation on the master or in on-foot dialogue: it clears the histories,
	/// makes the first opening line that passes its requirements current, writes its text with no
	/// leading separator, and runs its actions as authority, non-local. Clients in ship dialogue
	/// only clear the displayed menu string.
	/// </summary>
	public void BeginDialogue()
	{
		if (PLTabMenu.Instance != null && PLTabMenu.Instance.DialogueMenu != null)
		{
			PLTabMenu.Instance.DialogueMenu.DisplayedString = "";
		}
		if (PhotonNetwork.isMasterClient || !this.ShipDialogue)
		{
			this.TextHistory = "";
			this.TextHistoryLeft = "";
			this.TextHistoryRight = "";
			this.CurrentLine = null;
			if (this.NewLineCallback != null)
			{
				this.NewLineCallback();
			}
			if (this.ActorTypeData.OpeningLines.Count > 0)
			{
				foreach (LineData lineData in this.ActorTypeData.OpeningLines)
				{
					if (lineData != null && lineData.PassesRequirements(this, null, null))
					{
						this.CurrentLine = lineData;
						if (this.NewLineCallback != null)
						{
							this.NewLineCallback();
						}
						break;
					}
				}
			}
			if (this.CurrentLine != null)
			{
				string str = this.CurrentLine.GetRandomLine(this);
				this.TextHistory += str;
				this.TextHistoryLeft += this.AddNewLinesToText(str, false);
				this.TextHistoryRight += this.GetExtraNewLinesForText(str);
			}
			if (this.CurrentLine != null)
			{
				base.StartCoroutine(this.LateExecuteAction(this.CurrentLine, this.CurrentLine.IsPlayerLine, true, false));
			}
		}
	}

	public string ActorName;

	public string DisplayName;

	public ActorTypeData ActorTypeData;

	public bool ShipDialogue;

	/// <summary>
	/// Raised with an action name, its parameter and the line, for actions that this class hands
	/// off, such as intimidate, extort, trade or crate handling.
	/// </summary>
	public PLLineActionCallback LineActionCallback;

	/// <summary>
	/// Raised whenever the current line changes, so listeners can redraw.
	/// </summary>
	public PLNewLineCallback NewLineCallback;

	/// <summary>
	/// Ensures a client sends at most one initial-setup RPC per instance.
	/// </summary>
	private bool RequestedInitialPDASetupFromServer;

	public float LastDialogueActorIsActiveTime = float.MinValue;

	public PLPINUnlock RelevantPINUnlock;

	public PLCombatTarget ParentCombatTarget;

	public PLInterior MyInterior;

	private LineData CurrentLine;

	public int GraphIndex;

	/// <summary>
	/// Area of the pathfinding node under the actor. It is valid only once AreaIndex_Setup is true.
	/// </summary>
	public uint AreaIndex;

	private bool AreaIndex_Setup;

	/// <summary>
	/// Persistent per-actor record fetched from the server by UpdatePDA. It stores hostility and
	/// which one-time lines have been shown.
	/// </summary>
	private PLPersistantDialogueActor MyPDA;

	/// <summary>
	/// Guard for authority executions. It is set by Safe_LateExecuteAction and cleared at the end
	/// of LateExecuteAction.
	/// </summary>
	private bool lineIsExecuting;

	private Animator MyAnimator;

	public PLTeleportationLocationInstance TLIInParent;

	public bool WillBuyBiscuits = true;

	public List<PLBot> SellHistoryToBots = new List<PLBot>();

	public string InteractionText = "Talk to";

	public float DisplayTextHeight = 1.7f;

	public bool DialogueCameraShouldBeUsed = true;

	/// <summary>
	/// Full conversation text, with entries separated by blank lines.
	/// </summary>
	private string TextHistory = "";

	/// <summary>
	/// NPC column. It is kept line-for-line aligned with TextHistoryRight, with blank lines padding
	/// the other speaker's turns.
	/// </summary>
	private string TextHistoryLeft = "";

	private string TextHistoryRight = "";

	public BiscuitBuyerData BiscuitBuyerData = new BiscuitBuyerData();

	/// <summary>
	/// Overwritten every frame by UpdatePDA, so 140 applies only before its first call.
	/// </summary>
	private int LineCharacterCountMax = 140;

	private List<LineData> m_AvailableChoices = new List<LineData>();

	private float LastAttemptGetActorTypeData = float.MinValue;

	public float MaxRange = 2f;

	private List<int> PastLineIDs = new List<int>();

	/// <summary>
	/// Start adds each instance, and this class never removes one.
	/// </summary>
	public static List<PLDialogueActorInstance> AllDialogueActorInstances = new List<PLDialogueActorInstance>();

	public bool HasMissionStartAvailable;

	public bool HasMissionEndAvailable;

	private GameObject MissionStartObject;

	private GameObject MissionEndObject;

	/// <summary>
	/// MinValue makes the first mission-status check run on the first Update that has type data.
	/// </summary>
	private float LastMissionStatusCheckTime = float.MinValue;

	private float Lifetime;
}
