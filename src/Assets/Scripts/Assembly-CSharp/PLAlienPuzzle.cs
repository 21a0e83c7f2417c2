/*
 * Dust particles emit until the linked reward is acquired, then stop; with no Reward nothing
 * changes.
 */
using UnityEngine;
public class PLAlienPuzzle : MonoBehaviour {
	public PLSpaceCustomReward Reward;
	public ParticleSystem PSDust;
	private void Update () {
		if (this.Reward != null) {
			ParticleSystem.EmissionModule emission = this.PSDust.emission;
			emission.enabled = !this.Reward.Acquired;
		}
	}
}
