/*
 * Drives a repair depot's beam each frame. It holds alpha and size while CurrentTime runs down,
 * then fades both toward zero. It also turns toward the depot's target ship and stretches the
 * renderer along z to the target distance.
 */
using UnityEngine;

public class PLRepairLaser : MonoBehaviour
{
	public PLRepairDepot MyDepot;

	public Renderer LaserRenderer;

	public float CurrentAlpha;

	public float CurrentSize;

	public float CurrentTime;

	public float CurrentTrackingDelay;

	public Color CurrentLaserColor;

	private void Update()
	{
		CurrentTrackingDelay += Time.deltaTime;
		if (CurrentTime > 0f)
		{
			CurrentTime = Mathf.Max(0f, CurrentTime - Time.deltaTime);
		}
		else
		{
			// The lerp factor is frame time times 4, so a 0.01 s frame closes 4% of the remaining
			// gap.
			CurrentAlpha = Mathf.Lerp(CurrentAlpha, 0f, Mathf.Clamp01(Time.deltaTime * 4f));
			CurrentSize = Mathf.Lerp(CurrentSize, 0f, Mathf.Clamp01(Time.deltaTime * 4f));
		}
		float dist = 0f;
		if (MyDepot != null && MyDepot.TargetShip != null && MyDepot.TargetShip.Exterior != null)
		{
			Vector3 toTarget = MyDepot.TargetShip.Exterior.transform.position - base.transform.position;
			dist = toTarget.magnitude;
			if (CurrentTrackingDelay > 0f && dist > 0f)
			{
				base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(toTarget), Mathf.Clamp01(Time.deltaTime * 5f));
			}
		}
		if (LaserRenderer != null)
		{
			// The beam is hidden once alpha drops to 0.01 or below, or when there is no target
			// distance.
			LaserRenderer.enabled = CurrentAlpha > 0.01f && dist > 0f;
			LaserRenderer.transform.localScale = new Vector3(CurrentSize, CurrentSize, dist);
			LaserRenderer.material.SetColor("_TintColor", CurrentLaserColor * CurrentAlpha);
		}
	}
}
