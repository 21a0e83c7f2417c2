/*
 * A startup lever the local player flips by aiming at its collider and pressing use. Flipping
 * doesn't change local state: it sends SetStartupSwitchStatus through the server with the negated
 * ShouldBeActive, for this ship and SwitchID. The lever moves only once SetShouldBeActive changes
 * that flag. Update calls Open or Close every frame, and the IsOpen guard plays the sound and
 * animation once per change.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PLStartupSwitch : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		// Interaction needs a local pawn with a camera within 5 units (25 squared), and neither
		// the tab menu nor the starmap open.
		if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.PawnCamera != null && (PLNetworkManager.Instance.MyLocalPawn.transform.position - base.transform.position).sqrMagnitude < 25f && !PLTabMenu.Instance.TabMenuActive && !PLStarmap.Instance.IsActive)
		{
			RaycastHit raycastHit = default(RaycastHit);
			Ray ray;
			// In VR the ray comes from the VR input module's pointer; otherwise it is cast from
			// the camera through the mouse position.
			if (PLSteamVR_AllPlatforms.XRSettingsenabled)
			{
				ray = new Ray(PLTabMenu.Instance.vrInputModule.rayTransform.position, PLTabMenu.Instance.vrInputModule.rayTransform.forward);
			}
			else
			{
				ray = PLCameraSystem.GetACamera().ScreenPointToRay(PLStandaloneInputModule.Instance.GetUpdatedMousePosition(true));
			}
			// The collider is only hit up to 8 units along the ray.
			if (this.BoxCollider.Raycast(ray, out raycastHit, 8f))
			{
				if (PLSteamVR_AllPlatforms.XRSettingsenabled)
				{
					OVRGazePointer.instance.SetCursorStartDest(Vector3.zero, raycastHit.point, raycastHit.normal);
					OVRGazePointer.instance.RequestShow();
				}
				if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.use))
				{
					PLNetworkManager.Instance.MyLocalPawn.photonView.RPC("Anim_PullLever", PhotonTargets.Others, new object[0]);
					// The ship ID comes from OptionalShipInfo when set, otherwise from the ship
					// the local pawn is currently on.
					if (this.OptionalShipInfo != null)
					{
						PLServer.Instance.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.AllViaServer, new object[]
						{
							this.OptionalShipInfo.ShipID,
							this.SwitchID,
							!this.ShouldBeActive
						});
					}
					else
					{
						PLServer.Instance.photonView.RPC("SetStartupSwitchStatus", PhotonTargets.AllViaServer, new object[]
						{
							PLNetworkManager.Instance.MyLocalPawn.CurrentShip.ShipID,
							this.SwitchID,
							!this.ShouldBeActive
						});
					}
				}
			}
		}
		if (this.ShouldBeActive)
		{
			this.Open();
			return;
		}
		this.Close();
	}

	private void Open()
	{
		if (!this.IsOpen)
		{
			PLMusic.PostEvent("play_ship_generic_internal_lever_pull", base.gameObject);
			base.GetComponent<Animation>()[this.AnimationName].speed = 1f;
			base.GetComponent<Animation>()[this.AnimationName].time = 0f;
			base.GetComponent<Animation>().Play(this.AnimationName);
			this.IsOpen = true;
		}
	}

	private void Close()
	{
		if (this.IsOpen)
		{
			PLMusic.PostEvent("play_ship_generic_internal_lever_pull", base.gameObject);
			// Closing plays the same clip backwards from its end, so no separate close animation
			// is needed.
			base.GetComponent<Animation>()[this.AnimationName].speed = -1f;
			base.GetComponent<Animation>()[this.AnimationName].time = base.GetComponent<Animation>()[this.AnimationName].length;
			base.GetComponent<Animation>().Play(this.AnimationName);
			this.IsOpen = false;
		}
	}

	public void SetShouldBeActive(bool inShouldBeActive)
	{
		this.ShouldBeActive = inShouldBeActive;
	}

	public bool GetShouldBeActive()
	{
		return this.ShouldBeActive;
	}

	public PLStartupSwitchBoard MyBoard;

	public Collider BoxCollider;

	public Light MyLight;

	public int SwitchID;

	public string AnimationName;

	public PLShipInfo OptionalShipInfo;

	private bool ShouldBeActive;

	private bool IsOpen;
}
