/*
 * Drives one spinning blade's effects. SparkAmt, which collision handling sets to 1 on impact,
 * decays every frame and scales particle emission and light intensity. The blade registers with
 * the audio listener, and its loop sound starts once the player has spent more than a second in
 * the encounter and more than a second since warp.
 */
using UnityEngine;

public class PLDeathseekerBlade : MonoBehaviour
{
	private void Update()
	{
		// At 60 fps, 8 * deltaTime removes about 13% of the remaining sparks per frame.
		this.SparkAmt = Mathf.Lerp(this.SparkAmt, 0f, Mathf.Clamp01(8f * Time.deltaTime));
		if (this.MyPS != null)
		{
			// At full sparks the emission rate is 1100 and the light intensity is 8; both fall
			// toward zero with SparkAmt.
			this.MyPS.emissionRate = 1100f * this.SparkAmt;
		}
		if (this.MyLight != null)
		{
			this.MyLight.intensity = 8f * this.SparkAmt;
		}
		if (PLMusic.IsWWiseLibCallSuccessful() && !PLNetworkManager.Instance.IsShuttingDown && !this.HasAkGameObjBeenSetup)
		{
			this.HasAkGameObjBeenSetup = true;
			PLMusic.RegisterAkGameObjForExternalSpaceListener(base.gameObject);
		}
		// HasSFXBegun makes the loop start only once.
		if (!this.HasSFXBegun && PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.GetCPEI().GetTimePlayerInEncounter() > 1f && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.MyShipControl != null && PLEncounterManager.Instance.PlayerShip.MyShipControl.TimeSinceWarp > 1f)
		{
			this.HasSFXBegun = true;
			PLMusic.PostEvent("play_sx_ship_enemy_deathseeker_blade", base.gameObject);
		}
		// Spins 900 degrees per second around local X.
		base.transform.Rotate(Vector3.right, Time.deltaTime * 900f, Space.Self);
	}

	private void Start()
	{
		PLMusic.RegisterAkGameObjForExternalSpaceListener(base.gameObject);
	}

	private void OnDestroy()
	{
		// Stops the loop only if it was started.
		if (this.HasSFXBegun && !PLNetworkManager.Instance.IsShuttingDown)
		{
			PLMusic.PostEvent("stop_sx_ship_enemy_deathseeker_blade", base.gameObject);
		}
	}

	public ParticleSystem MyPS;

	public Light MyLight;

	public Collider MyCollider;

	public float SparkAmt;

	private bool HasAkGameObjBeenSetup;

	private bool HasSFXBegun;
}
