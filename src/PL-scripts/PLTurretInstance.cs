/*
 * Holds the scene references a turret's visual instance uses, such as firing points, projectile
 * and targeting objects, HUD, camera, lights, animation clip names, beam renderers and a
 * volumetric light beam. Its only behaviour is in Awake, which keeps the object alive across scene
 * loads.
 */
using System;
using UnityEngine;
using VLB;

public class PLTurretInstance : PLMonoBehaviour
{
	public Transform FiringLoc;

	public GameObject Proj;

	public GameObject Targeting;

	public PLTurretHUD TurretHUD;

	public Transform MyCameraTransform;

	public Transform RefJoint;

	public Light[] TurretLights;

	public PLTurret MyTurret;

	public string FireAnimationName;

	public string AltFireAnimationName;

	public string WarmupAnimationName;

	public string CooldownAnimationName;

	public Animation TurretAnimation;

	public Transform OptionalSecondaryFiringLoc;

	public GameObject[] OptionalGameObjects;

	public GameObject BeamObject;

	public Renderer BeamObjectRenderer;

	public Renderer[] MyMainRenderers;

	public VolumetricLightBeam VLB;

	protected override void Awake()
	{
		base.Awake();
		// Loading a new scene does not destroy this object, so it lives until something destroys
		// it explicitly.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}
}
