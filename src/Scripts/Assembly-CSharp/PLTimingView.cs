/*
 * Keeps a replicated clock. The writer sends ActualTime and readers take it in. SmoothedTime
 * advances with frame time plus a correction toward ActualTime, limited to 0.1 per second, and
 * snaps to it when the gap exceeds one second. Both clocks stand still while there is no player
 * ship or the ship is in warp.
 */
using UnityEngine;

public class PLTimingView : PLMonoBehaviour
{
	public float ActualTime;

	public float SmoothedTime;

	private void Start()
	{
	}

	private void Update()
	{
		if (Mathf.Abs(this.SmoothedTime - this.ActualTime) > 1f)
		{
			this.SmoothedTime = this.ActualTime;
		}
		if (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
		{
			this.SmoothedTime += Time.deltaTime;
			this.ActualTime += Time.deltaTime;
			this.SmoothedTime += Mathf.Clamp(this.ActualTime - this.SmoothedTime, -0.1f, 0.1f) * Time.deltaTime;
		}
	}

	protected virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(this.ActualTime);
		}
		else
		{
			this.ActualTime = (float)stream.ReceiveNext();
		}
	}
}
