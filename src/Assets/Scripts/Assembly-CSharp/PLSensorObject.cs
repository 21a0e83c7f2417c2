/*
 * Models an object that ships can detect on sensors, with four signature strengths and a per-ship
 * cache of detection results. MasterClientCanDetect refreshes a ship's cache entry at most once
 * per second. Close range counts as detected outright; otherwise each signature is paired with the
 * ship's matching detection stat and passed to GetDetectionSignal, and any pairing at 0.32 or
 * above marks the object detected. Update resets the EM signature from the manual value and
 * re-checks every cached ship, stamping the last-seen time and position so
 * IsDetected_WithinSeconds can answer from the cache. Subclasses override position, name,
 * cloaking, sensor strings and the detection check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One line of sensor readout text with a priority; the planet warnings use priority 1.
/// </summary>
[Serializable]
public class PLSensorObjectString
{
	public string String;

	public float Priority;

	public PLSensorObjectString(string inStr, float inPriority)
	{
		String = inStr;
		Priority = inPriority;
	}
}

/// <summary>
/// Detection state of this object for one ship. The time fields start at the lowest float, so the
/// first check and any elapsed-time test treat them as long past.
/// </summary>
public class PLSensorObjectCacheData
{
	public PLShipInfoBase Ship;

	public bool IsDetected;

	public float LastDetectedCheckTime = -3.40282347E+38f;

	public Vector3 LastDetectedPosition = Vector3.zero;

	public float LastDetectedTime = -3.40282347E+38f;
}

public class PLSensorObject : PLMonoBehaviour
{
	public string ManualName;

	public PLSensorObjectString[] ManualSensorStrings;

	public float ManualEMSignature;

	public float ManualQTSignature;

	public bool HideDistanceFromPlayers;

	public bool ShowAsBlinkingWarning;

	/// <summary>
	/// GetDetectionSignal calls OnSigMinDetectComponents at a signal of 10, the same value as
	/// Sig_MinDetectComponents.
	/// </summary>
	public const float Sig_MinDetect = 0.5f;

	public const float Sig_MinDetectPower = 3f;

	public const float Sig_MinDetectComponents = 10f;

	public const float Sig_MinDetectWeakness = 18f;

	/// <summary>
	/// Signatures default to 1. Update overwrites EM with ManualEMSignature every frame, while QT,
	/// RA and LF keep whatever was last written to them.
	/// </summary>
	private float m_EMSignature = 1f;

	private float m_QTSignature = 1f;

	private float m_RASignature = 1f;

	private float m_LFSignature = 1f;

	private bool m_HasBeenScannedForLifeforms;

	private bool m_HasBeenScannedForShipComponents;

	/// <summary>
	/// Holds one entry per ship that has been asked about. Entries are appended on first lookup,
	/// found by linear scan and never removed in this class.
	/// </summary>
	private List<PLSensorObjectCacheData> m_CachedSensorData = new List<PLSensorObjectCacheData>();

	public bool AllowsComponentEditing;

	public bool HasBeenScannedForShipComponents
	{
		get
		{
			return m_HasBeenScannedForShipComponents;
		}
		set
		{
			m_HasBeenScannedForShipComponents = value;
		}
	}

	public bool HasBeenScannedForLifeforms
	{
		get
		{
			return m_HasBeenScannedForLifeforms;
		}
		set
		{
			m_HasBeenScannedForLifeforms = value;
		}
	}

	/// <summary>
	/// Returns a new list holding the manual strings, so overrides can append to it without
	/// changing ManualSensorStrings.
	/// </summary>
	public virtual List<PLSensorObjectString> GetAutoSensorStrings(PLShipInfoBase inScanningShip)
	{
		List<PLSensorObjectString> list = new List<PLSensorObjectString>();
		PLSensorObjectString[] manualSensorStrings = ManualSensorStrings;
		foreach (PLSensorObjectString item in manualSensorStrings)
		{
			list.Add(item);
		}
		return list;
	}

	public virtual bool IsPlanet()
	{
		return false;
	}

	public virtual bool HasLocation()
	{
		return true;
	}

	/// <summary>
	/// Searches by ship reference. When createIfNotExists is set, a new undetected entry is added,
	/// so every ship queried this way gains an entry, including a null ship.
	/// </summary>
	public PLSensorObjectCacheData IsDetectedBy_CachedInfo(PLShipInfoBase inShip, bool createIfNotExists = true)
	{
		for (int i = 0; i < m_CachedSensorData.Count; i++)
		{
			if (m_CachedSensorData[i] != null && m_CachedSensorData[i].Ship == inShip)
			{
				return m_CachedSensorData[i];
			}
		}
		if (createIfNotExists)
		{
			PLSensorObjectCacheData cacheData = new PLSensorObjectCacheData();
			cacheData.Ship = inShip;
			cacheData.IsDetected = false;
			m_CachedSensorData.Add(cacheData);
			return cacheData;
		}
		return null;
	}

	/// <summary>
	/// Returns the live list rather than a copy, so a caller that adds or removes entries changes
	/// this object's cache.
	/// </summary>
	public List<PLSensorObjectCacheData> GetCachedSensorData()
	{
		return m_CachedSensorData;
	}

	protected override void Start()
	{
		base.Start();
		// Rewrites each manual string that starts with "is a match to", in any letter case, into a
		// GX identifier taken from the entry named ManualName. If no entry with that name is
		// found, the string is left unchanged.
		for (int i = 0; i < ManualSensorStrings.Length; i++)
		{
			if (ManualSensorStrings[i].String.ToLower().StartsWith("is a match to"))
			{
				GeneralInfo gxEntry = PLGlobal.Instance.GetGXEntryWithName(ManualName);
				if (gxEntry != null)
				{
					ManualSensorStrings[i].String = "IS A MATCH TO GX " + gxEntry.ID;
				}
			}
		}
	}

	public virtual void Update()
	{
		EMSignature = ManualEMSignature;
		// Each item's ship already has an entry, so MasterClientCanDetect finds it and does not
		// append to the list during this foreach.
		foreach (PLSensorObjectCacheData item in m_CachedSensorData)
		{
			if (item != null && item.Ship != null)
			{
				MasterClientCanDetect(item.Ship);
				// Position and time are refreshed every frame while the ship detects this object,
				// and keep their last values once detection lapses.
				if (item.IsDetected)
				{
					item.LastDetectedPosition = GetPosition();
					item.LastDetectedTime = Time.time;
				}
			}
		}
	}

	public virtual string GetName()
	{
		return ManualName;
	}

	public virtual Vector3 GetPosition()
	{
		return base.transform.position;
	}

	public bool IsDetectedBy(PLShipInfoBase inShip)
	{
		return MasterClientCanDetect(inShip);
	}

	/// <summary>
	/// Answers from the cache only and runs no detection check. For a ship not seen before, it
	/// creates an entry whose time is the lowest float, so the result stays false until Update
	/// records a detection.
	/// </summary>
	public bool IsDetected_WithinSeconds(PLShipInfoBase inShip, float inSeconds = 10f)
	{
		PLSensorObjectCacheData cacheData = IsDetectedBy_CachedInfo(inShip);
		if (cacheData != null && Time.time - cacheData.LastDetectedTime < inSeconds)
		{
			return true;
		}
		return false;
	}

	public float EMSignature
	{
		get
		{
			return m_EMSignature;
		}
		set
		{
			m_EMSignature = value;
		}
	}

	public float QTSignature
	{
		get
		{
			return m_QTSignature;
		}
		set
		{
			m_QTSignature = value;
		}
	}

	public float RASignature
	{
		get
		{
			return m_RASignature;
		}
		set
		{
			m_RASignature = value;
		}
	}

	public float LFSignature
	{
		get
		{
			return m_LFSignature;
		}
		set
		{
			m_LFSignature = value;
		}
	}

	/// <summary>
	/// The result is OR-ed into IsDetected, so calling this once per signature channel marks the
	/// object detected if any single channel reaches 0.32.
	/// </summary>
	private void InternalDetectionSignatureIsDetected(ref PLSensorObjectCacheData socd, float sqDist, float signature, float detection, PLShipInfoBase detectorShip)
	{
		float detectionSignal = GetDetectionSignal(sqDist, signature, detection, detectorShip, this);
		socd.IsDetected = socd.IsDetected || detectionSignal >= 0.32f;
	}

	/// <summary>
	/// Multiplies five factors. Signature and detection are each scaled by 0.75 and clamped to
	/// 0.05–100, distance is 1,000,000 / sqDist clamped to 0.02–1.25, and the last two are a global
	/// sensor multiplier and a dish-and-probe factor. Example: signature 2, detection 2, sqDist
	/// 2,000,000, multiplier 1 and dish 1 give 1.5 × 1.5 × 0.5 = 1.125, which is above the 0.32
	/// threshold.
	/// </summary>
	public float GetDetectionSignal(float sqDist, float signature, float detection, PLShipInfoBase detectorShip, PLSensorObject target)
	{
		float signatureFactor = Mathf.Clamp(signature * 0.75f, 0.05f, 100f);
		float detectionFactor = Mathf.Clamp(detection * 0.75f, 0.05f, 100f);
		// A cloaked target zeroes the signature factor, and with it the whole signal.
		if (target.GetIsCloaked())
		{
			signatureFactor = 0f;
		}
		// The multiplier, and so the signal, stays 0 when there is no current encounter instance
		// or the player ship is missing or in warp. A PLAcademy instance raises it to 1 in that
		// case.
		float sensorMultiplier = 0f;
		if (PLEncounterManager.Instance.GetCPEI() != null && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp)
		{
			sensorMultiplier = PLEncounterManager.Instance.GetCPEI().GetEMSensorMultiplier();
		}
		else if (PLAcademy.Instance != null)
		{
			sensorMultiplier = 1f;
		}
		float dishFactor = 1f;
		// Dish and probe bonuses apply only to a detector that is not the base ship-info type and
		// that casts to PLShipInfo.
		if (detectorShip != null && !detectorShip.IsShipInfoBase)
		{
			PLShipInfo detectorShipInfo = detectorShip as PLShipInfo;
			PLSensorObjectShip targetShip = target as PLSensorObjectShip;
			if (detectorShipInfo != null)
			{
				// Beyond an sqDist of 300, the dish's alignment with the target direction scales
				// the signal between 0.2 and 1. A dish locked onto this target ship adds 1, for a
				// maximum of 2.
				if (sqDist > 300f)
				{
					dishFactor = Vector3.Dot((detectorShipInfo.SensorDishRotation * Vector3.forward).normalized, (target.GetPosition() - detectorShip.MySensorObjectShip.GetPosition()).normalized);
					dishFactor = Mathf.Clamp(dishFactor, 0.2f, 1f);
					if (targetShip != null && targetShip.MyShipInfo != null && detectorShipInfo.SensorDishTargetShipID == targetShip.MyShipInfo.ShipID)
					{
						dishFactor += 1f;
					}
				}
				List<PLProbeInstance> launchedProbes = detectorShipInfo.GetLaunchedProbes();
				// A probe closer to the target than the current sqDist replaces it for the
				// distance factor. Each probe within 120 units (14,400 squared) adds 0.1.
				foreach (PLProbeInstance item in launchedProbes)
				{
					if (item != null)
					{
						float sqrMagnitude = (item.transform.position - target.GetPosition()).sqrMagnitude;
						if (sqrMagnitude < sqDist)
						{
							sqDist = sqrMagnitude;
						}
						if (sqrMagnitude < 14400f)
						{
							dishFactor += 0.1f;
						}
					}
				}
			}
		}
		float distanceFactor = Mathf.Clamp(1000000f / sqDist, 0.02f, 1.25f);
		float signal = signatureFactor * detectionFactor * distanceFactor * sensorMultiplier * dishFactor;
		// A signal of 10 or more notifies subclasses through OnSigMinDetectComponents.
		if (signal >= 10f)
		{
			OnSigMinDetectComponents(detectorShip);
		}
		return signal;
	}

	protected virtual void OnSigMinDetectComponents(PLShipInfoBase detectorShip)
	{
	}

	public virtual bool GetIsCloaked()
	{
		return false;
	}

	/// <summary>
	/// Runs the full check at most once per second per ship. Between checks it reuses the cached
	/// IsDetected, but the live warp and detectability conditions below are still applied.
	/// </summary>
	public virtual bool MasterClientCanDetect(PLShipInfoBase inShip)
	{
		PLSensorObjectCacheData cacheData = IsDetectedBy_CachedInfo(inShip);
		// createIfNotExists defaults to true, so an entry is always returned here.
		if (Time.time - cacheData.LastDetectedCheckTime > 1f)
		{
			cacheData.LastDetectedCheckTime = Time.time;
			if (inShip != null && inShip.Exterior != null && !inShip.InWarp && inShip.MyStats != null && inShip.MyStats.CanBeDetected)
			{
				float scaledSqDist = 0f;
				if (HasLocation())
				{
					// The squared distance is multiplied by 5, so the 90,000 cutoff below means a
					// true distance of about 134 units. Objects without a location keep 0 and
					// always fall inside the cutoff.
					scaledSqDist = (GetPosition() - inShip.Exterior.transform.position).sqrMagnitude * 5f;
				}
				if (scaledSqDist < 90000f)
				{
					cacheData.IsDetected = true;
				}
				else
				{
					// Cleared first because each channel check can only OR in a positive result.
					cacheData.IsDetected = false;
					InternalDetectionSignatureIsDetected(ref cacheData, scaledSqDist, EMSignature, inShip.MyStats.EMDetection, inShip);
					InternalDetectionSignatureIsDetected(ref cacheData, scaledSqDist, QTSignature, inShip.MyStats.QTDetection, inShip);
					InternalDetectionSignatureIsDetected(ref cacheData, scaledSqDist, RASignature, inShip.MyStats.RADetection, inShip);
					InternalDetectionSignatureIsDetected(ref cacheData, scaledSqDist, LFSignature, inShip.MyStats.LFDetection, inShip);
				}
			}
		}
		// Detection also requires the player ship to exist and not be in warp, whichever ship is
		// asking.
		bool canDetect = cacheData.IsDetected && inShip != null && !inShip.InWarp && inShip.MyStats != null && inShip.MyStats.CanBeDetected && PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp;
		// An academy ship always detects this object and forces its cached flag on.
		if (inShip != null && inShip.ShipTypeID == EShipType.E_ACADEMY)
		{
			cacheData.IsDetected = true;
			canDetect = true;
		}
		return canDetect;
	}
}
