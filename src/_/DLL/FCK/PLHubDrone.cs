/*
 * Drives a floating drone. On the master, each frame it casts one random ray up to 25 m. On a hit
 * it pushes its heading along the surface normal; otherwise it pushes along the ray. The heading
 * is then eased toward a forward push plus a small vertical correction toward TargetHeight. Other
 * clients also pull the drone toward the position synced by the master.
 */
using System;
using UnityEngine;

public class PLHubDrone : MonoBehaviour
{
	private void Start()
	{
		this.AmbientSFX = base.gameObject.AddComponent<PLAmbientSFXControl>();
		this.AmbientSFX.Event = "sx_npc_robot_globe_graygreen";
	}

	private void Update()
	{
		if (PhotonNetwork.isMasterClient)
		{
			Ray ray = new Ray(base.transform.position, UnityEngine.Random.onUnitSphere.normalized);
			RaycastHit raycastHit = default(RaycastHit);
			if (Physics.Raycast(ray, out raycastHit, 25f, -2147482624))
			{
				this.Heading += raycastHit.normal * Time.deltaTime * 3f;
			}
			else
			{
				this.Heading += ray.direction * Time.deltaTime * 3f;
			}
		}
		else
		{
			Vector3 normalized = (this.ClientTargetPos - base.transform.position).normalized;
			// The pull scales with the squared distance, clamped at 1 m: a target 0.5 m away gives
			// a force of 0.5, and 1 m or more gives 2.
			float num = Mathf.Clamp01((this.ClientTargetPos - base.transform.position).magnitude);
			this.MyRigidbody.AddForce(normalized * num * num * 2f);
		}
		// The vertical term is clamped to ±0.1, so height is corrected gently whatever the gap.
		this.Heading = Vector3.Lerp(this.Heading, base.transform.forward * 0.35f + new Vector3(0f, Mathf.Clamp(this.TargetHeight - base.transform.position.y, -0.1f, 0.1f), 0f), Time.deltaTime);
		this.MyRigidbody.AddForce(this.Heading);
		base.transform.rotation = Quaternion.Lerp(base.transform.rotation, PLGlobal.SafeLookRotation(this.Heading), Time.deltaTime * 0.2f);
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		try
		{
			if (stream.isWriting)
			{
				stream.SendNext(base.transform.position);
				stream.SendNext(this.Heading);
			}
			else
			{
				Vector3 vector = (Vector3)stream.ReceiveNext();
				// Snaps to the received position when more than √8 (about 2.83 m) away; smaller
				// gaps are closed by the pull in Update.
				if (Vector3.SqrMagnitude(base.transform.position - vector) > 8f)
				{
					base.transform.position = vector;
				}
				this.ClientTargetPos = vector;
				this.Heading = (Vector3)stream.ReceiveNext();
			}
		}
		catch (InvalidCastException)
		{
		}
	}

	public Rigidbody MyRigidbody;

	private Vector3 Heading;

	public float TargetHeight = 20f;

	private Vector3 ClientTargetPos;

	private PLAmbientSFXControl AmbientSFX;
}
