/*
 * Teleport target. Start finds its PLInterior among its parents when none was assigned.
 */
using UnityEngine;

public class PLTeleportationTargetInstance : MonoBehaviour
{
	public string TeleporterTargetName = "";

	public bool Unlocked = true;

	public PLInterior MyInterior;

	public PLPersistantEncounterInstance MyPEI;

	private void Start()
	{
		if (MyInterior == null)
		{
			MyInterior = GetComponentInParent<PLInterior>();
		}
	}

	private void Update()
	{
		// Only the master client writes the value, and only when it is not already "true", so the
		// write happens once rather than every frame.
		if (Unlocked && MyPEI != null && PhotonNetwork.isMasterClient && TeleporterTargetName != "" && (!MyPEI.MyPersistantData.MiscPersistantData.ContainsKey(TeleporterTargetName) || MyPEI.MyPersistantData.MiscPersistantData[TeleporterTargetName] != "true"))
		{
			MyPEI.MyPersistantData.MiscPersistantData[TeleporterTargetName] = "true";
		}
	}
}
