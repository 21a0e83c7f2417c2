/*
 * Spawns flying objects on a course to cross the player ship's predicted path while that ship is
 * inside this sphere. Only the master client decides when and where to spawn, at most once a
 * second. It sends one RPC to all clients, so every client instantiates the same object with the
 * same position, velocity, prefab, scale and spin.
 */
using UnityEngine;

public class PLAsteroidArea : PLMonoBehaviour
{
	public float Radius = 10f;

	public GameObject[] Prefabs;

	private float LastAsteroidCreatedTime;

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(base.transform.position, Radius);
	}

	protected override void Update()
	{
		base.Update();
		// Stops here unless this is the master, more than a second has passed since the last
		// spawn, a player ship exists, and its exterior is inside Radius. The distance check
		// compares squared lengths.
		if (!PhotonNetwork.isMasterClient || Time.time - LastAsteroidCreatedTime <= 1f || !(PLEncounterManager.Instance.PlayerShip != null) || !(Vector3.SqrMagnitude(PLEncounterManager.Instance.PlayerShip.Exterior.transform.position - base.transform.position) < Radius * Radius))
		{
			return;
		}
		LastAsteroidCreatedTime = Time.time;
		float leadTime = UnityEngine.Random.Range(5f, 9f);
		float speed = UnityEngine.Random.Range(70f, 180f);
		// Aims at where the ship will be after leadTime seconds at its current velocity, plus up
		// to 60 units of scatter.
		Vector3 interceptPoint = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position + PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.velocity * leadTime + UnityEngine.Random.insideUnitSphere * 60f;
		// Mixes a random direction 70% toward -X. For example (1,0,0) gives (-0.4,0,0), which
		// normalizes to (-1,0,0). The mixed vector has a -X part of at least 0.4, so normalizing
		// never divides by zero.
		Vector3 direction = Vector3.Lerp(UnityEngine.Random.onUnitSphere, new Vector3(-1f, 0f, 0f), 0.7f);
		direction.Normalize();
		// Starts leadTime*speed units back along the direction. For example, 5 s at 100 gives 500
		// units back, so the object reaches interceptPoint after 5 s.
		Vector3 spawnPosition = interceptPoint - direction * leadTime * speed;
		Vector3 velocity = direction * speed;
		photonView.RPC("CreateFlyingObject", PhotonTargets.All, spawnPosition, velocity, UnityEngine.Random.Range(0, Prefabs.Length), UnityEngine.Random.Range(6f, 22f), UnityEngine.Random.onUnitSphere);
	}

	[PunRPC]
	public void CreateFlyingObject(Vector3 pos, Vector3 vel, int prefabID, float scale, Vector3 angVel)
	{
		// Drops calls whose prefab index is out of range or points at an empty slot.
		if (Prefabs == null || prefabID < 0 || prefabID >= Prefabs.Length || Prefabs[prefabID] == null)
		{
			return;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(Prefabs[prefabID], pos, Quaternion.identity);
		// Activates the copy explicitly, because Instantiate keeps the prefab's own active state.
		gameObject.SetActive(value: true);
		gameObject.transform.localScale = Vector3.one * scale;
		// Every prefab is expected to carry a Rigidbody to receive the velocity and spin.
		Rigidbody component = gameObject.GetComponent<Rigidbody>();
		component.velocity = vel;
		component.angularVelocity = angVel;
	}
}
