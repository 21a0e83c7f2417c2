/*
 * Drives a burrowing creature tied to a spawner: the master client picks a target player outside
 * the spawner's range, and every client tracks that player, shakes nearby cameras, plays warning
 * and bite effects and applies damage. The target is synced as a player ID in
 * OnPhotonSerializeView, while position and TimeTrackingPlayer go out every 0.15 seconds through
 * SendNewNetworkData and arrive through HandleNewNetworkData. TimeTrackingPlayer is the shared
 * clock: it raises the creature, starts the bite past 3 seconds and starts the damage pass past 4.
 */
using System;
using ExitGames.Client.Photon;
using UnityEngine;
public class PLPerimieterWorm : PLMonoBehaviour
{
	private float LastAttackTime = float.MinValue;
	protected override void Awake()
	{
		base.Awake();
		GameObject.DontDestroyOnLoad(base.gameObject);
	}
	protected override void Update()
	{
		base.Update();
		this.Lifetime += Time.deltaTime;
		if (PLNetworkManager.Instance.CurrentGame != null)
		{
			// Pawns of on-planet players outside interiors within 16 units (squared distance under
			// 256) get a small random camera shake each frame.
			for (int i = 0; i < PLGameStatic.Instance.AllPawns.Count; i++)
			{
				PLPawn plpawn = PLGameStatic.Instance.AllPawns[i];
				if (plpawn != null && plpawn.GetPlayer() != null && plpawn.GetPlayer().OnPlanet && plpawn.MyInterior == null && (plpawn.transform.position - base.transform.position).sqrMagnitude < 256f)
				{
					plpawn.CameraShake += Time.deltaTime * UnityEngine.Random.Range(0.2f, 1f) * 0.2f;
				}
			}
			if (PhotonNetwork.isMasterClient)
			{
				// Only the master changes the target, and it drops a target whose pawn is gone,
				// dead, indoors or back within the spawner's Range.
				if (this.PlayerTarget != null && (this.PlayerTarget.GetPawn() == null || this.PlayerTarget.GetPawn().IsDead || this.PlayerTarget.GetPawn().MyInterior != null))
				{
					this.TimeTrackingPlayer = 0;
					this.PlayerTarget = null;
				}
				if (this.PlayerTarget != null && this.PlayerTarget.GetPawn() != null && (this.PlayerTarget.GetPawn().transform.position - this.MySpawner.transform.position).sqrMagnitude < this.MySpawner.Range * this.MySpawner.Range)
				{
					this.TimeTrackingPlayer = 0;
					this.PlayerTarget = null;
				}
				if (this.PlayerTarget == null)
				{
					// Chooses the eligible pawn nearest the spawner beyond Range, skipping
					// cloaked, preview and just-teleported pawns; with none, the target stays
					// null.
					float num = float.MaxValue;
					for (int j = 0; j < PLGameStatic.Instance.AllPawns.Count; j++)
					{
						PLPawn plpawn2 = PLGameStatic.Instance.AllPawns[j];
						if (plpawn2 != null && !plpawn2.IsDead && plpawn2.GetPlayer() != null && plpawn2.GetPlayer().OnPlanet && plpawn2.MyInterior == null && plpawn2.TimeSinceLastTeleport() > 1f && !plpawn2.PreviewPawn && !plpawn2.Cloaked)
						{
							float sqrMagnitude = (plpawn2.transform.position - this.MySpawner.transform.position).sqrMagnitude;
							if (sqrMagnitude > this.MySpawner.Range * this.MySpawner.Range && sqrMagnitude < num)
							{
								num = sqrMagnitude;
								this.PlayerTarget = plpawn2.GetPlayer();
							}
						}
					}
				}
			}
		}
		// On clients the target follows the synced ID, so the creature is visible only while one
		// is set.
		bool flag = this.PlayerTarget != null;
		for (int k = 0; k < this.MyPSs.Length; k++)
		{
			this.MyPSs[k].enableEmission = flag;
		}
		this.MyRenderer.enabled = flag;
		Vector3 position = base.transform.position;
		if (this.PlayerTarget != null)
		{
			if (Time.time - this.LastPlayWarningSFXTime > UnityEngine.Random.Range(5f, 8f))
			{
				PLMusic.PostEvent("play_planet_desert_creature_sandmonster_warning", base.gameObject);
				this.LastPlayWarningSFXTime = Time.time;
			}
			this.TimeTrackingPlayer += Time.deltaTime;
			if (this.PlayerTarget != null && this.PlayerTarget.GetPawn() != null)
			{
				position = this.PlayerTarget.GetPawn().transform.position;
				if (PhotonNetwork.isMasterClient)
				{
					// The master takes the height from the nearest pathfinding graph point plus
					// 1.8, while clients use the received position plus 4.
					PLPathfinderGraphEntity pgeforPlayer = PLPathfinder.GetInstance().GetPGEforPlayer(this.PlayerTarget, false);
					if (pgeforPlayer != null)
					{
						Pathfinding.NNInfoInternal nearest = pgeforPlayer.Graph.GetNearest(this.PlayerTarget.GetPawn().transform.position);
						position.y = nearest.clampedPosition.y + 1.8f;
					}
				}
				else
				{
					position.y = this.TargetNetPos.y + 4f;
				}
				// From 2 to 5.5 seconds after the last damage pass, the creature rises from 9
				// units below the target and arrives as TimeTrackingPlayer reaches 4; at a clock
				// of 2 the factor is 0.5, which puts it 4.5 units below. At other times it eases
				// toward the point 9 units below.
				if (Time.time - this.LastAnimBiteTime > 2f && Time.time - this.LastAnimBiteTime < 5.5f)
				{
					base.transform.position = Vector3.Lerp(position - Vector3.up * 9f, position, Mathf.Clamp01(this.TimeTrackingPlayer * 0.25f));
				}
				else
				{
					base.transform.position = Vector3.Lerp(base.transform.position, position - Vector3.up * 9f, Time.deltaTime);
				}
			}
			if (this.TimeTrackingPlayer > 3f && Time.time - this.LastPlayEatSFXTime > 8f)
			{
				this.PlayBite();
			}
		}
		else
		{
			this.TimeTrackingPlayer = 0;
		}
		// Only the master broadcasts, and not in its first second.
		if (Time.time - this.LastSendTime > 0.15f && PhotonNetwork.isMasterClient && PLServer.Instance != null && this.Lifetime > 1f)
		{
			this.LastSendTime = Time.time;
			this.SendNewNetworkData();
		}
		// Each client damages only the pawns it owns within 2 units (squared distance under 4),
		// sending 5000 through the TakeDamage RPC to all.
		if (this.TimeTrackingPlayer > 4f && PLNetworkManager.Instance.CurrentGame != null)
		{
			this.TimeTrackingPlayer = 0f;
			this.LastAnimBiteTime = Time.time;
			for (int l = 0; l < PLGameStatic.Instance.AllPawns.Count; l++)
			{
				PLPawn plpawn3 = PLGameStatic.Instance.AllPawns[l];
				if (plpawn3 != null && plpawn3.GetPlayer() != null && plpawn3.GetPlayer().OnPlanet && plpawn3.MyInterior == null && plpawn3.ShouldTakeDamage() && (plpawn3.transform.position - base.transform.position).sqrMagnitude < 4f && plpawn3.photonView.isMine)
				{
					plpawn3.photonView.RPC("TakeDamage", PhotonTargets.All, new object[]
					{
						5000f,
						true,
						-1
					});
				}
			}
		}
	}
	/// <summary>
	/// Plays the eat sound and the attack animation, and stamps the time that limits repeats to
	/// once per 8 seconds.
	/// </summary>
	[PunRPC]
	private void PlayBite()
	{
		PLMusic.PostEvent("play_planet_desert_creature_sandmonster_eatplayer", base.gameObject);
		this.LastPlayEatSFXTime = Time.time;
		this.MyAnim.Play("Attack_01");
	}
	/// <summary>
	/// Key 3 holds estimated server milliseconds; older or equal stamps are ignored, so
	/// out-of-order events cannot rewind the clock or the position.
	/// </summary>
	public void HandleNewNetworkData(Hashtable hashtable)
	{
		int num = (int)hashtable[(byte)3];
		if (num > this.LastRecievedMs)
		{
			this.LastRecievedMs = num;
			this.TimeTrackingPlayer = (float)hashtable[(byte)1];
			this.TargetNetPos = (Vector3)hashtable[(byte)2];
		}
	}
	public void SendNewNetworkData()
	{
		Hashtable emptyHashtableOfCapacity = PLServer.Instance.GetEmptyHashtableOfCapacity(4);
		emptyHashtableOfCapacity[(byte)0] = this.photonView.viewID;
		emptyHashtableOfCapacity[(byte)1] = this.TimeTrackingPlayer;
		emptyHashtableOfCapacity[(byte)2] = base.transform.position;
		emptyHashtableOfCapacity[(byte)3] = PLServer.Instance.GetEstimatedServerMs();
		PhotonNetwork.networkingPeer.OpRaiseEvent(30, emptyHashtableOfCapacity, false, null);
	}
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		try
		{
			// Sends the target's player ID, or -1 for none; readers resolve it back to a player or
			// clear the target.
			if (stream.isWriting)
			{
				if (this.PlayerTarget != null)
				{
					stream.SendNext(this.PlayerTarget.GetPlayerID());
				}
				else
				{
					stream.SendNext(-1);
				}
			}
			else
			{
				this.TargetPlayerID = (int)stream.ReceiveNext();
				if (this.TargetPlayerID != -1)
				{
					this.PlayerTarget = PLServer.Instance.GetPlayerFromPlayerID(this.TargetPlayerID);
				}
				else
				{
					this.PlayerTarget = null;
				}
			}
		}
		catch
		{
		}
	}
	private float LastPlayWarningSFXTime = float.MinValue;
	private float LastPlayEatSFXTime = float.MinValue;
	private float TimeTrackingPlayer;
	private PLPlayer PlayerTarget;
	public Animation MyAnim;
	public SkinnedMeshRenderer MyRenderer;
	public ParticleSystem[] MyPSs;
	public PLWormSpawner MySpawner;
	private int TargetPlayerID;
	private float Lifetime;
	private float LastAnimBiteTime;
	private bool MovedScenes;
	private Vector3 TargetNetPos;
	private float LastSendTime;
	private int LastRecievedMs;
}
