/*
 * Models a ship inertia thruster as a powered component whose turning output depends on subtype,
 * level, throttle, engineering health and pilot talent. The constructor fixes name, price, base
 * power and maximum output per subtype, then scales output by 1.35. Tick sets the power request
 * from the inertia throttle and engineering health, and turns the component off below 1%. It then
 * computes the current output from delivered power and level. AddStats adds that output, boosted
 * by the pilot's talent, to the ship totals. The stat line shows the unboosted maximum.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PLInertiaThruster : PLPoweredShipComponent
{
	public PLInertiaThruster(EInertiaThrusterType inType, int inLevel = 0) : base(ESlotType.E_COMP_INERTIA_THRUSTER)
	{
		this.SubType = (int)inType;
		this.Level = inLevel;
		this.m_IconTexture = (Texture2D)Resources.Load("Icons/81_Thrusters");
		// Types without their own case share the mini thruster values through the default branch.
		switch (inType)
		{
		case EInertiaThrusterType.E_NORMAL:
			this.Name = "Inertia Thruster";
			this.Desc = "Standard inertia thruster. Provides the ability for the ship to rotate in place or while in motion.";
			this.m_MaxOutput = 0.4f;
			this.m_MarketPrice = 2600;
			this.m_BaseMaxPower = 2600f;
			this.CargoVisualPrefabID = 8;
			break;
		case EInertiaThrusterType.E_MAX:
		case EInertiaThrusterType.E_MINI:
		default:
			this.Name = "Mini Inertia Thruster";
			this.Desc = "Small inertia thruster that lacks a great deal of thrust but uses little power. Provides the ability for the ship to rotate in place or while in motion.";
			this.m_MaxOutput = 0.1f;
			this.m_MarketPrice = 1600;
			this.m_BaseMaxPower = 2600f;
			this.CargoVisualPrefabID = 8;
			break;
		case EInertiaThrusterType.E_INFECTED:
			this.Name = "Infected Inertia Thruster";
			this.Desc = "";
			this.m_MaxOutput = 1.5f;
			this.m_MarketPrice = 1800;
			this.m_BaseMaxPower = 2600f;
			this.CargoVisualPrefabID = 8;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EInertiaThrusterType.E_SUPER:
			this.Name = "Super Inertia Thruster";
			this.Desc = "Superior inertia thruster. Provides the ability for the ship to rotate in place or while in motion.";
			this.m_MaxOutput = 2.5f;
			this.m_MarketPrice = 5600;
			this.m_BaseMaxPower = 2600f;
			this.CargoVisualPrefabID = 8;
			this.CanBeDroppedOnShipDeath = false;
			break;
		case EInertiaThrusterType.E_GIMBAL:
			this.Name = "Gimbal Inertia Thruster";
			this.Desc = "Powerful inertia thruster designed by Gimbal Co. Provides the ability for the ship to rotate in place or while in motion.";
			this.m_MaxOutput = 0.6f;
			this.m_MarketPrice = 7000;
			this.m_BaseMaxPower = 4000f;
			this.CargoVisualPrefabID = 8;
			break;
		}
		// Applied after the switch so every subtype is scaled: the normal 0.4 becomes 0.54.
		this.m_MaxOutput *= 1.35f;
		this.SysInstConduit = 6;
		this.UpdateMaxPowerWatts();
	}

	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand rand = new PLRand(inSeed);
		EInertiaThrusterType inType = (EInertiaThrusterType)(rand.Next() % 1);
		// The level is a random value raised to inRarity and scaled by 2.7, then rounded: 0.5 with
		// inRarity 2 gives 0.675, which rounds to level 1.
		return new PLInertiaThruster(inType, Mathf.RoundToInt(Mathf.Pow((float)rand.NextDouble(), inRarity) * 2.7f));
	}

	private void UpdateMaxPowerWatts()
	{
		this.m_MaxPowerUsage_Watts = this.m_BaseMaxPower * base.LevelMultiplier(0.5f, 1f);
	}

	public override void Tick()
	{
		base.Tick();
		if (this.ShipStats == null || this.ShipStats.isPreview)
		{
			return;
		}
		// Recomputed each tick so a level change takes effect in the power draw without rebuilding
		// the component.
		this.UpdateMaxPowerWatts();
		if (this.ShipStats.Ship.MyShipControl != null)
		{
			// The absolute throttle lets either turning direction draw power: a throttle of -0.5
			// with engineering health 0.8 requests 0.4.
			this.m_RequestPowerUsage_Percent = Mathf.Clamp01(Mathf.Abs(this.ShipStats.Ship.MyShipControl.InertiaThrottle)) * this.ShipStats.Ship.EngineeringSystem.GetHealthRatio();
		}
		else
		{
			this.m_RequestPowerUsage_Percent = 0f;
		}
		// Requests under 1% deactivate the component and zero its output rather than drawing a
		// trickle of power.
		if (this.m_RequestPowerUsage_Percent < 0.01f)
		{
			this.IsPowerActive = false;
			this.m_CurrentOutput = 0f;
			return;
		}
		this.IsPowerActive = true;
		this.m_CurrentOutput = this.m_MaxOutput * this.GetPowerPercentInput() * base.LevelMultiplier(0.18f, 1f);
	}

	public override void AddStats(PLShipStats inStats)
	{
		inStats.InertiaThrustOutputCurrent += this.GetBoostedThrustOutput();
		inStats.InertiaThrustOutputMax += this.m_MaxOutput * base.LevelMultiplier(0.18f, 1f);
	}

	public override string GetStatLineLeft()
	{
		return PLLocalize.Localize("Inertia", false) + "\n";
	}

	public override string GetStatLineRight()
	{
		// The same level-scaled maximum as AddStats, shown as a whole percentage: 0.54 at a
		// multiplier of 1 reads 54.
		return (this.m_MaxOutput * base.LevelMultiplier(0.18f, 1f) * 100f).ToString("0") + "\n";
	}

	private float GetBoostedThrustOutput()
	{
		if (PLServer.Instance != null && this.ShipStats.Ship != null)
		{
			PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(PLNetworkManager.PlayerClassType.Pilot, this.ShipStats.Ship);
			if (cachedFriendlyPlayerOfClass != null)
			{
				// Each rank of the pilot's ship speed talent adds 5%, so rank 2 multiplies the
				// current output by 1.1.
				return this.m_CurrentOutput * (1f + (float)cachedFriendlyPlayerOfClass.Talents[(int)ETalents.PIL_SHIP_SPEED] * 0.05f);
			}
		}
		return this.m_CurrentOutput;
	}

	public static PLShipComponent CreateInertiaThrusterFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLInertiaThruster((EInertiaThrusterType)inSubType, inLevel);
	}

	private float m_CurrentOutput;

	private float m_MaxOutput;

	private float m_BaseMaxPower;
}
