/*
 * Unlocks a teleport target once a team-0 player pawn comes within UnlockRange, then animates the
 * unlock. Only the master client runs the range check; it writes Unlocked into the stream, and
 * other clients overwrite their copy from it. Every peer then plays the same effects: a light that
 * eases up, a one-second flicker and a single particle burst.
 */
using UnityEngine;

public class PLTeleporterUnlocker_RangeBased : PLMonoBehaviour
{
	private PLTeleportationTargetInstance MyTTI;

	private Light MyLight;

	private ParticleSystem MyPS;

	public float UnlockRange = 50f;

	/// <summary>
	/// Stays at -1 until the frame Unlocked is first seen here, so the burst and flicker start once
	/// per instance.
	/// </summary>
	private float UnlockTime = -1f;

	protected override void Start()
	{
		MyTTI = GetComponent<PLTeleportationTargetInstance>();
		MyLight = GetComponent<Light>();
		MyPS = GetComponent<ParticleSystem>();
		UnlockTime = -1f;
	}

	protected override void Update()
	{
		base.Update();
		if ((bool)MyTTI && !MyTTI.Unlocked && PhotonNetwork.isMasterClient)
		{
			var allPawns = PLGameStatic.Instance.AllPawns;
			foreach (PLPawn pLPawn in allPawns)
			{
				// Compares squared distances so no square root is taken; with the default range 50
				// the threshold is 2500.
				if ((bool)pLPawn && (bool)pLPawn.GetPlayer() && pLPawn.GetPlayer().TeamID == 0 && Vector3.SqrMagnitude(pLPawn.transform.position - base.transform.position) < UnlockRange * UnlockRange)
				{
					MyTTI.Unlocked = true;
				}
			}
		}
		if ((bool)MyTTI)
		{
			if ((bool)MyLight)
			{
				if (MyTTI.Unlocked)
				{
					MyLight.intensity = Mathf.Lerp(MyLight.intensity, 5f, Mathf.Clamp01(Time.deltaTime));
				}
				else
				{
					MyLight.intensity = 0f;
				}
				if (Time.time - UnlockTime < 1f)
				{
					// The flicker fades linearly, and 0.5 s after unlock it adds at most 20.
					MyLight.intensity += Random.Range(0f, 1f) * Random.Range(0f, 1f) * 40f * (1f - Mathf.Clamp01(Time.time - UnlockTime));
				}
			}
			if (MyTTI.Unlocked && UnlockTime == -1f)
			{
				UnlockTime = Time.time;
				if ((bool)MyPS)
				{
					MyPS.Play();
				}
			}
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(base.transform.position, UnlockRange);
	}

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			if ((bool)MyTTI)
			{
				stream.SendNext(MyTTI.Unlocked);
			}
			else
			{
				stream.SendNext(false);
			}
		}
		else
		{
			bool flag = (bool)stream.ReceiveNext();
			if ((bool)MyTTI)
			{
				MyTTI.Unlocked = flag;
			}
		}
	}
}
