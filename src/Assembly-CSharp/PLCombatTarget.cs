/*
 * Tracks a damageable object's health, armor, stun, slow, line of sight and network identity, and
 * keeps these in step across clients. Damage enters through TakeBoltDamage, TakeScreenDamage,
 * TakeKillVolumeDamage or TakeDamage directly. TakeDamage scales the amount, updates health and
 * timestamps, notifies the attacker, and calls OnDeath once health reaches zero. Update decays
 * stun and slow, eases the displayed health values, refreshes the pathfinding area now and then,
 * and requests a combat target ID once. A coroutine started in OnEnable checks line of sight to
 * one other target per frame. OnPhotonSerializeView writes and reads state in a fixed order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

#pragma warning disable 618, 672

public partial class PLCombatTarget : PLMonoBehaviour
{
	private bool SetupCombatTargetID;
	public PLPawnCollisionSphere[] MyCollisionSpheres;
	public bool CanHitFriendlyTargets = false;
	public PLPersistantEncounterInstance OwnerPEI = null;
	public int LastHit_CombatTargetID;
	public int LastHit_PlayerID;

	private ObscuredInt m_CombatTargetID = -1;

	public int GraphIndex;
	public uint AreaIndex = 0u;
	protected bool AreaIndex_Setup = false;
	public ObscuredFloat Health = 100f;
	public ObscuredFloat MaxHealth = 100f;
	[HideInInspector]
	public ObscuredFloat MaxHealth_Normal = 100f;
	public float StunnedAmount = 0.0f;
	public float SlowedAmount = 0.0f;
	public float SlowedAmount_Smoothed = 0.0f;
	protected float AvgDamageOverTime = 0.0f;
	public ObscuredFloat SlowHealth = 0f;
	public ObscuredFloat SlowHealth_NonSmoothed = 0f;
	public float LastDamageTakenTime = float.MinValue;
	public float LastBodyDamageTakenTime = float.MinValue;
	public float LastHeadDamageTakenTime = float.MinValue;
	public float LastCombatDamageTakenTime = float.MinValue;
	public float LastHealedTime = float.MinValue;
	public float DisplayTextHeight = 0.8f;
	public PLShipInfo CurrentShip = null;
	public PLInterior MyInterior = null;
	public PLTeleportationLocationInstance MyCurrentTLI = null;
	public string LastHit_String = string.Empty;
	protected float StunnedRecoverySpeed = 1f;
	public float UIHudRangeModifier = 1f;
	public float UIScaleModifier = 1f;
	private float m_CombatRangeModifier = 1f;
	public float LocalPawnLastCanSeeStartTime;
	public float LocalPawnLastRaycastTime;
	protected bool MoveFromOtherCreatures = true;
	public Transform LOSTarget = null;

	protected float m_Armor = 0f;
	[HideInInspector]
	public float LastShouldForceShowInHUDTime = float.MinValue;
	public ObscuredBool IsDead = false;
	protected bool blockWarpWhenOnboard;

	// PROPERTIES

	public float Armor { get { return m_Armor; } set { m_Armor = value; } }
	public int CombatTargetID { get { return m_CombatTargetID; } set { m_CombatTargetID = value; } }
	public float CombatRangeModifier { get { return m_CombatRangeModifier; } set { m_CombatRangeModifier = value; } }
	public bool BlockWarpWhenOnboard { get { return blockWarpWhenOnboard; } set { blockWarpWhenOnboard = value; } }
	public float Lifetime;

	public int BoltIDCounter = 0;

	int RandomColSphereToShootAt;
	float LastRandomColSphereChosenTime;

	private List<TargetLOSTimingInfoBlock> m_LOSTimingToTargets = new List<TargetLOSTimingInfoBlock>();

	// METHODS
	
	protected virtual void OnDeath()
	{
		IsDead = true;
	}
	
	public virtual bool IsStunned()
	{
		// Anything above 10 counts as stunned; the stronger weapon-stun check in IsWeaponStunned
		// needs more than 30. Update clamps the amount to 0..180.
		return this.StunnedAmount > 10f;
	}
	
	public virtual float GetUIScaleModifier()
	{
		// Adds 0.0005 per point of max health, capped at 0.5; for example, 400 max health adds
		// 0.2, and 1000 or more adds the full 0.5.
		return UIScaleModifier + Mathf.Clamp((float)MaxHealth * 5e-4f, 0f, 0.5f);
	}
	
	public virtual float GetSlowedMovementMultiplier()
	{
		// The speed multiplier falls linearly from 1 to 0.25. A smoothed slow of 1 gives 1 -
		// 0.4*0.75 = 0.7, and any value of 2.5 or more reaches the 0.25 floor.
		return 1f - Mathf.Clamp01((SlowedAmount_Smoothed * 0.4f)) * (0.75f);
	}
	
	public float GetSlowedAmount_Smoothed()
	{
		return SlowedAmount_Smoothed;
	}
	
	public virtual bool IsWeaponStunned()
	{
		return this.StunnedAmount > 30;
	}
	
	/// <summary>
	/// Update prunes null or dead entries from this list on about 0.5% of frames.
	/// </summary>
	protected List<PLCombatTarget> Children_I_Spawned = new List<PLCombatTarget>();
	public void Spawned(PLCombatTarget target)
	{
		Children_I_Spawned.Add(target);
	}

	[PunRPC]
	public virtual void NetworkDestroy()
	{
	}
		
	[PunRPC]
	public virtual void TakeOxygenDamage(float inDmg)
	{
	}
	
	[PunRPC]
	public virtual void TakeFireDamage(float inDmg)
	{
	}

	[PunRPC]
	public virtual void TakeRadiationDamage(float inDmg)
	{
	}

	public virtual bool ShouldShowInHUD()
	{
		return true;
	}

	public virtual bool ShouldTakeDamage()
	{
		return !IsDead;
	}

	public virtual PLPlayer GetPlayer()
	{
		return null;
	}

	public virtual string GetName()
	{
		return "";
	}

	protected virtual void OnSuccessfulBoltDamage(float inDmg, int pawnBaseID)
	{
	}

	public void TakeScreenDamage(float inDamage)
	{
		// The LastHit fields are set after TakeDamage, because TakeDamage resets LastHit_String to
		// empty while the target is alive; setting them first would lose the "Screen" label.
		this.TakeDamage(inDamage, true, -1);
		LastHit_PlayerID = -1;
		LastHit_CombatTargetID = -1;
		LastHit_String = "Screen";
	}

	public void TakeKillVolumeDamage(float inDamage)
	{
		this.TakeDamage(inDamage, true, -1);
		LastHit_PlayerID = -1;
		LastHit_CombatTargetID = -1;
		LastHit_String = "Out of Bounds";
	}

	public virtual void OnSuccessfulDamageToEnemy(PLCombatTarget enemy, float amt)
	{
	}

	public virtual void OnSuccessfulDeathToEnemy(PLCombatTarget enemy)
	{
	}

	[PunRPC]
	public virtual void Heal(float inDmg)
	{
		Health = Health + inDmg;
		// Health stays within 0..MaxHealth, so overhealing is discarded.
		this.Health = Mathf.Clamp((float)this.Health, 0f, (float)this.MaxHealth);
		LastHealedTime = Time.time;
	}

	[PunRPC]
	public virtual void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
		PLPlayer player = GetPlayer();

		// Only applies to Team0 bots: their damage is cut to 65% before the low-health scaling
		// below.
		if (player != null && player.TeamID == PLTDTeamID.Team0 && (float)this.MaxHealth != 0 && player.IsBot)
		{
			inDmg *= 0.65f;
		}

		if (player != null && player.TeamID == PLTDTeamID.Team0 && (float)this.MaxHealth != 0)
		{
			// For Team0 players, damage shrinks as health drops. At 25 of 100 health, num = 0.75
			// and damage is multiplied by 0.7; at full health it is unchanged.
			float num = 1f - Mathf.Clamp01((float)Health / (float)this.MaxHealth);
			inDmg *= 1f - num * 0.4f;
		}

		// Armor first subtracts 0.2 per point, but never below the smaller of the damage and 2.
		// Then a reduction of 1% per point, capped at 66%, is applied. With armor 10, 20 damage
		// gives max(2, 18) = 18, then 18*0.9 = 16.2. With armor 100, 5 damage gives max(2, -15) =
		// 2, then 2*0.34 = 0.68.
		inDmg = Mathf.Max(Mathf.Min(inDmg, 2f), inDmg - Armor * .2f);
		inDmg *= 1f - Mathf.Clamp(Armor * .01f, 0f, .66f);

		Health = Health - inDmg;
		this.Health = Mathf.Clamp((float)this.Health, 0f, (float)this.MaxHealth);

		LastDamageTakenTime = Time.time;
		LastBodyDamageTakenTime = Time.time;
		AvgDamageOverTime += inDmg;
		

		if (player == PLNetworkManager.Instance.LocalPlayer)
		{
			PLGameProgressManager.Instance.OnPawnDamageTaken(Mathf.RoundToInt(inDmg));
		}
		
		// Attribution and attacker callbacks run only while the target was still alive on entry.
		// The killing blow therefore triggers OnSuccessfulDeathToEnemy once, and later hits on a
		// dead target record nothing.
		if (!IsDead)
		{
			LastHit_String = string.Empty;
			LastHit_PlayerID = -1;
			LastHit_CombatTargetID = attackerCombatTargetID;

			// Negative attacker IDs, such as -1 for screen or kill-volume damage, leave
			// LastHit_PlayerID at -1 and notify nobody.
			if (LastHit_CombatTargetID >= 0)
			{
				PLPawn pawnOfID = PLGameStatic.Instance.GetPawnOfID(attackerCombatTargetID);
				if (pawnOfID != null && pawnOfID.GetPlayer() != null)
				{
					LastHit_PlayerID = pawnOfID.GetPlayer().GetPlayerID();
				}

				PLCombatTarget combatTargetWithID = PLServer.GetCombatTargetWithID(attackerCombatTargetID);
				if (combatTargetWithID != null)
				{
					combatTargetWithID.OnSuccessfulDamageToEnemy(this, inDmg);
					if ((float)this.Health <= 0f)
					{
						combatTargetWithID.OnSuccessfulDeathToEnemy(this);
					}

					if (PLNetworkManager.Instance.LocalPlayer == combatTargetWithID.GetPlayer())
					{
						PLGameProgressManager.Instance.OnPawnDamageDealt(Mathf.RoundToInt(inDmg));
					}
				}

	
			}
		}

		if (combat)
		{
			LastCombatDamageTakenTime = Time.time;
		}

		// OnDeath runs on every hit that leaves health at zero, including hits on a target that is
		// already dead.
		if ((float)this.Health <= 0f)
		{
			this.OnDeath();
		}
	}

	public Vector3 GetPositionToShootMe()
	{
		// Keeps the chosen collision sphere for 3 seconds so that aim does not jump every frame.
		// With no spheres, Range(0, 0) yields 0, the bounds check fails, and the transform
		// position is used instead.
		if (Time.time - LastRandomColSphereChosenTime > 3f)
		{
			LastRandomColSphereChosenTime = Time.time;
			RandomColSphereToShootAt = UnityEngine.Random.Range(0, MyCollisionSpheres.Length);
		}

		if (RandomColSphereToShootAt >= 0 && RandomColSphereToShootAt < MyCollisionSpheres.Length)
		{
			return MyCollisionSpheres[RandomColSphereToShootAt].transform.position;
		}

		return transform.position;
	}

	[PunRPC]
	public virtual void TakeBoltDamage(float inDmg, int inBoltID, int pawnBaseID, bool isHeadshot)
	{
		bool flag = true;
		// m_ProcessedBolts holds the bolt IDs already applied per attacker ID. A repeat of the
		// same pair, for example from more than one RPC, is ignored.
		if (this.m_ProcessedBolts.ContainsKey(pawnBaseID))
		{
			flag = !this.m_ProcessedBolts[pawnBaseID].Contains(inBoltID);
		}
		if (flag)
		{
			// OnSuccessfulBoltDamage receives the damage before the headshot doubling; TakeDamage
			// receives the doubled value.
			this.OnSuccessfulBoltDamage(inDmg, pawnBaseID);
			this.m_ProcessedBolts.Add(pawnBaseID, inBoltID);
			if (isHeadshot)
			{
				inDmg *= 2f;
				LastHeadDamageTakenTime = Time.time;
			}
			else
			{
				// TakeDamage also sets LastBodyDamageTakenTime, so after a headshot both the head
				// and body timestamps become the current time.
				LastBodyDamageTakenTime = Time.time;
			}
			this.TakeDamage(inDmg, true, pawnBaseID);
		}
	}
 
	protected override void Start()
	{
		base.Start();

		
		// Registering here makes this target visible to every other target's line-of-sight
		// coroutine, which copies AllCombatTargets on each pass.
		PLGameStatic.Instance.AllCombatTargets.Add(this);

		this.UpdateGraphAndAreaIndex(false);
	}

	protected virtual void OnEnable()
	{
		base.StartCoroutine(this.UpdateLOSOverTime());
	}

	public void UpdateGraphAndAreaIndex(bool forceUpdateNow = false)
	{
		// Runs when the area is not yet known or when forced. Otherwise it runs on about 1.5% of
		// calls (3 in 200), because Update calls this every frame.
		if ((!AreaIndex_Setup || UnityEngine.Random.Range(0, 200) < 3) || forceUpdateNow)
		{
			PLPathfinderGraphEntity pgefortliAndTransform = PLPathfinder.GetInstance().GetPGEforTLIAndTransform(this.MyCurrentTLI, transform);
			if (pgefortliAndTransform != null && pgefortliAndTransform.Graph != null)
			{
				GraphIndex = pgefortliAndTransform.GetGraphIndex();

				if (AreaIndexSearch_NNConstraint == null)
				{
					AreaIndexSearch_NNConstraint = new Pathfinding.NNConstraint();
					AreaIndexSearch_NNConstraint.constrainWalkability = true;
				}

				// The probe point sits 0.9 units below the transform.
				Vector3 pos = transform.position - Vector3.up * 0.9f;
				// Once an area is known, the first search is limited to that same area. The result
				// is accepted only if the nearest point lies within 1 unit of the probe.
				if (AreaIndex_Setup)
				{
					AreaIndexSearch_NNConstraint.area = (int)AreaIndex;
					AreaIndexSearch_NNConstraint.constrainArea = true;
				}
				else
				{
					AreaIndexSearch_NNConstraint.constrainArea = false;
				}

				PLBot.GetContraintForPGE(ref AreaIndexSearch_NNConstraint, pgefortliAndTransform);

				var result = pgefortliAndTransform.Graph.GetNearest(pos, AreaIndexSearch_NNConstraint);
				if (result.node != null && Vector3.SqrMagnitude(pos - result.clampedPosition) < (1f*1f))
				{
					AreaIndex = result.node.Area;
					AreaIndex_Setup = true;
				}
				else
				{
					AreaIndexSearch_NNConstraint.constrainArea = false;

					// Fallback: the area limit is dropped and the nearest node's area is taken
					// with no distance limit. If no node is found, the previous GraphIndex stays,
					// and AreaIndex is left as it was.
					var result2 = pgefortliAndTransform.Graph.GetNearest(pos, AreaIndexSearch_NNConstraint);
					if (result2.node == null)
					{
						return;
					}
					AreaIndex = result2.node.Area;
					AreaIndex_Setup = true;
				}

			}
		}
	}

	/// <summary>
	/// Created lazily and reused across calls; its area fields are rewritten on every search.
	/// </summary>
	Pathfinding.NNConstraint AreaIndexSearch_NNConstraint = null;

	public virtual bool ChildTurretsShouldBeActive()
	{
		return false;
	}

	public virtual bool IgnoreIsFriendlyTargetingForDamageCalculations()
	{
		return false;
	}

	protected override void Update()
	{
		base.Update();

		// SlowHealth eases toward Health only after 0.6 s without damage, while
		// SlowHealth_NonSmoothed snaps to Health after 1 s.
		if ((Time.time - LastDamageTakenTime) > 0.6f)
		{
			this.SlowHealth = Mathf.Lerp(this.SlowHealth, this.Health, Mathf.Clamp01(Time.deltaTime * 8f));
		}
		if ((Time.time - this.LastDamageTakenTime) > 1f)
		{
			this.SlowHealth_NonSmoothed = this.Health;
		}


		if (Random.value < 0.005f)
		{
			Children_I_Spawned.RemoveAll(item => item == null || item.IsDead);
		}

		this.UpdateGraphAndAreaIndex(false);

		this.StunnedAmount -= Time.deltaTime * 20f * this.StunnedRecoverySpeed;
		// Bigger targets recover faster. The extra rate is 400 * clamp01(MaxHealth * 0.00005) per
		// second: 2/s at 100 max health, reaching 400/s at 20000.
		this.StunnedAmount -= (Time.deltaTime * Mathf.Clamp01((float)this.MaxHealth * 0.00005f) * 400) * this.StunnedRecoverySpeed;
		this.StunnedAmount = Mathf.Clamp(this.StunnedAmount, 0f, 180f);

		this.SlowedAmount -= Time.deltaTime;
		// Slow decays at 1/s plus up to 20/s scaled by max health in the same way, and is held to
		// 0..5.
		this.SlowedAmount -= Time.deltaTime * Mathf.Clamp01((float)this.MaxHealth * 0.00005f) * 20f;
		this.SlowedAmount = Mathf.Clamp(this.SlowedAmount, 0f, 5f);
		this.SlowedAmount_Smoothed = Mathf.Lerp(this.SlowedAmount_Smoothed, this.SlowedAmount, Mathf.Clamp01(Time.deltaTime * 1.5f));

		Lifetime += Time.deltaTime;

		// Runs once, as soon as a server instance exists. The master client takes the next counter
		// value. Other clients ask the master, which replies through GetCombatTargetID. The flag
		// is set even if no request could be sent.
		if ((PLServer.Instance != null) && !SetupCombatTargetID)
		{
			if (PhotonNetwork.isMasterClient)
			{
				CombatTargetID = PLServer.Instance.PawnBaseIDCounter++;
			}
			else if (photonView != null)
			{
				photonView.RPC("RequestCombatTargetID", PhotonTargets.MasterClient);
			}

			SetupCombatTargetID = true;
		}
	}

	[PunRPC]
	public virtual void RequestCombatTargetID(PhotonMessageInfo pmi)
	{
		StartCoroutine(WaitForValidCombatTargetID(pmi.sender));
	}

	IEnumerator WaitForValidCombatTargetID(PhotonPlayer inPlayer)
	{
		// The master waits, polling every 0.2 s, until its own copy of this object has an ID, and
		// only then answers the requesting player.
		while (!SetupCombatTargetID || CombatTargetID == -1)
		{
			yield return new WaitForSeconds(0.2f);
		}

		photonView.RPC("GetCombatTargetID", inPlayer, CombatTargetID);
	}

	public bool HadRecentLOSSuccessToTarget(PLCombatTarget inPawn)
	{
		if (inPawn == null)
		{
			return false;
		}

		// Reports the Successful flag of the first block found for this target, not the age of
		// LastSuccessfulLOSTime. Unknown targets give false.
		for (int i = 0; i < m_LOSTimingToTargets.Count; ++i)
		{
			TargetLOSTimingInfoBlock block = m_LOSTimingToTargets[i];
			if (block != null && block.OtherTarget == inPawn)
			{
				if (block.Successful)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		return false;
	}

	private PLMultiMap<int> m_ProcessedBolts = new PLMultiMap<int>();

	Vector3 off = new Vector3(0f, 0.4f, 0f);

	IEnumerator UpdateLOSOverTime()
	{
		int endOfFrame = 0;
		List<PLCombatTarget> targets = new List<PLCombatTarget>();

		float c = 50f;
		// Targets farther than 50 units (2500 squared) are marked unsuccessful without a raycast.
		float losMaxRangeSq = c * c;

		while (Application.isPlaying)
		{
			if ((PLNetworkManager.Instance != null) && (PLNetworkManager.Instance.CurrentGame != null))
			{
				if (transform != null && MyCurrentTLI != null && PLGameStatic.Instance != null && PLGameStatic.Instance.AllPawnBases != null)
				{
					targets.Clear();
					// Iterating a copy keeps the foreach valid if AllCombatTargets changes while
					// the coroutine is suspended between targets.
					targets.AddRange(PLGameStatic.Instance.AllCombatTargets);

					Vector3 mypos;
					if (LOSTarget != null)
					{
						mypos = LOSTarget.position;
					}
					else
					{
						mypos = transform.position + off;
					}

					foreach (var target in targets)
					{
						if (target != null)
						{
							// A raycast happens only between live, distinct targets in the same
							// teleport location and interior. Any other target gets its block
							// marked unsuccessful, so a stale success does not linger.
							if (target != this && transform != null && target.transform != null && !target.IsDead &&
								target.MyCurrentTLI != null && MyCurrentTLI != null && target.MyCurrentTLI == this.MyCurrentTLI && target.MyInterior == this.MyInterior && Vector3.SqrMagnitude(mypos - target.transform.position) < losMaxRangeSq)
							{
								Vector3 othertargetpos;
								if (target.LOSTarget != null)
								{
									othertargetpos = target.LOSTarget.position;
								}
								else
								{
									othertargetpos = target.transform.position + off;
								}

								if (PLGlobal.LineOfSight(mypos, othertargetpos, MyCurrentTLI.MyShipInfo == null && MyCurrentTLI.MyBSO == null, false, 0.05f))
								{
									TargetLOSTimingInfoBlock ptib = GetPTIBForTarget(target);
									if (ptib != null)
									{
										// we have a successful LOS raycast
										ptib.LastSuccessfulLOSTime = Time.time;
										ptib.Successful = true;
									}
								}
								else
								{
									TargetLOSTimingInfoBlock ptib = GetPTIBForTarget(target);
									if (ptib != null)
									{
										// we dont have LOS
										ptib.Successful = false;
									}
								}
							}
							else
							{
								TargetLOSTimingInfoBlock ptib = GetPTIBForTarget(target);
								if (ptib != null)
								{
									ptib.Successful = false;
								}
							}

							// Yields after each non-null target, so a pass over N targets is
							// spread across about N frames.
							yield return endOfFrame;
						}
					}
				}
			}


			yield return endOfFrame;
		}
	}

	public int GetCurrentRaycastCollisionMask()
	{
		// One mask is returned when not aboard a ship and a different one when aboard.
		if (CurrentShip == null)
		{
			return -2147482624;
		}
		else
		{
			return 2048;
		}
	}

	public virtual bool GetIsFriendly()
	{
		return false;
	}

	protected class TargetLOSTimingInfoBlock
	{
		public PLCombatTarget OtherTarget = null;
		public float LastSuccessfulLOSTime = float.MinValue;
		public bool Successful = false;
	}

	public virtual void NetworkUpdate(Vector3 pos, Quaternion rot)
	{
	}

	/// <summary>
	/// Returns the existing block for the target, or creates and stores one, so a lookup always
	/// yields a block.
	/// </summary>
	protected TargetLOSTimingInfoBlock GetPTIBForTarget(PLCombatTarget target)
	{
		foreach (TargetLOSTimingInfoBlock block in m_LOSTimingToTargets)
		{
			if (block != null && block.OtherTarget == target)
			{
				return block;
			}
		}

		TargetLOSTimingInfoBlock newblock = new TargetLOSTimingInfoBlock();
		newblock.OtherTarget = target;
		m_LOSTimingToTargets.Add(newblock);
		return newblock;
	}

	[PunRPC]
	public virtual void GetCombatTargetID(int inPawnBaseID)
	{
		CombatTargetID = inPawnBaseID;
	}
	protected virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		try
		{
			// The reading branch consumes values in exactly this order. Adding, removing or
			// reordering a field on one side requires the same change on the other. The value -1
			// stands for no interior, ship or teleport location.
			if (stream.isWriting)
			{
				stream.SendNext((float)Health);
				stream.SendNext((bool)IsDead);

				if (MyInterior != null)
				{
					stream.SendNext(MyInterior.InteriorID);
				}
				else
				{
					stream.SendNext(-1);
				}

				int lyr = this.gameObject.layer;
				stream.SendNext(lyr);

				if (CurrentShip != null)
				{
					stream.SendNext(CurrentShip.ShipID);
				}
				else
				{
					stream.SendNext(-1);
				}

				if (MyCurrentTLI != null)
				{
					stream.SendNext(MyCurrentTLI.SubHubID);
				}
				else
				{
					stream.SendNext(-1);
				}

				stream.SendNext(StunnedAmount);
				stream.SendNext(blockWarpWhenOnboard);
			}
			else
			{
				Health = (float)stream.ReceiveNext();
				bool serverdead = (bool)stream.ReceiveNext();
				// OnDeath fires only on the transition from alive to dead. A dead-to-alive change
				// from the stream just clears IsDead.
				if (!IsDead && serverdead)
				{
					OnDeath();
				}
				IsDead = serverdead;

				int serverInteriorID = (int)stream.ReceiveNext();
				if (PLGameStatic.Instance != null)
				{
					MyInterior = PLGameStatic.Instance.GetInteriorAtID(serverInteriorID);
				}

				int lyr = (int)stream.ReceiveNext();
				if (lyr != this.gameObject.layer)
				{
					this.gameObject.layer = lyr;

					// Iterating a Transform visits only its direct children, so deeper descendants
					// keep their old layer.
					foreach (Transform t in this.gameObject.transform)
					{
						t.gameObject.layer = lyr;
					}
				}

				int serverShipID = (int)stream.ReceiveNext();
				// The ship and teleport location are looked up again only when the received ID
				// differs from the current one.
				if (CurrentShip == null || CurrentShip.ShipID != serverShipID)
				{
					if (serverShipID != -1)
					{
						CurrentShip = PLEncounterManager.Instance.GetShipFromID(serverShipID) as PLShipInfo;
					}
					else
					{
						CurrentShip = null;
					}
				}

				int serverMyCurrentTLI = (int)stream.ReceiveNext();
				if (MyCurrentTLI == null || MyCurrentTLI.SubHubID != serverMyCurrentTLI)
				{
					MyCurrentTLI = PLTeleportationLocationInstance.GetTLIWIthSubHubID(serverMyCurrentTLI);
				}
				this.StunnedAmount = (float)stream.ReceiveNext();
				blockWarpWhenOnboard = (bool)stream.ReceiveNext();
			}
		}
		catch (System.InvalidCastException)
		{
			// This can happen if the compressed message is otherwise invalid, but it does not need to make the game unresponsive
		}
	}
}
