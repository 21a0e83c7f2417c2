/*
 * Applies radiation to locally owned pawns in a ring around this object. It is zero at
 * RaditationMinRange and grows linearly toward RaditationMaxRange, and nothing is added inside the
 * inner radius or beyond the outer one. Filtering by interior and ship or planet context works as
 * it does for PLRadiationPoint.
 */
using UnityEngine;

public class PLRadiationRadius : MonoBehaviour
{
	public float RaditationMinRange = 600f;

	public float RaditationMaxRange = 1000f;

	public float RadScale = 1f;

	private bool m_IsOnShip;

	[HideInInspector]
	public PLInterior Interior;

	private void Start()
	{
		Interior = GetComponentInParent<PLInterior>();
		m_IsOnShip = GetComponentInParent<PLShipConnection>() != null;
	}

	private void Update()
	{
		// This check also returns early while no server instance exists yet.
		if (PLServer.Instance == null || PLNetworkManager.Instance.LocalPlayer == null)
		{
			return;
		}
		foreach (PLPlayer allPlayer in PLServer.Instance.AllPlayers)
		{
			if (!(allPlayer != null) || !(allPlayer.GetPawn() != null) || !(allPlayer.GetPawn().photonView != null) || !allPlayer.GetPawn().photonView.isMine || allPlayer.OnPlanet == m_IsOnShip || !(allPlayer.CurrentInterior == Interior))
			{
				continue;
			}
			float sqrMagnitude = (allPlayer.GetPawn().transform.position - base.transform.position).sqrMagnitude;
			// Both bounds are strict and compared as squares, so a pawn exactly on either radius
			// gets nothing.
			if (sqrMagnitude < RaditationMaxRange * RaditationMaxRange && sqrMagnitude > RaditationMinRange * RaditationMinRange)
			{
				// Example: min 600, max 1000, distance 800 gives (800−600)/400 = 0.5, so 0.5 ×
				// RadScale per second. Unlike the point source, there is no ×5 factor.
				float num = Mathf.Clamp01((Mathf.Sqrt(sqrMagnitude) - RaditationMinRange) / (RaditationMaxRange - RaditationMinRange));
				allPlayer.GetPawn().Radiation += num * Time.deltaTime * RadScale;
			}
		}
	}

	private void OnDrawGizmos()
	{
		// The inner radius is drawn in red and the outer one in white.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(base.transform.position, RaditationMinRange);
		Gizmos.color = Color.white;
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(base.transform.position, RaditationMaxRange);
		Gizmos.color = Color.white;
	}
}
