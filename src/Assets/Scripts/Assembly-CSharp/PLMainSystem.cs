/*
 * Serves as the base for every ship system, holding health, fire state and the system ID in
 * ObscuredTypes values. Start fills Health from MaxHealth. Both damage paths clamp Health to
 * 0..MaxHealth and stamp LastDmgTime. They ask PLServer to start a fire when health falls below
 * half, under the conditions listed there. Update starts or stops a broken-terminal sound for
 * players aboard, and OnDestroy stops it. Activate and DeActivate do nothing here and are
 * overridden by subclasses.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class PLMainSystem : PLMonoBehaviour
{
	[System.NonSerialized]
	public float Range = 4f;

	public ObscuredBool OnFire = false;

	public ObscuredInt m_SystemID = -1;

	public ObscuredFloat Health;

	public ObscuredFloat MaxHealth;

	public PLShipInfoBase MyShipInfo;

	public ESystemType MyType;

	public PLFire MyFire;

	public PLPathNode MyNode;

	public float LastDmgTime;

	public PLSystemInstance MyInstance;

	private bool IsPlayingBrokenTerminalSFX;

	/// <summary>
	/// Records which bolt IDs have already hit this system, keyed by the firing pawn's base ID.
	/// </summary>
	private PLMultiMap<int> m_ProcessedBolts = new PLMultiMap<int>();

	protected override void Start()
	{
		base.Start();
		// A MaxHealth of 0 is treated as unset and becomes 20, so the health ratio never divides
		// by zero after Start.
		if ((float)MaxHealth == 0f)
		{
			MaxHealth = (ObscuredFloat)20f;
		}
		Health = MaxHealth;
	}

	public float GetHealthRatio()
	{
		return Mathf.Clamp01((float)Health / (float)MaxHealth);
	}

	public bool IsOnFire()
	{
		return OnFire;
	}

	public int SystemID
	{
		get
		{
			return (int)m_SystemID;
		}
		set
		{
			m_SystemID = value;
		}
	}

	public void TakeBoltDamage(float inDmg, int pawnBaseID, int inBoltID)
	{
		bool flag = true;
		// A bolt already recorded for this pawn is ignored, so the same bolt reported twice only
		// damages once.
		if (m_ProcessedBolts.ContainsKey(pawnBaseID) && m_ProcessedBolts[pawnBaseID].Contains(inBoltID))
		{
			flag = false;
		}
		if (flag)
		{
			m_ProcessedBolts.Add(pawnBaseID, inBoltID);
			Health = (ObscuredFloat)((float)Health - inDmg);
			Health = (ObscuredFloat)Mathf.Clamp((float)Health, 0f, (float)MaxHealth);
			LastDmgTime = Time.time;
			// A fire starts only on the master client. It also needs a system instance, an
			// assigned system ID, oxygen above 0 and no existing fire, so damage below half health
			// cannot stack fires.
			if (GetHealthRatio() < 0.5f && MyFire == null && (bool)MyInstance && SystemID != -1 && PhotonNetwork.isMasterClient && !(MyShipInfo == null) && MyShipInfo.MyStats.OxygenLevel > 0f)
			{
				PLServer.Instance.CreateFireAtSystem(this, false);
			}
		}
	}

	public virtual void TakeDamage(float inDmg)
	{
		Health = (ObscuredFloat)((float)Health - inDmg);
		Health = (ObscuredFloat)Mathf.Clamp((float)Health, 0f, (float)MaxHealth);
		LastDmgTime = Time.time;
		if (GetHealthRatio() < 0.5f && MyFire == null && (bool)MyInstance && SystemID != -1 && PhotonNetwork.isMasterClient && !(MyShipInfo == null) && MyShipInfo.MyStats.OxygenLevel > 0f)
		{
			PLServer.Instance.CreateFireAtSystem(this, false);
		}
	}

	protected override void Update()
	{
		base.Update();
		if ((bool)MyInstance)
		{
			// Damaged means below 20% health while the local pawn is on this ship.
			bool flag = GetHealthRatio() < 0.2f && (bool)PLNetworkManager.Instance.MyLocalPawn && PLNetworkManager.Instance.MyLocalPawn.CurrentShip == MyShipInfo;
			// The flag only changes on transitions, so each play or stop event is posted once
			// rather than every frame.
			if (IsPlayingBrokenTerminalSFX != flag)
			{
				IsPlayingBrokenTerminalSFX = flag;
				if (flag)
				{
					PLMusic.PostEvent("play_sx_ship_terminal_broken", MyInstance.gameObject);
				}
				else
				{
					PLMusic.PostEvent("stop_sx_ship_terminal_broken", MyInstance.gameObject);
				}
			}
		}
	}

	private void OnDestroy()
	{
		// Stops a sound still playing when the system is removed, except while the network manager
		// is shutting down.
		if ((bool)MyInstance && !PLNetworkManager.Instance.IsShuttingDown && IsPlayingBrokenTerminalSFX)
		{
			PLMusic.PostEvent("stop_sx_ship_terminal_broken", MyInstance.gameObject);
		}
	}

	public virtual void Activate(PLPawn inPawn, PLShipInfoBase inShip = null)
	{
	}

	public virtual void DeActivate(PLPawn inPawn, PLShipInfoBase inShip = null)
	{
	}
}
