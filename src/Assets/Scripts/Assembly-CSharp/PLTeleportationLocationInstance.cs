/*
 * Marks a teleporter location that can hold a set of targets. Every instance joins the static
 * AllTLIs registry on Awake and leaves it on OnDestroy or AboutToBeDestroyed. A location is usable
 * only when both its disabling object and its activating volume are null. The activating volume is
 * cleared for good once the local pawn enters it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLTeleportationLocationInstance : PLMonoBehaviour
{
	private static List<PLTeleportationLocationInstance> AllTLIs = new List<PLTeleportationLocationInstance>();

	public int SubHubID = -1;

	public string TeleporterLocationName = "";

	public PLTeleportationTargetInstance[] AllTTIs = new PLTeleportationTargetInstance[0];

	public AtmoSettings AtmoSettings = new AtmoSettings();

	public PLShipInfo MyShipInfo;

	public PLBoardableSpaceObject MyBSO;

	public PLPathNetwork OptionalPathNetwork;

	public PLDamageableSpaceObject DisablingDSOObject;

	public PLAABB ActivatingAABBVolume;

	protected override void Awake()
	{
		base.Awake();
		AllTLIs.Add(this);
	}

	private void OnDestroy()
	{
		AllTLIs.Remove(this);
	}

	protected override void Update()
	{
		base.Update();
		if (ActivatingAABBVolume != null && PLNetworkManager.Instance.MyLocalPawn != null && ActivatingAABBVolume.Contains(PLNetworkManager.Instance.MyLocalPawn.transform.position, 1f))
		{
			ActivatingAABBVolume = null;
		}
	}

	public bool ShouldBeUsable()
	{
		return DisablingDSOObject == null && ActivatingAABBVolume == null;
	}

	public int GetTTIIDOfTTI(PLTeleportationTargetInstance inTTI)
	{
		// Returns the target's index in AllTTIs, or -1 when it is absent.
		return System.Array.IndexOf(AllTTIs, inTTI);
	}

	public void AboutToBeDestroyed()
	{
		AllTLIs.Remove(this);
	}

	public static List<PLTeleportationLocationInstance> GetAllTLIs()
	{
		// Destroyed Unity objects compare equal to null, so this prunes them before the list is
		// copied. Callers get a separate list and can change it freely.
		AllTLIs.RemoveAll((PLTeleportationLocationInstance tli) => tli == null);
		return new List<PLTeleportationLocationInstance>(AllTLIs);
	}

	/// <summary>
	/// Returns the first match when several locations share a SubHubID.
	/// </summary>
	public static PLTeleportationLocationInstance GetTLIWIthSubHubID(int inSubHubID)
	{
		foreach (PLTeleportationLocationInstance tli in AllTLIs)
		{
			if (tli != null && tli.SubHubID == inSubHubID)
			{
				return tli;
			}
		}
		return null;
	}

	public static void ClearAllTLIs()
	{
		AllTLIs.Clear();
	}
}
