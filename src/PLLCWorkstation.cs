/*
 * A repairable, non-damageable planet workstation whose error is cleared by holding the activate
 * input. A local player within 5 units who faces it advances HoldAlpha and sends each step to
 * others. The master clears the error through the chair's RPC once HoldAlpha reaches 1. After a
 * second without progress the master lets HoldAlpha decay and syncs it every half second.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLLCWorkstation : PLDamageablePlanetObject
{
	public int WorkstationID = -1;

	public PLLCChair MyChair;

	public bool CountdownWorkstation;

	public bool PrePhase;

	public bool HasError;

	public int ErrorClassID = -1;

	public float HoldAlpha;

	public float HoldSpeed = 0.5f;

	public float LastSentDeltaUpdateTime = float.MinValue;

	public PLPlanetFire Fire;

	public Image WorldUI_OutlineOutside;

	public Image WorldUI_Outline;

	public Image WorldUI_Fill;

	public Image WorldUI_Hold;

	public Text WorldUI_Percent;

	public Text WorldUI_NameLabel;

	private float LastProgressTime = float.MinValue;

	private float LastHoldAlpha;

	private float LastProgressSetSendTime = float.MinValue;

	protected override void Start()
	{
		base.Start();
		Repairable = true;
		Damageable = false;
		if (MyCurrentTLI == null && PLNetworkManager.Instance.CurrentGame != null)
		{
			MyCurrentTLI = PLNetworkManager.Instance.CurrentGame.GetComponent<PLTeleportationLocationInstance>();
		}
	}

	public void ProgressNow(int inClassID)
	{
		// Progress needs an error, a matching class (ErrorClassID -1 accepts any class), and
		// health at 99% of the maximum or more; with a maximum of 200, health must be at least
		// 198.
		if (!HasError || (ErrorClassID != -1 && ErrorClassID != inClassID) || (float)Health < (float)MaxHealth * 0.99f)
		{
			return;
		}
		// At the default HoldSpeed of 0.5, a continuous hold fills HoldAlpha from 0 to 1 in 2
		// seconds.
		float delta = Time.deltaTime * HoldSpeed;
		HoldAlpha += delta;
		LastSentDeltaUpdateTime = Time.time;
		PLServer.Instance.SendUnreliableUpdateForWSToOthers(WorkstationID, delta);
	}

	protected override void Update()
	{
		base.Update();
		PLPawn localPawn = PLNetworkManager.Instance.MyLocalPawn;
		if (localPawn != null && PLNetworkManager.Instance.LocalPlayer != null && localPawn.VerticalMouseLook != null && PLInput.Instance.GetButton(PLInputBase.EInputActionName.activate))
		{
			Vector3 toWorkstation = base.transform.position - localPawn.transform.position;
			// A squared distance under 25 means closer than 5 units. A dot product above 0.75
			// means the view points within about 41 degrees of the workstation.
			if (toWorkstation.sqrMagnitude < 25f && Vector3.Dot(localPawn.VerticalMouseLook.transform.forward, toWorkstation.normalized) > 0.75f)
			{
				ProgressNow(PLNetworkManager.Instance.LocalPlayer.GetClassID());
			}
		}
		// Any rise since the previous frame counts as progress, whatever raised it.
		if (HoldAlpha > LastHoldAlpha)
		{
			LastProgressTime = Time.time;
		}
		if (HasError && PhotonNetwork.isMasterClient && MyChair != null)
		{
			if (HoldAlpha >= 1f)
			{
				MyChair.photonView.RPC("ClearError", PhotonTargets.All, WorkstationID);
			}
			else if (Time.time - LastProgressTime > 1f && HoldAlpha > 0f)
			{
				// Decay runs at the same rate as filling and stops at zero.
				HoldAlpha = Mathf.Max(0f, HoldAlpha - Time.deltaTime * HoldSpeed);
				if (Time.time - LastProgressSetSendTime > 0.5f)
				{
					LastProgressSetSendTime = Time.time;
					MyChair.photonView.RPC("ClearErrorProgress_Set", PhotonTargets.Others, WorkstationID, HoldAlpha);
				}
			}
		}
		LastHoldAlpha = HoldAlpha;
	}
}
