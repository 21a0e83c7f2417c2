/*
 * Plays a sound event when the referenced particle system gains particles, and rate-limits it with
 * a cooldown. Each frame, Update compares the live particle count with the count saved on the
 * previous frame, and any rise calls SpawnSoundWithParticle. That method starts the PlaySound
 * coroutine only while no cooldown is running, so a burst of spawns yields one event per delay
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class PLPlaySFXOnParticleSpawn : MonoBehaviour
{
	private void Start()
	{
		if (this.particleSystem == null)
		{
			this.particleSystem = base.GetComponent<ParticleSystem>();
		}
	}

	private void Update()
	{
		// A rise from 3 to 5 particles counts as one spawn, while a drop caused by particles dying
		// triggers nothing.
		if (this.particleSystem.particleCount > this.currentNumberOfParticles)
		{
			this.SpawnSoundWithParticle();
		}
		this.currentNumberOfParticles = this.particleSystem.particleCount;
	}

	public void SpawnSoundWithParticle()
	{
		if (this.particleSystem == null)
		{
			Debug.LogError("No particle system referenced!", this);
			return;
		}
		if (!this.isPlaying)
		{
			base.StartCoroutine(this.PlaySound());
			Debug.Log("Play particle sound.");
		}
	}

	private IEnumerator PlaySound()
	{
		PLMusic.PostEvent(this.wwiseEvent, base.gameObject);
		// isPlaying stays true for delayNew seconds (0.2 by default), and during that time
		// SpawnSoundWithParticle posts nothing.
		this.isPlaying = true;
		yield return new WaitForSeconds(this.delayNew);
		this.isPlaying = false;
		yield break;
	}

	[SerializeField]
	[Tooltip("Forces the script to wait this amount of time before allowing another sound to play.")]
	private float delayNew = 0.2f;

	public ParticleSystem particleSystem;

	private int currentNumberOfParticles;

	[Header("Settings")]
	public string wwiseEvent;

	private float nativeVol;

	private bool isPlaying;
}
