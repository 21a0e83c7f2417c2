/*
 * Planet mine. The master client watches for nearby pawns and sends the PlanetMineExplode RPC.
 * Explode spawns the blast and damages pawns owned by this client. Exploded is copied into
 * persistent state each frame and restored from it on init.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLPlanetMine : PLSpecialEncounterNetObject
{
	public static List<PLPlanetMine> AllPlanetMines = new List<PLPlanetMine>();

	public bool Exploded;

	public float Range = 3f;

	public float DamageRadius = 6f;

	public float Damage = 150f;

	public override void OnPersistantDataInit()
	{
		base.OnPersistantDataInit();
		// The stored state must be a bool, because it is unboxed directly.
		this.Exploded = (bool)this.m_MySpecialEncounterNetObjectPersistantData.PersistantState;
	}

	public override void Start()
	{
		base.Start();
		AllPlanetMines.Add(this);
	}

	private void OnDestroy()
	{
		AllPlanetMines.Remove(this);
	}

	public override void SendLateMessage()
	{
		if (this.Exploded)
		{
			// Sends the explosion only to the other clients, and only after the mine has exploded.
			PLServer.Instance.photonView.RPC("PlanetMineExplode", PhotonTargets.Others, new object[]
			{
				this.EncounterNetID
			});
		}
	}

	public void Explode()
	{
		if (this.Exploded)
		{
			// This guard makes repeated calls do nothing after the first.
			return;
		}
		this.Exploded = true;
		Object.Instantiate<GameObject>(PLGlobal.Instance.PlanetMineExplosionPrefab, base.transform.position, base.transform.rotation);
		foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
		{
			// Damage goes only to pawns whose photon view is local, so each client hurts only its
			// own pawns.
			if (pawn != null && !pawn.IsDead && pawn.photonView != null && pawn.photonView.isMine)
			{
				float dist = Vector3.Distance(pawn.transform.position, base.transform.position);
				if (dist < this.DamageRadius)
				{
					// Damage falls off linearly: with radius 6, a pawn 3 away takes 150 × 0.5 =
					// 75.
					float falloff = 1f - Mathf.Clamp01(dist / this.DamageRadius);
					pawn.TakeDamage(this.Damage * falloff, true, -1);
				}
			}
		}
	}

	private void Update()
	{
		base.GetComponent<Renderer>().enabled = !this.Exploded;
		this.m_MySpecialEncounterNetObjectPersistantData.PersistantState = this.Exploded;
		if (this.Exploded || !PhotonNetwork.isMasterClient)
		{
			return;
		}
		foreach (PLPawn pawn in PLGameStatic.Instance.AllPawns)
		{
			// Uses squared distances; the default range of 3 compares against 9.
			if (pawn != null && !pawn.IsDead && !pawn.PreviewPawn && Vector3.SqrMagnitude(pawn.transform.position - base.transform.position) < this.Range * this.Range)
			{
				PLServer.Instance.photonView.RPC("PlanetMineExplode", PhotonTargets.All, new object[]
				{
					this.EncounterNetID
				});
				break;
			}
		}
	}
}
