/*
 * MonoBehaviour on an item's visual model that holds its scene references: the projectile spawn
 * point, muzzle flash, extra particle systems, audio source and beam mesh. Start caches the
 * emission modules of AltPS2 and AltPS3 when they are assigned, so other code can toggle emission
 * through the stored modules.
 */
using UnityEngine;

public class PLPawnItemInstance : MonoBehaviour
{
	private void Start()
	{
		if (this.AltPS2 != null)
		{
			this.AltPS2Emm = this.AltPS2.emission;
		}
		if (this.AltPS3 != null)
		{
			this.AltPS3Emm = this.AltPS3.emission;
		}
	}

	public Transform ProjSpawn;

	public ParticleSystem MuzzleFlash;

	public ParticleSystem AltPS;

	public ParticleSystem AltPS2;

	public ParticleSystem AltPS3;

	[HideInInspector]
	public ParticleSystem.EmissionModule AltPS2Emm;

	[HideInInspector]
	public ParticleSystem.EmissionModule AltPS3Emm;

	public AudioSource MyAudioSource;

	public MeshRenderer BeamMesh;

	/// <summary>
	/// The overheat fields are hidden from the Inspector and are filled at runtime.
	/// </summary>
	[HideInInspector]
	public ParticleSystem OverheatPS;

	[HideInInspector]
	public bool HasSetupOverheatPS;

	[HideInInspector]
	public ParticleSystem.EmissionModule OverheatPSEmmModule;
}
