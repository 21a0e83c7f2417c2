/*
 * Missile variant that doubles base tracking power and drag, sets its own speed, lifetime and hit
 * flags, and plays rocket sounds at launch. When the player ship comes within LockOnRange,
 * LockedOn is set and TrackingEnabled returns false from then on.
 */
using UnityEngine;
public class PLAncientMissle : PLMissle {
	private bool LockedOn;
	protected override void Start () {
		base.Start();
		// The multipliers apply to the values left by base.Start.
		this.TrackingPower *= 2f;
		this.MyRigidbody.drag *= 2f;
		this.MyRigidbody.angularDrag *= 2f;
		this.Speed = 150f;
		this.AccelerationFactor = 0.08f;
		this.TurnFactor = 0.8f;
		this.MaxLifetime = 60f;
		this.CanHitOwner = true;
		this.ShouldLeadTargetShip = true;
		this.LaserCanCauseExplosion = true;
		PLMusic.PostEvent("play_sx_ship_generic_external_weapon_rocket_shoot", base.gameObject);
		PLMusic.PostEvent("play_sx_ship_generic_external_weapon_rocket_projectile", base.gameObject);
	}
	public override void Update () {
		base.Update();
		if (PLEncounterManager.Instance.PlayerShip != null && !this.LockedOn && (PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - base.transform.position).sqrMagnitude < this.LockOnRange * this.LockOnRange) {
			this.LockedOn = true;
		}
	}
	protected override bool TrackingEnabled () {
		return !this.LockedOn;
	}
}
