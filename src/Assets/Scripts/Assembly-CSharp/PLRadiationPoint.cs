/*
 * Applies radiation to locally owned player pawns near this point. It is strongest at the centre
 * and falls linearly to zero at RaditationRange. Start records the interior and whether the point
 * sits under a ship connection, and Update then affects only players in that same interior and
 * context.
 */
using UnityEngine;

public class PLRadiationPoint : MonoBehaviour
{
	public float RaditationRange = 100f;

	public float RadScale = 1f;

	private bool m_IsOnShip;

	[HideInInspector]
	public PLInterior Interior;

	private void Start()
	{
		Interior = GetComponentInParent<PLInterior>();
		// Can be overridden later through SetIsOnShip.
		m_IsOnShip = GetComponentInParent<PLShipConnection>() != null;
	}

	public void SetIsOnShip(bool isOnShip)
	{
		m_IsOnShip = isOnShip;
	}

	private void Update()
	{
		if (PLNetworkManager.Instance.LocalPlayer == null)
		{
			return;
		}
		foreach (PLPlayer allPlayer in PLServer.Instance.AllPlayers)
		{
			// Only pawns this client owns are changed. A point on a ship affects players not on a
			// planet, and a point off a ship affects players on a planet.
			if (!(allPlayer != null) || !(allPlayer.GetPawn() != null) || !(allPlayer.GetPawn().photonView != null) || !allPlayer.GetPawn().photonView.isMine || allPlayer.OnPlanet == m_IsOnShip || !(allPlayer.CurrentInterior == Interior))
			{
				continue;
			}
			float sqrMagnitude = (allPlayer.GetPawn().transform.position - base.transform.position).sqrMagnitude;
			if (sqrMagnitude < RaditationRange * RaditationRange)
			{
				// Falloff example: range 100, distance 25 gives 0.75, so Radiation rises 0.75 × 5
				// × RadScale, which is 3.75 per second at scale 1.
				float num = 1f - Mathf.Clamp01(Mathf.Sqrt(sqrMagnitude) / RaditationRange);
				allPlayer.GetPawn().Radiation += num * Time.deltaTime * 5f * RadScale;
			}
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(base.transform.position, RaditationRange);
		Gizmos.color = Color.white;
	}
}
