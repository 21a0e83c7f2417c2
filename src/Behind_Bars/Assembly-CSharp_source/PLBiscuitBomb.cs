/*
 * Nuke that rides its owner ship until released. While ShouldBeAttached is set, Update refreshes
 * owner and target and snaps to a fluffy owner's BiscuitAttachPoint, and physics and tracking stay
 * off. Once the flag is cleared it runs as a normal PLNuke. Photon sync adds the flag and target
 * ID after the base data. Reads must keep the same order as writes.
 */
using UnityEngine;

public class PLBiscuitBomb : PLNuke
{
	public bool ShouldBeAttached = true;

	public override void Update()
	{
		if (ShouldBeAttached)
		{
			UpdateOwnerAndTargetShips();
			PLFluffyShipInfo fluffyShip = OwnerShip as PLFluffyShipInfo;
			if (fluffyShip != null && fluffyShip.BiscuitAttachPoint != null)
			{
				base.transform.position = fluffyShip.BiscuitAttachPoint.position;
				base.transform.rotation = fluffyShip.BiscuitAttachPoint.rotation;
			}
			// Returning here skips the base nuke Update entirely while the bomb is attached.
			return;
		}
		base.Update();
	}

	public override void FixedUpdate()
	{
		if (!ShouldBeAttached)
		{
			base.FixedUpdate();
		}
	}

	protected override bool TrackingEnabled()
	{
		return !ShouldBeAttached && base.TrackingEnabled();
	}

	protected override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		if (stream.isWriting)
		{
			stream.SendNext(ShouldBeAttached);
			stream.SendNext(TargetShipID);
		}
		else
		{
			ShouldBeAttached = (bool)stream.ReceiveNext();
			TargetShipID = (int)stream.ReceiveNext();
		}
	}
}
