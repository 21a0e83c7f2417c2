/*
 * Warp-skip RPCs, two thin forwards, and runtime construction of the engineering component-upgrade
 * panel on the ship's world-space canvas. CreateEngUpgradeUI builds a panel at
 * EngUpgradeUIWorldRoot's placement. It fills the panel with labels, an icon, an upgrade button
 * and left/right arrows, using the label, button and icon helpers, and stores each piece in ship
 * fields for later updates. The arrows change the selected component at once on clients and ask
 * the master client, by RPC, to do the same.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class PLShipInfo : PLShipInfoBase
{
	/// <summary>
	/// Only while in warp, moves the recorded warp start back by WarpTravelDist × 1,000,000 ms,
	/// rounded up. The elapsed warp time then counts that much longer; for example, a distance of
	/// 0.002 moves the start back by 2000 ms.
	/// </summary>
	[PunRPC]
	public void SkipWarp()
	{
		if (this.InWarp && PLServer.Instance != null)
		{
			this.LastBeginWarpServerTime = PLServer.Instance.GetEstimatedServerMs() - Mathf.CeilToInt(this.WarpTravelDist * 1000000f);
		}
	}

	/// <summary>
	/// Same as SkipWarp but measured from a given server time instead of this machine's estimate,
	/// so every receiver of the same serverMs computes the same start.
	/// </summary>
	[PunRPC]
	public void SkipWarpAt(int serverMs)
	{
		if (this.InWarp)
		{
			this.LastBeginWarpServerTime = serverMs - Mathf.CeilToInt(this.WarpTravelDist * 1000000f);
		}
	}

	public Transform GetSitRefForClassID(int classID)
	{
		return this.GetSitRefForClassID(classID, null);
	}

	public List<PLTeleportationLocationInstance> GetAllTeleporterLocationInstances()
	{
		return PLTeleportationLocationInstance.GetAllTLIs();
	}

	/// <summary>
	/// A best-fit Text between size 10 and maxSize, in a 1300×800 rect drawn at 0.25 scale, so it
	/// covers 325×200 parent units. It doesn't catch raycasts, so clicks reach the buttons beneath.
	/// </summary>
	private Text CreateEngUpgradeLabel(Transform parent, Vector3 localPos, int maxSize, TextAnchor alignment, string text, Color color)
	{
		GameObject gameObject = new GameObject("Label", new Type[]
		{
			typeof(Text)
		});
		gameObject.transform.SetParent(parent);
		gameObject.transform.localPosition = localPos;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one * 0.25f;
		// Restates the local position as the RectTransform's anchored position, so that layout
		// keeps it.
		gameObject.GetComponent<RectTransform>().anchoredPosition3D = gameObject.transform.localPosition;
		gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1300f);
		gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 800f);
		Text component = gameObject.GetComponent<Text>();
		component.font = PLGlobal.Instance.MainFont;
		component.resizeTextMaxSize = maxSize;
		component.resizeTextMinSize = 10;
		component.resizeTextForBestFit = true;
		component.alignment = alignment;
		component.raycastTarget = false;
		component.text = text;
		component.color = color;
		return component;
	}

	/// <summary>
	/// An Image-plus-Button on layer 3 with a sliced sprite. localRot lets the same triangle sprite
	/// serve as either arrow, and the gray normal color tints the button at rest.
	/// </summary>
	private Button CreateEngUpgradeButton(Transform parent, Vector3 localPos, Quaternion localRot, float scale, float width, float height, Sprite sprite)
	{
		GameObject gameObject = new GameObject("BTN", new Type[]
		{
			typeof(Image),
			typeof(Button)
		});
		Button component = gameObject.GetComponent<Button>();
		Image component2 = gameObject.GetComponent<Image>();
		component2.sprite = sprite;
		component2.type = Image.Type.Sliced;
		component2.transform.SetParent(parent);
		component.transform.localPosition = localPos;
		component.transform.localRotation = localRot;
		component.transform.localScale = Vector3.one * scale;
		component.gameObject.layer = 3;
		component.GetComponent<RectTransform>().anchoredPosition3D = component.transform.localPosition;
		component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		ColorBlock colors = component.colors;
		colors.normalColor = Color.gray;
		component.colors = colors;
		return component;
	}

	/// <summary>
	/// Does nothing when the ship has no EngUpgradeUIWorldRoot.
	/// </summary>
	private void CreateEngUpgradeUI()
	{
		if (this.EngUpgradeUIWorldRoot == null)
		{
			return;
		}
		GameObject gameObject = new GameObject("EngUpgradeUI", new Type[]
		{
			typeof(Image)
		});
		gameObject.transform.SetParent(this.worldUiCanvas.transform);
		// 0.02 and 50 are reciprocals: the root's local position and scale are converted into
		// canvas units at 50 units per root unit.
		gameObject.transform.localPosition = this.EngUpgradeUIWorldRoot.localPosition / 0.02f;
		gameObject.transform.localRotation = this.EngUpgradeUIWorldRoot.localRotation;
		gameObject.transform.localScale = this.EngUpgradeUIWorldRoot.localScale * 50f;
		gameObject.layer = 3;
		this.EngUpgradeUIRoot = gameObject;
		// Multiplying a Color scales alpha too, giving (0.4, 0.4, 0.4, 0.4): a dim, see-through
		// backing.
		gameObject.GetComponent<Image>().color = Color.white * 0.4f;
		gameObject.GetComponent<RectTransform>().anchoredPosition3D = gameObject.transform.localPosition;
		gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 450f);
		gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 450f);
		this.EngUpgradeUI_RoomArea = this.GetRoomAreaForTransform(gameObject.transform);
		this.EngUpgrade_ScreenTitle = this.CreateEngUpgradeLabel(gameObject.transform, new Vector3(0f, 100f, 0f), 85, TextAnchor.UpperLeft, PLLocalize.Localize("COMPONENT UPGRADER", false), Color.white);
		this.EngUpgrade_ShipCompName = this.CreateEngUpgradeLabel(gameObject.transform, new Vector3(0f, 20f, 0f), 85, TextAnchor.UpperCenter, "", Color.white);
		this.EngUpgrade_ShipCompStatType = this.CreateEngUpgradeLabel(gameObject.transform, new Vector3(-25f, -60f, 0f), 64, TextAnchor.UpperLeft, "", Color.gray);
		this.EngUpgrade_ShipCompStatBefore = this.CreateEngUpgradeLabel(gameObject.transform, new Vector3(-100f, -60f, 0f), 64, TextAnchor.UpperRight, "", Color.gray);
		this.EngUpgrade_ShipCompStatAfter = this.CreateEngUpgradeLabel(gameObject.transform, new Vector3(40f, -60f, 0f), 64, TextAnchor.UpperRight, "", new Color(0.75f, 0.75f, 0.75f, 1f));
		GameObject gameObject2 = new GameObject("CompIcon", new Type[]
		{
			typeof(RawImage)
		});
		gameObject2.transform.SetParent(gameObject.transform);
		gameObject2.transform.localPosition = new Vector3(0f, 130f, 0f);
		gameObject2.transform.localRotation = Quaternion.identity;
		gameObject2.transform.localScale = Vector3.one;
		gameObject2.layer = 3;
		this.EngUpgrade_CompIconImage = gameObject2.GetComponent<RawImage>();
		this.EngUpgrade_CompIconImage.raycastTarget = false;
		this.EngUpgrade_CompIconImage.GetComponent<RectTransform>().anchoredPosition3D = gameObject2.transform.localPosition;
		this.EngUpgrade_CompIconImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 64f);
		this.EngUpgrade_CompIconImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 64f);
		this.EngUpgradeBtn = this.CreateEngUpgradeButton(gameObject.transform, new Vector3(70f, -180f, 0f), Quaternion.identity, 1f, 250f, 50f, PLGlobal.Instance.TabFillSprite);
		this.EngUpgradeBtnImage = this.EngUpgradeBtn.GetComponent<Image>();
		this.EngUpgradeBtn.onClick.AddListener(delegate()
		{
			this.EngUpgradeBtn_OnClick();
		});
		Text text = this.CreateEngUpgradeLabel(this.EngUpgradeBtn.transform, Vector3.zero, 72, TextAnchor.MiddleCenter, PLLocalize.Localize("UPGRADE", false), Color.black);
		text.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 800f);
		text.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 200f);
		this.EngUpgrade_CompRightBtn = this.CreateEngUpgradeButton(gameObject.transform, new Vector3(120f, 180f, 0f), Quaternion.Euler(new Vector3(0f, 0f, 90f)), 0.65f, 50f, 50f, PLGlobal.Instance.TriangleSprite);
		// A client bumps UpgradeComp_ID at once and asks the master client to step it; the master
		// client steps it directly. Either way, the time of this local change is recorded.
		this.EngUpgrade_CompRightBtn.onClick.AddListener(delegate()
		{
			this.LastLocalEngUpgradeCompIDChangedTime = Time.time;
			if (!PhotonNetwork.isMasterClient)
			{
				this.UpgradeComp_ID++;
				base.photonView.RPC("EngUpgradeCompNext", PhotonTargets.MasterClient, new object[0]);
				return;
			}
			this.EngUpgradeCompNext();
		});
		this.EngUpgrade_CompLeftBtn = this.CreateEngUpgradeButton(gameObject.transform, new Vector3(-120f, 180f, 0f), Quaternion.Euler(new Vector3(0f, 0f, -90f)), 0.65f, 50f, 50f, PLGlobal.Instance.TriangleSprite);
		// Mirror of the right arrow: it steps the selection back instead of forward.
		this.EngUpgrade_CompLeftBtn.onClick.AddListener(delegate()
		{
			this.LastLocalEngUpgradeCompIDChangedTime = Time.time;
			if (!PhotonNetwork.isMasterClient)
			{
				this.UpgradeComp_ID--;
				base.photonView.RPC("EngUpgradeCompPrev", PhotonTargets.MasterClient, new object[0]);
				return;
			}
			this.EngUpgradeCompPrev();
		});
		// Both material counts get the upgrade-material icon; only the cost label's icon is kept
		// in a field.
		this.EngUpgrade_CostLabel = this.CreateEngUpgradeLabel(gameObject.transform, new Vector3(-130f, -180f, 0f), 150, TextAnchor.MiddleCenter, "0", Color.white);
		this.EngUpgrade_CostLabelImage = this.CreateEngUpgradeIcon(this.EngUpgrade_CostLabel.transform);
		this.EngUpgrade_CurrentUpgradeMatsLabel = this.CreateEngUpgradeLabel(gameObject.transform, new Vector3(175f, 190f, 0f), 150, TextAnchor.MiddleCenter, "0", Color.white);
		this.CreateEngUpgradeIcon(this.EngUpgrade_CurrentUpgradeMatsLabel.transform);
	}

	/// <summary>
	/// A 128×128 upgrade-material icon placed 175 units left of its label's origin. Inside the
	/// label's 0.25 scale, that is 43.75 units left and 32×32 in panel units.
	/// </summary>
	private Image CreateEngUpgradeIcon(Transform parent)
	{
		GameObject gameObject = new GameObject("UpgIcon", new Type[]
		{
			typeof(Image)
		});
		gameObject.transform.SetParent(parent);
		gameObject.transform.localPosition = new Vector3(-175f, 0f, 0f);
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;
		gameObject.layer = 3;
		Image component = gameObject.GetComponent<Image>();
		component.sprite = PLGlobal.Instance.UpgradeMaterialIconSprite;
		component.GetComponent<RectTransform>().anchoredPosition3D = gameObject.transform.localPosition;
		component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 128f);
		component.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 128f);
		return component;
	}
}
