/*
 * Starts and stops an ambient sound on this object as the local player enters or leaves the
 * matching place. Update plays only when the player's current interior is the cached Interior,
 * SFXEnabled is set, and the player's location being a ship matches whether this emitter sits
 * under a PLShipConnection. On each change it posts play_ or stop_ events for Event, plus the
 * optional custom start or end events. Reset recaches the interior and ship flag and clears
 * IsPlaying; disabling or destroying the object posts the stop events unless the network manager
 * is shutting down.
 */
using UnityEngine;
public class PLAmbientSFXControl : MonoBehaviour {
	public string Event;
	public string CustomEventStart;
	public string CustomEventEnd;
	private bool m_SFXEnabled = true;
	private bool m_IsOnShip;
	private bool m_IsPlaying;
	[HideInInspector]
	public PLInterior Interior;
	public bool SFXEnabled {
		get {
			return this.m_SFXEnabled;
		}
		set {
			this.m_SFXEnabled = value;
		}
	}
	public bool IsPlaying {
		get {
			return this.m_IsPlaying;
		}
		set {
			this.m_IsPlaying = value;
		}
	}
	public bool IsOnShip {
		get {
			return this.m_IsOnShip;
		}
		set {
			this.m_IsOnShip = value;
		}
	}
	private void Start () {
		this.Reset();
	}
	public void Reset () {
		this.Interior = base.GetComponentInParent<PLInterior>();
		this.m_IsOnShip = (base.GetComponentInParent<PLShipConnection>() != null);
		this.IsPlaying = false;
	}
	private void Update () {
		if (PLNetworkManager.Instance != null && PLNetworkManager.Instance.LocalPlayer != null) {
			// (MyShipInfo == null) != m_IsOnShip is true when both the player's location and this
			// emitter are on a ship, or when neither is.
			bool shouldPlay = PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI != null && ((PLNetworkManager.Instance.LocalPlayer.MyCurrentTLI.MyShipInfo == null) != this.m_IsOnShip);
			shouldPlay &= (PLNetworkManager.Instance.LocalPlayer.CurrentInterior == this.Interior);
			shouldPlay &= this.m_SFXEnabled;
			if (shouldPlay != this.IsPlaying) {
				if (shouldPlay) {
					if (this.Event != "") {
						PLMusic.PostEvent("play_" + this.Event, base.gameObject);
					}
					if (this.CustomEventStart != "") {
						PLMusic.PostEvent(this.CustomEventStart, base.gameObject);
					}
				} else {
					if (this.Event != "") {
						PLMusic.PostEvent("stop_" + this.Event, base.gameObject);
					}
					if (this.CustomEventEnd != "") {
						PLMusic.PostEvent(this.CustomEventEnd, base.gameObject);
					}
				}
				this.IsPlaying = shouldPlay;
			}
		}
	}
	private void OnDisable () {
		this.StopPlaying();
	}
	private void OnDestroy () {
		this.StopPlaying();
	}
	private void StopPlaying () {
		if (!PLNetworkManager.Instance.IsShuttingDown && this.IsPlaying) {
			if (this.Event != "") {
				PLMusic.PostEvent("stop_" + this.Event, base.gameObject);
			}
			if (this.CustomEventEnd != "") {
				PLMusic.PostEvent(this.CustomEventEnd, base.gameObject);
			}
			this.IsPlaying = false;
		}
	}
}
