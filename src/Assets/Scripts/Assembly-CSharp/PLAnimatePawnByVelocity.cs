/*
 * Feeds an Animator's Speed parameter from how fast this object moves along its own forward axis,
 * smoothed over frames, and holds Direction at 0.
 */
using UnityEngine;
public class PLAnimatePawnByVelocity : MonoBehaviour {
	public Animator MyAnim;
	public float AnimSpeedFactor = 1f;
	public Vector3 PositionDelta;
	private Vector3 LastFramePosition;
	private float DeltaSpeedSmoothed;
	private void Update () {
		this.PositionDelta = base.transform.position - this.LastFramePosition;
		this.LastFramePosition = base.transform.position;
		Vector3 localDelta = Quaternion.Inverse(base.transform.rotation) * this.PositionDelta;
		// Forward movement of 0.05 units in a 0.0167 s frame gives 0.05 × 0.1 / 0.0167 ≈ 0.3
		// before smoothing.
		this.DeltaSpeedSmoothed = Mathf.Lerp(this.DeltaSpeedSmoothed, localDelta.z * 0.1f / Time.smoothDeltaTime, Time.deltaTime * 3f);
		if (this.MyAnim.enabled) {
			this.MyAnim.SetFloat("Speed", this.DeltaSpeedSmoothed * this.AnimSpeedFactor);
			this.MyAnim.SetFloat("Direction", 0f);
		}
	}
}
