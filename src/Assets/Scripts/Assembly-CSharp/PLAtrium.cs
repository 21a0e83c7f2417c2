/*
 * Tracks players whose starting ship is this atrium's ship, heals nearby pawns and respawns
 * players who have been without a live pawn. Each Update tints the lights by team and adds new
 * players to AllRPIs. Players that have had no pawn for longer than PlayerNoPawnTimeLimit move
 * into PlayerProcessingQueue. When a queued entry's TimeProcessed passes its wait, its pawn is
 * spawned at this transform. Entries that finish during a frame are gathered in
 * rpisToRemoveFromPPQ and removed after the loop, because a list can't be changed while it is
 * being enumerated.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLAtrium : MonoBehaviour
{
	private bool AllRPIsContainsPlayer(PLPlayer player)
	{
		foreach (PLAtrium.RespawningPlayerInfo respawningPlayerInfo in this.AllRPIs)
		{
			if (respawningPlayerInfo.player == player)
			{
				return true;
			}
		}
		return false;
	}

	private bool PPQContainsPlayer(PLPlayer player)
	{
		foreach (PLAtrium.RespawningPlayerInfo respawningPlayerInfo in this.PlayerProcessingQueue)
		{
			if (respawningPlayerInfo.player == player)
			{
				return true;
			}
		}
		return false;
	}

	public List<PLAtrium.RespawningPlayerInfo> GetPlayerProcessingQueue()
	{
		return this.PlayerProcessingQueue;
	}

	private void Start()
	{
		// The true argument includes inactive lights; OriginalAtriumLightColor stays index-aligned
		// with AtriumLights so Update can restore each color.
		this.AtriumLights = base.GetComponentsInChildren<Light>(true);
		this.OriginalAtriumLightColor = new Color[this.AtriumLights.Length];
		int num = 0;
		foreach (Light light in this.AtriumLights)
		{
			if (light != null)
			{
				this.OriginalAtriumLightColor[num] = light.color;
			}
			num++;
		}
	}

	private void Update()
	{
		// The flag is reset every frame. After one pawn is healed, later pawns in the same frame
		// pass the one-second cooldown too, so all eligible pawns heal together once per second.
		this.healPawnFrame = false;
		if (this.MyShipInfo != null)
		{
			int num = 0;
			foreach (Light light in this.AtriumLights)
			{
				if (light != null)
				{
					// TeamID 0 restores the original colors, -1 turns the lights grey, and any
					// other team turns them red.
					if (this.MyShipInfo.TeamID == 0)
					{
						light.color = this.OriginalAtriumLightColor[num];
					}
					else if (this.MyShipInfo.TeamID == -1)
					{
						light.color = Color.grey;
					}
					else
					{
						light.color = Color.red;
					}
				}
				num++;
			}
		}
		if (PLServer.Instance != null)
		{
			foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
			{
				// A player is considered once an update for them has arrived; the master client
				// considers every player.
				if (plplayer != null && (plplayer.RecievedUpdate || PhotonNetwork.isMasterClient))
				{
					if (!this.AllRPIsContainsPlayer(plplayer))
					{
						if (this.MyShipInfo != null && plplayer.StartingShip == this.MyShipInfo)
						{
							PLAtrium.RespawningPlayerInfo respawningPlayerInfo = new PLAtrium.RespawningPlayerInfo();
							respawningPlayerInfo.player = plplayer;
							respawningPlayerInfo.TimeWithoutPawn = 0f;
							respawningPlayerInfo.LastWithoutPawnTime = Time.time;
							this.AllRPIs.Add(respawningPlayerInfo);
						}
					}
					// To heal, the pawn must be alive, within a squared distance of 8 (about 2.83
					// units), owned by this client and aboard a ship. Aux system 0 must be active,
					// and the player needs talent 32 or the ship's team.
					if (plplayer.GetPawn() != null && this.MyShipInfo != null && this.MyShipInfo.IsAuxSystemActive(0) && !plplayer.GetPawn().IsDead && Vector3.SqrMagnitude(base.transform.position - plplayer.GetPawn().transform.position) < 8f && plplayer.GetPawn().photonView.isMine && plplayer.GetPawn().CurrentShip != null && this.MyShipInfo != null && (plplayer.Talents[32] > 0 || this.MyShipInfo.TeamID == (int)plplayer.TeamID) && (Time.time - this.LastHealPawnFrame > 1f || this.healPawnFrame))
					{
						this.healPawnFrame = true;
						if (!PLGlobal.FloatEquality(plplayer.GetPawn().MaxHealth, plplayer.GetPawn().Health, 0.1f))
						{
							PLPawn pawn = plplayer.GetPawn();
							pawn.LerpedVignetteAmount += 1f;
							plplayer.GetPawn().LerpedVignetteAmount = Mathf.Clamp(plplayer.GetPawn().LerpedVignetteAmount, 0f, 5f);
							plplayer.GetPawn().LerpedVignetteSize = 1f;
							plplayer.GetPawn().LerpedVignetteColor = new Color(0f, 0.75f, 0f, 0.75f);
						}
						// Each heal lowers BAC by 0.2, clamped to the range 0 to 1.
						plplayer.BAC -= 0.2f;
						plplayer.BAC = Mathf.Clamp01(plplayer.BAC);
						PLPawn pawn2 = plplayer.GetPawn();
						// Talent 31 adds 40% per rank: rank 2 gives 8 * 1.8 = 14.4 health per
						// heal, clamped to MaxHealth.
						pawn2.Health += 8f * (1f + (int)plplayer.Talents[31] * 0.4f);
						plplayer.GetPawn().Health = Mathf.Clamp(plplayer.GetPawn().Health, 0f, plplayer.GetPawn().MaxHealth);
						this.LastHealPawnFrame = Time.time;
					}
				}
			}
			// Collects entries whose player is gone or now starts on another ship; they are
			// removed after the loop because AllRPIs is being enumerated.
			List<PLAtrium.RespawningPlayerInfo> list = new List<PLAtrium.RespawningPlayerInfo>();
			foreach (PLAtrium.RespawningPlayerInfo respawningPlayerInfo2 in this.AllRPIs)
			{
				if (respawningPlayerInfo2.player != null && this.MyShipInfo != null && respawningPlayerInfo2.player.StartingShip == this.MyShipInfo)
				{
					if (respawningPlayerInfo2.player.GetPawn() == null || respawningPlayerInfo2.player.GetPawn().IsDead)
					{
						respawningPlayerInfo2.TimeWithoutPawn += Time.deltaTime;
						respawningPlayerInfo2.LastWithoutPawnTime = Time.time;
					}
					else
					{
						respawningPlayerInfo2.TimeWithoutPawn = 0f;
					}
					// Called for every tracked entry each frame, whether or not its pawn is alive.
					respawningPlayerInfo2.player.FlagAsRespawning();
					// An entry is queued once its pawn has been missing or dead longer than the
					// limit, and only for bots or started players. When a live pawn returns, the
					// timer resets and the entry leaves the queue.
					if (respawningPlayerInfo2.TimeWithoutPawn > PLAtrium.PlayerNoPawnTimeLimit)
					{
						if (!this.PPQContainsPlayer(respawningPlayerInfo2.player) && (respawningPlayerInfo2.player.IsBot || respawningPlayerInfo2.player.GetHasStarted()))
						{
							respawningPlayerInfo2.TimeProcessed = 0f;
							this.PlayerProcessingQueue.Add(respawningPlayerInfo2);
						}
					}
					else if (this.PPQContainsPlayer(respawningPlayerInfo2.player))
					{
						this.PlayerProcessingQueue.Remove(respawningPlayerInfo2);
					}
				}
				else
				{
					list.Add(respawningPlayerInfo2);
					this.PlayerProcessingQueue.Remove(respawningPlayerInfo2);
				}
			}
			foreach (PLAtrium.RespawningPlayerInfo rpi in list)
			{
				if (rpi != null)
				{
					this.AllRPIs.Remove(rpi);
				}
			}
		}
		if (this.PlayerProcessingQueue.Count > 0)
		{
			if (this.rpisToRemoveFromPPQ.Count > 0)
			{
				this.rpisToRemoveFromPPQ.Clear();
			}
			foreach (PLAtrium.RespawningPlayerInfo respawningPlayerInfo3 in this.PlayerProcessingQueue)
			{
				if (respawningPlayerInfo3 != null)
				{
					respawningPlayerInfo3.TimeProcessed += Time.deltaTime;
					float num2 = 1f;
					if (respawningPlayerInfo3.player != null)
					{
						// Talent 3 cuts the wait by 12% per rank, so rank 2 gives 30 * 0.76 = 22.8
						// seconds.
						num2 -= (int)respawningPlayerInfo3.player.Talents[3] * 0.12f;
					}
					float num3 = PLAtrium.PlayerProcessingTimeLimit * num2;
					bool flag = false;
					float num4 = 50f;
					// Several conditions make the wait a flat 2 seconds: a respawning polytech
					// module, hull above zero and coolant above zero. Each respawn then costs 50
					// armor-piercing hull damage.
					if (this.MyShipInfo != null && this.MyShipInfo.MyStats.HullCurrent > 0f && this.MyShipInfo.MyStats.HasPTModuleOfType(EPolytechModuleType.E_RESPAWNING) && this.MyShipInfo.ReactorCoolantLevelPercent > 0f)
					{
						num3 = 2f;
						flag = true;
					}
					if (respawningPlayerInfo3.TimeProcessed > num3)
					{
						respawningPlayerInfo3.TimeProcessed = 0f;
						respawningPlayerInfo3.TimeWithoutPawn = 0f;
						if (flag)
						{
							this.MyShipInfo.MyStats.TakeHullDamage(num4, EDamageType.E_ARMOR_PIERCE_PHYS, null, null);
						}
						this.rpisToRemoveFromPPQ.Add(respawningPlayerInfo3);
						// The local player sends a teleport RPC to all clients and spawns its own
						// pawn here. Bots are spawned only on the master client: non-zero teams
						// get a combat bot and team 0 gets a normal pawn.
						if (respawningPlayerInfo3.player == PLNetworkManager.Instance.LocalPlayer)
						{
							respawningPlayerInfo3.player.photonView.RPC("NetworkTeleportToSubHub", PhotonTargets.All, new object[]
							{
								this.MyShipInfo.MyTLI.SubHubID,
								0
							});
							respawningPlayerInfo3.player.SpawnLocalPlayerPawn(base.transform);
						}
						else if (PhotonNetwork.isMasterClient && respawningPlayerInfo3.player.IsBot)
						{
							respawningPlayerInfo3.player.SetSubHubAndTTIID(this.MyShipInfo.MyTLI.SubHubID, 0);
							if (respawningPlayerInfo3.player.TeamID != 0)
							{
								PLNetworkManager.Instance.CurrentGame.SpawnSimpleCombatBotAtTransformForPlayer(base.transform.position, respawningPlayerInfo3.player, respawningPlayerInfo3.player.GetPawnPrefabName());
							}
							else
							{
								respawningPlayerInfo3.player.SpawnLocalPawnForBotPlayer(base.transform);
							}
						}
						// The new pawn is bound to this ship and the player's interior is cleared.
						if (this.MyShipInfo != null && respawningPlayerInfo3.player.GetPawn() != null)
						{
							respawningPlayerInfo3.player.GetPawn().CurrentShip = this.MyShipInfo;
							respawningPlayerInfo3.player.CurrentInterior = null;
						}
					}
				}
			}
			foreach (PLAtrium.RespawningPlayerInfo respawningPlayerInfo4 in this.rpisToRemoveFromPPQ)
			{
				this.PlayerProcessingQueue.Remove(respawningPlayerInfo4);
			}
		}
	}

	private List<PLAtrium.RespawningPlayerInfo> AllRPIs = new List<PLAtrium.RespawningPlayerInfo>();

	private List<PLAtrium.RespawningPlayerInfo> PlayerProcessingQueue = new List<PLAtrium.RespawningPlayerInfo>();

	private List<PLAtrium.RespawningPlayerInfo> rpisToRemoveFromPPQ = new List<PLAtrium.RespawningPlayerInfo>();

	/// <summary>
	/// Static and shared by every atrium; both are seconds.
	/// </summary>
	public static float PlayerNoPawnTimeLimit = 1f;

	public static float PlayerProcessingTimeLimit = 30f;

	private bool healPawnFrame;

	private float LastHealPawnFrame;

	public PLShipInfo MyShipInfo;

	private Light[] AtriumLights;

	private Color[] OriginalAtriumLightColor;

	/// <summary>
	/// Per-player timers: TimeWithoutPawn adds up seconds with a missing or dead pawn, and
	/// TimeProcessed adds up seconds spent in the queue.
	/// </summary>
	public class RespawningPlayerInfo
	{
		public PLPlayer player;

		public float LastWithoutPawnTime;

		public float TimeWithoutPawn;

		public float TimeProcessed;
	}
}
