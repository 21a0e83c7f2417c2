/*
 * Plays a looping beam sound and keeps its emitter on the beam's line, at the point nearest the
 * listening camera. Start creates a child emitter object and registers it with PLMusic. Update
 * then decides each frame whether the sound should play, posting "play_" or "stop_" plus Event
 * only when that decision changes. While the sound plays, Update projects the camera position onto
 * the beam ray to place the emitter. OnDisable posts the stop event if the sound is still playing.
 */
using System;
using UnityEngine;

public class PLBeamSFX : MonoBehaviour
{
	public string Event;
	public bool SpaceBeam = true;
	public bool SpaceBeam_DisableDuringWarp = true;
	public Transform BeamRoot;
	public Vector3 Origin;
	public Vector3 Dir;
	public float MaxDist = 9999999f;
	private GameObject BeamAudioSource;
	private bool m_IsOnShip;
	private bool m_IsPlaying;
	private bool m_SFXEnabled = true;
	[HideInInspector]
	public PLInterior Interior;
	private Vector3 lastStart;
	private Vector3 lastEnd;
	private Vector3 lastCameraPos;
	private Vector3 lastResultPos;
	public bool SFXEnabled
	{
		get
		{
			return this.m_SFXEnabled;
		}
		set
		{
			this.m_SFXEnabled = value;
		}
	}
	public bool IsPlaying
	{
		get
		{
			return this.m_IsPlaying;
		}
		set
		{
			this.m_IsPlaying = value;
		}
	}
	private void Start()
	{
		// Reset runs first so that Interior and the ship flag are cached before the first Update
		// tests them.
		this.Reset();
		this.BeamAudioSource = new GameObject("BeamAudioSource");
		this.BeamAudioSource.transform.SetParent(base.transform);
		PLMusic.RegisterAkGameObjForExternalSpaceListener(this.BeamAudioSource);
	}
	public void Reset()
	{
		// Caches the parent interior and whether the beam sits under a PLShipConnection. IsPlaying
		// is cleared here without posting a stop event.
		this.Interior = base.GetComponentInParent<PLInterior>();
		this.m_IsOnShip = (base.GetComponentInParent<PLShipConnection>() != null);
		this.IsPlaying = false;
	}
	private void Update()
	{
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null)
		{
			// The play decision starts from SFXEnabled and is narrowed by the checks below. When
			// PLNetworkManager or its local player is missing, the whole block is skipped and
			// IsPlaying keeps its last value.
			bool flag = this.m_SFXEnabled;
			if (flag)
			{
				if (!this.SpaceBeam)
				{
					// For an interior beam the XOR passes when the player is on a planet and the
					// beam is not on a ship, or when the player is off-planet and the beam is on a
					// ship. The player must also be in the same interior, with the pawn camera
					// layer enabled.
					flag &= (PLNetworkManager.Instance.LocalPlayer.OnPlanet ^ this.m_IsOnShip);
					flag &= (PLNetworkManager.Instance.LocalPlayer.CurrentInterior == this.Interior);
					flag &= PLCameraSystem.Instance.CurrentCameraMode.IsLocalPawnLayerEnabled();
				}
				else
				{
					flag &= !PLNetworkManager.Instance.LocalPlayer.OnPlanet;
					if (this.SpaceBeam_DisableDuringWarp)
					{
						// Space beams stay silent on planets and, when SpaceBeam_DisableDuringWarp
						// is set, also while the player ship is missing or warping.
						flag &= (PLEncounterManager.Instance.PlayerShip != null && !PLEncounterManager.Instance.PlayerShip.InWarp);
					}
				}
			}
			if (flag != this.IsPlaying)
			{
				if (flag)
				{
					PLMusic.PostEvent("play_" + this.Event, this.BeamAudioSource);
				}
				else
				{
					PLMusic.PostEvent("stop_" + this.Event, this.BeamAudioSource);
				}
				this.IsPlaying = flag;
			}
		}
		if (this.IsPlaying)
		{
			Vector3 a;
			if (this.SpaceBeam)
			{
				// Space beams measure from the main camera and interior beams from the local pawn
				// camera.
				a = PLCameraSystem.Instance.CurrentSubSystem.MainCameras[0].transform.position;
			}
			else
			{
				a = PLCameraSystem.Instance.CurrentSubSystem.LocalPawnCameras[0].transform.position;
			}
			Vector3 a2;
			Vector3 a3;
			if (this.BeamRoot != null)
			{
				a2 = this.BeamRoot.TransformPoint(this.Origin);
				// MaxDist stretches the segment so far that the projection acts like one onto an
				// unbounded ray.
				a3 = a2 + this.BeamRoot.TransformDirection(this.Dir) * this.MaxDist;
			}
			else
			{
				a2 = base.transform.TransformPoint(this.Origin);
				a3 = a2 + base.transform.TransformDirection(this.Dir) * this.MaxDist;
			}
			this.lastStart = a2;
			this.lastEnd = a3;
			this.lastCameraPos = a;
			this.lastResultPos = PLBeamSFX.NearestPointOnLine(a2, a3 - a2, a);
			this.BeamAudioSource.transform.position = this.lastResultPos;
		}
	}
	/// <summary>
	/// Projects pnt onto the infinite line through linePnt. d is not clamped, so a point behind
	/// linePnt projects behind it. Example: linePnt (0,0,0), lineDir (0,0,10) and pnt (3,0,5) give
	/// d 5 and result (0,0,5).
	/// </summary>
	public static Vector3 NearestPointOnLine(Vector3 linePnt, Vector3 lineDir, Vector3 pnt)
	{
		lineDir.Normalize();
		float d = Vector3.Dot(pnt - linePnt, lineDir);
		return linePnt + lineDir * d;
	}
	private void OnDisable()
	{
		// Skipped during shutdown; otherwise a playing beam posts its stop event once.
		if (!PLNetworkManager.Instance.IsShuttingDown && this.IsPlaying)
		{
			this.IsPlaying = false;
			PLMusic.PostEvent("stop_" + this.Event, this.BeamAudioSource);
		}
	}
}
