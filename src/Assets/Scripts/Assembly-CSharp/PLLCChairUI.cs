/*
 * Runs the chair's address-matching puzzle and its ending menu. Start builds nine stacked layers
 * of grid images and buttons, and each button becomes a ChairUI_NodeElement that is friendly or
 * enemy by the parity of its index in MainButtons. SetupNewPuzzle picks a random participating
 * friendly node on the current layer and copies its address onto a random enemy node. Clicking a
 * node holding MatchAddress climbs a layer, any other click drops one, and a timer in Update also
 * drops a layer when it expires. Layer changes, level triggers, game over and endings go to other
 * clients through PLLCChair's photonView. LateUpdateAfterCameraOrientation places the canvas from
 * the current camera transform and then animates the nodes and their lines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Singleton MonoBehaviour: Start stores itself in the static Instance, which GetCountdownTime
/// reads.
/// </summary>
public class PLLCChairUI : MonoBehaviour
{
	/// <summary>
	/// Index of the layer being solved, 0 to 8 during the puzzle; Update sets the backing field to
	/// 10 once level three is triggered, which leaves every grid and node outside the two-layer
	/// visibility window.
	/// </summary>
	public int CurrentLayer
	{
		get
		{
			return this.m_CurrentLayer;
		}
		set
		{
			this.m_CurrentLayer = value;
		}
	}

	/// <summary>
	/// Displayed progress from 0 to 1, eased toward its target in Update; reaching 0.999 there
	/// triggers level three.
	/// </summary>
	public float SmoothProgress
	{
		get
		{
			return this.m_SmoothProgress;
		}
		set
		{
			this.m_SmoothProgress = value;
		}
	}

	/// <summary>
	/// Builds the per-layer visuals and node lists once; Update and
	/// LateUpdateAfterCameraOrientation index all nine LayerGrids entries, so they depend on this
	/// having run.
	/// </summary>
	private void Start()
	{
		// Friendly and enemy tints come from the global class colour table; labels are later
		// lightened 20 percent toward white from these.
		this.FriendlyColor = PLGlobal.Instance.ClassColors[0];
		this.EnemyColor = PLGlobal.Instance.ClassColors[4];
		this.AllNodeElements_Both.Clear();
		this.AllNodeElements.Clear();
		this.AllNodeElements_Enemy.Clear();
		this.NonScaledUIRootScaler = this.MyCanvas.gameObject.GetComponent<CanvasScaler>();
		this.GraphicRaycaster = this.MyCanvas.gameObject.GetComponent<PLGraphicRaycaster>();
		if (this.GraphicRaycaster != null)
		{
			// Turned on for this canvas's raycaster; Update mirrors this object's X scale while
			// the server's reflection flip is active.
			this.GraphicRaycaster.MouseInputFlipInReflection = true;
		}
		// Nine layers: index 0 reuses the scene's own Grid, Grid2 and MainButtons, and indices 1
		// to 8 get clones under the same parents, so LayerGrids[i] and LayerGrids2[i] belong to
		// layer i.
		int num = 9;
		for (int i = 0; i < num; i++)
		{
			GameObject gameObject;
			if (i == 0)
			{
				gameObject = this.Grid.gameObject;
			}
			else
			{
				GameObject gameObject2 = this.Grid.gameObject;
				gameObject = UnityEngine.Object.Instantiate<GameObject>(gameObject2, gameObject2.transform.parent);
			}
			GameObject gameObject3;
			if (i == 0)
			{
				gameObject3 = this.Grid2.gameObject;
			}
			else
			{
				GameObject gameObject2 = this.Grid2.gameObject;
				gameObject3 = UnityEngine.Object.Instantiate<GameObject>(gameObject2, gameObject2.transform.parent);
			}
			this.LayerGrids.Add(gameObject.GetComponent<Image>());
			this.LayerGrids2.Add(gameObject3.GetComponent<Image>());
			for (int j = 0; j < this.MainButtons.Length; j++)
			{
				GameObject gameObject2;
				if (i == 0)
				{
					gameObject2 = this.MainButtons[j].gameObject;
				}
				else
				{
					gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.MainButtons[j].gameObject, this.MainButtons[j].transform.position, this.MainButtons[j].transform.rotation, this.MainButtons[j].transform.parent);
					// Clones are put on layer 5, Unity's built-in UI layer, and get the same tag
					// the line objects use.
					gameObject2.layer = 5;
					gameObject2.tag = "PlanetIgnoreCameraSorting";
				}
				// The node records layer i; its label is found among the button's children.
				PLLCChairUI.ChairUI_NodeElement newNode = new PLLCChairUI.ChairUI_NodeElement(gameObject2.GetComponent<Button>(), gameObject2.GetComponentInChildren<Text>(), i);
				this.AllNodeElements_Both.Add(newNode);
				// Even indices in MainButtons become friendly nodes and odd ones enemy nodes, so
				// AllNodeElements_Both alternates friendly and enemy within each layer;
				// ShuffleAndReset_AllNodes counts its participant cap in that order.
				if (j % 2 == 0)
				{
					this.AllNodeElements.Add(newNode);
					newNode.Label.color = Color.Lerp(this.FriendlyColor, Color.white, 0.2f);
				}
				else
				{
					newNode.EnemyNode = true;
					this.AllNodeElements_Enemy.Add(newNode);
					newNode.Label.color = Color.Lerp(this.EnemyColor, Color.white, 0.2f);
				}
				// Labels don't take raycasts, so clicks on the text reach the button;
				// OriginalColor keeps the tint UpdateLabel restores after feedback.
				newNode.Label.raycastTarget = false;
				newNode.OriginalColor = newNode.Label.color;
				// newNode is declared inside the loop, so each listener captures its own node.
				newNode.Button.onClick.AddListener(delegate()
				{
					this.ClickBtn(newNode);
				});
			}
		}
		// Instance is set before the first puzzle; SetupNewPuzzle needs at least one friendly and
		// one enemy participating node on layer 0.
		PLLCChairUI.Instance = this;
		this.SetupNewPuzzle();
		if (PLLocalize.Instance != null)
		{
			PLLocalize.Instance.SetupAllAutoComponentsFromRoot(this.MyCanvas.gameObject);
		}
	}

	/// <summary>
	/// Removes one wrong choice from the current layer, but only on every Nth call, N being
	/// GetNumPlayersForDifficulty_ExcludeCaptain(). It takes the first node in AllNodeElements_Both
	/// that is on the current layer, participating and not holding MatchAddress. With N = 3, the
	/// first two calls only raise the counter to 1 and 2; the third resets it to 0 and clears that
	/// node. If no such node exists the counter is left unchanged.
	/// </summary>
	public void ClearOnePossibility()
	{
		for (int i = 0; i < this.AllNodeElements_Both.Count; i++)
		{
			PLLCChairUI.ChairUI_NodeElement chairUI_NodeElement = this.AllNodeElements_Both[i];
			if (chairUI_NodeElement != null && chairUI_NodeElement.Address != (int)this.MatchAddress && chairUI_NodeElement.Participating && chairUI_NodeElement.Layer == this.CurrentLayer)
			{
				this.ClearOnePossibility_Counter++;
				if (this.ClearOnePossibility_Counter < PLLCChair.GetNumPlayersForDifficulty_ExcludeCaptain())
				{
					break;
				}
				this.ClearOnePossibility_Counter = 0;
				// A non-participating node shows "x" but keeps its address; the two times drive
				// the one-second blue flash on the node and on the ErrorClearProgress pips.
				chairUI_NodeElement.Participating = false;
				chairUI_NodeElement.AffectedBy_ClearOnePossibility_Time = Time.time;
				this.LastClearOnePossibility_Time = Time.time;
				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds the puzzle after a two-second pause; used when a click or the layer timer left the
	/// layer unchanged, such as a correct click on layer 8 or a wrong one on layer 0.
	/// </summary>
	private System.Collections.IEnumerator TimedSetupNewPuzzle()
	{
		yield return new WaitForSeconds(2f);
		this.SetupNewPuzzle();
		yield break;
	}

	/// <summary>
	/// Handles a click on any node. A node whose address equals MatchAddress is correct: the
	/// current grid turns green, the layer rises by one, and every node sharing that address, the
	/// friendly one and the enemy copy made by SetupNewPuzzle, gets a success time so they are
	/// drawn linked in green. Any other node turns the grid red and drops a layer. The grid colour
	/// is set on the layer being left, before the index changes.
	/// </summary>
	private void ClickBtn(PLLCChairUI.ChairUI_NodeElement nodeElement)
	{
		// Kept to tell whether the clamp below undid the step.
		int currentLayer = this.CurrentLayer;
		if (this.MatchAddress == nodeElement.Address)
		{
			if (this.LayerGrids.Count > this.CurrentLayer)
			{
				this.LayerGrids[this.CurrentLayer].color = Color.green;
			}
			this.m_CurrentLayer++;
			foreach (PLLCChairUI.ChairUI_NodeElement chairUI_NodeElement in this.AllNodeElements_Both)
			{
				if (chairUI_NodeElement != null && chairUI_NodeElement.Address == this.MatchAddress)
				{
					chairUI_NodeElement.LastUISuccessInteractionTime = Time.time;
				}
			}
			this.LastUISuccessInteractionTime = Time.time;
		}
		else
		{
			if (this.LayerGrids.Count > this.CurrentLayer)
			{
				this.LayerGrids[this.CurrentLayer].color = Color.red;
			}
			this.m_CurrentLayer--;
			nodeElement.LastUIFailureInteractionTime = Time.time;
			this.LastUIFailureInteractionTime = Time.time;
		}
		// Clamped to 0..8, the index range of LayerGrids: a correct click on layer 8 stays at 8
		// and a wrong click on layer 0 stays at 0.
		this.m_CurrentLayer = Mathf.Clamp(this.m_CurrentLayer, 0, 8);
		// A real change is sent to the other clients and the puzzle is rebuilt at once; otherwise,
		// or without a PLLCChair instance, the same layer is rebuilt after two seconds.
		if (PLLCChair.Instance != null && currentLayer != this.m_CurrentLayer)
		{
			PLLCChair.Instance.photonView.RPC("SetUICurrentLayer", PhotonTargets.Others, new object[]
			{
				this.m_CurrentLayer
			});
			this.SetupNewPuzzle();
			return;
		}
		base.StartCoroutine(this.TimedSetupNewPuzzle());
	}

	/// <summary>
	/// Asks every client, this one included, to start the faction ending, passing the decrypted
	/// crew faction ID.
	/// </summary>
	public void OnClick_FactionEnding()
	{
		PLLCChair.Instance.photonView.RPC("StartFactionEnding", PhotonTargets.All, new object[]
		{
			PLServer.Instance.CrewFactionID.GetDecrypted()
		});
	}

	public void OnClick_KeepItEnding()
	{
		PLLCChair.Instance.photonView.RPC("StartKeepItEnding", PhotonTargets.All, Array.Empty<object>());
	}

	/// <summary>
	/// The flag set by SetupEndingButtonsAndLabels is sent as 1 or 0.
	/// </summary>
	public void OnClick_SpecialCaseEnding()
	{
		PLLCChair.Instance.photonView.RPC("StartSpecialCaseEnding", PhotonTargets.All, new object[]
		{
			this.SpecialCase_Ending_ShouldHeal ? 1 : 0
		});
	}

	public void SetCountdownTime(float time)
	{
		this.CountdownTime = time;
	}

	/// <summary>
	/// Returns 600 while no PLLCChairUI exists; otherwise the live value, which starts at 480 and
	/// counts down in Update during level two.
	/// </summary>
	public static float GetCountdownTime()
	{
		if (PLLCChairUI.Instance == null)
		{
			return 600f;
		}
		return PLLCChairUI.Instance.CountdownTime;
	}

	/// <summary>
	/// Formats CountdownTime at most once per frame and returns the cached string on later calls in
	/// that frame. The seconds are added to DateTime.MinValue and printed as minutes, seconds and
	/// hundredths: 125.5 gives "02:05:50", and zero or less gives "00:00:00". The mm field is the
	/// minute within the hour, so an hour or more wraps around.
	/// </summary>
	public string GetCountdownTimerString()
	{
		if (Time.frameCount - this.GetCountdownTimerString_LastFrame > 0)
		{
			this.GetCountdownTimerString_LastFrame = Time.frameCount;
			this.dt = DateTime.MinValue;
			if (this.CountdownTime > 0f)
			{
				this.dt = this.dt.AddSeconds((double)this.CountdownTime);
			}
			this.CountdownTimerString_CachedInternal = this.dt.ToString("mm:ss:ff");
		}
		return this.CountdownTimerString_CachedInternal;
	}

	/// <summary>
	/// Seconds before the layer timer drops a layer: 35 plus 8 per layer, counting at most 4
	/// layers, times 1.5 when offline or alone in the room. Layer 2 with several players gives 51
	/// seconds; layer 4 or higher alone gives 100.5.
	/// </summary>
	private float GetNewLayerTime()
	{
		float num = 1f;
		if (PhotonNetwork.offlineMode || (PhotonNetwork.room != null && PhotonNetwork.room.PlayerCount == 1))
		{
			num = 1.5f;
		}
		return (35f + (float)Mathf.Clamp(this.CurrentLayer, 0, 4) * 8f) * num;
	}

	/// <summary>
	/// Fills the three ending choices; Update calls this every frame after level three is
	/// triggered. The faction button is enabled only for crew faction IDs 0 to 3; -1 or a missing
	/// server leaves it disabled with its texts untouched, and any other ID shows "N/A". The
	/// keep-it ending is always enabled.
	/// </summary>
	private void SetupEndingButtonsAndLabels()
	{
		bool interactable = false;
		if (PLServer.Instance != null && (int)PLServer.Instance.CrewFactionID != -1)
		{
			switch ((int)PLServer.Instance.CrewFactionID)
			{
			case 0:
				interactable = true;
				this.FactionEnding_Name.text = PLLocalize.Localize("Colonial Union HQ", false);
				this.FactionEnding_Desc.text = PLLocalize.Localize("Transfer control of the Infected to the Colonial Union", false);
				break;
			case 1:
				interactable = true;
				this.FactionEnding_Name.text = PLLocalize.Localize("A.O.G.", false);
				this.FactionEnding_Desc.text = PLLocalize.Localize("Transfer control of the Infected to the Alliance of Gentlemen", false);
				break;
			case 2:
				interactable = true;
				this.FactionEnding_Name.text = PLLocalize.Localize("W.D. Corp", false);
				this.FactionEnding_Desc.text = PLLocalize.Localize("Transfer control of the Infected to the W.D. Corporation", false);
				break;
			case 3:
				interactable = true;
				this.FactionEnding_Name.text = PLLocalize.Localize("Fluffy Biscuit HQ", false);
				this.FactionEnding_Desc.text = PLLocalize.Localize("Transfer control of the Infected to the Fluffy Biscuit Company", false);
				break;
			default:
				this.FactionEnding_Name.text = PLLocalize.Localize("N/A", false);
				this.FactionEnding_Desc.text = "";
				break;
			}
		}
		this.FactionEndingButton.interactable = interactable;
		this.KeepItEndingButton.interactable = true;
		this.KeepItEnding_Name.text = PLLocalize.Localize("Yourself", false);
		this.KeepItEnding_Desc.text = PLLocalize.Localize("Transfer control of the Infected to yourself", false);
		// A quest item of subtype 27 in the payload container takes precedence over a syringe of
		// subtype 0; the quest item sets ShouldHeal false, the syringe sets it true, and with
		// neither the button is disabled.
		PLPawnItem itemFromHatch = this.GetItemFromHatch(EPawnItemType.E_QUEST_ITEM, 27);
		PLPawnItem itemFromHatch2 = this.GetItemFromHatch(EPawnItemType.E_SYRINGE, 0);
		if (itemFromHatch != null)
		{
			this.SpecialCase_HealOrDestroy_EndingButton.interactable = true;
			this.SpecialCase_HealOrDestroy_Name.text = PLLocalize.Localize("[Inject Payload]", false);
			this.SpecialCase_HealOrDestroy_Desc.text = itemFromHatch.GetItemName(false);
			this.SpecialCase_Ending_ShouldHeal = false;
			return;
		}
		if (itemFromHatch2 != null)
		{
			this.SpecialCase_HealOrDestroy_EndingButton.interactable = true;
			this.SpecialCase_HealOrDestroy_Name.text = PLLocalize.Localize("[Inject Payload]", false);
			this.SpecialCase_HealOrDestroy_Desc.text = itemFromHatch2.GetItemName(false);
			this.SpecialCase_Ending_ShouldHeal = true;
			return;
		}
		this.SpecialCase_HealOrDestroy_EndingButton.interactable = false;
		this.SpecialCase_HealOrDestroy_Name.text = PLLocalize.Localize("[Inject Payload]", false);
		this.SpecialCase_HealOrDestroy_Desc.text = "";
		this.SpecialCase_Ending_ShouldHeal = false;
	}

	/// <summary>
	/// Returns the first item in PLLCChair's injection payload container with the given type and
	/// subtype, or null, also when no PLLCChair exists. It walks a ToArray snapshot of AllItems.
	/// </summary>
	private PLPawnItem GetItemFromHatch(EPawnItemType itemType, int subType)
	{
		if (PLLCChair.Instance != null)
		{
			PLPawnItem[] allItems = PLLCChair.Instance.InjectionPayloadContainer.AllItems.ToArray();
			for (int i = 0; i < allItems.Length; i++)
			{
				PLPawnItem plpawnItem = allItems[i];
				if (plpawnItem != null && plpawnItem.PawnItemType == itemType && plpawnItem.SubType == subType)
				{
					return plpawnItem;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Only for a world-space canvas: puts it 10 units in front of the camera's near transform,
	/// facing the same way. Screen-space canvases are left where they are.
	/// </summary>
	private void LateUpdateCanvas()
	{
		if (this.MyCanvas.renderMode != RenderMode.WorldSpace)
		{
			return;
		}
		if (PLCameraSystem.Instance.CurrentTransformNear != null)
		{
			this.MyCanvas.transform.rotation = PLCameraSystem.Instance.CurrentTransformNear.rotation;
			this.MyCanvas.transform.position = PLCameraSystem.Instance.CurrentTransformNear.TransformPoint(Vector3.forward * 10f);
		}
	}

	/// <summary>
	/// Runs the level-two game loop and then the canvas each frame. Before level two progress is
	/// held at 0; during level two the layer timer, progress easing and countdown run; after level
	/// three progress is pinned at 1, the layer is set to 10 and the ending buttons are refreshed.
	/// The canvas part shows the UI only to the player in the chair.
	/// </summary>
	private void Update()
	{
		if (PLLCChair.Instance != null)
		{
			if (!PLLCChair.Instance.Triggered_LevelTwo)
			{
				this.m_SmoothProgress = 0f;
			}
			else if (PLLCChair.Instance.Triggered_LevelTwo && !PLLCChair.Instance.Triggered_LevelThree)
			{
				// Only one client drives the layer timer: the player sitting in the chair, or the
				// master client while the chair is empty.
				if (PLLCChair.Instance.PlayerIDInChair == (int)PLNetworkManager.Instance.LocalPlayerID || (PLLCChair.Instance.PlayerIDInChair == -1 && PhotonNetwork.isMasterClient))
				{
					this.NewLayerAddedTime += Time.deltaTime;
					// When NewLayerAddedTime passes GetNewLayerTime the layer drops by one, not
					// below 0, and a puzzle is rebuilt; SetupNewPuzzle also resets the timer.
					if (this.NewLayerAddedTime > this.GetNewLayerTime())
					{
						this.NewLayerAddedTime = 0f;
						int currentLayer = this.CurrentLayer;
						this.CurrentLayer--;
						if (this.CurrentLayer < 0)
						{
							this.CurrentLayer = 0;
						}
						if (currentLayer != this.m_CurrentLayer)
						{
							PLLCChair.Instance.photonView.RPC("SetUICurrentLayer", PhotonTargets.Others, new object[]
							{
								this.m_CurrentLayer
							});
							this.SetupNewPuzzle();
						}
						else
						{
							base.StartCoroutine(this.TimedSetupNewPuzzle());
						}
					}
				}
				// Target progress averages the layer share and PLLCChair's total progress: layer 4
				// with total progress 0.5 gives (0.5 + 0.5) × 0.5 = 0.5. Easing at Time.deltaTime
				// × 0.25 per frame only approaches the target, so the 0.999 threshold below needs
				// layer 8 and a total progress of about 0.998 or more.
				float num = Mathf.Clamp01((float)this.CurrentLayer / 8f);
				if (PLLCChair.Instance != null)
				{
					num += PLLCChair.Instance.GetTotalProgress();
					num *= 0.5f;
				}
				this.m_SmoothProgress = Mathf.Lerp(this.m_SmoothProgress, num, Time.deltaTime * 0.25f);
			}
			else
			{
				this.m_SmoothProgress = 1f;
				// 10 is past the last layer index, so no grid or node stays within the two-layer
				// window.
				this.m_CurrentLayer = 10;
				this.SetupEndingButtonsAndLabels();
			}
			// Any client whose eased progress reaches 0.999 sends the level-three call to all
			// clients.
			if (this.m_SmoothProgress >= 0.999f && PLLCChair.Instance != null && !PLLCChair.Instance.Triggered_LevelThree)
			{
				PLLCChair.Instance.photonView.RPC("Trigger_LevelThree", PhotonTargets.All, Array.Empty<object>());
			}
			if (PLLCChair.Instance.Triggered_LevelTwo && !PLLCChair.Instance.Triggered_LevelThree)
			{
				// The countdown runs on every client and is floored at 0; only the master sends
				// the game-over call, and GameOverTriggered keeps it to once.
				this.CountdownTime -= Time.deltaTime;
				this.CountdownTime = Mathf.Clamp(this.CountdownTime, 0f, float.MaxValue);
				if (!this.GameOverTriggered && PhotonNetwork.isMasterClient && this.CountdownTime <= 0f)
				{
					PLLCChair.Instance.photonView.RPC("TriggerLocalGameOver", PhotonTargets.All, Array.Empty<object>());
					this.GameOverTriggered = true;
				}
			}
		}
		if (this.MyCanvas != null)
		{
			// Shown only to the local player in the chair; while hidden, all node lines are
			// destroyed and get rebuilt when it shows again.
			this.MyCanvas.enabled = (PLLCChair.Instance != null && PLLCChair.Instance.PlayerIDInChair == (int)PLNetworkManager.Instance.LocalPlayerID);
			if (this.MyCanvas.worldCamera == null)
			{
				this.MyCanvas.worldCamera = PLCameraSystem.Instance.UICamera;
			}
			if (this.AutoToggleVRMode)
			{
				this.VRMode = PLSteamVR_AllPlatforms.XRSettingsenabled;
			}
			if (!this.MyCanvas.enabled)
			{
				foreach (PLLCChairUI.ChairUI_NodeElement chairUI_NodeElement in this.AllNodeElements_Both)
				{
					if (chairUI_NodeElement != null)
					{
						chairUI_NodeElement.ClearAndDestroyAllLines();
					}
				}
			}
			if (this.VRMode)
			{
				// firstFrameSetup forces the first frame to apply a mode even if the canvas
				// already has it. World space turns the CanvasScaler off and places the canvas
				// from the camera; screen space turns it back on.
				if (this.MyCanvas.renderMode != RenderMode.WorldSpace || this.firstFrameSetup)
				{
					this.firstFrameSetup = false;
					this.MyCanvas.renderMode = RenderMode.WorldSpace;
					this.NonScaledUIRootScaler.enabled = false;
					this.LateUpdateCanvas();
				}
			}
			else if (this.MyCanvas.renderMode != RenderMode.ScreenSpaceCamera || this.firstFrameSetup)
			{
				this.firstFrameSetup = false;
				this.MyCanvas.renderMode = RenderMode.ScreenSpaceCamera;
				this.NonScaledUIRootScaler.enabled = true;
			}
			if (this.MyCanvas.enabled)
			{
				if (this.MyCanvas.renderMode == RenderMode.WorldSpace)
				{
					// A world-space canvas is set to 1/100 scale on each visible frame.
					this.MyCanvas.transform.localScale = Vector3.one * 0.01f;
				}
				// Mirrors this object's X scale while the server's reflection flip is active,
				// otherwise keeps it positive.
				float x = Mathf.Abs(base.transform.localScale.x) * Mathf.Sign((PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal) ? -1f : 1f);
				base.transform.localScale = new Vector3(x, base.transform.localScale.y, base.transform.localScale.z);
				PLGlobal.SafeGameObjectSetActive(this.PhaseThreeRoot, PLLCChair.Instance.Triggered_LevelThree);
				PLGlobal.SafeGameObjectSetActive(this.ProgressRoot, !PLLCChair.Instance.Triggered_LevelThree);
				// Drains m_ClockOverTime into m_Clock at max(0.5, 5 × remaining) per second, never
				// taking more than remains. After SetupNewPuzzle adds 100 the rate starts at 500
				// per second, about 8.3 in a 1/60 s frame, and slows as the remainder shrinks, so
				// the node orbits that read m_Clock spin fast and then settle.
				if (this.m_ClockOverTime > 0f)
				{
					float num2 = Mathf.Clamp(this.m_ClockOverTime * 5f, 0.5f, float.MaxValue);
					float num3 = Mathf.Clamp(Time.deltaTime * num2, 0f, this.m_ClockOverTime);
					if (num3 > 0f)
					{
						this.m_ClockOverTime -= num3;
						this.m_Clock += num3;
					}
				}
				this.Countdown.text = this.GetCountdownTimerString();
				// 238 is the bar's full width in canvas units: progress 0.5 gives 119.
				this.FillProgressBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 238f * this.m_SmoothProgress);
				this.FillProgressPercent.text = (Mathf.Clamp01(this.m_SmoothProgress) * 100f).ToString("0.0") + "%";
				this.m_Clock += Time.deltaTime * 0.25f;
				this.PostProcessEffectsBoost = Mathf.Lerp(this.PostProcessEffectsBoost, 0f, Time.deltaTime * 2f);
				float newLayerTime = this.GetNewLayerTime();
				// The refill bar shows the remaining share of the layer timer: with 51 seconds and
				// 17 elapsed it is two thirds, about 158.7 wide.
				this.RefillTimerBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (newLayerTime - this.NewLayerAddedTime) / newLayerTime * 238f);
				// Five pips, as many shown as GetNumPlayersForDifficulty_ExcludeCaptain returns.
				// For a second after a clear every shown pip flashes fast; otherwise pips below
				// ClearOnePossibility_Counter pulse slowly. ErrorClearProgress and
				// ErrorClearProgressBG need at least five entries.
				for (int i = 0; i < 5; i++)
				{
					if (i < PLLCChair.GetNumPlayersForDifficulty_ExcludeCaptain())
					{
						if (Time.time - this.LastClearOnePossibility_Time < 1f)
						{
							this.ErrorClearProgress[i].enabled = true;
							this.ErrorClearProgress[i].color = Color.Lerp(Color.blue, Color.white, Mathf.Sin(Time.time * 22f) * 0.5f + 0.5f);
						}
						else
						{
							this.ErrorClearProgress[i].enabled = (i < this.ClearOnePossibility_Counter);
							if (this.ErrorClearProgress[i].enabled)
							{
								this.ErrorClearProgress[i].color = Color.Lerp(Color.blue, Color.white, Mathf.Sin(Time.time * 4f) * 0.5f + 0.5f);
							}
						}
						this.ErrorClearProgressBG[i].enabled = true;
					}
					else
					{
						this.ErrorClearProgress[i].enabled = false;
						this.ErrorClearProgressBG[i].enabled = false;
					}
				}
				// Only grids within one layer of the current one are drawn. The current grid eases
				// to full size at alpha 0.55; the next higher index shrinks to 0.65 and the next
				// lower grows to 1.35, both fading out, so a layer change looks like moving
				// through the stack. LayerGrids2 follows more slowly at 60 percent of that alpha.
				for (int j = 0; j < 9; j++)
				{
					if (Mathf.Abs(j - this.CurrentLayer) < 2)
					{
						this.LayerGrids[j].enabled = true;
						this.LayerGrids2[j].enabled = true;
						Vector3 a;
						float a2;
						if (j == this.CurrentLayer)
						{
							a = Vector3.one;
							a2 = 0.55f;
						}
						else if (j > this.CurrentLayer)
						{
							a = Vector3.one * 0.65f;
							a2 = 0f;
						}
						else
						{
							a = Vector3.one * 1.35f;
							a2 = 0f;
						}
						this.LayerGrids[j].transform.localScale = Vector3.Lerp(this.LayerGrids[j].transform.localScale, a, Time.deltaTime * 3f);
						this.LayerGrids[j].color = Color.Lerp(this.LayerGrids[j].color, PLInGameUI.FromAlpha(Color.white, a2), Time.deltaTime * 3f);
						this.LayerGrids2[j].transform.localScale = Vector3.Lerp(this.LayerGrids2[j].transform.localScale, a, Time.deltaTime * 2f);
						this.LayerGrids2[j].color = Color.Lerp(this.LayerGrids2[j].color, PLInGameUI.FromAlpha(Color.white, a2 * 0.6f), Time.deltaTime * 2f);
					}
					else
					{
						this.LayerGrids[j].enabled = false;
						this.LayerGrids2[j].enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Called when the local player takes the chair. The first call resets the layer timer; every
	/// call places the canvas and, if level two hasn't started, triggers it for all clients.
	/// </summary>
	public void OnLocalPlayerEntered()
	{
		if (!this.initialResetCompleted)
		{
			this.initialResetCompleted = true;
			this.NewLayerAddedTime = 0f;
		}
		this.LateUpdateAfterCameraOrientation();
		if (PLLCChair.Instance != null && !PLLCChair.Instance.Triggered_LevelTwo)
		{
			PLLCChair.Instance.photonView.RPC("Trigger_LevelTwo", PhotonTargets.All, Array.Empty<object>());
		}
	}

	/// <summary>
	/// Places the canvas, then updates the nodes at most once per frame; only the canvas placement
	/// repeats on extra calls within a frame. Nodes within one layer of the current get the full
	/// Update, others DisabledUpdate, which hides them.
	/// </summary>
	public void LateUpdateAfterCameraOrientation()
	{
		if (this.MyCanvas == null || !this.MyCanvas.enabled)
		{
			return;
		}
		this.LateUpdateCanvas();
		if (Time.frameCount > this.LastFrameCompleted_LateUpdateAfterCameraOrientation)
		{
			this.LastFrameCompleted_LateUpdateAfterCameraOrientation = Time.frameCount;
			// UpdateCounter_PerType is reset before each list, so it is a node's position within
			// its friendly or enemy list and spreads the nodes around their orbit.
			PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType = 0;
			foreach (PLLCChairUI.ChairUI_NodeElement chairUI_NodeElement in this.AllNodeElements)
			{
				if (Mathf.Abs(chairUI_NodeElement.Layer - this.CurrentLayer) < 2)
				{
					chairUI_NodeElement.Update(this, this.m_Clock);
				}
				else
				{
					chairUI_NodeElement.DisabledUpdate(this, this.m_Clock);
				}
				PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType++;
			}
			PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType = 0;
			foreach (PLLCChairUI.ChairUI_NodeElement chairUI_NodeElement2 in this.AllNodeElements_Enemy)
			{
				if (Mathf.Abs(chairUI_NodeElement2.Layer - this.CurrentLayer) < 2)
				{
					// Enemy nodes get their clock shifted by 263.4 so their sine and cosine motion
					// is out of step with the friendly nodes.
					chairUI_NodeElement2.Update(this, this.m_Clock + 263.4f);
				}
				else
				{
					chairUI_NodeElement2.DisabledUpdate(this, this.m_Clock);
				}
				PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType++;
			}
		}
	}

	/// <summary>
	/// Gives fresh unique addresses to the nodes on the current layer, up to 5 + 5 × layer of them;
	/// the rest on that layer become non-participating. Layer 0 allows 5 and layer 2 allows 15,
	/// counted in AllNodeElements_Both order, which alternates friendly and enemy, so the cap
	/// splits nearly evenly. Nodes on other layers keep their addresses and flags.
	/// </summary>
	private void ShuffleAndReset_AllNodes()
	{
		PLLCChairUI.ChairUI_NodeElement.ResetUsedAddresses();
		int num = this.m_CurrentLayer * 5;
		int num2 = 0;
		foreach (PLLCChairUI.ChairUI_NodeElement chairUI_NodeElement in this.AllNodeElements_Both)
		{
			if (chairUI_NodeElement.Layer == this.m_CurrentLayer)
			{
				chairUI_NodeElement.Participating = false;
				if (num2 < 5 + num)
				{
					chairUI_NodeElement.Shuffle();
					num2++;
					chairUI_NodeElement.Participating = true;
				}
			}
		}
	}

	/// <summary>
	/// Builds the puzzle for the current layer. After shuffling, a random participating friendly
	/// node supplies MatchAddress, and a random participating enemy node is given that same
	/// address, so the correct pair is one friendly and one enemy node. Both filtered lists must be
	/// non-empty or the indexing throws. It also raises the post-process boost, adds 100 to the
	/// clock catch-up and restarts the layer timer.
	/// </summary>
	private void SetupNewPuzzle()
	{
		this.PostProcessEffectsBoost += 1f;
		this.ShuffleAndReset_AllNodes();
		List<PLLCChairUI.ChairUI_NodeElement> list = new List<PLLCChairUI.ChairUI_NodeElement>(this.AllNodeElements);
		list.RemoveAll((PLLCChairUI.ChairUI_NodeElement item) => item.Layer != this.m_CurrentLayer || !item.Participating);
		List<PLLCChairUI.ChairUI_NodeElement> list2 = new List<PLLCChairUI.ChairUI_NodeElement>(this.AllNodeElements_Enemy);
		list2.RemoveAll((PLLCChairUI.ChairUI_NodeElement item) => item.Layer != this.m_CurrentLayer || !item.Participating);
		PLLCChairUI.ChairUI_NodeElement chairUI_NodeElement = list[UnityEngine.Random.Range(0, list.Count)];
		PLLCChairUI.ChairUI_NodeElement chairUI_NodeElement2 = list2[UnityEngine.Random.Range(0, list2.Count)];
		this.MatchAddress = chairUI_NodeElement.Address;
		chairUI_NodeElement2.Address = (int)this.MatchAddress;
		this.m_ClockOverTime += 100f;
		this.NewLayerAddedTime = 0f;
	}

	/// <summary>
	/// Set in Start; GetCountdownTime falls back to 600 while it is null.
	/// </summary>
	public static PLLCChairUI Instance;

	/// <summary>
	/// Seconds left; decremented in Update during level two and set by SetCountdownTime.
	/// </summary>
	private float CountdownTime = 480f;

	/// <summary>
	/// Forces the first Update to apply a canvas render mode and scaler state.
	/// </summary>
	private bool firstFrameSetup = true;

	public Canvas MyCanvas;

	private CanvasScaler NonScaledUIRootScaler;

	private PLGraphicRaycaster GraphicRaycaster;

	private Color FriendlyColor;

	private Color EnemyColor;

	/// <summary>
	/// Template buttons for layer 0; even indices are friendly, odd enemy, and each is cloned for
	/// layers 1 to 8.
	/// </summary>
	public Button[] MainButtons;

	/// <summary>
	/// Layer 0's grid images; Start clones each for the other eight layers.
	/// </summary>
	public Image Grid;

	public Image Grid2;

	public GameObject ProgressRoot;

	public GameObject PhaseThreeRoot;

	public Image FillProgressBar;

	public Text FillProgressPercent;

	public Image RefillTimerBar;

	public Button FactionEndingButton;

	public Text FactionEnding_Name;

	public Text FactionEnding_Desc;

	public Button KeepItEndingButton;

	public Text KeepItEnding_Name;

	public Text KeepItEnding_Desc;

	public Button SpecialCase_HealOrDestroy_EndingButton;

	public Text SpecialCase_HealOrDestroy_Name;

	public Text SpecialCase_HealOrDestroy_Desc;

	/// <summary>
	/// Set by SetupEndingButtonsAndLabels: true for a syringe payload, false for the quest item or
	/// no payload.
	/// </summary>
	public bool SpecialCase_Ending_ShouldHeal;

	public Text Countdown;

	/// <summary>
	/// Reused by GetCountdownTimerString to format the countdown.
	/// </summary>
	private DateTime dt;

	/// <summary>
	/// Time of the last actual node clear; drives the one-second fast flash of the pips.
	/// </summary>
	private float LastClearOnePossibility_Time;

	/// <summary>
	/// Stops the master from sending game over more than once.
	/// </summary>
	private bool GameOverTriggered;

	/// <summary>
	/// All nodes from every layer in creation order: layer by layer, alternating friendly and enemy
	/// within each.
	/// </summary>
	private List<PLLCChairUI.ChairUI_NodeElement> AllNodeElements_Both = new List<PLLCChairUI.ChairUI_NodeElement>();

	/// <summary>
	/// Friendly nodes only, layer by layer.
	/// </summary>
	private List<PLLCChairUI.ChairUI_NodeElement> AllNodeElements = new List<PLLCChairUI.ChairUI_NodeElement>();

	private List<PLLCChairUI.ChairUI_NodeElement> AllNodeElements_Enemy = new List<PLLCChairUI.ChairUI_NodeElement>();

	/// <summary>
	/// Address of the correct friendly node for the current puzzle, held as an ObscuredInt; the
	/// chosen enemy node gets the same value.
	/// </summary>
	public ObscuredInt MatchAddress = 0;

	private float LastUISuccessInteractionTime;

	private float LastUIFailureInteractionTime;

	/// <summary>
	/// Material shared by every line drawn between nodes.
	/// </summary>
	public Material LineMaterial;

	/// <summary>
	/// Lets only the first OnLocalPlayerEntered reset the layer timer.
	/// </summary>
	private bool initialResetCompleted;

	/// <summary>
	/// One grid per layer, indexed by layer 0..8.
	/// </summary>
	private List<Image> LayerGrids = new List<Image>();

	private List<Image> LayerGrids2 = new List<Image>();

	public Image[] ErrorClearProgress;

	public Image[] ErrorClearProgressBG;

	/// <summary>
	/// Animation time for the node orbits; advances 0.25 per second plus whatever drains from
	/// m_ClockOverTime.
	/// </summary>
	private float m_Clock;

	/// <summary>
	/// Pending clock advance added by each new puzzle and drained quickly in Update.
	/// </summary>
	private float m_ClockOverTime;

	private float m_LayerFullSync_LastTime;

	private float m_SmoothProgress;

	private int m_CurrentLayer;

	public bool AutoToggleVRMode = true;

	public bool VRMode = true;

	/// <summary>
	/// Multiplies node line range and push distances in VR mode; 0.2 turns the 30-unit line range
	/// into 6.
	/// </summary>
	public float VRMode_CollisionAvoidanceScale = 0.2f;

	/// <summary>
	/// Calls to ClearOnePossibility since its last clear; shown by the filled pips.
	/// </summary>
	private int ClearOnePossibility_Counter;

	/// <summary>
	/// Rises by 1 per new puzzle and decays toward 0 at Time.deltaTime × 2 per frame while the
	/// canvas is shown.
	/// </summary>
	public float PostProcessEffectsBoost;

	/// <summary>
	/// Seconds since the last puzzle or layer drop; compared with GetNewLayerTime.
	/// </summary>
	private float NewLayerAddedTime;

	private string CountdownTimerString_CachedInternal;

	/// <summary>
	/// -1 so the first call formats the string.
	/// </summary>
	private int GetCountdownTimerString_LastFrame = -1;

	/// <summary>
	/// Frame guard so nodes update once per frame.
	/// </summary>
	private int LastFrameCompleted_LateUpdateAfterCameraOrientation = -1;

	/// <summary>
	/// One clickable address on one layer. It owns its button, label and image, draws fading lines
	/// to nearby nodes on its layer, pushes away from nodes that come too close, and colours itself
	/// for success, failure and clear feedback. Each instance is added to the static All list used
	/// for the neighbour search.
	/// </summary>
	public class ChairUI_NodeElement
	{
		/// <summary>
		/// True while any line, including one flagged to fade out, still targets node; a fading
		/// line therefore blocks a new one to the same node until it has been removed.
		/// </summary>
		private bool IsDrawingLineToTargetNode(PLLCChairUI.ChairUI_NodeElement node)
		{
			using (List<PLLCChairUI.ChairUI_NodeElement.LineToDrawInfo>.Enumerator enumerator = this.LineInfos.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PLLCChairUI.ChairUI_NodeElement.LineToDrawInfo item = enumerator.Current;
					if (item != null && item.TargetNode == node)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Destroys every line object at once, unlike ClearLinesToNode, which lets lines fade.
		/// </summary>
		public void ClearAndDestroyAllLines()
		{
			if (this.LineInfos.Count > 0)
			{
				foreach (PLLCChairUI.ChairUI_NodeElement.LineToDrawInfo lineToDrawInfo in this.LineInfos)
				{
					if (lineToDrawInfo != null)
					{
						UnityEngine.Object.Destroy(lineToDrawInfo.Renderer.gameObject);
						lineToDrawInfo.Renderer = null;
					}
				}
				this.LineInfos.Clear();
			}
		}

		/// <summary>
		/// Flags lines to node; Update shrinks their width and destroys each one once it falls
		/// under 0.01.
		/// </summary>
		private void ClearLinesToNode(PLLCChairUI.ChairUI_NodeElement node)
		{
			foreach (PLLCChairUI.ChairUI_NodeElement.LineToDrawInfo lineToDrawInfo in this.LineInfos)
			{
				if (lineToDrawInfo != null && lineToDrawInfo.TargetNode == node)
				{
					lineToDrawInfo.FlaggedForDestruction = true;
				}
			}
		}

		/// <summary>
		/// Captures the button's starting local position, scale and colour block as the rest state.
		/// Success (green), failure (red) and cleared (blue) blocks copy it with all four state
		/// colours set alike, so hovering or pressing doesn't change the feedback colour.
		/// </summary>
		public ChairUI_NodeElement(Button inButton, Text inLabel, int inLayer)
		{
			this.Button = inButton;
			this.Label = inLabel;
			this.Layer = inLayer;
			this.CanvasRend = inButton.GetComponent<CanvasRenderer>();
			this.CanvasRendLabel = inLabel.GetComponent<CanvasRenderer>();
			this.OriginalLocalPos = this.Button.transform.localPosition;
			this.OriginalLocalScale = this.Button.transform.localScale;
			this.OriginalColorBlock = this.Button.colors;
			this.SuccessColorBlock = this.OriginalColorBlock;
			this.FailureColorBlock = this.OriginalColorBlock;
			this.ClearedColorBlock = this.OriginalColorBlock;
			this.Image = this.Button.gameObject.GetComponent<Image>();
			this.Image.color = Color.black;
			this.SuccessColorBlock.normalColor = Color.green;
			this.SuccessColorBlock.selectedColor = this.SuccessColorBlock.normalColor;
			this.SuccessColorBlock.highlightedColor = this.SuccessColorBlock.normalColor;
			this.SuccessColorBlock.pressedColor = this.SuccessColorBlock.normalColor;
			this.FailureColorBlock.normalColor = Color.red;
			this.FailureColorBlock.selectedColor = this.FailureColorBlock.normalColor;
			this.FailureColorBlock.highlightedColor = this.FailureColorBlock.normalColor;
			this.FailureColorBlock.pressedColor = this.FailureColorBlock.normalColor;
			this.ClearedColorBlock.normalColor = Color.blue;
			this.ClearedColorBlock.selectedColor = this.ClearedColorBlock.normalColor;
			this.ClearedColorBlock.highlightedColor = this.ClearedColorBlock.normalColor;
			this.ClearedColorBlock.pressedColor = this.ClearedColorBlock.normalColor;
			// Registering here puts the node in every other node's neighbour search.
			PLLCChairUI.ChairUI_NodeElement.All.Add(this);
		}

		~ChairUI_NodeElement()
		{
			PLLCChairUI.ChairUI_NodeElement.All.Remove(this);
		}

		/// <summary>
		/// True when both nodes had a successful click within the last time seconds; after a
		/// correct click the friendly node and its enemy copy both qualify, which links them across
		/// sides.
		/// </summary>
		private bool Matches_SpecialCase_SuccessNodes(PLLCChairUI.ChairUI_NodeElement a, PLLCChairUI.ChairUI_NodeElement b, float time = 2f)
		{
			return Time.time - a.LastUISuccessInteractionTime < time && Time.time - b.LastUISuccessInteractionTime < time;
		}

		/// <summary>
		/// Hides a node outside the visible layers by turning off its button, label and image
		/// components; its lines and position are left as they are.
		/// </summary>
		public void DisabledUpdate(PLLCChairUI ui, float myTime)
		{
			if (this.Button.enabled)
			{
				this.Button.enabled = false;
			}
			if (this.Label.enabled)
			{
				this.Label.enabled = false;
			}
			if (this.Image.enabled)
			{
				this.Image.enabled = false;
			}
		}

		/// <summary>
		/// Per-frame node animation: computes an orbit target, fades alpha, gates clicking, draws
		/// and fades lines to neighbours, applies the collision push, eases position and scale, and
		/// picks the feedback colour.
		/// </summary>
		public void Update(PLLCChairUI ui, float myTime)
		{
			if (!this.Label.enabled)
			{
				this.Label.enabled = true;
			}
			if (!this.Image.enabled)
			{
				this.Image.enabled = true;
			}
			Vector3 desiredNodeLocalOffset = this.OriginalLocalPos;
			Vector3 b = this.OriginalLocalScale;
			if (!this.MatchedAlready)
			{
				// Orbit layout from the node's list index k (UpdateCounter_PerType): angle 45 + k
				// × about 6 degrees, radius about 180 shifted by k mod 4 to 250, 110, 320 or 180.
				// For k = 5 that is an angle near 75 degrees and a radius near 110. The small sine
				// and cosine terms wobble these over myTime.
				float num = 6f + Mathf.Sin(myTime * 0.2f + (float)PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType) * 0.35f;
				float z = 45f + Mathf.Cos(myTime * 0.1f + (float)PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType) * 0.75f;
				float num2 = 180f + Mathf.Sin(myTime * 0.3f + (float)PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType) * 10f;
				if (PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType % 4 == 0)
				{
					num2 += 70f;
				}
				if (PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType % 4 == 1)
				{
					num2 -= 70f;
				}
				if (PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType % 4 == 2)
				{
					num2 += 140f;
				}
				// For three seconds after a success the node moves to a tighter ring of radius 100
				// with 5-degree spacing, timed by Time.time rather than myTime.
				if (Time.time - this.LastUISuccessInteractionTime < 3f)
				{
					num = 5f;
					z = 45f + Mathf.Cos(Time.time * 0.1f + (float)PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType) * 0.75f;
					num2 = 100f;
				}
				desiredNodeLocalOffset = Quaternion.Euler(0f, 0f, z + (float)PLLCChairUI.ChairUI_NodeElement.UpdateCounter_PerType * num) * Vector3.up * num2;
				// Enemy offsets are mirrored through the centre, so enemy nodes sit opposite the
				// friendly ones; both are then lowered by 50.
				if (this.EnemyNode)
				{
					desiredNodeLocalOffset *= -1f;
				}
				desiredNodeLocalOffset -= Vector3.up * 50f;
				// Alpha rises at 0.25 per second on the current layer, four seconds to full, and
				// falls at 0.8 per second elsewhere, but holds for one second after a success or
				// failure click.
				if (ui.m_CurrentLayer == this.Layer && !PLLCChair.Instance.Triggered_LevelThree)
				{
					this.Alpha += Time.deltaTime * 0.25f;
				}
				else if (Time.time - this.LastUISuccessInteractionTime > 1f && Time.time - this.LastUIFailureInteractionTime > 1f)
				{
					this.Alpha -= Time.deltaTime * 0.8f;
				}
				this.Alpha = Mathf.Clamp01(this.Alpha);
				this.CanvasRend.SetAlpha(this.Alpha);
				this.CanvasRendLabel.SetAlpha(this.Alpha);
				// Deeper layers are pulled in to 20 percent of the offset at half scale and
				// shallower ones pushed out 1.5 times, matching the grid zoom in
				// PLLCChairUI.Update.
				if (ui.m_CurrentLayer < this.Layer)
				{
					desiredNodeLocalOffset *= 0.2f;
					b *= 0.5f;
				}
				else if (ui.m_CurrentLayer > this.Layer)
				{
					desiredNodeLocalOffset *= 1.5f;
					b *= 1.5f;
				}
				// The button object stays active while any alpha remains, but clicking is enabled
				// only at 0.99 or more.
				if (this.Alpha > 0f)
				{
					PLGlobal.SafeGameObjectSetActive(this.Button.gameObject, true);
				}
				else
				{
					PLGlobal.SafeGameObjectSetActive(this.Button.gameObject, false);
				}
				if (this.Alpha >= 0.99f)
				{
					if (!this.Button.enabled)
					{
						this.Button.enabled = true;
					}
				}
				else if (this.Button.enabled)
				{
					this.Button.enabled = false;
				}
			}
			// Neighbour pass over every registered node; only other active nodes on the same layer
			// count.
			GameObject gameObject = PLStandaloneInputModule.Instance.GameObjectUnderPointer();
			foreach (PLLCChairUI.ChairUI_NodeElement chairUI_NodeElement in PLLCChairUI.ChairUI_NodeElement.All)
			{
				if (chairUI_NodeElement != null && chairUI_NodeElement != this && this.Button != null && this.Button.gameObject.activeSelf && chairUI_NodeElement.Button != null && chairUI_NodeElement.Button.gameObject.activeSelf && chairUI_NodeElement.Layer == this.Layer)
				{
					float sqrMagnitude = (chairUI_NodeElement.Button.transform.position - this.Button.transform.position).sqrMagnitude;
					bool flag = this.IsDrawingLineToTargetNode(chairUI_NodeElement);
					// Pairs that both succeeded within the last second are linked whatever their
					// distance, side or layer.
					bool flag2 = this.Matches_SpecialCase_SuccessNodes(this, chairUI_NodeElement, 1f);
					// Range factor: 1.25 when the pointer is over the other node, then scaled by
					// VRMode_CollisionAvoidanceScale in VR. At factor 1 lines form within 30
					// units, pushing starts within 13 and strengthens within 7.
					float num3 = 1f;
					if (gameObject == chairUI_NodeElement.Button.gameObject)
					{
						num3 = 1.25f;
					}
					if (ui.VRMode)
					{
						num3 *= ui.VRMode_CollisionAvoidanceScale;
					}
					float num4 = 30f * num3;
					if ((sqrMagnitude < num4 * num4 || flag2) && ui.MyCanvas.enabled && (chairUI_NodeElement.Layer == ui.m_CurrentLayer || flag2))
					{
						// New lines join only nodes of the same side, unless the pair just
						// succeeded; the line object is a child of this button, starts at zero
						// width and grows in the loop below.
						if ((chairUI_NodeElement.EnemyNode == this.EnemyNode || flag2) && !flag)
						{
							GameObject gameObject2 = new GameObject("Line", new Type[]
							{
								typeof(LineRenderer)
							});
							gameObject2.layer = 5;
							gameObject2.tag = "PlanetIgnoreCameraSorting";
							gameObject2.transform.SetParent(this.Button.transform, false);
							PLLCChairUI.ChairUI_NodeElement.LineToDrawInfo lineToDrawInfo = new PLLCChairUI.ChairUI_NodeElement.LineToDrawInfo();
							lineToDrawInfo.TargetNode = chairUI_NodeElement;
							lineToDrawInfo.Renderer = gameObject2.GetComponent<LineRenderer>();
							lineToDrawInfo.Renderer.widthMultiplier = 0f;
							lineToDrawInfo.Renderer.sharedMaterial = ui.LineMaterial;
							this.LineInfos.Add(lineToDrawInfo);
						}
						float num5 = 13f * num3;
						float num6 = 7f * num3;
						// Push strength grows as nodes close in: at factor 1 and distance 5, the
						// outer push is (13 − 5) × 1.5 = 12 and the inner (7 − 5) × 2 = 4, 16
						// units per second in all. Projecting onto the UI camera plane keeps the
						// push on screen.
						if (sqrMagnitude < num5 * num5)
						{
							float num7 = Mathf.Sqrt(sqrMagnitude);
							Vector3 normalized = (this.Button.transform.position - chairUI_NodeElement.Button.transform.position).normalized;
							Vector3 vector = normalized * Mathf.Min(num5, num5 - num7) * 1.5f * num3;
							vector = Vector3.ProjectOnPlane(vector, PLCameraSystem.Instance.UICamera.transform.forward);
							this.CollisionOffset += vector * Time.deltaTime;
							if (sqrMagnitude < num6 * num6)
							{
								Vector3 normalized2 = (this.Button.transform.position - chairUI_NodeElement.Button.transform.position).normalized;
								Vector3 vector2 = normalized2 * Mathf.Min(num6, num6 - num7) * 2f * num3;
								vector2 = Vector3.ProjectOnPlane(vector2, PLCameraSystem.Instance.UICamera.transform.forward);
								this.CollisionOffset += vector2 * Time.deltaTime;
							}
						}
					}
					else
					{
						// Nodes out of range, on another layer or while the canvas is hidden get
						// their lines faded rather than removed at once.
						this.ClearLinesToNode(chairUI_NodeElement);
					}
				}
			}
			bool flag3 = false;
			// Updates every line; endpoints are 10 units in front of each button along its local
			// forward axis.
			foreach (PLLCChairUI.ChairUI_NodeElement.LineToDrawInfo lineToDrawInfo2 in this.LineInfos)
			{
				bool flag4 = this.Matches_SpecialCase_SuccessNodes(this, lineToDrawInfo2.TargetNode, 3f);
				lineToDrawInfo2.Renderer.SetPosition(0, this.Button.transform.TransformPoint(Vector3.forward * 10f));
				lineToDrawInfo2.Renderer.SetPosition(1, lineToDrawInfo2.TargetNode.Button.transform.TransformPoint(Vector3.forward * 10f));
				lineToDrawInfo2.DistSq = (lineToDrawInfo2.Renderer.GetPosition(0) - lineToDrawInfo2.Renderer.GetPosition(1)).sqrMagnitude;
				// Green for a pair that succeeded in the last three seconds, otherwise the side's
				// colour, all scaled by this node's alpha.
				if (flag4)
				{
					lineToDrawInfo2.Renderer.startColor = Color.green * this.Alpha;
				}
				else if (this.EnemyNode)
				{
					lineToDrawInfo2.Renderer.startColor = ui.EnemyColor * this.Alpha;
				}
				else
				{
					lineToDrawInfo2.Renderer.startColor = ui.FriendlyColor * this.Alpha;
				}
				if (!lineToDrawInfo2.FlaggedForDestruction)
				{
					if (!flag4)
					{
						// Width target is 0.7 minus up to 0.6 by squared length: 200 gives 0.4,
						// 400 or more gives 0.1. Short lines are also brightened toward white by
						// up to 0.3: squared length 100 gives 0.2. VR multiplies the width by
						// 0.02.
						float num8 = 0.7f - Mathf.Clamp(lineToDrawInfo2.DistSq * 0.0015f, 0f, 0.6f);
						if (ui.VRMode)
						{
							num8 *= 0.02f;
						}
						lineToDrawInfo2.Renderer.widthMultiplier = Mathf.Lerp(lineToDrawInfo2.Renderer.widthMultiplier, num8, Time.deltaTime * 0.5f);
						lineToDrawInfo2.Renderer.startColor = Color.Lerp(lineToDrawInfo2.Renderer.startColor, Color.white, 0.3f - Mathf.Clamp(lineToDrawInfo2.DistSq * 0.001f, 0f, 0.3f));
					}
					else
					{
						// Success lines aim for width 0.5, 0.01 in VR, and ease in twice as fast.
						float num9 = 0.5f;
						if (ui.VRMode)
						{
							num9 *= 0.02f;
						}
						lineToDrawInfo2.Renderer.widthMultiplier = Mathf.Lerp(lineToDrawInfo2.Renderer.widthMultiplier, num9, Time.deltaTime);
					}
				}
				else
				{
					lineToDrawInfo2.Renderer.widthMultiplier = Mathf.Lerp(lineToDrawInfo2.Renderer.widthMultiplier, 0f, Time.deltaTime * 1.5f);
				}
				lineToDrawInfo2.Renderer.endColor = lineToDrawInfo2.Renderer.startColor;
				// A flagged line is destroyed once its width falls under 0.01; removal from
				// LineInfos waits until after the loop because the list is being enumerated.
				if (lineToDrawInfo2.FlaggedForDestruction && lineToDrawInfo2.Renderer.widthMultiplier < 0.01f)
				{
					UnityEngine.Object.Destroy(lineToDrawInfo2.Renderer.gameObject);
					lineToDrawInfo2.Renderer = null;
					flag3 = true;
				}
			}
			if (flag3)
			{
				this.LineInfos.RemoveAll((PLLCChairUI.ChairUI_NodeElement.LineToDrawInfo item) => item.Renderer == null);
			}
			// The collision push decays slowly toward zero and is turned into this button's local
			// space before being added to the orbit target; z is forced to 0 to keep the node in
			// the canvas plane.
			this.CollisionOffset = Vector3.Lerp(this.CollisionOffset, Vector3.zero, Time.deltaTime * 0.1f);
			Vector3 b2 = this.Button.transform.InverseTransformDirection(this.CollisionOffset);
			this.Button.transform.localPosition = Vector3.Lerp(this.Button.transform.localPosition, desiredNodeLocalOffset + b2, Time.deltaTime * 1.5f);
			this.Button.transform.localPosition = new Vector3(this.Button.transform.localPosition.x, this.Button.transform.localPosition.y, 0f);
			this.Button.transform.localScale = Vector3.Lerp(this.Button.transform.localScale, b, Time.deltaTime * 1.5f);
			// Colour priority: clear flash for one second, then success green for three, then
			// failure red for three, else the original block with the image white when clickable
			// and black when not. Image colours are scaled by alpha.
			if (Time.time - this.AffectedBy_ClearOnePossibility_Time < 1f)
			{
				Color color = Color.Lerp(Color.blue, Color.white, Mathf.Sin(Time.time * 22f) * 0.5f + 0.5f);
				this.ClearedColorBlock.normalColor = color;
				this.ClearedColorBlock.selectedColor = this.ClearedColorBlock.normalColor;
				this.ClearedColorBlock.highlightedColor = this.ClearedColorBlock.normalColor;
				this.ClearedColorBlock.pressedColor = this.ClearedColorBlock.normalColor;
				this.Button.colors = this.ClearedColorBlock;
				this.Image.color = color * this.Alpha;
			}
			else if (Time.time - this.LastUISuccessInteractionTime < 3f)
			{
				this.Button.colors = this.SuccessColorBlock;
				this.Image.color = Color.green * this.Alpha;
			}
			else if (Time.time - this.LastUIFailureInteractionTime < 3f)
			{
				this.Button.colors = this.FailureColorBlock;
				this.Image.color = Color.red * this.Alpha;
			}
			else
			{
				this.Button.colors = this.OriginalColorBlock;
				if (this.Button.enabled)
				{
					this.Image.color = Color.white * this.Alpha;
				}
				else
				{
					this.Image.color = Color.black * this.Alpha;
				}
			}
			this.UpdateLabel();
		}

		/// <summary>
		/// Picks a four-digit address from 1000 to 9999, retrying up to 100 times to avoid one
		/// already in UsedAddresses; after 100 misses the duplicate is kept. The result is recorded
		/// either way.
		/// </summary>
		public void Shuffle()
		{
			this.Address = UnityEngine.Random.Range(1000, 10000);
			int num = 0;
			while (PLLCChairUI.ChairUI_NodeElement.UsedAddresses.Contains(this.Address) && num < 100)
			{
				this.Address = UnityEngine.Random.Range(1000, 10000);
				num++;
			}
			PLLCChairUI.ChairUI_NodeElement.UsedAddresses.Add(this.Address);
		}

		/// <summary>
		/// Rewrites the label text only when the address or participation changed: the address
		/// while participating, "x" otherwise. During feedback windows the label is black; outside
		/// them it returns to OriginalColor.
		/// </summary>
		public void UpdateLabel()
		{
			if (this.Address_InLabel != this.Address || this.Participating_InLabel != this.Participating)
			{
				this.Address_InLabel = this.Address;
				this.Participating_InLabel = this.Participating;
				if (this.Participating)
				{
					this.Label.text = this.Address.ToString();
				}
				else
				{
					this.Label.text = "x";
				}
				this.Label.color = PLInGameUI.FromAlpha(this.Label.color, this.Participating ? 1f : 0.5f);
			}
			if (Time.time - this.LastUIFailureInteractionTime < 3f || Time.time - this.LastUISuccessInteractionTime < 3f || Time.time - this.AffectedBy_ClearOnePossibility_Time < 1f)
			{
				this.Label.color = Color.black;
				return;
			}
			this.Label.color = this.OriginalColor;
		}

		/// <summary>
		/// Called at the start of each shuffle, so uniqueness holds only within one puzzle.
		/// </summary>
		public static void ResetUsedAddresses()
		{
			PLLCChairUI.ChairUI_NodeElement.UsedAddresses.Clear();
		}

		public Button Button;

		public Text Label;

		public Image Image;

		private CanvasRenderer CanvasRend;

		private CanvasRenderer CanvasRendLabel;

		/// <summary>
		/// Four-digit value from Shuffle, or MatchAddress for the chosen enemy node.
		/// </summary>
		public int Address;

		/// <summary>
		/// -1 differs from any shuffled address, so the first UpdateLabel writes the text.
		/// </summary>
		public int Address_InLabel = -1;

		public bool Participating_InLabel;

		/// <summary>
		/// Layer index 0..8 given to the constructor.
		/// </summary>
		public int Layer = -1;

		public bool EnemyNode;

		public bool MatchedAlready;

		/// <summary>
		/// -10 keeps the three-second feedback windows closed at game start.
		/// </summary>
		public float LastUISuccessInteractionTime = -10f;

		public float LastUIFailureInteractionTime = -10f;

		/// <summary>
		/// False for nodes beyond the layer's cap or cleared by ClearOnePossibility; only
		/// participating nodes can be picked for the match.
		/// </summary>
		public bool Participating;

		private List<PLLCChairUI.ChairUI_NodeElement.LineToDrawInfo> LineInfos = new List<PLLCChairUI.ChairUI_NodeElement.LineToDrawInfo>();

		public float AffectedBy_ClearOnePossibility_Time;

		/// <summary>
		/// Accumulated push from close neighbours in world space; decays in Update.
		/// </summary>
		public Vector3 CollisionOffset;

		public Color OriginalColor;

		/// <summary>
		/// Fade level 0..1 applied to both canvas renderers and to line and image colours.
		/// </summary>
		private float Alpha;

		private Vector3 OriginalLocalPos;

		private Vector3 OriginalLocalScale;

		private ColorBlock ClearedColorBlock;

		private ColorBlock SuccessColorBlock;

		private ColorBlock FailureColorBlock;

		private ColorBlock OriginalColorBlock;

		/// <summary>
		/// Every constructed node on all layers; each node's Update searches it for neighbours.
		/// </summary>
		private static List<PLLCChairUI.ChairUI_NodeElement> All = new List<PLLCChairUI.ChairUI_NodeElement>();

		/// <summary>
		/// Addresses handed out since the last ResetUsedAddresses.
		/// </summary>
		private static List<int> UsedAddresses = new List<int>();

		/// <summary>
		/// Shared index set by PLLCChairUI before each node update; drives the orbit layout.
		/// </summary>
		public static int UpdateCounter_PerType = 0;

		/// <summary>
		/// One line from its owner node to TargetNode; DistSq is the squared distance between its
		/// endpoints from the last update.
		/// </summary>
		private class LineToDrawInfo
		{
			public LineRenderer Renderer;

			public PLLCChairUI.ChairUI_NodeElement TargetNode;

			public bool FlaggedForDestruction;

			public float DistSq;
		}
	}
}
