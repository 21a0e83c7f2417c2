/*
 * Runs the Wasted Wing boss readout and countdown. On the master client, Update starts a
 * 600-second fight timer when the boss UI targets a living "The Source", and stops it when that
 * target goes away or dies. OnPhotonSerializeView pushes the flag and the remaining seconds to
 * other clients, which count down locally between updates. Signal bursts from
 * ServerActiveSignal_Combination reach every client through the SignalActivated RPC, which stamps
 * LastSourceSignalTime. GetCurrentAlphaValue turns that stamp into a spike that feeds the text
 * readout and the scrolling bar history, and SourceFailure ends the game when the timer runs out.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using System.Collections;

public class PLWastedWingInfoBox : PLMonoBehaviour
{
	/// <summary>
	/// Sends two signals 0.1–0.4 s apart, then a third with 50% chance and a fourth with 30%
	/// chance, each after another such gap, so a burst has two to four pulses.
	/// </summary>
	public IEnumerator ServerActiveSignal_Combination()
	{
		this.ActivateSignal();
		yield return new WaitForSeconds(0.1f + UnityEngine.Random.value * 0.3f);
		this.ActivateSignal();
		if (UnityEngine.Random.value < 0.5f)
		{
			yield return new WaitForSeconds(0.1f + UnityEngine.Random.value * 0.3f);
			this.ActivateSignal();
		}
		if (UnityEngine.Random.value < 0.3f)
		{
			yield return new WaitForSeconds(0.1f + UnityEngine.Random.value * 0.3f);
			this.ActivateSignal();
		}
		yield break;
	}

	public void ActivateSignal()
	{
		this.photonView.RPC("SignalActivated", PhotonTargets.All, Array.Empty<object>());
	}

	private void SourceFailure()
	{
		// Only the master broadcasts, so clients whose synced timer also reaches zero send no
		// duplicate warnings or game-over RPCs.
		if (PhotonNetwork.isMasterClient)
		{
			if (PhotonNetwork.isMasterClient)
			{
				PLServer.Instance.photonView.RPC("AddCrewWarning", PhotonTargets.All, new object[]
				{
					"GAME OVER: THE SOURCE HAS WON",
					Color.red,
					5,
					"CRW"
				});
			}
			this.photonView.RPC("Client_OnSourceFailure", PhotonTargets.All, Array.Empty<object>());
		}
	}

	/// <summary>
	/// Runs on every client because it is sent to All. The master alone destroys the player ship,
	/// each client destroys only the non-preview pawns its own photon view owns, and then every
	/// client opens the game-over screen.
	/// </summary>
	[PunRPC]
	private void Client_OnSourceFailure()
	{
		if (PLServer.Instance != null)
		{
			PLServer.Instance.PlayerShipIsDestroyed = true;
		}
		PLNetworkManager.Instance.Stats_GameEndTime = Time.realtimeSinceStartup - PLNetworkManager.Instance.Stats_GameStartTime;
		if (PhotonNetwork.isMasterClient && PLEncounterManager.Instance.PlayerShip != null)
		{
			PLEncounterManager.Instance.PlayerShip.AboutToBeDestroyed();
			PhotonNetwork.Destroy(PLEncounterManager.Instance.PlayerShip.ShipRoot);
		}
		foreach (PLPawn plpawn in PLGameStatic.Instance.AllPawns)
		{
			if (plpawn != null && !plpawn.PreviewPawn && plpawn.photonView != null && plpawn.photonView.isMine)
			{
				PhotonNetwork.Destroy(plpawn.gameObject);
			}
		}
		PLNetworkManager.Instance.MainMenu.AddActiveMenu(new PLGameOverScreen());
	}

	protected override void Update()
	{
		base.Update();
		bool flag = false;
		if (PhotonNetwork.isMasterClient)
		{
			if (!this.BossFightInProgress)
			{
				// Nothing in this class clears BossFightHasBegun, so once a fight has started the
				// timer cannot start again on this object.
				if (!this.BossFightHasBegun && PLInGameUI.Instance.BossUI_Target != null && !PLInGameUI.Instance.BossUI_Target.IsDead && PLInGameUI.Instance.BossUI_Target.GetName() == "The Source")
				{
					this.BossFightInProgress = true;
					this.BossFightSecondsLeft = 600f;
				}
			}
			else if (this.BossFightInProgress && (PLInGameUI.Instance.BossUI_Target == null || PLInGameUI.Instance.BossUI_Target.IsDead))
			{
				this.BossFightInProgress = false;
			}
		}
		if (this.BossFightInProgress)
		{
			this.BossFightHasBegun = true;
			this.BossFightSecondsLeft -= Time.deltaTime;
			// NextCountdowntime starts at 601, so the first tick fires at once and later ticks
			// fire at 541, 481 and so on down to 61, which leaves it at 1. The final cue below
			// then fires at 30 s and drops it to -59, which ends the ticks.
			if (this.BossFightSecondsLeft <= this.NextCountdowntime)
			{
				AkSoundEngine.PostEvent("play_sx_ui_countdown_01", base.gameObject);
				this.NextCountdowntime -= 60f;
			}
			if (this.BossFightSecondsLeft <= 30f && this.NextCountdowntime == 1f)
			{
				AkSoundEngine.PostEvent("play_sx_ui_countdown_final_01", base.gameObject);
				this.NextCountdowntime -= 60f;
			}
			// On non-master clients this only clamps and stops the timer, because SourceFailure
			// checks for the master.
			if (this.BossFightSecondsLeft < 0f)
			{
				this.BossFightSecondsLeft = 0f;
				this.BossFightInProgress = false;
				this.SourceFailure();
			}
		}
		// The target colour swings between red and transparent black with a period of about two
		// seconds, and the outer Lerp eases the glow toward it.
		this.CountdownGlow.color = Color.Lerp(this.CountdownGlow.color, Color.Lerp(Color.red, Color.black * 0f, (Mathf.Sin(Time.time * 3.14f) * 0.5f) + 0.5f), Mathf.Clamp01(Time.deltaTime * 2f));
		// Adding the remaining seconds to DateTime.MinValue lets the mm:ss format render the
		// timer, e.g. 600 s shows 10:00 and 75.4 s shows 01:15.
		this.dt = DateTime.MinValue;
		this.dt = this.dt.AddSeconds((double)this.BossFightSecondsLeft);
		this.CountdownText.text = this.dt.ToString("mm:ss");
		PLGlobal.SafeGameObjectSetActive(this.CountdownRoot, this.BossFightHasBegun);
		float num2 = this.GetCurrentAlphaValue();
		if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.WASTEDWING)
		{
			flag = (PLEncounterManager.Instance.PlayerShip != null);
		}
		if (this.VisualTechnoDisk0 != null)
		{
			// Reads BarImages[0], so BarImages needs at least one element whenever a disk is
			// assigned.
			this.VisualTechnoDisk0.fillAmount = this.BarImages[0].fillAmount + 0.3f + Mathf.Sin(Time.time) * 0.25f;
			this.VisualTechnoDisk0.transform.localRotation = Quaternion.Euler(0f, 0f, Time.time * 130f);
		}
		if (this.VisualTechnoDisk1 != null)
		{
			this.VisualTechnoDisk1.fillAmount = this.BarImages[0].fillAmount + 0.3f + Mathf.Sin(13f + Time.time) * 0.25f;
			this.VisualTechnoDisk1.transform.localRotation = Quaternion.Euler(0f, 0f, Time.time * -90f);
		}
		if (this.VisualTechnoDisk2 != null)
		{
			this.VisualTechnoDisk2.fillAmount = this.BarImages[0].fillAmount + 0.3f - Mathf.Sin(19f + Time.time) * 0.25f;
			this.VisualTechnoDisk2.transform.localRotation = Quaternion.Euler(0f, 0f, Time.time * 140f);
		}
		PLGlobal.SafeGameObjectSetActive(this.VisualRoot, flag);
		// Samples the signal level every 0.085 s into ReadoutHistory and drops the oldest sample,
		// so the list never holds more samples than there are bars.
		if (Time.time - this.LastReadoutUpdateTime > this.ReadoutUpdateDelay)
		{
			this.LastReadoutUpdateTime = Time.time;
			this.ReadoutText.text = num2.ToString("0.0");
			this.ReadoutText.color = this.GetFillColorForValue(num2);
			this.ReadoutHistory.Add(num2);
			if (this.ReadoutHistory.Count > this.BarImages.Length)
			{
				this.ReadoutHistory.RemoveAt(0);
			}
		}
		// Bar i shows history sample i, so bar 0 holds the oldest sample, and bars past the
		// history length fall to zero. Each fill eases toward its sample and gets a jitter scaled
		// by the current level; the product of four randoms keeps most jitter near zero.
		for (int i = 0; i < this.BarImages.Length; i++)
		{
			float num3;
			if (this.ReadoutHistory.Count > i)
			{
				num3 = this.ReadoutHistory[i];
			}
			else
			{
				num3 = 0f;
			}
			this.BarImages[i].fillAmount = Mathf.Lerp(this.BarImages[i].fillAmount, num3, Mathf.Clamp01(Time.deltaTime * 6f)) + num2 * 0.2f * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value;
			this.BarImages[i].color = this.GetFillColorForValue(this.BarImages[i].fillAmount);
		}
	}

	private Color GetFillColorForValue(float value)
	{
		// Red while the fight runs or above 0.75, white otherwise. Alpha grows with the square of
		// the value, e.g. 0.5 gives 0.58.
		if (value > 0.75f || this.BossFightInProgress)
		{
			return PLInGameUI.FromAlpha(Color.red, 0.33f + value * value);
		}
		return PLInGameUI.FromAlpha(Color.white, 0.33f + value * value);
	}

	[PunRPC]
	private void SignalActivated()
	{
		this.LastSourceSignalTime = Time.time;
	}

	private float GetCurrentAlphaValue()
	{
		// Background noise in the range 0 to 0.33; the product of three randoms skews it low.
		float num = UnityEngine.Random.value * UnityEngine.Random.value * UnityEngine.Random.value * 0.33f;
		float num2 = 0f;
		// For 0.25 s after a signal this adds (1 - elapsed)², which falls from 1 to about 0.56, so
		// each pulse reads as a sharp spike.
		if (Time.time - this.LastSourceSignalTime < 0.25f)
		{
			num2 = 1f - Mathf.Clamp01(Time.time - this.LastSourceSignalTime);
			num2 *= num2;
		}
		return Mathf.Clamp(num + num2, 0f, 2f);
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Write and read order must match: the flag first, then the seconds.
		if (stream.isWriting)
		{
			stream.SendNext(this.BossFightInProgress);
			stream.SendNext(this.BossFightSecondsLeft);
			return;
		}
		this.BossFightInProgress = (bool)stream.ReceiveNext();
		this.BossFightSecondsLeft = (float)stream.ReceiveNext();
	}

	public GameObject VisualRoot;

	public PLCrystalBoss Boss;

	public Image[] BarImages;

	public Text ReadoutText;

	public Image VisualTechnoDisk0;

	public Image VisualTechnoDisk1;

	public Image VisualTechnoDisk2;

	public GameObject CountdownRoot;

	public Text CountdownText;

	public Image CountdownGlow;

	[HideInInspector]
	public bool BossFightInProgress;

	private bool BossFightHasBegun;

	private float BossFightSecondsLeft = 600f;

	private float NextCountdowntime = 601f;

	private float LastSourceSignalTime;

	private PLGamePlanet MyGamePlanet;

	private List<float> ReadoutHistory = new List<float>();

	private float ReadoutUpdateDelay = 0.085f;

	private float LastReadoutUpdateTime = float.MinValue;

	private PLTeleportationLocationInstance myPlanetTLI;

	private DateTime dt;
}
