/*
 * Opens an animated tile when a collider that isn't part of the tile's own object enters its
 * trigger. The tile does not open itself directly: it broadcasts its index in the static
 * AllTilesOrdered list over the network, and OnOpen plays the animation and sound. OnOpen has a
 * two-second cooldown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLArtifactTile : MonoBehaviour
{
	private void Awake()
	{
		PLArtifactTile.AllTilesOrdered.Add(this);
	}

	private void Start()
	{
		this.anim = base.GetComponentInParent<Animation>();
		this.MyColliders = base.transform.parent.GetComponentsInChildren<Collider>();
	}

	private void Update()
	{
		this.Lifetime += Time.deltaTime;
	}

	private void OnTriggerEnter(Collider other)
	{
		// Triggers during the tile's first second are ignored, so overlaps that exist when it
		// spawns don't open it.
		if (this.Lifetime < 1f || !base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (Array.IndexOf<Collider>(this.MyColliders, other) == -1 && PLServer.Instance != null)
		{
			PLServer.Instance.photonView.RPC("ArtifactTileOpen", PhotonTargets.All, new object[]
			{
				PLArtifactTile.AllTilesOrdered.IndexOf(this)
			});
		}
	}

	public void OnOpen()
	{
		if (Time.time - this.LastOpenTime > 2f)
		{
			this.LastOpenTime = Time.time;
			this.anim.Play("ArtifactTile_Open");
			PLMusic.PostEvent("play_sx_env_aog_door_open", base.gameObject);
		}
	}

	public static List<PLArtifactTile> AllTilesOrdered = new List<PLArtifactTile>();

	public Animation anim;

	public Collider[] MyColliders;

	private float Lifetime;

	private float LastOpenTime;
}
