/*
 * Shows the ship component being dragged in the tab menu and, when the pointer is released,
 * decides whether the drop on the hovered slot is allowed. An allowed drop becomes an RPC to the
 * master client, and a refused one may set a timed error message. While the drag continues, the
 * icon and text follow the pointer. Instance points to the last object that ran Awake.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PLDraggedShipCompUI : MonoBehaviour
{
	private void Awake()
	{
		PLDraggedShipCompUI.Instance = this;
		this.m_RawImage = base.GetComponent<RawImage>();
	}

	private void Update()
	{
		// Drop handling runs once, on the first frame the pointer button is up while a component
		// is held.
		if (this.DraggedComponent != null && !PLInput.Instance.GetButton(PLInput.EInputActionName.PointerClick))
		{
			bool flag = false;
			// Free swapping needs either the ship's own permission or any sensor object that
			// allows component editing.
			if (PLEncounterManager.Instance.PlayerShip != null)
			{
				if (PLEncounterManager.Instance.PlayerShip.CanSwapComponentsWithoutDepot())
				{
					flag = true;
				}
				else
				{
					foreach (PLSensorObject plsensorObject in PLEncounterManager.Instance.PlayerShip.GetAllSensorObjects())
					{
						if (plsensorObject != null && plsensorObject.AllowsComponentEditing)
						{
							flag = true;
							break;
						}
					}
				}
			}
			if (PLTabMenu.Instance.HoverSCD != null && (this.DraggedComponent.ActualSlotType == PLTabMenu.Instance.HoverSCD.Slot.Type || PLShipComponent.IsCargoSlot(PLTabMenu.Instance.HoverSCD.Slot.Type)))
			{
				PLShipComponent component = PLTabMenu.Instance.HoverSCD.Component;
				// Without free swapping, only cargo-to-cargo moves pass; e.g. a component in cargo
				// dropped on an occupied cargo slot whose component is also in cargo passes
				// through the |= step.
				bool flag2 = flag || (PLShipComponent.IsCargoSlot(PLTabMenu.Instance.HoverSCD.Slot.Type) && this.DraggedComponent.InCargoSlot());
				if (flag2)
				{
					if (component != null)
					{
						flag2 &= (component.ActualSlotType == this.DraggedComponent.ActualSlotType);
						flag2 |= (component.InCargoSlot() && this.DraggedComponent.InCargoSlot());
					}
					else
					{
						flag2 = (PLTabMenu.Instance.HoverSCD.Slot.Type == this.DraggedComponent.ActualSlotType || PLShipComponent.IsCargoSlot(PLTabMenu.Instance.HoverSCD.Slot.Type));
					}
				}
				// A locked slot refuses a drop only when it holds a component.
				flag2 &= (component == null || !PLTabMenu.Instance.HoverSCD.Slot.Locked);
				if (flag2)
				{
					// Sends -1 as the target NetID when the slot is empty, along with the target
					// slot type, the dragged component's visual slot type and the slot index.
					PLServer.Instance.photonView.RPC("CaptainRearrangeShipComponent", PhotonTargets.MasterClient, new object[]
					{
						PLEncounterManager.Instance.PlayerShip.ShipID,
						this.DraggedComponent.NetID,
						(component != null) ? component.NetID : -1,
						(int)PLTabMenu.Instance.HoverSCD.Slot.Type,
						(int)this.DraggedComponent.VisualSlotType,
						PLTabMenu.Instance.HoverSCD.SlotIndex
					});
				}
				else if (!flag)
				{
					PLTabMenu.Instance.TimedErrorMsg = PLLocalize.Localize("Can't install/uninstall components without depot or shop", false);
				}
			}
			// Every release clears the drag and the menu selection, whether or not the drop was
			// sent.
			this.DraggedComponent = null;
			PLTabMenu.Instance.ClearSelectedSCD();
			EventSystem.current.SetSelectedGameObject(null);
		}
		if (this.DraggedComponent != null)
		{
			this.m_RawImage.enabled = true;
			this.RightBGImage.enabled = !PLTabMenu.Instance.ExpandedComponentView;
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				base.transform.position = OVRGazePointer.instance.transform.position;
			}
			else
			{
				// Offsets the icon 60 pixels right of the mouse, takes its depth from the tab menu
				// root in the first local pawn camera's space, and converts that to a world
				// position.
				Vector3 vector = new Vector3(60f, 0f, 0f) + PLStandaloneInputModule.Instance.GetUpdatedMousePosition(true);
				vector.z = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform.InverseTransformPoint(PLTabMenu.Instance.TabMenuRoot.transform.position).z;
				vector = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].ScreenToWorldPoint(vector);
				base.transform.position = vector;
			}
			if (this.m_RawImage.texture != this.DraggedComponent.IconTexture())
			{
				this.m_RawImage.texture = this.DraggedComponent.IconTexture();
			}
			this.CompName.text = this.DraggedComponent.GetItemName(false);
			this.CompDesc.text = this.DraggedComponent.Desc;
			this.CompShortDesc.text = this.DraggedComponent.GetShortDesc() + "       LEVEL " + (this.DraggedComponent.Level + 1).ToString();
			if (this.DraggedComponent.Contraband)
			{
				this.CompName.color = Color.red;
				this.CompDesc.color = Color.red;
				this.CompShortDesc.color = Color.red;
			}
			else
			{
				this.CompName.color = Color.white;
				this.CompDesc.color = Color.white;
				this.CompShortDesc.color = Color.white;
			}
			if (!PLInput.Instance.GetButton(PLInput.EInputActionName.PointerClick))
			{
				this.DraggedComponent = null;
				return;
			}
		}
		else
		{
			this.m_RawImage.enabled = false;
			this.CompName.text = "";
			this.CompDesc.text = "";
			this.CompShortDesc.text = "";
			this.RightBGImage.enabled = false;
		}
	}

	public static PLDraggedShipCompUI Instance;

	public Image RightBGImage;

	public Text CompName;

	public Text CompDesc;

	public Text CompShortDesc;

	private RawImage m_RawImage;

	public PLShipComponent DraggedComponent;
}
