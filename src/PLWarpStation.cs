/*
 * A warp gate that sells a jump to a chosen sector. SetTargetedSectorID charges crew credits by
 * galaxy distance, and RefundTarget returns the payment. The master turns the gate toward the
 * target in FixedUpdate. When the player ship passes forward through the aligned gate, the master
 * starts the warp and clears the purchase. The target, refund flag and alignment are streamed to
 * other clients.
 */
using UnityEngine;

public class PLWarpStation : PLMonoBehaviour
{
	public Transform EntranceForAI_Optional;

	public Transform ExitForAI_Optional;

	public float GoAroundScale = 1f;

	public float GateRadius = 200f;

	public bool IsAligned;

	public int TargetedWarpSectorID = -1;

	public bool RefundAvailable;

	private int PaidAmount;

	private float LastPlayerShipLocalZ;

	public int GetPriceForSectorID(int inSectorID)
	{
		PLSectorInfo currentSector = PLServer.GetCurrentSector();
		if (currentSector == null || !PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(inSectorID))
		{
			return 0;
		}
		float dist = (PLGlobal.Instance.Galaxy.AllSectorInfos[inSectorID].Position - currentSector.Position).magnitude;
		// The price is 500 plus 20000 per unit of galaxy distance, so a distance of 0.05 costs
		// 1500. An unknown sector or a missing current sector costs 0.
		return Mathf.RoundToInt(500f + dist * 20000f);
	}

	[PunRPC]
	public void SetTargetedSectorID(int inSectorID, bool inShouldPay)
	{
		if (inSectorID != -1 && inShouldPay)
		{
			int price = GetPriceForSectorID(inSectorID);
			// A refundable earlier payment counts toward the new price. With 1500 already paid and
			// a new price of 2000, the crew needs 500 credits and pays only that difference.
			int refund = RefundAvailable ? PaidAmount : 0;
			if (PLServer.Instance.CurrentCrewCredits + refund < price)
			{
				// With too few credits, the target, the payment and the refund flag all stay as
				// they were.
				return;
			}
			PLServer.Instance.CurrentCrewCredits += refund - price;
			PaidAmount = price;
		}
		else
		{
			// Clearing the target or targeting without payment drops PaidAmount without returning
			// it.
			PaidAmount = 0;
		}
		// A refund is available only for a paid, non-cleared target.
		RefundAvailable = inSectorID != -1 && inShouldPay;
		TargetedWarpSectorID = inSectorID;
	}

	[PunRPC]
	public void RefundTarget()
	{
		if (RefundAvailable)
		{
			PLServer.Instance.CurrentCrewCredits += PaidAmount;
		}
		PaidAmount = 0;
		RefundAvailable = false;
		TargetedWarpSectorID = -1;
	}

	protected virtual void FixedUpdate()
	{
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		PLSectorInfo currentSector = PLServer.GetCurrentSector();
		if (TargetedWarpSectorID == -1 || currentSector == null || !PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(TargetedWarpSectorID))
		{
			IsAligned = false;
			return;
		}
		Vector3 toSector = PLGlobal.Instance.Galaxy.AllSectorInfos[TargetedWarpSectorID].Position - currentSector.Position;
		// The galaxy's x and y are mapped onto the world's horizontal x and z plane.
		Quaternion goalRot = PLGlobal.SafeLookRotation(new Vector3(toSector.x, 0f, toSector.y).normalized);
		// The maximum step is frame time times 2 degrees, so the gate turns at 2 degrees per
		// second and a 90 degree turn takes 45 s. The gate counts as aligned within 0.5 degrees.
		base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, goalRot, Time.fixedDeltaTime * 2f);
		IsAligned = Quaternion.Angle(base.transform.rotation, goalRot) < 0.5f;
	}

	protected override void Update()
	{
		base.Update();
		PLShipInfo playerShip = PLEncounterManager.Instance.PlayerShip;
		if (playerShip == null || playerShip.Exterior == null)
		{
			return;
		}
		// In the gate's own frame, a crossing is local z going from negative to zero or more
		// within GateRadius times GoAroundScale of the axis, which is 200 units by default.
		Vector3 localPos = Quaternion.Inverse(base.transform.rotation) * (playerShip.Exterior.transform.position - base.transform.position);
		bool crossedGate = LastPlayerShipLocalZ < 0f && localPos.z >= 0f && new Vector2(localPos.x, localPos.y).magnitude < GateRadius * GoAroundScale;
		// The last z is stored every frame on every client, so a crossing is judged between
		// consecutive frames.
		LastPlayerShipLocalZ = localPos.z;
		if (crossedGate && PhotonNetwork.isMasterClient && IsAligned && TargetedWarpSectorID != -1 && !playerShip.InWarp)
		{
			PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, new object[]
			{
				playerShip.ShipID,
				TargetedWarpSectorID,
				PLServer.Instance.GetEstimatedServerMs(),
				-1
			});
			// Starting the warp uses up the purchase, and no refund follows.
			PaidAmount = 0;
			RefundAvailable = false;
			TargetedWarpSectorID = -1;
		}
	}

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(TargetedWarpSectorID);
			stream.SendNext(RefundAvailable);
			stream.SendNext(IsAligned);
			return;
		}
		TargetedWarpSectorID = (int)stream.ReceiveNext();
		RefundAvailable = (bool)stream.ReceiveNext();
		IsAligned = (bool)stream.ReceiveNext();
	}
}
