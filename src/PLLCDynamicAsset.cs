/*
 * Animates a level prop once it activates: vents spin their fans and pumps replay an animation
 * with sound. While inactive, Update makes a random check, and activation happens when a living,
 * on-planet player's pawn is within 12 units.
 */
using System;
using UnityEngine;

public partial class PLLCDynamicAsset : MonoBehaviour
{
	public bool Activated
	{
		get
		{
			return this.m_Activated;
		}
		set
		{
			this.m_Activated = value;
		}
	}

	private void Start()
	{
		this.Anim = base.GetComponentInChildren<Animation>();
	}

	private void Update()
	{
		if (this.Activated)
		{
			this.TimeHasBeenActivated += Time.deltaTime;
		}
		else if (UnityEngine.Random.value < Time.deltaTime && PLServer.Instance != null)
		{
			float num = 12f;
			foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
			{
				if (!(plplayer == null) && plplayer.OnPlanet && !(plplayer.GetPawn() == null) && !plplayer.GetPawn().IsDead && Vector3.SqrMagnitude(base.transform.position - plplayer.GetPawn().transform.position) < num * num)
				{
					this.Activated = true;
					break;
				}
			}
		}
		switch (this.AssetType)
		{
		case LCDynamicAssetType.E_VENT1:
		case LCDynamicAssetType.E_VENT2:
			this.VentUpdate();
			return;
		default:
			if (this.AssetType != LCDynamicAssetType.E_PUMP1)
			{
				return;
			}
			this.PumpUpdate();
			return;
		}
	}

	private void VentUpdate()
	{
		if (!this.Activated)
		{
			return;
		}
		foreach (Transform transform in this.FanTransforms)
		{
			// Spin speed ramps up over the first two seconds of activation, because
			// TimeHasBeenActivated * 0.5 reaches the clamp of 1 at 2s: after 1s the fan turns at
			// 150 degrees per second, after 2s or more at 300.
			transform.localRotation *= Quaternion.Euler(0f, 0f, Time.deltaTime * -300f * Mathf.Clamp01(this.TimeHasBeenActivated * 0.5f));
		}
	}

	private void PumpUpdate()
	{
		if (!this.Activated)
		{
			return;
		}
		// While the clip is playing, the stop event is posted on every frame. Once the clip ends,
		// it restarts and the play event is posted again.
		if (this.Anim.isPlaying)
		{
			PLMusic.PostEvent("stop_sx_env_planet_airpump", base.gameObject);
			return;
		}
		this.Anim.Play();
		PLMusic.PostEvent("play_sx_env_planet_airpump", base.gameObject);
	}

	public LCDynamicAssetType AssetType;

	public Transform[] FanTransforms;

	private bool m_Activated;

	public Animation Anim;

	private PLAmbientSFXControl AmbientSFX;

	private float TimeHasBeenActivated;
}
