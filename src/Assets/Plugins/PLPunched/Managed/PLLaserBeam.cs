/*
 * Drives a continuous laser. While IsFiring is set, LateUpdate raycasts forward on mask 4096,
 * stretches the beam mesh to the hit and places sparks there. Otherwise, the beam and sparks are
 * hidden.
 */
using UnityEngine;
public class PLLaserBeam : MonoBehaviour
{
	public GameObject SparksPrefab;
	public GameObject Sparks;
	public GameObject BeamMeshObject;
	public bool IsFiring;
	private void Start()
	{
		Sparks = Object.Instantiate(SparksPrefab);
		Sparks.SetActive(value: false);
		BeamMeshObject.SetActive(value: false);
	}
	private void LateUpdate()
	{
		if (IsFiring)
		{
			if (!BeamMeshObject.activeSelf)
			{
				BeamMeshObject.SetActive(value: true);
			}
			Ray ray = new Ray(base.transform.position, base.transform.forward);
			// The range is 1.5 million units. On a miss, the beam is scaled to that full length
			// and the sparks are hidden. On a hit, the sparks sit 2 units off the surface.
			if (Physics.Raycast(ray, out var hitInfo, 1.5E+06f, 4096))
			{
				if (!Sparks.activeSelf)
				{
					Sparks.SetActive(value: true);
				}
				Sparks.transform.position = hitInfo.point + hitInfo.normal * 2f;
				Sparks.transform.rotation = Quaternion.LookRotation(hitInfo.normal);
				float magnitude = (base.transform.position - hitInfo.point).magnitude;
				base.transform.localScale = new Vector3(base.transform.localScale.x, base.transform.localScale.y, magnitude);
			}
			else
			{
				base.transform.localScale = new Vector3(base.transform.localScale.x, base.transform.localScale.y, 1.5E+06f);
				if (Sparks.activeSelf)
				{
					Sparks.SetActive(value: false);
				}
			}
		}
		else
		{
			if (BeamMeshObject.activeSelf)
			{
				BeamMeshObject.SetActive(value: false);
			}
			if (Sparks.activeSelf)
			{
				Sparks.SetActive(value: false);
			}
		}
	}
}
