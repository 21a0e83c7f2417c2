/*
 * Pulls a rigidbody toward the player ship's exterior for Duration seconds after Delay, either by
 * adding a constant force or by steering the current velocity toward the ship. The first entry of
 * the photon instantiation data gives a one-off starting force.
 */
using UnityEngine;

public class PLDriftTowardPlayerShip : PLMonoBehaviour
{
	protected override void Start()
	{
		base.Start();
		this.rb = base.GetComponent<Rigidbody>();
	}

	protected override void Update()
	{
		base.Update();
		this.Lifetime += Time.deltaTime;
	}

	public void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		if (this.photonView == null)
		{
			return;
		}
		object[] instantiationData = this.photonView.instantiationData;
		base.GetComponent<Rigidbody>().AddForce((Vector3)instantiationData[0]);
		Debug.Log("(Vector3)instantiationData[0]: " + ((Vector3)instantiationData[0]));
	}

	protected virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}

	private void FixedUpdate()
	{
		float num = this.Lifetime;
		// With Delay 2 and Duration 10, the drift runs from Lifetime 2 to 12 when this is set, and
		// from 2 to 10 otherwise.
		if (this.DurationAccountsForDelay)
		{
			num -= this.Delay;
		}
		if (this.rb != null && PLEncounterManager.Instance.PlayerShip != null && this.Lifetime >= this.Delay && num < this.Duration)
		{
			if (this.MaintainVelocity)
			{
				// The turn rate scales with ForceScale over 1250; the blended direction is
				// multiplied by the old speed.
				this.rb.velocity = Vector3.Lerp(this.rb.velocity.normalized, (PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - base.transform.position).normalized, Time.fixedDeltaTime * 4f * (this.ForceScale / 1250f)) * this.rb.velocity.magnitude;
				return;
			}
			this.rb.AddForce((PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - base.transform.position).normalized * this.ForceScale);
		}
	}

	public float ForceScale = 5f;

	public float Duration = 10f;

	private float Lifetime;

	public float Delay;

	public bool DurationAccountsForDelay;

	public bool MaintainVelocity;

	private Rigidbody rb;
}
