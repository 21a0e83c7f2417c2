/*
 * A repair station that heals the player's ship. Start spawns one repair laser under each anchor
 * transform and builds the sensor descriptions. Update keeps the depot's sensor object registered
 * with the current encounter and sets TargetShip to the player ship whenever it is within 50
 * units. The OnRepairTargetShip RPC flares every laser in proportion to the repaired hull and
 * plays a repair sound that stops after 2 seconds. GetAutoPurchaseInfo computes how much hull the
 * crew's credits can buy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PLRepairDepot : PLMonoBehaviour
{
	private void Start()
	{
		this.photonView.synchronization = ViewSynchronization.Unreliable;
		this.SetupRepairLasers();
		this.SensorStrings = new PLSensorObjectString[3];
		this.SensorStrings[0] = new PLSensorObjectString("is broadcasting on a trading/commerce channel.", 1f);
		this.SensorStrings[1] = new PLSensorObjectString("does not appear to be hostile.", 0f);
		this.SensorStrings[2] = new PLSensorObjectString("is equipped with powerful laser-based components.", 2f);
		PLMusic.RegisterAkGameObjForExternalSpaceListener(base.gameObject);
	}

	public void SetupRepairLasers()
	{
		foreach (Transform transform in this.AllRepairLasersTransforms)
		{
			// Each laser is parented to its anchor, and its local position and rotation are reset
			// to zero.
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.RepairLaserPrefab, transform.position, Quaternion.identity);
			if (gameObject != null)
			{
				gameObject.transform.parent = transform;
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localRotation = Quaternion.identity;
				PLRepairLaser component = gameObject.GetComponent<PLRepairLaser>();
				if (component != null)
				{
					component.MyDepot = this;
					// Only spawned objects that carry a PLRepairLaser are linked back to the depot
					// and tracked.
					this.AllRepairLasers.Add(component);
				}
			}
		}
	}

	/// <summary>
	/// The missing hull is rounded up and priced at the given ratio, capped by the crew's credits,
	/// and converted back to hull by integer division. For example, 10.3 missing gives 11 hull at
	/// 22 credits, and 15 available credits then buy 7 hull. The ratio must not be zero.
	/// </summary>
	public static void GetAutoPurchaseInfo(PLShipInfoBase inShip, out int purchaseAmountHull, out int purchaseAmountCredits, int creditToHullPointRatio = 2)
	{
		int num = Mathf.CeilToInt(inShip.MyStats.HullMax - inShip.MyStats.HullCurrent);
		purchaseAmountCredits = num * creditToHullPointRatio;
		purchaseAmountCredits = Mathf.Min(purchaseAmountCredits, PLServer.Instance.CurrentCrewCredits);
		purchaseAmountHull = purchaseAmountCredits / creditToHullPointRatio;
	}

	private void Update()
	{
		// TargetShip is cleared every frame, so it is null whenever the player ship is absent or
		// out of range.
		this.TargetShip = null;
		float num = 50f;
		if (PLEncounterManager.Instance.GetCPEI() != null && this.MySensorObject != null)
		{
			// The Contains check stops the sensor object from being added more than once.
			if (!PLEncounterManager.Instance.GetCPEI().MySensorObjects.Contains(this.MySensorObject))
			{
				PLEncounterManager.Instance.GetCPEI().MySensorObjects.Add(this.MySensorObject);
			}
			this.MySensorObject.ManualName = "Repair Depot";
			this.MySensorObject.ManualEMSignature = 1f;
			this.MySensorObject.ManualSensorStrings = this.SensorStrings;
		}
		PLShipInfoBase playerShip = PLEncounterManager.Instance.PlayerShip;
		// Squared distances are compared, so the threshold is 2500, which is 50 units.
		if (playerShip != null && (playerShip.Exterior.transform.position - base.transform.position).sqrMagnitude < num * num)
		{
			this.TargetShip = playerShip;
		}
	}

	[PunRPC]
	public void OnRepairTargetShip(int inHullRepairAmt)
	{
		// The flare strength b runs from 0.5 to 8. For example, 100 hull gives 0.3, and 0.5 + 0.3
		// × 7.5 = 2.75. Any amount of 334 or more gives the full 8.
		float b = Mathf.Lerp(0.5f, 8f, Mathf.Clamp01((float)inHullRepairAmt * 0.003f));
		foreach (PLRepairLaser plrepairLaser in this.AllRepairLasers)
		{
			if (plrepairLaser != null)
			{
				// Each laser's values are jittered by ±20%, so the beams do not look identical.
				plrepairLaser.CurrentAlpha = b * UnityEngine.Random.Range(0.8f, 1.2f);
				plrepairLaser.CurrentSize = 0.2f * b * UnityEngine.Random.Range(0.8f, 1.2f);
				plrepairLaser.CurrentTime += Mathf.Round(b * UnityEngine.Random.Range(0.8f, 1.2f));
				plrepairLaser.CurrentTrackingDelay = -5f * UnityEngine.Random.Range(0.8f, 1.2f);
				plrepairLaser.CurrentLaserColor = new Color(0.1f, 5f, 0.1f, 1f);
			}
		}
		PLMusic.PostEvent("play_station_repair_active", base.gameObject);
		// Each call starts its own stop coroutine, which posts the stop event 2 seconds later.
		base.StartCoroutine(this.DelayedStopSFX());
	}

	private IEnumerator DelayedStopSFX()
	{
		yield return new WaitForSeconds(2f);
		PLMusic.PostEvent("stop_station_repair_active", base.gameObject);
		yield break;
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}

	public PLSensorObject MySensorObject;

	public GameObject RepairLaserPrefab;

	public Transform[] AllRepairLasersTransforms;

	public bool ShipInDepot;

	public List<PLRepairLaser> AllRepairLasers = new List<PLRepairLaser>();

	public PLShipInfoBase TargetShip;

	public Transform[] RepairDepot_Entrances;

	private PLSensorObjectString[] SensorStrings;
}
