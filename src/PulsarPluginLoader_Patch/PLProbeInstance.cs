/*
 * Moves a probe missile in a straight line from a start position to an end position on a schedule
 * measured in estimated server milliseconds. Setup stores the route and starts a looping sound,
 * which plays until the object is destroyed. Each frame, Update places the probe along its route
 * and hides the flare and trail while the local player is on a planet or the player ship is
 * warping. When the probe arrives, Update spawns an explosion and destroys the probe.
 */
using System;
using UnityEngine;

public class PLProbeInstance : MonoBehaviour
{
	public void Setup(Vector3 inStartPos, Quaternion inStartRot, int inStartMs, int inPlayerIDOwner, int inEndMs, Vector3 inEndPos)
	{
		// The start point is placed one world unit below the position passed in.
		startPos = inStartPos - Vector3.up;
		startRot = inStartRot;
		startMs = inStartMs;
		playerIDOwner = inPlayerIDOwner;
		endPos = inEndPos;
		endMs = inEndMs;
		PLMusic.RegisterAkGameObjForExternalSpaceListener(base.gameObject);
		PLMusic.PostEvent("play_sx_ship_generic_probe_missile_loop", base.gameObject);
	}

	public void Update()
	{
		// Progress is 1 minus the fraction of flight time still remaining. For example, with
		// startMs 1000, endMs 3000 and server time 2500, the remaining time is 500/2000, so
		// progress is 0.75. Clamping keeps the probe at the start before launch and at the end
		// after the arrival time.
		float num = 1f - Mathf.Clamp01((float)(endMs - PLServer.Instance.GetEstimatedServerMs()) / (float)(endMs - startMs));
		base.transform.position = Vector3.Lerp(startPos, endPos, num);
		bool flag = false;
		if (PLNetworkManager.Instance.LocalPlayer != null && !PLNetworkManager.Instance.LocalPlayer.OnPlanet && (PLEncounterManager.Instance.PlayerShip == null || !PLEncounterManager.Instance.PlayerShip.InWarp))
		{
			flag = true;
		}
		// Visibility is applied only when it differs from the cached value, or on the first frame
		// so that the initial state always gets set.
		if (flag != cachedAsVisible || firstFrameSetupAsVisible)
		{
			this.firstFrameSetupAsVisible = false;
			this.cachedAsVisible = flag;
			if (flag)
			{
				this.Flare.enabled = true;
				this.TrailPS.gameObject.layer = 0;
			}
			else
			{
				this.Flare.enabled = false;
				// While the probe is hidden, the trail is moved to layer 26 instead of the default
				// layer 0.
				this.TrailPS.gameObject.layer = 26;
			}
		}
		// The 0.999 threshold lets arrival trigger on the final frames. The explosion is placed at
		// the exact end position and uses the probe's current rotation.
		if (num >= 0.999f)
		{
			if (this.Explosion != null)
			{
				UnityEngine.Object.Instantiate<GameObject>(this.Explosion, endPos, base.transform.rotation);
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		PLMusic.PostEvent("stop_sx_ship_generic_probe_missile_loop", base.gameObject);
	}

	public int GetPlayerIDOwner()
	{
		return playerIDOwner;
	}

	public ParticleSystem TrailPS;

	public ProFlare Flare;

	public GameObject Explosion;

	private Vector3 startPos;

	private Quaternion startRot;

	private int startMs;

	private Vector3 endPos;

	private int endMs;

	private int playerIDOwner;

	private bool cachedAsVisible;

	private bool firstFrameSetupAsVisible = true;
}
