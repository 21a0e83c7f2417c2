/*
 * Setup records the start position and timing and detaches the object. Update then moves it along
 * PLBot's quadratic curve by estimated server time and destroys it on arrival.
 */
using UnityEngine;

public class PLSimpleCreatureNetProjectile : MonoBehaviour
{
	public PLCombatTarget Owner;

	private int StartTravelTime;

	private int EndTravelTime;

	private Vector3 StartPos;

	private Vector3 EndPos;

	private Vector3 MidPointWorld;

	private bool IsSetup;

	public void Setup(int inStartTravelTime, int inEndTravelTime, Vector3 inEndPos, Vector3 inMidPointWorld)
	{
		StartTravelTime = inStartTravelTime;
		EndTravelTime = inEndTravelTime;
		EndPos = inEndPos;
		MidPointWorld = inMidPointWorld;
		StartPos = base.transform.position;
		base.transform.SetParent(null, true);
		IsSetup = true;
	}

	private void Update()
	{
		if (IsSetup && PLServer.Instance != null)
		{
			// Progress comes from server ms: start 1000, end 3000 and now 2000 give t 0.5. Max(1,
			// …) guards equal times, and Clamp01 pins early or late values.
			float t = Mathf.Clamp01((float)(PLServer.Instance.GetEstimatedServerMs() - StartTravelTime) / (float)Mathf.Max(1, EndTravelTime - StartTravelTime));
			base.transform.position = PLBot.CalculatePositionOnQuadraticCurve(StartPos, EndPos, MidPointWorld, t);
			if (t >= 1f)
			{
				IsSetup = false;
				Object.Destroy(base.gameObject);
			}
		}
	}
}
