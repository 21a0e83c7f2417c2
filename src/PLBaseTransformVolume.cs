/*
 * While a pawn's collider is inside this trigger, its AltBase points at Base. On exit AltBase is
 * cleared to null.
 */
using UnityEngine;

public class PLBaseTransformVolume : MonoBehaviour
{
	public Transform Base;

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.CompareTag("Pawn"))
		{
			collider.GetComponent<PLPawn>().AltBase = Base;
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if (collider.CompareTag("Pawn"))
		{
			collider.GetComponent<PLPawn>().AltBase = null;
		}
	}
}
