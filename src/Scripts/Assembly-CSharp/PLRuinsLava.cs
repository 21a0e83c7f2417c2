/*
 * Lifts the object above its start local position by Offset. Only the master client advances
 * Offset, by MoveSpeed per second while Moving, and each frame copies Offset and Moving as strings
 * into the encounter's persistent data.
 */
using UnityEngine;

public class PLRuinsLava : MonoBehaviour
{
	public float Offset;

	public bool Moving;

	public float MoveSpeed = 0.1f;

	public PLPersistantEncounterInstance MyPEI;

	private Vector3 StartLocalPosition;

	private void Start()
	{
		StartLocalPosition = base.transform.localPosition;
	}

	private void Update()
	{
		if (Moving && PhotonNetwork.isMasterClient)
		{
			Offset += MoveSpeed * Time.deltaTime;
		}
		base.transform.localPosition = StartLocalPosition + Vector3.up * Offset;
		if (MyPEI != null && PhotonNetwork.isMasterClient)
		{
			MyPEI.MyPersistantData.MiscPersistantData["RuinsLavaOffset"] = Offset.ToString();
			MyPEI.MyPersistantData.MiscPersistantData["RuinsLavaMoving"] = Moving.ToString();
		}
	}
}
