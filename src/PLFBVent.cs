/*
 * A damageable gas vent picks one of four states each frame from its health and whether its ship's
 * toxic gas attack is active, swaps its mesh when that state changes, and drives gas, win and
 * spark particles. Start caches the mesh filter and both emission modules and adds the vent to the
 * global vent list. Update then uses State to decide how fast gas builds up and how much it raises
 * the ship's acidic atmosphere value. OnWin only records a time that keeps the win particles on
 * for 20 seconds.
 */
using System;
using UnityEngine;

public class PLFBVent : PLCombatTarget
{

	protected override void Start()
	{
		base.Start();
		this.MyRenderer = this.Visual.GetComponent<MeshRenderer>();
		this.MyFilter = this.Visual.GetComponent<MeshFilter>();
		this.GasPSSys_Emm = this.GasPSSys.emission;
		this.WinPSSys_Emm = this.WinPSSys.emission;
		PLGameStatic.Instance.AllFBVents.Add(this);
	}

	public override bool ShouldTakeDamage()
	{
		// Damage only lands while the vent is open (1) or damaged (2), so a closed or destroyed
		// vent ignores hits.
		return base.ShouldTakeDamage() && (this.State == 1 || this.State == 2);
	}

	public override bool ShouldShowInHUD()
	{
		return false;
	}

	public override void TakeDamage(float inDmg, bool combat, int attackerCombatTargetID)
	{
		base.TakeDamage(inDmg, combat, attackerCombatTargetID);
		// Sparks per hit equal the damage clamped to 0–20 and truncated by the cast, so a 7.6 hit
		// emits 7 particles.
		this.SparksPSSys.Emit((int)Mathf.Clamp(inDmg, 0f, 20f));
	}

	public void OnWin()
	{
		this.LastWinTime = Time.time;
	}

	protected override void Update()
	{
		base.Update();
		bool flag = this.MyShip != null && this.MyShip.ToxicGasAttackActive;
		// Checked in order: zero health gives 3 (destroyed); during the attack, half health or
		// less gives 2 (damaged), otherwise 1 (open); anything else gives 0 (closed). Health 40 of
		// 100 with the attack active gives 2.
		if((float)this.Health <= 0f)
		{
			this.State = 3;
		}
		else if(flag && (float)this.Health <= (float)this.MaxHealth * 0.5f)
		{
			this.State = 2;
		}
		else if(flag)
		{
			this.State = 1;
		}
		else
		{
			this.State = 0;
		}
		this.WinPSSys_Emm.enabled = (Time.time - this.LastWinTime < 20f);
		// visualState starts at -1, so the first Update always assigns a mesh.
		if(this.State != this.visualState)
		{
			this.visualState = this.State;
			switch(this.State)
			{
				case 0:
					this.MyFilter.mesh = this.ClosedMesh;
					break;
				case 1:
					this.MyFilter.mesh = this.OpenMesh;
					break;
				case 2:
					this.MyFilter.mesh = this.DamagedMesh;
					break;
				case 3:
					this.MyFilter.mesh = this.DestroyedMesh;
					break;
				default:
					this.MyFilter.mesh = this.ClosedMesh;
					break;
			}
		}
		// num uses last frame's open time and ramps from 0 to 1 over about 6.7 seconds open (1 /
		// 0.15).
		float num = Mathf.Clamp01(this.timeVentHasBeenOpen * 0.15f);
		if(this.State == 1)
		{
			this.timeVentHasBeenOpen += Time.deltaTime;
			// hasPlayedGas posts the start sound once per opening and is cleared only when the
			// vent is closed or destroyed.
			if(!this.hasPlayedGas)
			{
				PLMusic.PostEvent("play_sx_ship_biscuit_gas", base.gameObject);
				this.hasPlayedGas = true;
			}
			this.GasPSSys_Emm.enabled = true;
			this.GasPSSys_Emm.rateOverTimeMultiplier = 10f * num;
			if(this.MyShip != null)
			{
				this.MyShip.AcidicAtmoBoostAlpha = this.MyShip.AcidicAtmoBoostAlpha + Time.deltaTime * 0.01f * num;
			}
		}
		else if(this.State == 2)
		{
			// A damaged vent builds open time at half rate and adds half as much acidity as an
			// open one.
			this.timeVentHasBeenOpen += Time.deltaTime * 0.5f;
			if(Time.time - this.lastDamagedToggleTimeEnabled > 0.77f)
			{
				// Backdating by up to 0.25 s makes the next sputter come 0.52–0.77 s later, so the
				// gas rate changes irregularly.
				this.lastDamagedToggleTimeEnabled = Time.time - UnityEngine.Random.value * 0.25f;
				this.GasPSSys_Emm.rateOverTimeMultiplier = UnityEngine.Random.value * 2f;
			}
			if(this.MyShip != null)
			{
				this.MyShip.AcidicAtmoBoostAlpha = this.MyShip.AcidicAtmoBoostAlpha + Time.deltaTime * 0.005f * num;
			}
		}
		else
		{
			this.timeVentHasBeenOpen -= Time.deltaTime;
			this.GasPSSys_Emm.enabled = false;
			this.hasPlayedGas = false;
			PLMusic.PostEvent("stop_sx_ship_biscuit_gas", base.gameObject);
		}
		// The clamp stops the open time from going negative while it counts down.
		this.timeVentHasBeenOpen = Mathf.Clamp(this.timeVentHasBeenOpen, 0f, 3.4028235E+38f);
	}

	public Mesh ClosedMesh;

	public Mesh OpenMesh;

	public Mesh DamagedMesh;

	public Mesh DestroyedMesh;

	public GameObject Visual;

	public ParticleSystem GasPSSys;

	public ParticleSystem WinPSSys;

	public ParticleSystem SparksPSSys;

	private ParticleSystem.EmissionModule GasPSSys_Emm;

	private ParticleSystem.EmissionModule WinPSSys_Emm;

	public PLFluffyShipInfo MyShip;

	private MeshRenderer MyRenderer;

	private MeshFilter MyFilter;

	private int visualState = -1;

	public int State;

	public int VentID;

	private float lastDamagedToggleTimeEnabled;

	private float timeVentHasBeenOpen;

	private bool hasPlayedGas;

	/// <summary>
	/// Starting at the lowest float keeps the win particles off until OnWin is called.
	/// </summary>
	private float LastWinTime = -3.40282347E+38f;
}
