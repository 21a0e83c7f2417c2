/*
 * Awake stores this component in the static Instance, through which other code such as PLCreature
 * reaches the lists. Each frame, Update drops destroyed entries from nine of the lists and then
 * applies the quality switches. AllCreatures relies on PLCreature removing itself, and ovens go
 * through RegisterOven and UnregisterOven. Lookups by ID scan their list and return the first
 * match or null.
 */
using System.Collections.Generic;
using UnityEngine;

// Desc: Scene-wide registry of the game's live objects (pawns, combat targets, pickups, interiors ...),
// the lookups by network id, the initial pickup sync for joining players and the quality-level light/renderer switches.
public class PLGameStatic : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it is null until that runs and belongs to whichever instance woke last.
	/// </summary>
	public static PLGameStatic Instance;

	public static bool CheatingDetected;

	public List<PLPawn> AllPawns = new List<PLPawn>();
	public List<PLPawnBase> AllPawnBases = new List<PLPawnBase>();
	public List<PLCombatTarget> AllCombatTargets = new List<PLCombatTarget>();
	public List<PLCreature> AllCreatures = new List<PLCreature>();
	public List<PLGroundTurret> AllGroundTurrets = new List<PLGroundTurret>();
	public List<PLFBVent> AllFBVents = new List<PLFBVent>();
	public List<PLBGShip> AllBGShips = new List<PLBGShip>();
	public List<PLFluffyOven> AllOvens = new List<PLFluffyOven>();

	/// <summary>
	/// Update prunes m_AllProbePickups but not the other three pickup lists or m_Interiors, so
	/// their lookups below skip null entries.
	/// </summary>
	public List<PLPickupObject> m_AllPickupObjects = new List<PLPickupObject>();
	public List<PLPickupComponent> m_AllPickupComponents = new List<PLPickupComponent>();
	public List<PLPickupRandomComponent> m_AllPickupRandomComponents = new List<PLPickupRandomComponent>();
	public List<PLProbePickup> m_AllProbePickups = new List<PLProbePickup>();
	public List<PLInterior> m_Interiors = new List<PLInterior>();
	public List<PLTempRadius> m_TempRadius = new List<PLTempRadius>();
	public List<PLAcidRadius> m_AcidRadius = new List<PLAcidRadius>();
	public List<PLAmmoRefill> m_AmmoRefills = new List<PLAmmoRefill>();
	public List<PLNeuralRewriter> m_NeuralRewriters = new List<PLNeuralRewriter>();
	public List<PLAppearanceStation> m_AppearanceStations = new List<PLAppearanceStation>();

	public List<DroppedItemVisual> Displayed_DroppedItemVisuals = new List<DroppedItemVisual>();

	/// <summary>
	/// Read each frame by UpdateQualitySwitches and never pruned; an entry whose light or renderer
	/// is gone is skipped, not removed.
	/// </summary>
	public List<QualityLightInfo> AllQLI = new List<QualityLightInfo>();
	public List<DisableLightInfo> AllDLI = new List<DisableLightInfo>();
	public List<DisableObjectInfo> AllDOI = new List<DisableObjectInfo>();

	public ParticleSystem ShipSparks;
	public ParticleSystem PlanetSparks;

	private void Awake()
	{
		Instance = this;
	}

	private void Update()
	{
		// registrants add themselves on Start and are not taken out when destroyed: drop the dead ones
		AllPawns.RemoveAll(x => x == null);
		// x == null uses Unity's overloaded equality, so components destroyed since being added
		// match too, not only null references.
		AllPawnBases.RemoveAll(x => x == null);
		AllCombatTargets.RemoveAll(x => x == null);
		AllGroundTurrets.RemoveAll(x => x == null);
		AllFBVents.RemoveAll(x => x == null);
		AllBGShips.RemoveAll(x => x == null);
		m_AmmoRefills.RemoveAll(x => x == null);
		m_TempRadius.RemoveAll(x => x == null);
		m_AllProbePickups.RemoveAll(x => x == null);
		UpdateQualitySwitches();
	}

	// what PLDisableLight / PLDisableObject / PLQualityLight did each frame before handing their info over
	private void UpdateQualitySwitches()
	{
		// Without loaded options nothing is switched, and every light and renderer keeps its last
		// state.
		if (PLXMLOptionsIO.Instance == null || PLXMLOptionsIO.Instance.CurrentOptions == null)
		{
			return;
		}
		int qualityLevel = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValueAsInt("QualityLevel");
		bool onPlanet = false;
		bool hasViewedPlayer = PLNetworkManager.Instance != null && PLNetworkManager.Instance.ViewedPawn != null && PLNetworkManager.Instance.ViewedPawn.GetPlayer() != null;
		// With no viewed pawn or player, disable-object and disable-light entries keep their
		// state, but the shadow levels below are still applied.
		if (hasViewedPlayer)
		{
			onPlanet = PLNetworkManager.Instance.ViewedPawn.GetPlayer().OnPlanet;
		}
		foreach (DisableObjectInfo doi in AllDOI)
		{
			if (doi.myRenderer != null && hasViewedPlayer)
			{
				// Shown only when the viewer's OnPlanet differs from isOnShip and quality exceeds
				// the minimum. A viewer on a planet sees an entry with isOnShip false at quality 2
				// only if minQualityLevel is 1 or less.
				doi.myRenderer.enabled = (onPlanet ^ doi.isOnShip) && qualityLevel > doi.minQualityLevel;
			}
		}
		foreach (DisableLightInfo dli in AllDLI)
		{
			if (dli.light != null && hasViewedPlayer)
			{
				dli.light.enabled = (onPlanet ^ dli.isOnShip) && qualityLevel > dli.minQualityLevel;
			}
		}
		foreach (QualityLightInfo qli in AllQLI)
		{
			if (qli.light != null)
			{
				// Unlike the strict test above, this uses >=, so quality 2 with shadowMinLevel 2
				// keeps the original shadows.
				qli.light.shadows = qualityLevel >= qli.shadowMinLevel ? qli.originalShadows : LightShadows.None;
			}
		}
	}

	public void AddDLI(DisableLightInfo inInfo)
	{
		AllDLI.Add(inInfo);
	}

	public void RegisterOven(PLFluffyOven inOven)
	{
		// Contains keeps each oven in the list once, so a second registration is ignored and one
		// UnregisterOven call removes it.
		if (!AllOvens.Contains(inOven))
		{
			AllOvens.Add(inOven);
		}
	}

	public void UnregisterOven(PLFluffyOven inOven)
	{
		AllOvens.Remove(inOven);
	}

	public PLPawn GetPawnOfID(int inCombatTargetID)
	{
		// Linear scan: the first pawn with the ID wins, and null means none was found.
		foreach (PLPawn pawn in AllPawns)
		{
			if (pawn != null && pawn.CombatTargetID == inCombatTargetID)
			{
				return pawn;
			}
		}
		return null;
	}

	public PLInterior GetInteriorAtID(int inID)
	{
		foreach (PLInterior interior in m_Interiors)
		{
			if (interior != null && interior.InteriorID == inID)
			{
				return interior;
			}
		}
		return null;
	}

	public PLPickupObject GetPickupObjectAtID(int inID)
	{
		// List.Find returns null when nothing matches; the x != null test skips destroyed entries
		// left in these lists.
		return m_AllPickupObjects.Find(x => x != null && x.PickupID == inID);
	}

	public PLPickupComponent GetPickupComponentAtID(int inID)
	{
		return m_AllPickupComponents.Find(x => x != null && x.PickupID == inID);
	}

	public PLPickupRandomComponent GetPickupRandomComponentAtID(int inID)
	{
		return m_AllPickupRandomComponents.Find(x => x != null && x.PickupID == inID);
	}

	public PLProbePickup GetProbePickupObjectAtID(int inID)
	{
		return m_AllProbePickups.Find(x => x != null && x.PickupID == inID);
	}

	// a player who joins late is told which pickups are already gone (the RPCs PLPlayer answers with)
	public void SendInitialPickupObjectSyncForPlayer(PLPlayer inPlayer)
	{
		foreach (PLPickupObject pickup in m_AllPickupObjects)
		{
			// Only picked-up entries are sent, one RPC each, to this player alone; pickups still
			// in place produce no message.
			if (pickup != null && pickup.PickedUp)
			{
				inPlayer.photonView.RPC("UpdatePickupObject", inPlayer.GetPhotonPlayer(), new object[] { pickup.PickupID, true });
			}
		}
	}

	public void SendInitialPickupComponentSyncForPlayer(PLPlayer inPlayer)
	{
		foreach (PLPickupComponent pickup in m_AllPickupComponents)
		{
			if (pickup != null && pickup.PickedUp)
			{
				inPlayer.photonView.RPC("UpdatePickupComponent", inPlayer.GetPhotonPlayer(), new object[] { pickup.PickupID, true });
			}
		}
	}

	public void SendInitialPickupRandomComponentSyncForPlayer(PLPlayer inPlayer)
	{
		foreach (PLPickupRandomComponent pickup in m_AllPickupRandomComponents)
		{
			if (pickup != null && pickup.PickedUp)
			{
				inPlayer.photonView.RPC("UpdatePickupRandomComponent", inPlayer.GetPhotonPlayer(), new object[] { pickup.PickupID, true });
			}
		}
	}

	public void SendInitialProbePickupSyncForPlayer(PLPlayer inPlayer)
	{
		foreach (PLProbePickup pickup in m_AllProbePickups)
		{
			if (pickup != null && pickup.PickedUp)
			{
				inPlayer.photonView.RPC("UpdateProbePickupObject", inPlayer.GetPhotonPlayer(), new object[] { pickup.PickupID, true });
			}
		}
	}

	public void PlayShipSparksAtLoc(Vector3 inLoc)
	{
		PlaySparksAtLoc(ShipSparks, inLoc);
	}

	public void PlayPlanetSparksAtLoc(Vector3 inLoc)
	{
		PlaySparksAtLoc(PlanetSparks, inLoc);
	}

	private void PlaySparksAtLoc(ParticleSystem inSparks, Vector3 inLoc)
	{
		// An unassigned particle system makes this a no-op; otherwise the shared system is moved
		// to the point and emits 30 particles.
		if (inSparks != null)
		{
			inSparks.transform.position = inLoc;
			inSparks.Emit(30);
		}
	}
}
