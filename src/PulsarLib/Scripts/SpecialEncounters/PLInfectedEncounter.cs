/*
 * An infected sector with shields disabled, orange fog and lighting, and on some hubs a seeded
 * field of mines. PlayerEnter sets IsMineEncounter from the hub ID and, for mine hubs, clears the
 * sector's persistent ships. InitGameCustomLoadFunction and OnEndWarp read that flag to scatter
 * the mines and pick the music. Update starts the MineUpdate coroutine once and pulls the special
 * fog toward the viewed ship. MineUpdate compares every ship with every tracked small mine and
 * asks all clients to explode any mine within 50 units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class PLInfectedEncounter : PLPersistantEncounterInstance
{
	public PLInfectedEncounter(PLEncounter inEncounter, int inScenarioID) : base(inEncounter, inScenarioID)
	{
		this.LevelID = 22;
		base.DisableShieldsInSector = true;
		this.SpaceAmbienceSFX = "sx_space_infected_ambience";
	}

	public override void InitGame(int inHubID)
	{
		base.InitGame(inHubID);
		RenderSettings.ambientSkyColor = new Color(0f, 0f, 0f);
		this.m_SkyboxMaterial = PLGlobal.Instance.SkyboxMats[17];
		this.m_FogColor = new Color(0.972549f, 0.49411765f, 0f);
		this.m_FogColor2 = new Color(0.88235295f, 0.27450982f, 0.09803922f);
		this.m_FogAmt = 3f;
		this.m_FogMaxAmt = 0.93f;
		this.m_FogMultiplier = 2f;
		this.m_DirFog1Scale = 1.09f;
		// The light colour is copied from the fog colour only when a current game and its exterior
		// light exist.
		if (PLNetworkManager.Instance.CurrentGame != null && PLNetworkManager.Instance.CurrentGame.DirectionalLight_Exterior != null)
		{
			PLNetworkManager.Instance.CurrentGame.DirectionalLight_ExteriorColor = this.m_FogColor;
		}
	}

	protected override void CreateAsteroids(int inHubID)
	{
	}

	public override void OnEndWarp()
	{
		base.OnEndWarp();
		if (this.IsMineEncounter)
		{
			// The ambient infected track plays only on mine hubs.
			PLMusic.Instance.PlayMusic("mx_infected_ambient", false, false, false, false);
		}
	}

	public override void PlayerEnter(int inHubID)
	{
		PLSectorInfo sectorWithID = PLServer.GetSectorWithID(inHubID);
		if (sectorWithID != null)
		{
			new PLRand((int)PLServer.Instance.GalaxySeed + inHubID);
			PLFactionInfo plfactionInfo = PLGlobal.Instance.Galaxy.AllFactions[sectorWithID.MySPI.Faction];
			_ = sectorWithID.LastCalculatedSectorStength / plfactionInfo.AvgSectorFactionStrength;
			// Five of every fifteen consecutive hub IDs are mine hubs. For example, 32 % 15 = 2 is
			// a mine hub, while 40 % 15 = 10 is not. Negative IDs give non-positive remainders, so
			// they also count as mine hubs.
			this.IsMineEncounter = (inHubID % 15 < 5);
			if (this.IsMineEncounter)
			{
				// For mine hubs, all of the sector's persistent ships are collected and then
				// removed in a second pass, so AllPSIs is not modified while it is being
				// enumerated.
				List<PLPersistantShipInfo> list = new List<PLPersistantShipInfo>();
				foreach (PLPersistantShipInfo plpersistantShipInfo in PLServer.Instance.AllPSIs)
				{
					if (plpersistantShipInfo != null && plpersistantShipInfo.MyCurrentSector == sectorWithID)
					{
						list.Add(plpersistantShipInfo);
					}
				}
				if (list.Count != 0)
				{
					foreach (PLPersistantShipInfo item in list)
					{
						PLServer.Instance.AllPSIs.Remove(item);
					}
				}
			}
		}
		// The base entry runs for every hub, after any ship removal.
		base.PlayerEnter(inHubID);
	}

	public override void InitGameCustomLoadFunction(int data0, int data1)
	{
		base.InitGameCustomLoadFunction(data0, data1);
		// The fog object is found by name on each load. If the scene lacks it, the field is null
		// and Update skips the fog-follow step.
		this.InfectedSpecialFog = GameObject.Find("InfectedSpecialFog");
		if (this.IsMineEncounter)
		{
			// Seeding from GalaxySeed + data0 gives the same mine layout each time the same data
			// is loaded.
			PLRand plrand = new PLRand((int)PLServer.Instance.GalaxySeed + data0);
			List<GameObject> list = new List<GameObject>();
			// There are up to 110 large mines, with 15 placement tries each; the break after a
			// successful spawn ends the tries for that mine.
			for (int i = 0; i < 110; i++)
			{
				for (int j = 0; j < 15; j++)
				{
					float x = (float)(plrand.NextDouble() * 2.0 - 1.0);
					float y = (float)(plrand.NextDouble() * 2.0 - 1.0);
					float z = (float)(plrand.NextDouble() * 2.0 - 1.0);
					Vector3 b = new Vector3(x, y, z);
					// If the draws lie in 0..1, the distance from the origin is between 1200 and
					// 13200, and multiplying three draws skews it toward the low end. For example,
					// 0.5 × 0.5 × 0.5 × 12000 = 1500 gives 2700.
					Vector3 vector = b.normalized * (1200f + (float)(plrand.NextFloat() * plrand.NextFloat() * plrand.NextFloat() * 12000f));
					bool flag = false;
					foreach (GameObject gameObject in list)
					{
						// A candidate is rejected if it falls within roughly scale×400 of any
						// placed large mine; the exponent between 2 and 2.2 widens that gap
						// slightly. For example, scale 1 with exponent 2 rejects anything closer
						// than 400 units. This loop draws from plrand too, so the number of
						// existing mines changes later draws while the layout stays deterministic.
						if (Vector3.SqrMagnitude(gameObject.transform.position - vector) < Mathf.Pow(gameObject.transform.localScale.x * 400f, 2f + plrand.NextFloat() * 0.2f))
						{
							flag = true;
							break;
						}
					}
					if (!flag)
					{
						GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.InfectedMinePrefab, vector, Quaternion.Euler(new Vector3(plrand.NextFloat(), plrand.NextFloat(), plrand.NextFloat()) * 360f));
						// Large mines get a uniform scale from 0.3 to 1.8.
						float num = 0.3f + plrand.NextFloat() * 1.5f;
						gameObject2.transform.localScale = new Vector3(num, num, num);
						list.Add(gameObject2);
						break;
					}
				}
			}
			// Small mines are placed only when their prefab is assigned.
			if (PLGlobal.Instance.InfectedMineSmallPrefab != null)
			{
				// There are up to 600 small mines, with five tries each, placed between 600 and
				// 9600 units from the origin.
				for (int k = 0; k < 600; k++)
				{
					for (int l = 0; l < 5; l++)
					{
						float x2 = (float)(plrand.NextDouble() * 2.0 - 1.0);
						float y2 = (float)(plrand.NextDouble() * 2.0 - 1.0);
						float z2 = (float)(plrand.NextDouble() * 2.0 - 1.0);
						Vector3 b = new Vector3(x2, y2, z2);
						Vector3 vector2 = b.normalized * (600f + (float)(plrand.NextFloat() * plrand.NextFloat() * plrand.NextFloat() * 9000f));
						bool flag2 = false;
						foreach (GameObject gameObject3 in list)
						{
							if (!(gameObject3 == null))
							{
								// A small mine keeps about scale×500 units from each large mine;
								// the loop below keeps about scale×300 units from small mines
								// already placed.
								if (Vector3.SqrMagnitude(gameObject3.transform.position - vector2) < Mathf.Pow(gameObject3.transform.localScale.x * 500f, 2f + plrand.NextFloat() * 0.2f))
								{
									flag2 = true;
									break;
								}
							}
						}
						foreach (PLInfectedMine plinfectedMine in this.InfectedSmallMines)
						{
							if (!(plinfectedMine == null) && Vector3.SqrMagnitude(plinfectedMine.transform.position - vector2) < Mathf.Pow(plinfectedMine.transform.localScale.x * 300f, 2f + plrand.NextFloat() * 0.2f))
							{
								flag2 = true;
								break;
							}
						}
						if (!flag2)
						{
							GameObject gameObject4 = UnityEngine.Object.Instantiate<GameObject>(PLGlobal.Instance.InfectedMineSmallPrefab, vector2, Quaternion.Euler(new Vector3(plrand.NextFloat(), plrand.NextFloat(), plrand.NextFloat()) * 360f));
							float num2 = 0.3f + plrand.NextFloat() * 0.5f;
							// Small mine scale ends up between 0.06 and 0.16, which is 0.3 to 0.8
							// multiplied by 0.2.
							gameObject4.transform.localScale = new Vector3(num2, num2, num2) * 0.2f;
							PLInfectedMine component = gameObject4.GetComponent<PLInfectedMine>();
							// If the prefab has no PLInfectedMine component, the object is neither
							// tracked nor registered, and no further tries are made for that mine.
							if (!(component != null))
							{
								break;
							}
							this.InfectedSmallMines.Add(component);
							PLSpecialEncounterNetObject.InitNewObject(component, this);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The coroutine runs for as long as the application is playing. While the player is outside
	/// the encounter, it only wakes once per second.
	/// </summary>
	private IEnumerator MineUpdate()
	{
		int counter = 0;
		while (Application.isPlaying)
		{
			if (PlayerInEncounter)
			{
				// The ships and mines are copied into new lists on each pass, so changes to the
				// originals during the yields below do not break these loops.
				List<PLShipInfoBase> list = new List<PLShipInfoBase>(PLEncounterManager.Instance.AllShips.Values);
				foreach (PLShipInfoBase plshipInfoBase in list)
				{
					if (plshipInfoBase != null)
					{
						List<PLInfectedMine> list2 = new List<PLInfectedMine>(this.InfectedSmallMines);
						foreach (PLInfectedMine plinfectedMine in list2)
						{
							if (plinfectedMine != null && plshipInfoBase.Exterior != null)
							{
								// The value 2500 is 50 squared, so a mine triggers when a ship
								// exterior is within 50 units. The RPC is sent again on each pass
								// for as long as the mine stays non-null and in range.
								if (Vector3.SqrMagnitude(plinfectedMine.transform.position - plshipInfoBase.Exterior.transform.position) < 2500f)
								{
									PLServer.Instance.photonView.RPC("InfectedMineExplode", PhotonTargets.All, new object[]
									{
										plinfectedMine.EncounterNetID
									});
								}
								// The counter counts ship-mine checks across ships and passes, and
								// yields every 300 checks to spread the work over frames. For
								// example, 3 ships × 600 mines = 1800 checks, which gives about
								// six extra frame waits per pass.
								counter++;
								if (counter > 300)
								{
									counter = 0;
									yield return new WaitForEndOfFrame();
								}
							}
						}
					}
				}
				yield return new WaitForEndOfFrame();
			}
			else
			{
				yield return new WaitForSeconds(1f);
			}
		}
	}

	public override void Update()
	{
		base.Update();
		// The IsMineUpdateStarted flag ensures only one MineUpdate coroutine is started, hosted on
		// PLServer; nothing in this class resets the flag.
		if (this.PlayerInEncounter && !this.IsMineUpdateStarted && PLServer.Instance != null)
		{
			this.IsMineUpdateStarted = true;
			PLServer.Instance.StartCoroutine(this.MineUpdate());
		}
		if (this.InfectedSpecialFog != null && this.PlayerInEncounter)
		{
			PLShipInfoBase plshipInfoBase = null;
			// The fog follows the viewed pawn's ship when there is a viewed pawn; otherwise it
			// follows the player's ship.
			if (PLNetworkManager.Instance.ViewedPawn == null)
			{
				plshipInfoBase = PLEncounterManager.Instance.PlayerShip;
			}
			else
			{
				plshipInfoBase = PLNetworkManager.Instance.ViewedPawn.CurrentShip;
			}
			if (plshipInfoBase != null && plshipInfoBase.Exterior != null)
			{
				// Lerping by deltaTime moves the fog a frame-sized fraction of the remaining gap
				// each frame, so it trails the ship. At 60 fps, it covers about 1/60 of the gap
				// per frame.
				this.InfectedSpecialFog.transform.position = Vector3.Lerp(this.InfectedSpecialFog.transform.position, plshipInfoBase.Exterior.transform.position, Time.deltaTime);
			}
		}
	}

	protected override Vector3 GetEmptyLocationForEnemy(EShipType inEnemyShipType, PLPersistantShipInfo inPSI, int shipSeed)
	{
		// The spawn point uses UnityEngine.Random rather than PLRand, so enemy positions cannot be
		// reproduced from the galaxy seed.
		return UnityEngine.Random.onUnitSphere * 2000f;
	}

	/// <summary>
	/// PlayerEnter sets this flag from the hub ID; mine spawning and the OnEndWarp music both read
	/// it.
	/// </summary>
	private bool IsMineEncounter;

	/// <summary>
	/// This is null until InitGameCustomLoadFunction finds the object by name.
	/// </summary>
	private GameObject InfectedSpecialFog;

	/// <summary>
	/// These are the small mines that MineUpdate checks against ships; large mines are not tracked
	/// here.
	/// </summary>
	private List<PLInfectedMine> InfectedSmallMines = new List<PLInfectedMine>();

	/// <summary>
	/// This flag guards Update so that the MineUpdate coroutine is started only once.
	/// </summary>
	private bool IsMineUpdateStarted;
}
