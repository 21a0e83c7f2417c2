/*
 * Runs a ship screen that lists viruses your ship is sending, carrying or can see other detected
 * ships sending, and lets the crew delete an installed virus through a number-pattern puzzle. Each
 * frame Update first refreshes the title and message overlay, then collects the relevant viruses
 * with GetActiveViruses, which creates a PLVirusDrawInfo row for any new one. It then drops stale
 * rows, sorts the rest, and lays them out top to bottom. DoInput hit-tests those rows against the
 * MouseRect values from the last layout pass; clicking a row's decrypt strip sets
 * DecyrptTargetVirus and fills the sixteen puzzle buttons. A non-null DecyrptTargetVirus is what
 * shows the decrypt panel, and DecryptBtnClick or Cancel clears it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class PLScientistVirusScreen : PLUIScreen
{
	protected override void Start()
	{
		base.Start();
		this.ScreenID = 8;
	}
	protected override void SetupUI()
	{
		base.SetupUI();
		this.VirusDrawInfos.Clear();
		// Everything below is sized for a 512 by 512 panel; DoInput scales mouse coordinates by
		// 512 to match these units.
		this.VirusPanel = base.CreatePanel("Virus", Vector3.zero, new Vector2(512f, 512f), this.UI_White, null, UIWidget.Pivot.TopLeft);
		this.VirusPanel_Title = base.CreateLabel("", new Vector3(460f, -22f), 16, Color.black, this.VirusPanel.transform, UIWidget.Pivot.Right);
		// Virus rows and the result message are parented here. The decrypt puzzle gets its own
		// panel of the same size so it can be shown and hidden as one unit.
		this.ClippingPanel = base.CreateClippingPanel("ClippingPanel", new Vector3(10f, 0f), new Vector2(512f - 20f, 512f - 20f), null, UIWidget.Pivot.TopLeft);
		this.DecryptPanel = base.CreateClippingPanel("DecryptPanel", new Vector3(10f, 0f), new Vector2(512f - 20f, 512f - 20f), null, UIWidget.Pivot.TopLeft);
		base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "small_button_fill", new Vector3(0f, -115f), new Vector2(512f, 250f), new Color(0.08f, 0.08f, 0.08f, 1f), this.DecryptPanel.transform, UIWidget.Pivot.Center);
		this.Decrypt_Title = base.CreateLabel("Decrypt Virus: ", new Vector3(0f, -20f), 16, this.UI_Red, this.DecryptPanel.transform, UIWidget.Pivot.Center);
		this.Decrypt_Info = base.CreateLabel("Select non-matching memory address to scan", new Vector3(0f, -45f), 11, this.UI_White, this.DecryptPanel.transform, UIWidget.Pivot.Center);
		base.CreateButton("CancelDecrypt", "Cancel", new Vector3(110f, -180f), new Vector2(100f, 100f / 2f), this.UI_White, this.DecryptPanel.transform, UIWidget.Pivot.TopLeft);
		// Lays out a grid of 8 by 2 buttons. Each button is 50 wide with a 4 gap, so the step is
		// 54. Row one runs x = -216, -162, ... 162; after index 7, x resets and y drops by 54.
		float num = -216f;
		float num2 = -60f - 13f;
		float num3 = num;
		float num4 = num2;
		for (int i = 0; i < 16; i++)
		{
			UILabel btnLabel;
			// The button list and the label list are filled in the same order, so index i in
			// DecryptBtns, DecryptBtnLabels and DecryptVirus_Sequence always refers to the same
			// button.
			this.DecryptBtns.Add(base.CreateButtonEditable("DecryptBtn" + i, "-", new Vector3(num3, num4), new Vector2(50f, 50f), this.UI_White, out btnLabel, this.DecryptPanel.transform, UIWidget.Pivot.TopLeft));
			if (i == 7)
			{
				num3 = num;
				num4 -= 54f;
			}
			else
			{
				num3 += 54f;
			}
			this.DecryptBtnLabels.Add(btnLabel);
		}
		this.Decrypt_Message_BG = base.CreateSprite(this.MyScreenHubBase.ScreenThemeAtlas, "small_button_fill", new Vector3(0f, 0f), new Vector2(400f, 120f), new Color(0.08f, 0.08f, 0.08f, 1f), this.ClippingPanel.transform, UIWidget.Pivot.Center);
		this.Decrypt_Message_Label = base.CreateLabel("", new Vector3(0f, 0f), 15, this.UI_White, this.Decrypt_Message_BG.transform, UIWidget.Pivot.Center);
		// The label is given four times the background's inner area and ShrinkContent, so long
		// messages are scaled down to fit instead of being clipped.
		this.Decrypt_Message_Label.width = (this.Decrypt_Message_BG.width - 16) * 4;
		this.Decrypt_Message_Label.height = (this.Decrypt_Message_BG.height - 16) * 4;
		this.Decrypt_Message_Label.overflowMethod = UILabel.Overflow.ShrinkContent;
		// Raises both depths far above the virus rows so the success or error message draws on top
		// of them.
		this.Decrypt_Message_BG.depth += 100000;
		this.Decrypt_Message_Label.depth += 100000;
		// The puzzle starts hidden; Update shows it only while DecyrptTargetVirus is set.
		PLGlobal.SafeGameObjectSetActive(this.DecryptPanel.gameObject, false);
	}
	public override void OnButtonMouseAway(UIWidget inButton)
	{
		base.OnButtonMouseAway(inButton);
		string name = inButton.name;
		// Buttons 0 to 3 rest at a dimmer 0.5 and never brighten on hover. They have no click
		// case, so they only show the start of the number pattern.
		if (name != null && (name == "DecryptBtn0" || name == "DecryptBtn1" || name == "DecryptBtn2" || name == "DecryptBtn3"))
		{
			inButton.alpha = 0.5f;
		}
		else if (name != null && (name == "CancelDecrypt" || name == "DecryptBtn4" || name == "DecryptBtn5" || name == "DecryptBtn6" || name == "DecryptBtn7" || name == "DecryptBtn8" || name == "DecryptBtn9" || name == "DecryptBtn10" || name == "DecryptBtn11" || name == "DecryptBtn12" || name == "DecryptBtn13" || name == "DecryptBtn14" || name == "DecryptBtn15"))
		{
			inButton.alpha = 0.7f;
		}
	}
	public override void OnButtonHover(UIWidget inButton)
	{
		base.OnButtonHover(inButton);
		string name = inButton.name;
		// Only Cancel and buttons 4 to 15 brighten on hover, matching the buttons OnButtonClick
		// responds to.
		if (name != null && (name == "CancelDecrypt" || name == "DecryptBtn4" || name == "DecryptBtn5" || name == "DecryptBtn6" || name == "DecryptBtn7" || name == "DecryptBtn8" || name == "DecryptBtn9" || name == "DecryptBtn10" || name == "DecryptBtn11" || name == "DecryptBtn12" || name == "DecryptBtn13" || name == "DecryptBtn14" || name == "DecryptBtn15"))
		{
			inButton.alpha = 1f;
		}
	}
	public override void OnButtonClick(UIWidget inButton)
	{
		base.OnButtonClick(inButton);
		string name = inButton.name;
		if (name != null)
		{
			// Cancel just clears the target, and the next Update then hides the puzzle panel.
			// Buttons 4 to 15 pass their index to DecryptBtnClick, and any other name is ignored.
			if (!(name == "CancelDecrypt"))
			{
				if (!(name == "DecryptBtn4"))
				{
					if (!(name == "DecryptBtn5"))
					{
						if (!(name == "DecryptBtn6"))
						{
							if (!(name == "DecryptBtn7"))
							{
								if (!(name == "DecryptBtn8"))
								{
									if (!(name == "DecryptBtn9"))
									{
										if (!(name == "DecryptBtn10"))
										{
											if (!(name == "DecryptBtn11"))
											{
												if (!(name == "DecryptBtn12"))
												{
													if (!(name == "DecryptBtn13"))
													{
														if (!(name == "DecryptBtn14"))
														{
															if (name == "DecryptBtn15")
															{
																this.DecryptBtnClick(15);
															}
														}
														else
														{
															this.DecryptBtnClick(14);
														}
													}
													else
													{
														this.DecryptBtnClick(13);
													}
												}
												else
												{
													this.DecryptBtnClick(12);
												}
											}
											else
											{
												this.DecryptBtnClick(11);
											}
										}
										else
										{
											this.DecryptBtnClick(10);
										}
									}
									else
									{
										this.DecryptBtnClick(9);
									}
								}
								else
								{
									this.DecryptBtnClick(8);
								}
							}
							else
							{
								this.DecryptBtnClick(7);
							}
						}
						else
						{
							this.DecryptBtnClick(6);
						}
					}
					else
					{
						this.DecryptBtnClick(5);
					}
				}
				else
				{
					this.DecryptBtnClick(4);
				}
			}
			else
			{
				this.DecyrptTargetVirus = null;
			}
		}
	}
	public override bool SuitableForClass(int inClassID)
	{
		return inClassID == 2;
	}
	public override void OptimizeForBot(PLBot inBot)
	{
		base.OptimizeForBot(inBot);
		// Throttles bot decryption to one check per 15 seconds. For a sector commander the stored
		// time is moved back 12 seconds, so the next check comes after 3 seconds.
		if (Time.time - this.VirusDecrypt_LastCheckTime > 15f)
		{
			this.VirusDecrypt_LastCheckTime = Time.time;
			if (this.MyScreenHubBase.OptionalShipInfo.IsSectorCommander)
			{
				this.VirusDecrypt_LastCheckTime -= 12f;
			}
			List<PLShipComponent> componentsOfType = this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false);
			// Each virus component gets a 10% roll. The first success sends the DecryptVirus RPC
			// and returns, so at most one virus is removed per check.
			foreach (PLShipComponent current in componentsOfType)
			{
				if (UnityEngine.Random.value < 0.1f)
				{
					PLServer.Instance.photonView.RPC("DecryptVirus", PhotonTargets.All, new object[]
					{
						this.MyScreenHubBase.OptionalShipInfo.ShipID,
						current.NetID
					});
					return;
				}
			}
		}
	}
	private void DecryptBtnClick(int btnID)
	{
		// Starts the 1.4 second window in Update_Part1 during which the result message is shown.
		this.Virus_DecryptAction_LastTime = Time.time;
		// DecryptVirus_BtnIDCorrect is the button whose value breaks the pattern. Picking it sends
		// DecryptVirus to all clients with this ship's ID and the virus NetID.
		if (btnID == this.DecryptVirus_BtnIDCorrect)
		{
			if (this.DecyrptTargetVirus != null)
			{
				PLServer.Instance.photonView.RPC("DecryptVirus", PhotonTargets.All, new object[]
				{
					this.MyScreenHubBase.OptionalShipInfo.ShipID,
					this.DecyrptTargetVirus.NetID
				});
			}
			this.Virus_DecryptAction_Message = "SUCCESS\nVirus deleted: " + this.DecyrptTargetVirus.Name;
			this.Decrypt_Message_Label.color = this.UI_White;
		}
		else
		{
			this.Virus_DecryptAction_Message = "ERROR\nFailed deletion: " + this.DecyrptTargetVirus.Name;
			this.Decrypt_Message_Label.color = this.UI_Red;
		}
		// The target is cleared whether the pick was right or wrong, which closes the puzzle, so
		// each attempt gets one guess.
		this.DecyrptTargetVirus = null;
	}
	/// <summary>
	/// Builds one row's widgets under a new root panel and registers the row in VirusDrawInfos. It
	/// returns null without registering anything when inVirus is null.
	/// </summary>
	private PLVirusDrawInfo CreateVirusDrawInfoForVirus(PLVirus inVirus)
	{
		if (inVirus != null)
		{
			PLVirusDrawInfo pLVirusDrawInfo = new PLVirusDrawInfo();
			float num = 24f;
			pLVirusDrawInfo.MyVirus = inVirus;
			pLVirusDrawInfo.VirusRoot = this.CreateBlankPanel("VirusRootPanel", new Vector3(-256f, 256f, 0f), new Vector2(512f, 512f), this.ClippingPanel.transform, UIWidget.Pivot.TopLeft);
			pLVirusDrawInfo.MyNameLabel = this.CreateLabel(inVirus.Name, new Vector3(45f, -num * 0.5f, 0f), 18, this.UI_White, pLVirusDrawInfo.VirusRoot.transform, UIWidget.Pivot.Left);
			pLVirusDrawInfo.MyDescLabel = this.CreateLabel(inVirus.Desc, new Vector3(45f, -26f, 0f), 10, this.UI_White, pLVirusDrawInfo.VirusRoot.transform, UIWidget.Pivot.TopLeft);
			pLVirusDrawInfo.MyTargetShipsLabelLeft = this.CreateLabel("", new Vector3(60f, -70f, 0f), 11, this.UI_White, pLVirusDrawInfo.VirusRoot.transform, UIWidget.Pivot.TopLeft);
			pLVirusDrawInfo.MyTargetShipsLabelRight = this.CreateLabel("", new Vector3(470f, -70f, 0f), 11, this.UI_White, pLVirusDrawInfo.VirusRoot.transform, UIWidget.Pivot.TopRight);
			pLVirusDrawInfo.ExpandedTriangle = this.CreateTexture(PLGlobal.Instance.TriangleIcon, new Vector3(num * 0.5f + 10f, -num * 0.5f, 0f), new Vector2(num, num), this.UI_White, pLVirusDrawInfo.VirusRoot.transform, UIWidget.Pivot.Center);
			// The red strip at the right edge acts as the decrypt button. It stays disabled until
			// Update finds the virus among this ship's own components.
			pLVirusDrawInfo.Decrypt = this.CreateTexture(PLGlobal.Instance.WhitePixel, new Vector3(512f - 32f, -24f, 0f), new Vector2(70f, 40f), this.UI_Red, pLVirusDrawInfo.VirusRoot.transform, UIWidget.Pivot.TopLeft);
			pLVirusDrawInfo.Decrypt.enabled = false;
			pLVirusDrawInfo.MyTargetShipsLabelLeft.spacingY = 18;
			pLVirusDrawInfo.MyTargetShipsLabelRight.spacingY = 18;
			// New rows start at height 60, expanded and with ExpansionPercent at 0. Update then
			// eases the height toward its target and fades the details in.
			pLVirusDrawInfo.LerpedHeight = 60f;
			pLVirusDrawInfo.IsExpanded = true;
			pLVirusDrawInfo.ExpansionPercent = 0f;
			pLVirusDrawInfo.LastProcessedFrame = Time.frameCount;
			this.VirusDrawInfos.Add(pLVirusDrawInfo);
			return pLVirusDrawInfo;
		}
		return null;
	}
	protected override Color TargetRootPanelColor()
	{
		if (this.MyScreenHubBase != null && this.MyScreenHubBase.OptionalShipInfo != null && this.MyScreenHubBase.OptionalShipInfo.IsSensorWeaknessActive(ESensorWeakness.CYBERDEF_WEAKNESS))
		{
			// Blinks red while the cyber-defence weakness is active. Time * 0.5 % 1 is below 0.5
			// during the first second of every two-second cycle, so the panel is red for one
			// second and normal for the next.
			if (Time.time * 0.5f % 1f < 0.5f)
			{
				return this.UI_Red;
			}
		}
		return base.TargetRootPanelColor();
	}
	/// <summary>
	/// Matches by reference on the virus object. This is what stops GetActiveViruses from creating
	/// a second row for a virus that already has one.
	/// </summary>
	private bool VirusDrawInfosContainsVirus(PLVirus inVirus)
	{
		foreach (PLVirusDrawInfo current in this.VirusDrawInfos)
		{
			if (current != null && current.MyVirus == inVirus)
			{
				return true;
			}
		}
		return false;
	}
	public override void DoInput(Vector2 inMouseLoc, bool inCapturingMouse, PLUIScreen targetScreen)
	{
		base.DoInput(inMouseLoc, inCapturingMouse, targetScreen);
		// Converts the normalized mouse position into the 512-unit space used by MouseRect.
		Vector2 vector = new Vector2(inMouseLoc.x * 512f, inMouseLoc.y * 512f);
		foreach (PLVirusDrawInfo current in this.VirusDrawInfos)
		{
			// MouseRect comes from the previous Update layout, so hit tests use the row positions
			// from the last frame.
			if (inCapturingMouse && current.MouseRect.Contains(vector))
			{
				current.MyNameLabel.alpha = 1f;
				// The right-most 42 units, x above 470, count as the decrypt strip; any other
				// click on the row toggles expansion.
				bool flag = vector.x > 470f;
				if (current.Decrypt.enabled && flag && current.MyVirus != null)
				{
					PLInGameUI.SetTooltipMiniText(PLLocalize.Localize("Decrypt Virus", false) + ": " + current.MyVirus.Name, false, false);
				}
				current.Decrypt.color = ((!flag) ? this.UI_Red : this.UI_White);
				if (this.mouseUpFrame)
				{
					// Consuming the flag means only the first row under the cursor handles a given
					// mouse release.
					this.mouseUpFrame = false;
					if (current.Decrypt.enabled && flag)
					{
						this.DecyrptTargetVirus = current.MyVirus;
						// Random.Range with integers excludes the upper bound, so the odd button
						// is one of 4 to 15 and never one of the fixed hint buttons 0 to 3.
						this.DecryptVirus_BtnIDCorrect = UnityEngine.Random.Range(4, this.DecryptBtns.Count);
						// Shuffles {1, 2, 3, 0} in place by swapping from the end, then drops the
						// first element. This leaves three distinct step sizes, one of which may
						// be 0.
						List<int> list = new List<int>();
						list.Add(1);
						list.Add(2);
						list.Add(3);
						list.Add(0);
						int num = list.Count;
						while (num > 1)
						{
							num--;
							int index = UnityEngine.Random.Range(0, num + 1);
							int value = list[index];
							list[index] = list[num];
							list[num] = value;
						}
						list.RemoveAt(0);
						int num2 = 0;
						// The sequence starts at a random value from 32 to 71 and is built
						// cumulatively.
						int num3 = UnityEngine.Random.Range(32, 72);
						// Normal buttons add the steps in a repeating cycle of three, driven by
						// num2. The odd button instead adds a step with a different index from the
						// one due; num2 does not advance for it, so the cycle resumes unchanged
						// afterwards. Example: steps [0, 3, 1], start 40, odd button 6. Values 40,
						// 43, 44, 44, 47, 48 give the odd button +3 instead of +0, so it shows 51,
						// and button 7 then adds +0 and stays at 51.
						for (int i = 0; i < this.DecryptBtns.Count; i++)
						{
							if ((int)this.DecryptVirus_BtnIDCorrect == i)
							{
								int num4 = num2 % list.Count;
								int num5 = num4;
								// Redraws until a different index comes up. The three steps are
								// distinct, so the odd button's step always differs from the
								// expected one.
								while (num5 == num4)
								{
									num5 = UnityEngine.Random.Range(0, list.Count);
								}
								num3 += list[num5];
								this.DecryptVirus_Sequence[i] = num3;
								this.DecryptBtnLabels[i].text = num3.ToString();
							}
							else
							{
								num3 += list[num2 % list.Count];
								num2++;
								this.DecryptVirus_Sequence[i] = num3;
								this.DecryptBtnLabels[i].text = num3.ToString();
							}
						}
					}
					else
					{
						// Expansion only changes the row's target height and fade; the animation
						// happens in Update.
						current.IsExpanded = !current.IsExpanded;
					}
				}
			}
			else
			{
				current.MyNameLabel.alpha = 0.75f;
				current.Decrypt.color = this.UI_Red;
			}
		}
	}
	private void Update_Part1()
	{
		// The sentinel starting value of float.MaxValue forces a refresh on the first call. After
		// that the title updates when the rating changes, plus a 0.1% chance per call to refresh
		// anyway.
		if (this.VirusPanel_Title_LastDisplayedCyberAttackRating != this.MyScreenHubBase.OptionalShipInfo.MyStats.CyberAttackRating || UnityEngine.Random.value < 0.001f)
		{
			this.VirusPanel_Title_LastDisplayedCyberAttackRating = this.MyScreenHubBase.OptionalShipInfo.MyStats.CyberAttackRating;
			// Shows (1 + rating) as a percentage, for example a rating of 0.25 displays as 125%.
			this.VirusPanel_Title.text = PLLocalize.Localize("CYBER-ATK", false) + ": " + ((1f + this.MyScreenHubBase.OptionalShipInfo.MyStats.CyberAttackRating) * 100f).ToString("0") + PLLocalize.Localize("%", false);
		}
		// Closes the puzzle if the target virus is no longer installed on this ship, such as after
		// another crew member deletes it.
		if (this.DecyrptTargetVirus != null && !this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false).Contains(this.DecyrptTargetVirus))
		{
			this.DecyrptTargetVirus = null;
		}
		if (this.UIIsSetup())
		{
			base.UpdatePanelToTargetRootPanelColor(this.VirusPanel);
			// Keeps the result message visible for 1.4 seconds after the last DecryptBtnClick.
			PLGlobal.SafeGameObjectSetActive(this.Decrypt_Message_BG.gameObject, Time.time - this.Virus_DecryptAction_LastTime < 1.4f);
			if (this.Decrypt_Message_BG.gameObject.activeSelf)
			{
				this.Decrypt_Message_Label.text = this.Virus_DecryptAction_Message;
			}
		}
	}
	/// <summary>
	/// Gathers viruses from three sources and creates a row for any that lack one, setting MyShip
	/// to the ship the row is drawn for. Sources are this ship's send queue, virus components
	/// installed on this ship that have a Sender, and, when an encounter exists, the send queues of
	/// other ships detected within the last 10 seconds.
	/// </summary>
	private List<PLVirus> GetActiveViruses()
	{
		List<PLVirus> list = new List<PLVirus>();
		foreach (PLVirus current in this.MyScreenHubBase.OptionalShipInfo.VirusSendQueue.ForwardDictionary.Values)
		{
			if (current != null)
			{
				if (!this.VirusDrawInfosContainsVirus(current))
				{
					this.CreateVirusDrawInfoForVirus(current).MyShip = this.MyScreenHubBase.OptionalShipInfo;
				}
				list.Add(current);
			}
		}
		foreach (PLShipComponent pLShipComponent in this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false))
		{
			PLVirus pLVirus = pLShipComponent as PLVirus;
			// Installed viruses without a Sender are still counted as active but get no new row
			// here.
			if (pLVirus != null)
			{
				if (pLVirus.Sender != null && !this.VirusDrawInfosContainsVirus(pLVirus))
				{
					this.CreateVirusDrawInfoForVirus(pLVirus).MyShip = pLVirus.Sender;
				}
				list.Add(pLVirus);
			}
		}
		if (PLEncounterManager.Instance.GetCPEI() != null)
		{
			foreach (PLShipInfoBase current2 in PLEncounterManager.Instance.AllShips.Values)
			{
				if (current2 != null && current2 != this.MyScreenHubBase.OptionalShipInfo && current2.MySensorObjectShip != null && current2.MySensorObjectShip.IsDetected_WithinSeconds(this.MyScreenHubBase.OptionalShipInfo, 10f))
				{
					// Copies the queue's values before iterating, so the loop does not walk the
					// dictionary's live view.
					List<PLVirus> list2 = new List<PLVirus>();
					list2.AddRange(current2.VirusSendQueue.ForwardDictionary.Values);
					foreach (PLVirus current3 in list2)
					{
						PLVirus pLVirus2 = current3 as PLVirus;
						if (pLVirus2 != null)
						{
							if (!this.VirusDrawInfosContainsVirus(pLVirus2))
							{
								this.CreateVirusDrawInfoForVirus(pLVirus2).MyShip = current2;
							}
							list.Add(pLVirus2);
						}
					}
				}
			}
		}
		return list;
	}
	public override void Update()
	{
		// Skips all work, including base.Update, while the local player is somewhere else.
		if (!this.LocalPlayerInSameLocation())
		{
			return;
		}
		base.Update();
		this.Update_Part1();
		// Rows are only rebuilt when the viewer is on this screen's ship, or when no pawn is
		// viewed.
		if (this.UIIsSetup() && this.MyScreenHubBase != null && this.MyScreenHubBase.OptionalShipInfo != null && (PLNetworkManager.Instance.ViewedPawn == null || PLNetworkManager.Instance.ViewedPawn.CurrentShip == this.MyScreenHubBase.OptionalShipInfo))
		{
			if (this.DecyrptTargetVirus != null)
			{
				// Remaining infection time in ms. Example: a limit of 30000 and 12400 ms since
				// infection leave 17600, shown as 18s.
				int num = this.DecyrptTargetVirus.InfectionTimeLimitMs - (PLServer.Instance.GetEstimatedServerMs() - this.DecyrptTargetVirus.InitialInfectionTime);
				if (num > 0)
				{
					this.Decrypt_Title.text = string.Concat(new object[]
					{
						"Target: ",
						this.DecyrptTargetVirus.Name,
						" (",
						((float)num / 1000f).ToString("0"),
						"s)"
					});
				}
				else
				{
					this.DecyrptTargetVirus = null;
				}
				PLGlobal.SafeGameObjectSetActive(this.DecryptPanel.gameObject, true);
			}
			else
			{
				PLGlobal.SafeGameObjectSetActive(this.DecryptPanel.gameObject, false);
			}
			List<PLVirus> activeViruses = this.GetActiveViruses();
			// Collects every virus installed on any ship in the encounter. The cleanup below uses
			// it to decide whether a row that is no longer active may linger.
			List<PLShipComponent> list = new List<PLShipComponent>();
			foreach (PLShipInfoBase current in PLEncounterManager.Instance.AllShips.Values)
			{
				if (current != null && current.MyStats != null)
				{
					list.AddRange(current.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false));
				}
			}
			for (int i = 0; i < this.VirusDrawInfos.Count; i++)
			{
				PLVirusDrawInfo pLVirusDrawInfo = this.VirusDrawInfos[i];
				// A row is removed once its ship or virus is missing or the virus is no longer
				// active, but only if that virus is installed nowhere or the row has not been
				// processed for more than 2 frames.
				if (pLVirusDrawInfo != null && (pLVirusDrawInfo.MyShip == null || pLVirusDrawInfo.MyVirus == null || !activeViruses.Contains(pLVirusDrawInfo.MyVirus)))
				{
					bool flag = false;
					if (pLVirusDrawInfo.MyVirus != null)
					{
						using (List<PLShipComponent>.Enumerator enumerator = list.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								if (enumerator.Current == pLVirusDrawInfo.MyVirus)
								{
									flag = true;
									break;
								}
							}
						}
					}
					if (!flag || Time.frameCount - pLVirusDrawInfo.LastProcessedFrame > 2)
					{
						if (this.VirusDrawInfos[i].VirusRoot != null)
						{
							UnityEngine.Object.Destroy(this.VirusDrawInfos[i].VirusRoot.gameObject);
						}
						this.VirusDrawInfos.RemoveAt(i);
						// Steps the index back after RemoveAt so the element that moved into slot
						// i is not skipped.
						i--;
					}
				}
			}
			List<PLShipInfoBase> list2 = new List<PLShipInfoBase>();
			this.VirusDrawInfos.RemoveAll((PLVirusDrawInfo item) => item == null);
			// Compares B to A first, so rows sort hostile (2), then neutral (1), then own ship
			// (0). Ties fall through to ship ID, virus subtype, start time and finally NetID,
			// which keeps the order stable between frames.
			this.VirusDrawInfos.Sort(delegate(PLVirusDrawInfo vdiA, PLVirusDrawInfo vdiB)
			{
				int num2 = 0;
				int num3 = vdiB.HostileColorID.CompareTo(vdiA.HostileColorID);
				int num4 = 0;
				int num5 = 0;
				int num6 = 0;
				if (vdiA.MyShip != null && vdiB.MyShip != null)
				{
					num4 = vdiA.MyShip.ShipID.CompareTo(vdiB.MyShip.ShipID);
				}
				if (vdiA.MyVirus != null && vdiB.MyVirus != null)
				{
					num2 = vdiA.MyVirus.NetID.CompareTo(vdiB.MyVirus.NetID);
				}
				if (vdiA.MyVirus != null && vdiB.MyVirus != null)
				{
					num5 = vdiA.MyVirus.SubType.CompareTo(vdiB.MyVirus.SubType);
				}
				if (vdiA.MyVirus != null && vdiB.MyVirus != null)
				{
					num6 = vdiA.MyVirus.InitialTime.CompareTo(vdiB.MyVirus.InitialTime);
				}
				if (num3 != 0)
				{
					return num3;
				}
				if (num4 != 0)
				{
					return num4;
				}
				if (num5 != 0)
				{
					return num5;
				}
				if (num6 != 0)
				{
					return num6;
				}
				return num2;
			});
			// Rows are stacked from 50 units below the top. num7 moves down by each row's current
			// animated height.
			float num7 = -50f;
			foreach (PLVirusDrawInfo current2 in this.VirusDrawInfos)
			{
				float num8 = 35f;
				if (current2 != null)
				{
					// Eases the height toward last frame's TargetHeight, covering about 5 times
					// deltaTime of the gap per frame.
					current2.LerpedHeight = Mathf.Lerp(current2.LerpedHeight, current2.TargetHeight, Time.deltaTime * 5f);
				}
				if (current2 != null && current2.MyVirus != null)
				{
					if (current2.MyShip != null)
					{
						// Colour and HostileColorID encode the relation to this ship: green 0 for
						// own viruses, red 2 for hostile ones, white 1 otherwise.
						if (this.MyScreenHubBase.OptionalShipInfo == current2.MyShip)
						{
							current2.LastProcessedFrame = Time.frameCount;
							current2.MyNameLabel.color = PLInGameUI.FromAlpha(Color.green, current2.MyNameLabel.alpha);
							current2.ExpandedTriangle.color = Color.green;
							current2.HostileColorID = 0;
						}
						else
						{
							// Hostile means the virus ship should be hostile to this ship, and
							// either the virus is installed here, or that ship is detected, is
							// still queueing this virus and has not yet finished infecting this
							// ship.
							bool isHostileVirus = this.MyScreenHubBase.OptionalShipInfo.ShouldBeHostileToShip(current2.MyShip, true, true, true) && ((current2.MyShip.MySensorObjectShip != null && current2.MyShip.MySensorObjectShip.IsDetected_WithinSeconds(this.MyScreenHubBase.OptionalShipInfo, 10f) && current2.MyShip.VirusSendQueue.Reverse.ContainsKey(current2.MyVirus) && !current2.MyVirus.InfectionCompletedOnShips.Contains(this.MyScreenHubBase.OptionalShipInfo.ShipID)) || this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false).Contains(current2.MyVirus));
							if (isHostileVirus)
							{
								current2.LastProcessedFrame = Time.frameCount;
								current2.MyNameLabel.color = PLInGameUI.FromAlpha(Color.red, current2.MyNameLabel.alpha);
								current2.ExpandedTriangle.color = Color.red;
								current2.HostileColorID = 2;
							}
							else
							{
								current2.LastProcessedFrame = Time.frameCount;
								current2.MyNameLabel.color = PLInGameUI.FromAlpha(Color.white, current2.MyNameLabel.alpha);
								current2.ExpandedTriangle.color = Color.white;
								current2.HostileColorID = 1;
							}
						}
						// Halves the name opacity when the virus ship is not currently detected
						// and the virus is not installed here.
						if (!current2.MyShip.MySensorObjectShip.IsDetectedBy(this.MyScreenHubBase.OptionalShipInfo) && !this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false).Contains(current2.MyVirus))
						{
							current2.MyNameLabel.color = PLInGameUI.FromAlpha(current2.MyNameLabel.color, 0.5f);
						}
					}
					else if (current2.MyVirus != null)
					{
						if (this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false).Contains(current2.MyVirus))
						{
							current2.LastProcessedFrame = Time.frameCount;
							current2.MyNameLabel.color = PLInGameUI.FromAlpha(Color.red, current2.MyNameLabel.alpha);
							current2.ExpandedTriangle.color = Color.red;
							current2.HostileColorID = 2;
						}
						else
						{
							current2.LastProcessedFrame = Time.frameCount;
							current2.MyNameLabel.color = PLInGameUI.FromAlpha(Color.white, current2.MyNameLabel.alpha);
							current2.ExpandedTriangle.color = Color.white;
							current2.HostileColorID = 1;
						}
					}
					if (PLEncounterManager.Instance.GetCPEI() != null)
					{
						// Builds the list of target ships shown under the row. It includes
						// undetected-by-none, uninfected ships seen by the virus's ship within 10
						// seconds that the virus ship is hostile to, or that already carry the
						// virus, each added once.
						foreach (PLShipInfoBase current3 in PLEncounterManager.Instance.AllShips.Values)
						{
							if (current3 != null && current3.MySensorObjectShip != null && !current3.IsInfected && current3.MySensorObjectShip.IsDetected_WithinSeconds(current2.MyShip, 10f))
							{
								if (current2.MyShip != null && current3 != current2.MyShip && current2.MyShip.ShouldBeHostileToShip(current3, false, true, true))
								{
									if (!list2.Contains(current3))
									{
										list2.Add(current3);
									}
								}
								else if (current3.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false).Contains(current2.MyVirus) && !list2.Contains(current3))
								{
									list2.Add(current3);
								}
							}
						}
					}
					// Orders targets by TagID so the list does not reshuffle from frame to frame.
					list2.Sort((PLShipInfoBase shipA, PLShipInfoBase shipB) => shipA.TagID.CompareTo(shipB.TagID));
					if (current2.MyVirus != null && PLServer.Instance != null)
					{
						// Whole seconds left on the virus timer; integer division truncates, so
						// 4999 ms shows as 4.
						int num9 = current2.MyVirus.InitialTime + current2.MyVirus.TimeLimitMs - PLServer.Instance.GetEstimatedServerMs();
						num9 /= 1000;
						if (current2.MyShip != null && !current2.MyShip.MySensorObjectShip.IsDetected_WithinSeconds(this.MyScreenHubBase.OptionalShipInfo, 1f) && !this.MyScreenHubBase.OptionalShipInfo.MyStats.GetComponentsOfType(ESlotType.E_COMP_VIRUS, false).Contains(current2.MyVirus))
						{
							current2.MyNameLabel.text = current2.MyVirus.Name + " (NO SIGNAL)";
						}
						else if (num9 > 0)
						{
							current2.MyNameLabel.text = current2.MyVirus.Name + " (" + num9.ToString() + ")";
						}
						else
						{
							current2.MyNameLabel.text = current2.MyVirus.Name;
						}
					}
					string text = "";
					string text2 = "";
					// The left and right labels get the same number of newlines so each status
					// lines up with its ship name.
					bool flag2 = true;
					foreach (PLShipInfoBase current4 in list2)
					{
						if (current4 != null)
						{
							if (!flag2)
							{
								text += "\n";
								text2 += "\n";
							}
							if (!current4.GetIsPlayerShip())
							{
								char tagChar = PLGlobal.getTagChar(current4.TagID);
								text = text + "( " + tagChar.ToString() + " ) ";
							}
							// Names over 30 characters are shown as the first 24 characters of the
							// formatted name followed by an ellipsis.
							if (current4.ShipNameValue.Length > 30)
							{
								text = text + PLReadableStringManager.Instance.GetFormattedResultFromInputString(current4.ShipNameValue).Substring(0, 24) + " . . . ";
							}
							else
							{
								text += PLReadableStringManager.Instance.GetFormattedResultFromInputString(current4.ShipNameValue);
							}
							// Status is shown only for tagged or player ships that this ship
							// detects; every other target reads NO SIGNAL.
							if (current4.MySensorObjectShip != null && PLServer.Instance != null && (current4.TagID != -1 || current4.GetIsPlayerShip()) && current4.MySensorObjectShip.IsDetectedBy(this.MyScreenHubBase.OptionalShipInfo))
							{
								if (current4.HasVirus(current2.MyVirus))
								{
									int num10 = current2.MyVirus.InfectionTimeLimitMs - (PLServer.Instance.GetEstimatedServerMs() - current2.MyVirus.InitialInfectionTime);
									if (num10 > 0)
									{
										text2 = text2 + "ACTIVE (" + ((float)num10 / 1000f).ToString("0") + "s)";
									}
									else
									{
										text2 += "DONE";
									}
								}
								else if (current2.MyVirus.InfectionCompletedOnShips.Contains(current4.ShipID))
								{
									text2 += "DONE";
								}
								else if (current2.MyVirus.AttemptCounterMap.ContainsKey(current4.ShipID))
								{
									text2 = text2 + "ATTEMPT " + current2.MyVirus.AttemptCounterMap[current4.ShipID].ToString();
								}
								else
								{
									text2 += "-";
								}
							}
							else
							{
								text2 += "NO SIGNAL";
							}
							if (current2.IsExpanded)
							{
								// Each target ship adds 30 units of row height when the row is
								// expanded.
								num8 += 30f;
							}
							flag2 = false;
						}
					}
					current2.MyTargetShipsLabelLeft.text = text;
					current2.MyTargetShipsLabelRight.text = text2;
					// The decrypt strip is enabled only for viruses that sit among this ship's own
					// components.
					current2.Decrypt.enabled = this.MyScreenHubBase.OptionalShipInfo.MyStats.AllComponents.Contains(current2.MyVirus);
					if (current2.Decrypt.enabled)
					{
						// The strip fills the row less 28 units, with a minimum of 22. A 125-high
						// row gives 97, and a collapsed row of 35 gives 22.
						current2.Decrypt.height = Mathf.Max(22, (int)current2.LerpedHeight - (22 + 6));
						current2.Decrypt.transform.localPosition = Vector3.Lerp(current2.Decrypt.transform.localPosition, new Vector3((!current2.IsExpanded) ? 470f : 485f, (!current2.IsExpanded) ? 0f : -24f, 0f), Time.deltaTime * 4f);
					}
					current2.ExpandedTriangle.alpha = current2.MyNameLabel.alpha;
					if (current2.IsExpanded)
					{
						// An expanded row adds a further 30 units. Example: with two targets the
						// height is 35 + 60 + 30 = 125, while a collapsed row is 35.
						current2.ExpansionPercent = Mathf.Lerp(current2.ExpansionPercent, 1f, Time.deltaTime * 5f);
						num8 += 30f;
					}
					else
					{
						current2.ExpansionPercent = Mathf.Lerp(current2.ExpansionPercent, 0f, Time.deltaTime * 5f);
					}
					// The triangle turns from 90 degrees when collapsed to 0 when expanded,
					// following ExpansionPercent.
					current2.ExpandedTriangle.transform.localRotation = Quaternion.Euler(Vector3.Lerp(new Vector3(0f, 0f, 90f), new Vector3(0f, 0f, 0f), current2.ExpansionPercent));
					// The description is rebuilt only when the sender's TagID changes. For viruses
					// from other ships it is prefixed with the sender's tag character and name.
					if (current2.DescCached_LastTagID != current2.MyVirus.Sender.TagID)
					{
						current2.DescCached_LastTagID = current2.MyVirus.Sender.TagID;
						string description = current2.MyVirus.Desc;
						if (current2.MyVirus.Sender != null && current2.MyVirus.Sender != this.MyScreenHubBase.OptionalShipInfo)
						{
							char tagChar2 = PLGlobal.getTagChar(current2.MyVirus.Sender.TagID);
							description = string.Concat(new string[]
							{
								"( ",
								tagChar2.ToString(),
								" ) ",
								PLReadableStringManager.Instance.GetFormattedResultFromInputString(current2.MyVirus.Sender.ShipName),
								"\n",
								description
							});
						}
						current2.MyDescLabel.text = description;
					}
					current2.MyDescLabel.color = current2.MyNameLabel.color;
					// Details fade with ExpansionPercent, so a collapsed row shows only its name.
					current2.MyDescLabel.alpha = current2.ExpansionPercent * current2.MyNameLabel.alpha;
					current2.MyTargetShipsLabelLeft.alpha = current2.ExpansionPercent * current2.MyNameLabel.alpha;
					current2.MyTargetShipsLabelRight.alpha = current2.ExpansionPercent * current2.MyNameLabel.alpha;
					// Stores the hit area in the same units as DoInput's scaled mouse position,
					// with y measured downward from the top.
					Rect mouseRect = new Rect(0f, -num7, 512f, current2.LerpedHeight);
					current2.MouseRect = mouseRect;
					current2.VirusRoot.transform.localPosition = new Vector3(-256f, 256f + num7, 0f);
					// The height gathered this frame becomes the target that next frame's Lerp
					// moves toward.
					current2.TargetHeight = num8;
					num7 -= current2.LerpedHeight;
				}
				// Clears the target list so each row collects its own targets.
				list2.Clear();
			}
		}
	}
	public override bool UIIsSetup()
	{
		// The UI also counts as set up only once SetupUI has created VirusPanel.
		return base.UIIsSetup() && this.VirusPanel != null;
	}
	private UISprite VirusPanel;

	private UILabel VirusPanel_Title;

	/// <summary>
	/// Starts at float.MaxValue so the first Update_Part1 always writes the title.
	/// </summary>
	private float VirusPanel_Title_LastDisplayedCyberAttackRating = 3.40282347E+38f;

	private UIPanel ClippingPanel;

	/// <summary>
	/// One entry per virus row. Rows are created in GetActiveViruses, removed and sorted in Update,
	/// and hit-tested in DoInput.
	/// </summary>
	public List<PLVirusDrawInfo> VirusDrawInfos = new List<PLVirusDrawInfo>();

	private UIPanel DecryptPanel;

	private UILabel Decrypt_Title;

	private UILabel Decrypt_Info;

	private UILabel Decrypt_Message_Label;

	private UISprite Decrypt_Message_BG;

	/// <summary>
	/// Holds the 16 puzzle buttons in creation order; indices 4 to 15 are the clickable ones.
	/// </summary>
	private List<UISprite> DecryptBtns = new List<UISprite>();

	private List<UILabel> DecryptBtnLabels = new List<UILabel>();

	/// <summary>
	/// Time of the last puzzle answer, which drives how long the result message stays up.
	/// </summary>
	private float Virus_DecryptAction_LastTime;

	private string Virus_DecryptAction_Message = "";

	private const int SequenceLength = 16;

	/// <summary>
	/// Holds the number assigned to each puzzle button, indexed the same way as DecryptBtns.
	/// </summary>
	private ObscuredInt[] DecryptVirus_Sequence = new ObscuredInt[16];

	/// <summary>
	/// The virus being decrypted. A non-null value opens the puzzle panel, and clearing it closes
	/// the panel.
	/// </summary>
	private PLVirus DecyrptTargetVirus;

	/// <summary>
	/// Index of the pattern-breaking button, from 4 to 15, chosen in DoInput.
	/// </summary>
	private ObscuredInt DecryptVirus_BtnIDCorrect;

	/// <summary>
	/// Time of the last bot decrypt check in OptimizeForBot.
	/// </summary>
	private float VirusDecrypt_LastCheckTime;
}
