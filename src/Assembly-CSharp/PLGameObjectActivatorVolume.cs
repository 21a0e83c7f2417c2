/*
 * Sets a one-way flag the first frame the player ship's exterior is inside this volume;
 * GetHasBeenTriggered reads it.
 */
using UnityEngine;

public class PLGameObjectActivatorVolume : PLAABB
{
	private bool HasBeenTriggered;

	public bool GetHasBeenTriggered()
	{
		return HasBeenTriggered;
	}

	protected override void Update()
	{
		base.Update();
		// Once triggered, it stops checking; frames with no ship or exterior are skipped.
		if (!HasBeenTriggered && PLEncounterManager.Instance.PlayerShip != null && PLEncounterManager.Instance.PlayerShip.Exterior != null && Contains(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position, 1f))
		{
			HasBeenTriggered = true;
		}
	}
}
