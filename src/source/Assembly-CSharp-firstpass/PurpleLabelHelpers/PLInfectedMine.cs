/*
 * A networked encounter mine whose only state is Exploded. That state is restored from the
 * encounter's persistent data on init, written back every Update, and sent to other clients by RPC
 * in SendLateMessage. Explode acts once: it spawns the explosion effect, pushes each ship's
 * exterior rigidbody, and on the master client damages ships with distance falloff. Update hides
 * the renderer once the mine has exploded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLInfectedMine : PLSpecialEncounterNetObject
{
	public override void OnPersistantDataInit()
	{
		base.OnPersistantDataInit();
		// The cast expects PersistantState to hold a boxed bool, which is what Update writes.
		this.Exploded = (bool)this.m_MySpecialEncounterNetObjectPersistantData.PersistantState;
	}

	public override void Start()
	{
		base.Start();
		this.MyRenderer = base.GetComponent<Renderer>();
	}

	public override void SendLateMessage()
	{
		if (this.Exploded)
		{
			PLServer.Instance.photonView.RPC("InfectedMineLateExplode", PhotonTargets.Others, new object[]
			{
				this.EncounterNetID
			});
		}
	}

	public void Explode()
	{
		if (!this.Exploded)
		{
			UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.ProximityMineExplosionPrefab, base.transform.position, base.transform.rotation).transform.localScale = new Vector3(1f, 1f, 1f);
			List<PLShipInfoBase> list = new List<PLShipInfoBase>();
			// Ships are copied into a list before the loop, so the loop does not iterate AllShips
			// directly.
			list.AddRange(PLEncounterManager.Instance.AllShips.Values);
			foreach (PLShipInfoBase plshipInfoBase in list)
			{
				if (plshipInfoBase != null && plshipInfoBase.Exterior != null)
				{
					Rigidbody component = plshipInfoBase.Exterior.GetComponent<Rigidbody>();
					if (component != null)
					{
						component.AddExplosionForce(1200f, base.transform.position, 300f);
						// Distance is scaled by 5 against a 300 range, so damage falls to zero at
						// 60 units. Example: 30 units gives 150, a factor of 0.5, and 1200 × 0.25
						// = 300 damage.
						float num = (plshipInfoBase.ExteriorTransformCached.position - base.transform.position).magnitude * 5f;
						float num2 = 1f - Mathf.Clamp01(num / 300f);
						// The explosion force applies on every client that runs Explode, but only
						// the master client applies damage.
						if (PhotonNetwork.isMasterClient)
						{
							plshipInfoBase.TakeDamage(1200f * num2 * num2, false, EDamageType.E_INFECTED, UnityEngine.Random.Range(0f, 1f), -1, null, -1);
						}
					}
				}
			}
			this.Exploded = true;
		}
	}

	private void Update()
	{
		if (this.MyRenderer != null)
		{
			this.MyRenderer.enabled = !this.Exploded;
		}
		this.m_MySpecialEncounterNetObjectPersistantData.PersistantState = this.Exploded;
	}

	public bool Exploded;

	private Renderer MyRenderer;
}
