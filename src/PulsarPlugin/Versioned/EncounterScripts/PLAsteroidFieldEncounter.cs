/*
 * Builds an asteroid field from a seed instead of the base asteroid creation, which is overridden
 * to do nothing. InitGameCustomLoadFunction seeds its generator with the galaxy seed plus data0,
 * so the same inputs always give the same layout. It places at most 350 asteroid prefabs and
 * rejects any spot that overlaps one already placed. InitGame only thins the fog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLAsteroidFieldEncounter : PLPersistantEncounterInstance
{
	public PLAsteroidFieldEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		m_FogAmt = 2f;
		m_FogMaxAmt = 0.15f;
	}

	public override void InitGameCustomLoadFunction(int data0, int data1)
	{
		base.InitGameCustomLoadFunction(data0, data1);
		PLRand prand = new PLRand(PLServer.Instance.GalaxySeed + data0);
		List<GameObject> list = new List<GameObject>();
		// There are 350 slots, each with up to 15 tries; a slot stays empty when all 15 tries
		// overlap.
		for (int i = 0; i < 350; i++)
		{
			for (int j = 0; j < 15; j++)
			{
				float x = (float)(prand.NextDouble() * 2.0) - 1f;
				float y = (float)(prand.NextDouble() * 2.0) - 1f;
				float z = (float)(prand.NextDouble() * 2.0) - 1f;
				// A random direction scaled to a distance from 300 to 7300. Multiplying two random
				// values biases toward near placements; for example 0.5 × 0.5 gives 300 + 1750 =
				// 2050.
				Vector3 vector = new Vector3(x, y, z).normalized * (300f + (prand.NextFloat() * prand.NextFloat() * 7000f));
				bool flag = false;
				// Size grows with distance: at 2050 it is (2050 + 200) × 0.25 = 562.5, plus 0.2 to
				// 1.0, so 562.7 to 563.5.
				float num = (vector.magnitude + 200f) * 0.25f + (0.2f + (prand.NextFloat() * 0.8f));
				

				foreach (GameObject gameObject in list)
				{
					// Overlap means being closer than 0.3 × (placed scale + new scale), compared
					// as squares to avoid a square root.
					if ((gameObject.transform.position - vector).sqrMagnitude < Mathf.Pow((gameObject.transform.localScale.x + num) * 0.3f, 2f))
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					GameObject item = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.AsteroidFieldPrefab, vector, Quaternion.Euler(new Vector3(prand.NextFloat(), prand.NextFloat(), prand.NextFloat()) * 360f));
					item.transform.localScale = new Vector3(num, num, num);
					list.Add(item);
					// Ends the tries for this slot once an asteroid is placed.
					break;
				}
			}
		}
	}
}
