/*
 * A hull breach on the player's Abyss ship that can be repaired but not damaged or destroyed. Its
 * health starts at 0 and rises toward 6 as it is repaired. While unrepaired it raises the ship's
 * flood level by 0.02 per second. Enabled breaches are kept in the static AllBreaches list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLHullBreach : PLDamageablePlanetObject
{
	protected override void Start()
	{
		base.Start();
		this.Repairable = true;
		this.Destroyable = false;
		this.Damageable = false;
		this.Health = 0f;
		this.MaxHealth = 6f;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		PLHullBreach.AllBreaches.Add(this);
		PLMusic.PostEvent("play_abyss_ship_breach", base.gameObject);
	}

	public override void OnDisable()
	{
		base.OnDisable();
		PLHullBreach.AllBreaches.Remove(this);
		PLMusic.PostEvent("stop_abyss_ship_breach", base.gameObject);
	}

	public override string GetName()
	{
		return "Hull Breach";
	}

	protected override void Update()
	{
		base.Update();
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			this.AbyssPS = (PLEncounterManager.Instance.PlayerShip as PLAbyssShipInfo);
			this.MyCurrentTLI = PLEncounterManager.Instance.PlayerShip.MyTLI;
		}
		if (this.AbyssPS != null && this.photonView != null && !this.AbyssPS.IsHullBreachRegistered(this) && this.photonView.instantiationData != null)
		{
			// The breach registers once with the ship, passing the first instantiation-data value
			// as an int.
			this.AbyssPS.RegisterHullBreach(this, (int)this.photonView.instantiationData[0]);
		}
		// At 99% of MaxHealth (5.94 of 6) the owner destroys the breach across the network. Other
		// peers skip flooding from then on.
		if (this.Health >= this.MaxHealth * 0.99f)
		{
			if (this.photonView.isMine)
			{
				PhotonNetwork.Destroy(this.photonView);
				return;
			}
		}
		else if (this.AbyssPS != null)
		{
			this.AbyssPS.AddFloodLevel(Time.deltaTime * 0.02f);
		}
	}

	public static List<PLHullBreach> AllBreaches = new List<PLHullBreach>();

	private PLAbyssShipInfo AbyssPS;
}
