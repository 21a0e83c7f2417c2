/*
 * Drives a gun's beam effect. Update shows or hides the beam mesh and a separate sparks object to
 * match the owner's firing flag. LateUpdate runs after it each frame and raycasts forward to set
 * the sparks and the beam length.
 */
using UnityEngine;
public class PLGunBeamProj : MonoBehaviour
{
	public GameObject SparksPrefab;
	public GameObject Sparks;
	public GameObject BeamMeshObject;
	public PLGunBeam GunOwner;
	private void Start()
	{
		// Created with no parent and hidden until the owner starts firing.
		Sparks = Object.Instantiate(SparksPrefab);
		Sparks.SetActive(value: false);
	}
	private void LateUpdate()
	{
		Ray ray = new Ray(base.transform.position, base.transform.forward);
		if (Physics.Raycast(ray, out var hitInfo, 5000f))
		{
			// The sparks sit 0.2 units off the surface along its normal. The beam's Z scale
			// becomes the hit distance, so a hit 30 units away gives a Z scale of 30.
			Sparks.transform.position = hitInfo.point + hitInfo.normal * 0.2f;
			Sparks.transform.rotation = Quaternion.LookRotation(hitInfo.normal);
			float magnitude = (base.transform.position - hitInfo.point).magnitude;
			base.transform.rotation = Quaternion.LookRotation(base.transform.position - hitInfo.point);
			base.transform.rotation = GunOwner.MyOwner.PawnCamera.transform.rotation;
			base.transform.localScale = new Vector3(base.transform.localScale.x, base.transform.localScale.y, magnitude);
		}
	}
	private void Update()
	{
		if (!(GunOwner != null))
		{
			return;
		}
		if (GunOwner.IsFiring)
		{
			if (!Sparks.activeSelf)
			{
				Sparks.SetActive(value: true);
			}
			if (!BeamMeshObject.activeSelf)
			{
				BeamMeshObject.SetActive(value: true);
			}
		}
		else
		{
			if (Sparks.activeSelf)
			{
				Sparks.SetActive(value: false);
			}
			if (BeamMeshObject.activeSelf)
			{
				BeamMeshObject.SetActive(value: false);
			}
		}
	}
}
