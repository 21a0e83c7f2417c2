/*
 * A space encounter that replaces normal setup with a graveyard prefab. InitGame spawns the prefab
 * at the origin with a seeded random rotation and a seeded child layout, and PlayerLeave destroys
 * it. CreateSpecialObjects walks the graveyard's children and creates mines or scrap wherever the
 * tags match.
 */
using System;
using UnityEngine;
using UnityEngine.SpatialTracking;

public class PLGraveyardEncounter : PLPersistantEncounterInstance
{
	public PLGraveyardEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
	}

	/// <summary>
	/// This empty override skips the base setup entirely for this sector.
	/// </summary>
	public override void Setup(int inHubID)
	{
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	protected override void CreatePlanet()
	{
	}

	public override void PlayerLeave()
	{
		base.PlayerLeave();
		// The null check lets PlayerLeave run safely before InitGame has spawned anything.
		if (this.GraveyardRoot != null)
		{
			UnityEngine.Object.Destroy(this.GraveyardRoot.gameObject);
		}
	}

	public override void InitGame(int inHubID)
	{
		// The rotation seed is GalaxySeed*10 + hubID*50, computed in unsigned arithmetic before
		// the cast. For example, seed 3 and hub 2 give 30 + 100 = 130.
		PLRand plrand = new PLRand((int)(PLServer.Instance.GalaxySeed * 10u + (uint)(inHubID * 50)));
		base.InitGame(inHubID);
		// Each component lies between -1 and 1, so after multiplying by 360 the Euler angles fall
		// between -360 and 360 degrees.
		float x = (float)(plrand.NextDouble() * 2.0) - 1f;
		float y = (float)(plrand.NextDouble() * 2.0) - 1f;
		float z = (float)(plrand.NextDouble() * 2.0) - 1f;
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.GraveyardPrefab, Vector3.zero, Quaternion.Euler(new Vector3(x, y, z) * 360f));
		if (gameObject != null)
		{
			this.GraveyardRoot = gameObject.GetComponent<PLRandomChildItem>();
			if (this.GraveyardRoot != null)
			{
				// The child layout uses a different seed (GalaxySeed + hubID), so for a given hub
				// it is reproducible separately from the rotation.
				this.GraveyardRoot.GenerateFromSeed((int)PLServer.Instance.GalaxySeed + inHubID);
			}
			this.GraveyardRoot.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		}
	}

	private void CreateSpecialObjects()
	{
		// GetComponentsInChildren includes the root's own transform, as well as every nested
		// child.
		foreach (Transform transform in this.GraveyardRoot.GetComponentsInChildren<Transform>())
		{
			// If one transform throws a UnityException, only its message is logged and the loop
			// moves on to the rest.
			try
			{
				if (transform.CompareTag("Mines"))
				{
					this.CreateMineAtTransform(transform);
				}
				else if (transform.CompareTag("Scraps"))
				{
					this.CreateScrapAtTransform(transform);
				}
			}
			catch (UnityException ex)
			{
				Debug.Log(ex.Message);
			}
		}
	}

	private PLRandomChildItem GraveyardRoot;
}
