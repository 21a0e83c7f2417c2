/*
 * Runs a networked ship oven where a player picks a recipe button, every client starts the same
 * timed cook from the sender's server timestamps, and the owner later takes the biscuit, which is
 * graded by how close the cook progress was to the recipe's target midpoint. Update drives each
 * frame: it builds the world-space UI on first need, lays out one button per recipe slot item,
 * derives cookAlpha from estimated server time, and switches the biscuit model, particles, lights
 * and sounds. Taking a biscuit sends an RPC to the master client, which adds the item to the
 * owner's inventory and opens a three-second result display. Cook times, owner, supply and last
 * cook time are kept in step through OnPhotonSerializeView, with int.MinValue times meaning no
 * cook has happened yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PLFluffyOven : PLMonoBehaviour
{
	protected override void Start()
	{
		base.Start();
		// Random direction used as the Euler rotation rate of the spinning biscuit model;
		// Server_RequestBiscuit picks a new one for each cook.
		this.RandDir = UnityEngine.Random.onUnitSphere;
		// Registration here is paired with UnregisterOven in OnDestroy.
		PLGameStatic.Instance.RegisterOven(this);
		// If neither this lookup nor the PLShipConnection fallback finds a ship, MyShipInfo stays
		// null, Update returns at once every frame and Server_RequestBiscuit ignores every
		// request.
		this.MyShipInfo = base.GetComponentInParent<PLShipInfo>();
		if (this.MyShipInfo == null)
		{
			PLShipConnection componentInParent = base.GetComponentInParent<PLShipConnection>();
			if (componentInParent != null)
			{
				this.MyShipInfo = componentInParent.MyShip;
			}
		}
		// EmissionModule is a struct handle onto its particle system, so setting enabled on these
		// cached copies in Update still switches emission on the real systems.
		this.cookingPSs_Emms = new ParticleSystem.EmissionModule[this.CookingParticleSystems.Length];
		for (int i = 0; i < this.CookingParticleSystems.Length; i++)
		{
			this.cookingPSs_Emms[i] = this.CookingParticleSystems[i].emission;
		}
	}

	public int GetFoodBaseMatterSupply()
	{
		return this.FoodBaseMatterSupply;
	}

	public void OnWarp()
	{
		// Refills the supply to its maximum, which is 100 unless changed elsewhere.
		this.FoodBaseMatterSupply = this.FoodBaseMatterSupplyMax;
	}

	public PLPawnItem_Food GetInternalItemInfo()
	{
		return this.InternalBiscuitVisualInfo;
	}

	/// <summary>
	/// Acts only when the local player owns the current cook. It grades the biscuit from the
	/// current cookAlpha, plays the matching sound, reports the result to PLServer and asks the
	/// master client to grant the item. Clearing shouldPlayFail first stops Update from playing the
	/// fail sound when the biscuit model is removed afterwards.
	/// </summary>
	public void LocalPlayerTakeBiscuit()
	{
		this.hasCooked = false;
		this.shouldPlayFail = false;
		if (this.CurrentProducingModule != null && this.CurrentProducingBiscuit_Owner != null && (int)PLNetworkManager.Instance.LocalPlayerID == this.CurrentProducingBiscuit_Owner.GetPlayerID())
		{
			int biscuitCookedLevel = this.GetBiscuitCookedLevel(this.GetCookedTimingOffset());
			// Grades 1 (undercooked) and 3 (overcooked) share the fail sound, 2 gets the perfect
			// sound and 0 the plain cooked sound.
			switch(biscuitCookedLevel)
			{
				case 1:
				case 3:
					PLMusic.PostEvent("play_sx_biscuit_cook_fail", base.gameObject);
					this.shouldPlayFail = false;
					this.hasCooked = false;
					break;
				case 2:
					PLMusic.PostEvent("play_sx_biscuit_cook_perfect", base.gameObject);
					this.shouldPlayFail = false;
					this.hasCooked = false;
					break;
				case 0:
					PLMusic.PostEvent("play_sx_biscuit_cook_cooked", base.gameObject);
					this.shouldPlayFail = false;
					this.hasCooked = false;
					break;
			}
			if (PLServer.Instance != null)
			{
				if (biscuitCookedLevel == 2)
				{
					PLServer.Instance.PerfectBiscuitCompleted();
				}
				else
				{
					PLServer.Instance.NonPerfectBiscuitCompleted();
				}
			}
			// The master client keeps the owner so that its own ServerTakeBiscuit call still
			// matches the player id. Other clients clear the owner at once and stamp the time, so
			// OnPhotonSerializeView does not restore the old owner for four seconds.
			if (!PhotonNetwork.isMasterClient)
			{
				this.CurrentProducingBiscuit_Owner = null;
				this.LastLocalTakeBiscuitTime = Time.time;
			}
			// Turns progress back into seconds for the result display, e.g. cookAlpha 0.5 with a
			// 4000 ms cook gives 0.5 * 4000 * 0.001 = 2.0 s.
			this.LastCookTimeInSeconds = (float)((double)this.cookAlpha * (double)this.CurrentProducingModule.GetCookDurationMs() * 0.001);
			base.photonView.RPC("ServerTakeBiscuit", PhotonTargets.MasterClient, new object[]
			{
				(int)PLNetworkManager.Instance.LocalPlayerID,
				biscuitCookedLevel,
				this.LastCookTimeInSeconds
			});
		}
	}

	public float GetCookedTimingOffset()
	{
		// Distance of the progress from the recipe's target point, e.g. cookAlpha 0.63 with
		// midpoint 0.6 gives 0.03. CurrentProducingModule is dereferenced without a check, so a
		// recipe must be set.
		return Mathf.Abs(this.cookAlpha - this.CurrentProducingModule.GetCookedTimingOffsetMidpoint());
	}

	/// <summary>
	/// Grades 2 and 0 depend only on distance from the midpoint; past the cooked band, the side of
	/// the midpoint picks 1 or 3. With midpoint 0.6, perfect limit 0.05 and cooked limit 0.15:
	/// cookAlpha 0.63 gives 2, 0.7 gives 0, 0.4 gives 1 and 0.8 gives 3. With no module the result
	/// is 0.
	/// </summary>
	public int GetBiscuitCookedLevel(float timingOffset)
	{
		int result = 0;
		if (this.CurrentProducingModule != null)
		{
			if (timingOffset < this.CurrentProducingModule.GetPerfectlyCookedMaxTimingOffset())
			{
				result = 2;
			}
			else if (timingOffset < this.CurrentProducingModule.GetCookedMaxTimingOffset())
			{
				result = 0;
			}
			else if (this.cookAlpha < this.CurrentProducingModule.GetCookedTimingOffsetMidpoint())
			{
				result = 1;
			}
			else
			{
				result = 3;
			}
		}
		return result;
	}

	public string GetBiscuitCookedLevel_String()
	{
		return PLFluffyOven.GetBiscuitCookedLevel_String(this.GetBiscuitCookedLevel(this.GetCookedTimingOffset()));
	}

	/// <summary>
	/// Labels for the four grades. Any other value gives an empty string.
	/// </summary>
	public static string GetBiscuitCookedLevel_String(int biscuitLevel)
	{
		switch(biscuitLevel)
		{
		case 0:
			return "Cooked";
		case 1:
			return "Undercooked";
		case 2:
			return "Perfectly Cooked";
		case 3:
			return "Overcooked";
		default:
			return "";
		}
	}

	/// <summary>
	/// Runs where the RPC is targeted at the master client and acts only if the caller still owns
	/// the cook. The grade and time come from the caller's arguments and are not worked out again
	/// here.
	/// </summary>
	[PunRPC]
	public void ServerTakeBiscuit(int playerID, int biscuitLevel, float lastCookTimeInSeconds)
	{
		if (this.CurrentProducingModule != null && this.CurrentProducingBiscuit_Owner != null && playerID == this.CurrentProducingBiscuit_Owner.GetPlayerID())
		{
			// The inventory entry gets the next value of the PLServer counter as its id, which is
			// then incremented, plus the module's biscuit type and the caller's grade.
			this.CurrentProducingBiscuit_Owner.MyInventory.UpdateItem(PLServer.Instance.PawnInvItemIDCounter++, 5, (int)this.CurrentProducingModule.GetBiscuitTypeToProduce(), biscuitLevel, -1);
			this.CurrentProducingBiscuit_Owner = null;
			this.LastCookTimeInSeconds = lastCookTimeInSeconds;
			if (PLServer.Instance != null)
			{
				// Moving EndTime three seconds ahead, with the owner now null, sends Update into
				// its result-display branch for that span. ReadyToStartCook then waits one more
				// second, so a new cook is accepted about four seconds after the take.
				this.CurrentProducingBiscuit_EndTime = PLServer.Instance.GetEstimatedServerMs() + 3000;
			}
		}
	}

	public PLPlayer GetCurrentProducingBiscuitOwner()
	{
		return this.CurrentProducingBiscuit_Owner;
	}

	private void OnDestroy()
	{
		// Pairs with RegisterOven in Start so the static registry does not keep a destroyed oven.
		PLGameStatic.Instance.UnregisterOven(this);
	}

	/// <summary>
	/// Builds every UI element under MyShipUIRootTransform in one pass. Update calls it only when
	/// that root is first created, so all of these fields are null until the first powered
	/// first-person frame. The parts are a 440x440 recipe panel, a 300-wide progress bar at
	/// ProgressUI_RootTransform, a countdown over the biscuit and a 400-wide supply bar at
	/// SupplyUI_RootTransform.
	/// </summary>
	private void SetupOvenUI()
	{
		GameObject gameObject = new GameObject("OvenUIBG", new Type[]
		{
			typeof(Image)
		});
		gameObject.transform.SetParent(this.MyShipUIRootTransform.transform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		this.OvenUIBG = gameObject.GetComponent<Image>();
		this.OvenUIBG.sprite = PLGlobal.Instance.TabFillSprite;
		this.OvenUIBG.rectTransform.anchoredPosition3D = this.OvenUIBG.transform.localPosition;
		this.OvenUIBG.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 440f);
		this.OvenUIBG.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 440f);
		this.OvenUIBG.type = Image.Type.Sliced;
		this.OvenUIBG.color = Color.black;
		// Dark backing for the progress bar. It is not under ProgressFillUIRoot, so the mirror
		// flip in Update does not apply to it.
		GameObject gameObject2 = new GameObject("ProgressUIBG", new Type[]
		{
			typeof(Image)
		});
		gameObject2.transform.SetParent(this.MyShipUIRootTransform.transform);
		gameObject2.transform.position = this.ProgressUI_RootTransform.transform.position;
		gameObject2.transform.localRotation = Quaternion.identity;
		gameObject2.transform.localScale = Vector3.one;
		Image component = gameObject2.GetComponent<Image>();
		component.sprite = PLGlobal.Instance.TabFillSprite;
		component.rectTransform.anchoredPosition3D = component.transform.localPosition;
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300f);
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		component.color = Color.black;
		component.type = Image.Type.Sliced;
		// Has no graphic of its own. It groups the bar texts, bands, fill and marker so Update can
		// mirror them all with one scale.
		GameObject gameObject3 = new GameObject("ProgressFillUIRoot");
		gameObject3.transform.SetParent(this.MyShipUIRootTransform.transform);
		gameObject3.transform.position = this.ProgressUI_RootTransform.transform.position;
		gameObject3.transform.localRotation = Quaternion.identity;
		gameObject3.transform.localScale = Vector3.one;
		this.ProgressFillUIRoot = gameObject3.transform;
		GameObject gameObject4 = new GameObject("ProgressFillBGText", new Type[]
		{
			typeof(Text)
		});
		gameObject4.transform.SetParent(gameObject3.transform);
		gameObject4.transform.localPosition = Vector3.zero;
		gameObject4.transform.localRotation = Quaternion.identity;
		gameObject4.transform.localScale = Vector3.one;
		this.ProgressFillBGText = gameObject4.GetComponent<Text>();
		this.ProgressFillBGText.rectTransform.anchoredPosition3D = this.ProgressFillBGText.transform.localPosition;
		this.ProgressFillBGText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 180f);
		this.ProgressFillBGText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 40f);
		this.ProgressFillBGText.font = PLGlobal.Instance.MainFont;
		this.ProgressFillBGText.fontSize = 11;
		this.ProgressFillBGText.alignment = TextAnchor.MiddleLeft;
		this.ProgressFillBGText.rectTransform.pivot = new Vector2(0.5f, 0.5f);
		// Sets the status text 30 units left of the bar group's centre.
		this.ProgressFillBGText.rectTransform.localPosition -= new Vector3(30f, 0f);
		this.ProgressFillBGText.color = Color.white;
		GameObject gameObject5 = new GameObject("CountdownText", new Type[]
		{
			typeof(Text)
		});
		gameObject5.transform.SetParent(this.MyShipUIRootTransform.transform);
		gameObject5.transform.localPosition = Vector3.zero;
		gameObject5.transform.localRotation = Quaternion.identity;
		gameObject5.transform.localScale = Vector3.one;
		this.CountdownText = gameObject5.GetComponent<Text>();
		this.CountdownText.rectTransform.anchoredPosition3D = this.CountdownText.transform.localPosition;
		this.CountdownText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 180f);
		this.CountdownText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 90f);
		this.CountdownText.font = PLGlobal.Instance.MainFontBold;
		this.CountdownText.fontSize = 55;
		this.CountdownText.alignment = TextAnchor.MiddleCenter;
		this.CountdownText.rectTransform.pivot = new Vector2(0.5f, 0.5f);
		// Placed at the biscuit model's world position, outside the flipped bar group, which is
		// why Update mirrors it on its own.
		this.CountdownText.rectTransform.position = this.BiscuitVisuals_RootTransform.transform.position;
		this.CountdownText.color = Color.white;
		GameObject gameObject6 = new GameObject("ProgressFill_TimeTargetText", new Type[]
		{
			typeof(Text)
		});
		gameObject6.transform.SetParent(gameObject3.transform);
		gameObject6.transform.localPosition = Vector3.zero;
		gameObject6.transform.localRotation = Quaternion.identity;
		gameObject6.transform.localScale = Vector3.one;
		this.ProgressFill_TimeTargetText = gameObject6.GetComponent<Text>();
		this.ProgressFill_TimeTargetText.rectTransform.anchoredPosition3D = this.ProgressFill_TimeTargetText.transform.localPosition;
		this.ProgressFill_TimeTargetText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 250f);
		this.ProgressFill_TimeTargetText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		this.ProgressFill_TimeTargetText.font = PLGlobal.Instance.MainFontBold;
		this.ProgressFill_TimeTargetText.fontSize = 16;
		this.ProgressFill_TimeTargetText.alignment = TextAnchor.MiddleRight;
		this.ProgressFill_TimeTargetText.rectTransform.pivot = new Vector2(0.5f, 0.5f);
		this.ProgressFill_TimeTargetText.color = Color.red;
		// Cooked band, sized and moved each cooking frame by Update. Its width is the full cooked
		// tolerance on both sides of the midpoint.
		GameObject gameObject7 = new GameObject("ProgressFillUIImage_Cook", new Type[]
		{
			typeof(Image)
		});
		gameObject7.transform.SetParent(gameObject3.transform);
		gameObject7.transform.localPosition = Vector3.zero;
		gameObject7.transform.localRotation = Quaternion.identity;
		gameObject7.transform.localScale = Vector3.one;
		this.ProgressFillUIImage_Cook = gameObject7.GetComponent<Image>();
		this.ProgressFillUIImage_Cook.sprite = PLGlobal.Instance.TabFillSprite;
		this.ProgressFillUIImage_Cook.rectTransform.anchoredPosition3D = this.ProgressFillUIImage_Cook.transform.localPosition;
		this.ProgressFillUIImage_Cook.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 30f);
		this.ProgressFillUIImage_Cook.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
		this.ProgressFillUIImage_Cook.type = Image.Type.Sliced;
		this.ProgressFillUIImage_Cook.rectTransform.pivot = new Vector2(0.5f, 0.5f);
		this.ProgressFillUIImage_Cook.color = new Color(0f, 0.7f, 0f);
		// Perfect band. It is created after the cooked band, so it draws on top of it as the
		// narrower bright centre.
		GameObject gameObject8 = new GameObject("ProgressFillUIImage_PerfectCook", new Type[]
		{
			typeof(Image)
		});
		gameObject8.transform.SetParent(gameObject3.transform);
		gameObject8.transform.localPosition = Vector3.zero;
		gameObject8.transform.localRotation = Quaternion.identity;
		gameObject8.transform.localScale = Vector3.one;
		this.ProgressFillUIImage_PerfectCook = gameObject8.GetComponent<Image>();
		this.ProgressFillUIImage_PerfectCook.sprite = PLGlobal.Instance.TabFillSprite;
		this.ProgressFillUIImage_PerfectCook.rectTransform.anchoredPosition3D = this.ProgressFillUIImage_PerfectCook.transform.localPosition;
		this.ProgressFillUIImage_PerfectCook.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 30f);
		this.ProgressFillUIImage_PerfectCook.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
		this.ProgressFillUIImage_PerfectCook.type = Image.Type.Sliced;
		this.ProgressFillUIImage_PerfectCook.rectTransform.pivot = new Vector2(0.5f, 0.5f);
		this.ProgressFillUIImage_PerfectCook.color = Color.green;
		// The pivot is at the left edge and the shift is 150, half of the 300 bar, so setting the
		// width to 300 * cookAlpha grows the fill rightward from the bar's left end.
		GameObject gameObject9 = new GameObject("ProgressUIFill", new Type[]
		{
			typeof(Image)
		});
		gameObject9.transform.SetParent(gameObject3.transform);
		gameObject9.transform.localPosition = Vector3.zero;
		gameObject9.transform.localRotation = Quaternion.identity;
		gameObject9.transform.localScale = Vector3.one;
		this.ProgressFillUIImage = gameObject9.GetComponent<Image>();
		this.ProgressFillUIImage.rectTransform.anchoredPosition3D = this.ProgressFillUIImage.transform.localPosition;
		this.ProgressFillUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300f);
		this.ProgressFillUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
		this.ProgressFillUIImage.rectTransform.pivot = new Vector2(0f, 0.5f);
		this.ProgressFillUIImage.rectTransform.localPosition -= new Vector3(150f, 0f);
		this.ProgressFillUIImage.color = Color.white * 0.5f;
		// Small outlined marker that Update slides along the bar at the current cookAlpha.
		GameObject gameObject10 = new GameObject("ProgressUILine", new Type[]
		{
			typeof(Image)
		});
		gameObject10.transform.SetParent(gameObject3.transform);
		gameObject10.transform.localPosition = Vector3.zero;
		gameObject10.transform.localRotation = Quaternion.identity;
		gameObject10.transform.localScale = Vector3.one;
		this.ProgressLineUIImage = gameObject10.GetComponent<Image>();
		this.ProgressLineUIImage.rectTransform.anchoredPosition3D = this.ProgressLineUIImage.transform.localPosition;
		this.ProgressLineUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 16f);
		this.ProgressLineUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 16f);
		this.ProgressLineUIImage.rectTransform.pivot = new Vector2(0.5f, 0.5f);
		this.ProgressLineUIImage.color = Color.white;
		gameObject10.AddComponent<Outline>();
		GameObject gameObject11 = new GameObject("SupplyUIBG", new Type[]
		{
			typeof(Image)
		});
		gameObject11.transform.SetParent(this.MyShipUIRootTransform.transform);
		gameObject11.transform.position = this.SupplyUI_RootTransform.transform.position;
		gameObject11.transform.localRotation = Quaternion.identity;
		gameObject11.transform.localScale = Vector3.one;
		Image component2 = gameObject11.GetComponent<Image>();
		component2.sprite = PLGlobal.Instance.TabFillSprite;
		component2.rectTransform.anchoredPosition3D = component2.transform.localPosition;
		component2.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f);
		component2.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60f);
		component2.color = Color.black;
		component2.type = Image.Type.Sliced;
		// Uses the same left-pivot trick as the progress fill: the shift is 200, half of 400, so
		// the width is 400 times the supply fraction.
		GameObject gameObject12 = new GameObject("SupplyUIFill", new Type[]
		{
			typeof(Image)
		});
		gameObject12.transform.SetParent(this.MyShipUIRootTransform.transform);
		gameObject12.transform.position = this.SupplyUI_RootTransform.transform.position;
		gameObject12.transform.localRotation = Quaternion.identity;
		gameObject12.transform.localScale = Vector3.one;
		this.SupplyFillUIImage = gameObject12.GetComponent<Image>();
		this.SupplyFillUIImage.sprite = PLGlobal.Instance.TabFillSprite;
		this.SupplyFillUIImage.rectTransform.anchoredPosition3D = this.SupplyFillUIImage.transform.localPosition;
		this.SupplyFillUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f);
		this.SupplyFillUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60f);
		this.SupplyFillUIImage.type = Image.Type.Sliced;
		this.SupplyFillUIImage.rectTransform.pivot = new Vector2(0f, 0.5f);
		this.SupplyFillUIImage.rectTransform.localPosition -= new Vector3(200f, 0f);
		this.SupplyFillUIImage.color = Color.red;
		// Keeps the default white colour and sits over the red fill. While a recipe is hovered it
		// is cut to the supply left after that recipe's cost, so the red strip to its right shows
		// what the cook would use, e.g. 100/100 supply and a cost of 25 leave 100 red units
		// visible.
		GameObject gameObject13 = new GameObject("NextSupplyUIFill", new Type[]
		{
			typeof(Image)
		});
		gameObject13.transform.SetParent(this.MyShipUIRootTransform.transform);
		gameObject13.transform.position = this.SupplyUI_RootTransform.transform.position;
		gameObject13.transform.localRotation = Quaternion.identity;
		gameObject13.transform.localScale = Vector3.one;
		this.NextSupplyFillUIImage = gameObject13.GetComponent<Image>();
		this.NextSupplyFillUIImage.sprite = PLGlobal.Instance.TabFillSprite;
		this.NextSupplyFillUIImage.rectTransform.anchoredPosition3D = this.NextSupplyFillUIImage.transform.localPosition;
		this.NextSupplyFillUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f);
		this.NextSupplyFillUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60f);
		this.NextSupplyFillUIImage.type = Image.Type.Sliced;
		this.NextSupplyFillUIImage.rectTransform.pivot = new Vector2(0f, 0.5f);
		this.NextSupplyFillUIImage.rectTransform.localPosition -= new Vector3(200f, 0f);
	}

	/// <summary>
	/// Marks a recipe's button as wanted this frame and creates it the first time. Update destroys
	/// any button not marked for more than two frames, so a recipe leaving the slot loses its
	/// button almost at once.
	/// </summary>
	private void ShowRecipe(PLSlotItem recipe)
	{
		PLFluffyOven.RecipeBtnElement elementForRecipe = this.GetElementForRecipe(recipe);
		if (elementForRecipe == null)
		{
			elementForRecipe = this.CreateElementForRecipe(recipe as PLFBRecipeModule);
			this.DisplayedRecipes.Add(elementForRecipe);
		}
		elementForRecipe.LastActivationFrame = Time.frameCount;
	}

	/// <summary>
	/// Creates a 150x150 icon button loaded from Resources by the recipe's icon path, with the name
	/// label at y -65 and the cost label at -85 below it.
	/// </summary>
	private PLFluffyOven.RecipeBtnElement CreateElementForRecipe(PLFBRecipeModule recipe)
	{
		PLFluffyOven.RecipeBtnElement recipeBtnElement = new PLFluffyOven.RecipeBtnElement();
		recipeBtnElement.MyModule = recipe;

		GameObject gameObject = new GameObject("BiscuitBtn", new Type[]
		{
			typeof(Image),
			typeof(HoverButton)
		});
		gameObject.transform.SetParent(this.OvenUIBG.transform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		Image component = gameObject.GetComponent<Image>();
		Button component2 = gameObject.GetComponent<Button>();
		recipeBtnElement.Button = gameObject.GetComponent<HoverButton>();
		component.sprite = Resources.Load<Sprite>(recipe.IconResourcePath);
		component2.colors = PLUIDynamicBasicMenu.Instance.DefaultButtonColorBlock;
		component.rectTransform.anchoredPosition3D = component.transform.localPosition;
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150f);
		component.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150f);
		// The delegate captures this recipe, so each button requests its own module. The start
		// time is sampled at click time, and the end time adds the recipe's duration to that
		// sample.
		component2.onClick.AddListener(delegate()
		{
			// Sent to every client, not just the master, so each one applies the same cook window
			// and supply deduction from these arguments.
			this.photonView.RPC("Server_RequestBiscuit", PhotonTargets.All, new object[]
			{
				PLNetworkManager.Instance.LocalPlayer.GetPlayerID(),
				recipe.NetID,
				PLServer.Instance.GetEstimatedServerMs(),
				PLServer.Instance.GetEstimatedServerMs() + recipe.GetCookDurationMs()
			});
		});
		GameObject gameObject2 = new GameObject("Name", new Type[]
		{
			typeof(Text)
		});
		gameObject2.transform.SetParent(gameObject.transform);
		gameObject2.transform.localPosition = new Vector3(0f, 0f);
		gameObject2.transform.localRotation = Quaternion.identity;
		gameObject2.transform.localScale = Vector3.one;
		Text component3 = gameObject2.GetComponent<Text>();
		recipeBtnElement.Name = component3;
		recipeBtnElement.Name.fontSize = 12;
		recipeBtnElement.Name.font = PLGlobal.Instance.MainFont;
		recipeBtnElement.Name.supportRichText = false;
		recipeBtnElement.Name.rectTransform.anchoredPosition3D = recipeBtnElement.Name.transform.localPosition;
		recipeBtnElement.Name.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 240f);
		recipeBtnElement.Name.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60f);
		recipeBtnElement.Name.rectTransform.anchoredPosition3D = new Vector3(0f, -65f);
		recipeBtnElement.Name.alignment = TextAnchor.MiddleCenter;
		recipeBtnElement.Name.color = Color.white;
		GameObject gameObject3 = new GameObject("Cost", new Type[]
		{
			typeof(Text)
		});
		gameObject3.transform.SetParent(gameObject.transform);
		gameObject3.transform.localPosition = new Vector3(0f, 0f);
		gameObject3.transform.localRotation = Quaternion.identity;
		gameObject3.transform.localScale = Vector3.one;
		Text component4 = gameObject3.GetComponent<Text>();
		recipeBtnElement.Cost = component4;
		recipeBtnElement.Cost.fontSize = 20;
		recipeBtnElement.Cost.font = PLGlobal.Instance.MainFont;
		recipeBtnElement.Cost.supportRichText = false;
		recipeBtnElement.Cost.rectTransform.anchoredPosition3D = recipeBtnElement.Cost.transform.localPosition;
		recipeBtnElement.Cost.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 240f);
		recipeBtnElement.Cost.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60f);
		recipeBtnElement.Cost.rectTransform.anchoredPosition3D = new Vector3(0f, -85f);
		recipeBtnElement.Cost.color = Color.white;
		// The cost text is set once here. Update never touches it again, unlike the hover preview,
		// which calls GetFoodSupplyCost(true) every frame.
		recipeBtnElement.Cost.text = recipeBtnElement.MyModule.GetFoodSupplyCost(false).ToString();
		recipeBtnElement.Cost.alignment = TextAnchor.MiddleCenter;
		recipeBtnElement.Root = gameObject;
		return recipeBtnElement;
	}

	/// <summary>
	/// Linear search by reference to the module. Null entries are skipped, and null is returned
	/// when there is no match.
	/// </summary>
	private PLFluffyOven.RecipeBtnElement GetElementForRecipe(PLSlotItem recipe)
	{
		foreach (PLFluffyOven.RecipeBtnElement recipeBtnElement in this.DisplayedRecipes)
		{
			if (recipeBtnElement != null && recipeBtnElement.MyModule == recipe)
			{
				return recipeBtnElement;
			}
		}
		return null;
	}

	protected override void Update()
	{
		base.Update();
		if (this.MyShipInfo == null) return;

		// The UI and all per-frame oven logic run only in the "LocalPawn" camera mode with status
		// 0 of the ship's startup switchboard on. Otherwise the early return also freezes
		// cookAlpha and leaves particles and lights in their last state.
		bool isFirstPerson = (PLCameraSystem.Instance.CurrentCameraMode.GetModeString() == "LocalPawn");
		bool isPowered = (this.MyShipInfo.StartupSwitchBoard != null && this.MyShipInfo.StartupSwitchBoard.GetLateStatus(0));

		if (isFirstPerson && isPowered)
		{
			PLGlobal.SafeGameObjectSetActive(this.MyShipUIRootTransform, true);
		}
		else
		{
			PLGlobal.SafeGameObjectSetActive(this.MyShipUIRootTransform, false);
			return;
		}

		// The UI is built once, on the first frame these conditions hold. It sits on the ship's
		// world canvas at UI_RootTransform and is scaled to a tenth.
		if (this.MyShipUIRootTransform == null)
		{
			this.MyShipUIRootTransform = new GameObject("FluffyOvenUIRoot", new Type[]
			{
				typeof(RectTransform)
			});
			this.MyShipUIRootTransform.transform.SetParent(this.MyShipInfo.worldUiCanvas.transform);
			this.MyShipUIRootTransform.transform.position = this.UI_RootTransform.transform.position;
			this.MyShipUIRootTransform.transform.localRotation = this.UI_RootTransform.transform.rotation;
			this.MyShipUIRootTransform.transform.localScale = Vector3.one * 0.1f;
			this.MyShipUIRootTransform.GetComponent<RectTransform>().anchoredPosition3D = this.MyShipUIRootTransform.transform.localPosition;
			this.SetupOvenUI();
		}

		// While the local reflection flip is on, the recipe panel and bar group get x scale -1.
		// They are set back to 1 each frame otherwise.
		Vector3 one = Vector3.one;
		if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
		{
			one.x *= -1f;
		}
		this.OvenUIBG.transform.localScale = one;
		if (this.ProgressFillUIRoot != null)
		{
			this.ProgressFillUIRoot.transform.localScale = one;
		}
		// Second visibility check: the UI is hidden for the starmap, for non-player ships, with no
		// local pawn, with the pawn on another ship, or in exterior view. It does not return, so
		// cooking and effects below still update while hidden.
		if (PLStarmap.Instance.IsActive || PLCameraSystem.Instance.CurrentCameraMode.GetModeString() != "LocalPawn" || !this.MyShipInfo.GetIsPlayerShip() || PLNetworkManager.Instance.MyLocalPawn == null || PLNetworkManager.Instance.MyLocalPawn.CurrentShip != this.MyShipInfo || PLNetworkManager.Instance.MyLocalPawn.ExteriorViewActive())
		{
			PLGlobal.SafeGameObjectSetActive(this.MyShipUIRootTransform, false);
		}
		else
		{
			PLGlobal.SafeGameObjectSetActive(this.MyShipUIRootTransform, true);
		}
		// Only non-null recipe slot items whose NetID is not -1 get a button.
		foreach (PLSlotItem slotItem in this.MyShipInfo.MyStats.GetSlot(ESlotType.E_COMP_FB_RECIPE))
		{
			if (slotItem != null && slotItem.NetID != -1)
			{
				this.ShowRecipe(slotItem);
			}
		}
		// Two-row grid: rows start at y 110 and step down 180, and after every two buttons the
		// column moves right 240. For example, buttons 0-3 land at (-120,110), (-120,-70),
		// (120,110) and (120,-70).
		float num = 110f;
		float num2 = num;
		float num3 = -120f;
		int num4 = 0;
		this.HoverBtnElement = null;
		foreach (PLFluffyOven.RecipeBtnElement recipeBtnElement in this.DisplayedRecipes)
		{
			if (recipeBtnElement != null)
			{
				// The element was not marked by ShowRecipe in the last two frames, so its objects
				// are destroyed. The null Root then lets the RemoveAll below drop it.
				if (Time.frameCount - recipeBtnElement.LastActivationFrame > 2)
				{
					UnityEngine.Object.Destroy(recipeBtnElement.Root);
					recipeBtnElement.Root = null;
				}
				else
				{
					Vector3 localPosition = new Vector3(num3, num2, 0f);
					recipeBtnElement.Root.transform.localPosition = localPosition;
					num2 -= 180f;
					// Buttons ease toward 0.9, or 1.1 while hovered, by clamp(deltaTime * 2) per
					// frame, e.g. about 0.033 of the gap at 60 fps. The hovered element also feeds
					// the supply preview.
					float targetScale = 0.9f;
					if (recipeBtnElement.Button.MouseIsOver)
					{
						this.HoverBtnElement = recipeBtnElement;
						targetScale = 1.1f;
					}
					recipeBtnElement.Root.transform.localScale = Mathf.Lerp(recipeBtnElement.Root.transform.localScale.x, targetScale, Mathf.Clamp01(Time.deltaTime * 2f)) * Vector3.one;
					num4++;
					if (num4 >= 2)
					{
						num4 = 0;
						num3 += 240f;
						num2 = num;
					}
					// Updates the name when the module changes, and also on a random 1% of frames,
					// so the label catches a name that changed on the same module.
					if (recipeBtnElement.MyModule != null && ((object)recipeBtnElement.LastNameLabel_ModuleDisplayed != (object)recipeBtnElement.MyModule || UnityEngine.Random.value < 0.01f))
					{
						recipeBtnElement.LastNameLabel_ModuleDisplayed = recipeBtnElement.MyModule;
						PLGlobal.SafeLabelSetText(recipeBtnElement.Name, recipeBtnElement.MyModule.GetItemName(false));
					}
				}
			}
		}
		this.DisplayedRecipes.RemoveAll((PLFluffyOven.RecipeBtnElement item) => item == null || item.Root == null);
		// The cook has passed its 3500 ms preparation window and is now timing. The biscuit model
		// is rebuilt when it is missing or when its food subtype differs from the recipe's biscuit
		// type.
		if (PLServer.Instance != null && this.CookIsActive() && PLServer.Instance.GetEstimatedServerMs() > this.CurrentProducingBiscuit_StartCookTime)
		{
			if (this.BiscuitVisual == null || this.InternalBiscuitVisualInfo == null || this.InternalBiscuitVisualInfo.SubType != (int)this.CurrentProducingModule.GetBiscuitTypeToProduce())
			{
				if (this.BiscuitVisual != null)
				{
					UnityEngine.Object.Destroy(this.BiscuitVisual);
					this.BiscuitVisual = null;
				}
				this.InternalBiscuitVisualInfo = null;
				this.InternalBiscuitVisualInfo = PLPawnItem.CreateFromInfo(EPawnItemType.E_FOOD, (int)this.CurrentProducingModule.GetBiscuitTypeToProduce(), 0) as PLPawnItem_Food;
				this.BiscuitVisual = UnityEngine.Object.Instantiate<GameObject>(this.InternalBiscuitVisualInfo.GetVisualPrefab());
				this.BiscuitVisual.transform.SetParent(this.BiscuitVisuals_RootTransform.transform);
				this.BiscuitVisual.transform.localPosition = Vector3.zero;
				this.BiscuitVisual.transform.localRotation = Quaternion.identity;
				this.BiscuitVisual.transform.localScale = Vector3.one;
				this.BiscuitVisualRenderer = this.BiscuitVisual.GetComponent<Renderer>();
				this.BiscuitVisual.layer = 11;
			}
			// Progress counts only the cooking span after preparation. For example, StartCookTime
			// 10000, EndTime 14000 and now 12000 give (4000 - 2000) / 4000 = 0.5, clamped to 0..1.
			int remainingMs = this.CurrentProducingBiscuit_EndTime - PLServer.Instance.GetEstimatedServerMs();
			int cookDurationMs = this.CurrentProducingBiscuit_EndTime - this.CurrentProducingBiscuit_StartCookTime;
			this.cookAlpha = Mathf.Clamp01(((float)cookDurationMs - (float)remainingMs) / (float)cookDurationMs);
			// The model turns by RandDir taken as Euler angles at 110 degrees per second.
			this.BiscuitVisual.transform.Rotate(this.RandDir * Time.deltaTime * 110f);
		}
		else
		{
			// Reached during preparation and whenever no cook is timing. A cook that ran out
			// without being taken still has shouldPlayFail set from the active branch below, so
			// removing its model plays the fail sound; a take has already cleared the flag.
			if (this.BiscuitVisual != null)
			{
				UnityEngine.Object.Destroy(this.BiscuitVisual);
				this.BiscuitVisual = null;
				if (this.shouldPlayFail)
				{
					PLMusic.PostEvent("play_sx_biscuit_cook_fail", base.gameObject);
				}
				this.hasCooked = false;
				this.shouldPlayFail = true;
			}
			// cookAlpha is zeroed only once the one-second cooldown after EndTime has passed, so
			// during the result display the bar keeps its last value.
			if (this.ReadyToStartCook())
			{
				this.cookAlpha = 0f;
			}
		}
		this.ProgressFillUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300f * this.cookAlpha);
		this.ProgressFillUIImage.enabled = false;
		this.ProgressFillUIImage_Cook.enabled = this.ProgressFillUIImage.enabled;
		this.ProgressFillUIImage_PerfectCook.enabled = this.ProgressFillUIImage.enabled;
		this.ProgressLineUIImage.enabled = this.ProgressFillUIImage.enabled;
		// The status text is shown while a cook is in its preparation window.
		bool showBGText = this.CurrentProducingModule != null && this.CookIsActive() && PLServer.Instance.GetEstimatedServerMs() < this.CurrentProducingBiscuit_StartCookTime;
		bool showTimeTargetText = false;
		bool showCountdown = false;
		if (this.CurrentProducingModule != null && this.CookIsActive())
		{
			this.shouldPlayFail = true;
			if (PLServer.Instance.GetEstimatedServerMs() < this.CurrentProducingBiscuit_StartCookTime)
			{
				int msUntilCook = this.CurrentProducingBiscuit_StartCookTime - PLServer.Instance.GetEstimatedServerMs();
				if (!this.hasCooked)
				{
					// hasCooked makes the enter sound play once per cook. It is cleared on a take
					// or when the model is removed.
					PLMusic.PostEvent("play_sx_ui_biscuit_enter", base.gameObject);
					this.hasCooked = true;
				}
				// Target time is duration times midpoint, e.g. 4000 ms * 0.6 * 0.001 gives "2.4
				// sec".
				float targetSeconds = this.CurrentProducingModule.GetCookDurationMs() * this.CurrentProducingModule.GetCookedTimingOffsetMidpoint() * 0.001f;
				this.ProgressFill_TimeTargetText.text = targetSeconds.ToString("0.0") + " sec";
				this.ProgressFill_TimeTargetText.color = Color.red;
				showTimeTargetText = true;
				this.ProgressFillBGText.text = "Preparing\n[" + this.CurrentProducingModule.GetItemName(false) + "]";
				// Countdown over the last three seconds of preparation. For example, 2300 ms left
				// shows "3" at scale 0.3, so each digit shrinks toward zero before the next one
				// appears.
				if (msUntilCook < 3000)
				{
					showCountdown = true;
					float secondsUntilCook = msUntilCook * 0.001f;
					float fraction = secondsUntilCook % 1f;
					this.CountdownText.text = Mathf.Ceil(secondsUntilCook).ToString("0");
					this.CountdownText.transform.localScale = Vector3.one * fraction;
					if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
					{
						this.CountdownText.transform.localScale = Vector3.Scale(this.CountdownText.transform.localScale, new Vector3(-1f, 1f, 1f));
					}
				}
			}
			else
			{
				int biscuitCookedLevel = this.GetBiscuitCookedLevel(this.GetCookedTimingOffset());
				float midpoint = this.CurrentProducingModule.GetCookedTimingOffsetMidpoint();
				// The bands are twice the tolerances because the offsets are measured on both
				// sides of the midpoint, e.g. a cooked limit of 0.15 gives 0.3 * 300 = 90 units.
				float cookedWidth = this.CurrentProducingModule.GetCookedMaxTimingOffset() * 2f;
				float perfectWidth = this.CurrentProducingModule.GetPerfectlyCookedMaxTimingOffset() * 2f;
				this.ProgressFillUIImage_Cook.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300f * cookedWidth);
				this.ProgressFillUIImage_PerfectCook.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300f * perfectWidth);
				// The bands sit at clamp01(2 * midpoint - cookAlpha) while the marker sits at
				// cookAlpha, so they move toward each other and meet at the midpoint. With
				// midpoint 0.6 and cookAlpha 0.2, the bands are at x 150 and the marker at x -90;
				// at 0.6 both are at x 30.
				float offset = midpoint - this.cookAlpha;
				this.ProgressFillUIImage_Cook.rectTransform.anchoredPosition3D = new Vector3(300f * (Mathf.Clamp01(midpoint + offset) - 0.5f), 0f, 0f);
				this.ProgressFillUIImage_PerfectCook.rectTransform.anchoredPosition3D = this.ProgressFillUIImage_Cook.rectTransform.anchoredPosition3D;
				this.ProgressLineUIImage.rectTransform.anchoredPosition3D = new Vector3(300f * (this.cookAlpha - 0.5f), 0f, 0f);
				// The marker is full white for perfect, slightly dimmer for cooked and dimmest for
				// any miss.
				switch (biscuitCookedLevel)
				{
				case 2:
					this.ProgressLineUIImage.color = Color.white;
					break;
				case 0:
					this.ProgressLineUIImage.color = Color.white * 0.9f;
					break;
				default:
					this.ProgressLineUIImage.color = Color.white * 0.75f;
					break;
				}
			}
		}
		else if (PLServer.Instance.GetEstimatedServerMs() < this.CurrentProducingBiscuit_EndTime && this.CurrentProducingBiscuit_Owner == null && this.CurrentProducingModule != null)
		{
			float cookDurationSeconds = this.CurrentProducingModule.GetCookDurationMs() * 0.001f;
			float lastCookAlpha = this.LastCookTimeInSeconds / cookDurationSeconds;
			string levelString = PLFluffyOven.GetBiscuitCookedLevel_String(this.GetBiscuitCookedLevel(Mathf.Abs(lastCookAlpha - this.CurrentProducingModule.GetCookedTimingOffsetMidpoint())));
			this.ProgressFillBGText.text = levelString;
			this.ProgressFill_TimeTargetText.text = this.LastCookTimeInSeconds.ToString("0.0") + " sec";
			showTimeTargetText = Time.time % 1f < 0.5f;
			this.ProgressFill_TimeTargetText.color = Color.white;
			showBGText = true;
		}
		this.ProgressFill_TimeTargetText.enabled = showTimeTargetText;
		this.ProgressFillBGText.enabled = showBGText;
		this.CountdownText.enabled = showCountdown;
		// Particles and lights run only while a timed cook has a biscuit model, so they stay off
		// during preparation.
		bool cookingEffectsActive = this.CurrentProducingModule != null && this.BiscuitVisual != null && this.CookIsActive();
		for (int i = 0; i < this.cookingPSs_Emms.Length; i++)
		{
			this.cookingPSs_Emms[i].enabled = cookingEffectsActive;
		}
		foreach (Light light in this.CookingLights)
		{
			light.enabled = cookingEffectsActive;
		}
		// Supply fraction of the 400-unit bar, e.g. 75/100 gives 300 units.
		float supplyAlpha = Mathf.Clamp01((float)this.FoodBaseMatterSupply / (float)this.FoodBaseMatterSupplyMax);
		this.SupplyFillUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f * supplyAlpha);
		if (this.HoverBtnElement != null)
		{
			// Preview of the supply left after the hovered recipe's cost, clamped so it never goes
			// below an empty bar.
			float nextSupplyAlpha = Mathf.Clamp01((float)(this.FoodBaseMatterSupply - this.HoverBtnElement.MyModule.GetFoodSupplyCost(true)) / (float)this.FoodBaseMatterSupplyMax);
			this.NextSupplyFillUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f * nextSupplyAlpha);
		}
		else
		{
			this.NextSupplyFillUIImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f * supplyAlpha);
		}
		// CookIsActive covers preparation too, so the biscuit root, with the countdown anchor
		// position, is active from the request until EndTime.
		PLGlobal.SafeGameObjectSetActive(this.BiscuitVisuals_RootTransform, this.CookIsActive());
	}

	public float GetCookAlpha()
	{
		return this.cookAlpha;
	}

	/// <summary>
	/// Every client runs this from the same arguments. It needs the oven to be past its cooldown,
	/// the module to be found by NetID in this ship's stats, and enough supply. A 3500 ms
	/// preparation is added before cooking, e.g. a click at 50000 with a 4000 ms recipe gives
	/// StartTime 50000, StartCookTime 53500 and EndTime 57500.
	/// </summary>
	[PunRPC]
	private void Server_RequestBiscuit(int playerId, int moduleNetId, int startTime, int endTime)
	{
		if (this.MyShipInfo == null)
		{
			return;
		}
		PLFBRecipeModule componentFromNetID = this.MyShipInfo.MyStats.GetComponentFromNetID<PLFBRecipeModule>(moduleNetId);
		if (PLServer.Instance != null && this.ReadyToStartCook() && componentFromNetID != null && this.FoodBaseMatterSupply >= componentFromNetID.GetFoodSupplyCost(true))
		{
			this.CurrentProducingBiscuit_Owner = PLServer.Instance.GetPlayerFromPlayerID(playerId);
			if (this.CurrentProducingBiscuit_Owner != null)
			{
				if (this.MyShipInfo != null)
				{
					this.CurrentProducingModule = componentFromNetID;
				}
				int num = 3500;
				this.CurrentProducingBiscuit_StartTime = startTime;
				this.CurrentProducingBiscuit_StartCookTime = startTime + num;
				this.CurrentProducingBiscuit_EndTime = endTime + num;
				this.RandDir = UnityEngine.Random.onUnitSphere;
				// Supply is deducted only when the player id resolved to an owner.
				this.FoodBaseMatterSupply -= this.CurrentProducingModule.GetFoodSupplyCost(true);
			}
		}
	}

	private bool ReadyToStartCook()
	{
		// Needs more than 1000 ms after EndTime. The long casts keep the initial int.MinValue from
		// overflowing, so a fresh oven gives a large positive gap and is ready.
		return PLServer.Instance != null && (long)PLServer.Instance.GetEstimatedServerMs() - (long)this.CurrentProducingBiscuit_EndTime > 1000L;
	}

	public bool CookIsActive()
	{
		// Active from StartTime to EndTime, which includes the preparation window, and only while
		// both an owner and a module are set.
		return PLServer.Instance != null && this.CurrentProducingBiscuit_Owner != null && this.CurrentProducingModule != null && (long)PLServer.Instance.GetEstimatedServerMs() < (long)this.CurrentProducingBiscuit_EndTime && (long)PLServer.Instance.GetEstimatedServerMs() > (long)this.CurrentProducingBiscuit_StartTime;
	}

	/// <summary>
	/// Field order on write and read must match exactly: module NetID or -1, the three times, owner
	/// id or -1, supply and last cook time.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			if (this.CurrentProducingModule != null)
			{
				stream.SendNext(this.CurrentProducingModule.NetID);
			}
			else
			{
				stream.SendNext(-1);
			}
			stream.SendNext(this.CurrentProducingBiscuit_StartTime);
			stream.SendNext(this.CurrentProducingBiscuit_StartCookTime);
			stream.SendNext(this.CurrentProducingBiscuit_EndTime);
			if (this.CurrentProducingBiscuit_Owner != null)
			{
				stream.SendNext(this.CurrentProducingBiscuit_Owner.GetPlayerID());
			}
			else
			{
				stream.SendNext(-1);
			}
			stream.SendNext(this.FoodBaseMatterSupply);
			stream.SendNext(this.LastCookTimeInSeconds);
			return;
		}
		int netID = (int)stream.ReceiveNext();
		if (this.MyShipInfo != null)
		{
			this.CurrentProducingModule = this.MyShipInfo.MyStats.GetComponentFromNetID<PLFBRecipeModule>(netID);
		}
		else
		{
			this.CurrentProducingModule = null;
		}
		this.CurrentProducingBiscuit_StartTime = (int)stream.ReceiveNext();
		this.CurrentProducingBiscuit_StartCookTime = (int)stream.ReceiveNext();
		this.CurrentProducingBiscuit_EndTime = (int)stream.ReceiveNext();
		// The owner id is always read to keep the stream in order, but it is applied only after
		// four seconds have passed since this client's last take, so it cannot bring back an owner
		// the master has not yet cleared.
		int playerID = (int)stream.ReceiveNext();
		if (PLServer.Instance != null && Time.time - this.LastLocalTakeBiscuitTime > 4f)
		{
			this.CurrentProducingBiscuit_Owner = PLServer.Instance.GetPlayerFromPlayerID(playerID);
		}
		this.FoodBaseMatterSupply = (int)stream.ReceiveNext();
		this.LastCookTimeInSeconds = (float)stream.ReceiveNext();
	}

	/// <summary>
	/// Parent of the spinning biscuit model and position of the countdown; Update sets it active
	/// only while CookIsActive is true.
	/// </summary>
	public GameObject BiscuitVisuals_RootTransform;

	/// <summary>
	/// World pose copied to the UI root when it is first created.
	/// </summary>
	public GameObject UI_RootTransform;

	public GameObject ProgressUI_RootTransform;

	public GameObject SupplyUI_RootTransform;

	/// <summary>
	/// Emission of each system is switched on only while a biscuit is cooking.
	/// </summary>
	public ParticleSystem[] CookingParticleSystems;

	public Light[] CookingLights;

	/// <summary>
	/// When true, removing the biscuit model plays the fail sound. The active branch sets it every
	/// frame and a take clears it.
	/// </summary>
	private bool shouldPlayFail = true;

	/// <summary>
	/// Guards the enter sound so it plays once per cook.
	/// </summary>
	private bool hasCooked;

	private ParticleSystem.EmissionModule[] cookingPSs_Emms;

	private Image OvenUIBG;

	/// <summary>
	/// Current supply. A recipe's cost is deducted on request, OnWarp refills it, and it is synced
	/// to readers.
	/// </summary>
	private int FoodBaseMatterSupply = 100;

	private int FoodBaseMatterSupplyMax = 100;

	/// <summary>
	/// Local Time.time of this client's last take; it blocks owner updates from the stream for four
	/// seconds.
	/// </summary>
	private float LastLocalTakeBiscuitTime;

	/// <summary>
	/// Seconds of progress at the moment of the last take, used to grade and show the result.
	/// </summary>
	private float LastCookTimeInSeconds;

	/// <summary>
	/// int.MinValue marks that no cook has started yet, which ReadyToStartCook treats as long past.
	/// </summary>
	private int CurrentProducingBiscuit_StartTime = int.MinValue;

	private int CurrentProducingBiscuit_StartCookTime = int.MinValue;

	private int CurrentProducingBiscuit_EndTime = int.MinValue;

	private GameObject BiscuitVisual;

	private Renderer BiscuitVisualRenderer;

	private PLPawnItem_Food InternalBiscuitVisualInfo;

	private Image ProgressFillUIImage;

	private Image ProgressLineUIImage;

	private Image ProgressFillUIImage_PerfectCook;

	private Image ProgressFillUIImage_Cook;

	private Text ProgressFillBGText;

	private Text ProgressFill_TimeTargetText;

	private Text CountdownText;

	private Transform ProgressFillUIRoot;

	private Image SupplyFillUIImage;

	private Image NextSupplyFillUIImage;

	private PLFluffyOven.RecipeBtnElement HoverBtnElement;

	private PLShipInfo MyShipInfo;

	/// <summary>
	/// Created on the first powered first-person frame, with SetupOvenUI building all child UI
	/// under it.
	/// </summary>
	private GameObject MyShipUIRootTransform;

	private PLFBRecipeModule CurrentProducingModule;

	private PLPlayer CurrentProducingBiscuit_Owner;

	/// <summary>
	/// Buttons currently shown. ShowRecipe adds to it and Update removes entries that were not
	/// marked recently.
	/// </summary>
	private List<PLFluffyOven.RecipeBtnElement> DisplayedRecipes = new List<PLFluffyOven.RecipeBtnElement>();

	private Vector3 RandDir;

	private const int CookCooldownTimeMs = 1000;

	/// <summary>
	/// Cooking progress from 0 to 1, measured from StartCookTime to EndTime.
	/// </summary>
	private float cookAlpha;

	/// <summary>
	/// One recipe button with its labels and the frame it was last wanted.
	/// </summary>
	private class RecipeBtnElement
	{
		public PLFBRecipeModule MyModule;

		public GameObject Root;

		public Image Icon;

		public Text Name;

		public Text Cost;

		public HoverButton Button;

		/// <summary>
		/// Frame count of the last ShowRecipe call, compared with a two-frame limit in Update.
		/// </summary>
		public int LastActivationFrame;

		/// <summary>
		/// Module whose name the label last showed, used to spot a module change.
		/// </summary>
		public PLFBRecipeModule LastNameLabel_ModuleDisplayed;
	}
}
