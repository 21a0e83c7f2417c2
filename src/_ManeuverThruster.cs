/*
 * Models a maneuvering thruster whose translational thrust depends on throttle, delivered power
 * and level. Each Tick recomputes the power budget and turns the absolute throttle times
 * engineering health into a power request. It then sets the current output from the power actually
 * received. AddStats adds that output, with a possible talent boost, and the level-scaled maximum
 * to the ship's stats. The constructor fills in base figures per type.
 */
using UnityEngine;

public class PLManeuverThruster : PLPoweredShipComponent
{
	public PLManeuverThruster(EManeuverThrusterType inType, int inLevel = 0) : base(ESlotType.E_COMP_MANEUVER_THRUSTER)
	{
		this.SubType = (int)inType;
		this.Level = inLevel;
		this.m_IconTexture = (Texture2D)Resources.Load("Icons/81_Thrusters");
		switch (inType)
		{
		case EManeuverThrusterType.E_NORMAL:
		default:
			this.Name = "Maneuvering Thruster";
			this.Desc = "Standard maneuvering thruster. Provides the ability for the ship to translate in any direction.";
			this.m_MaxOutput = 0.1f;
			this.m_MarketPrice = 2000;
			this.m_BaseMaxPower = 2000f;
			this.CargoVisualPrefabID = 8;
			break;
		case EManeuverThrusterType.E_HEAVY:
			this.Name = "Heavy Maneuvering Thruster";
			this.Desc = "Typically used for ships with greater mass, this maneuvering thruster has more thrust than a standard model but also requires more power. Provides the ability for the ship to translate in any direction.";
			this.m_MaxOutput = 0.15f;
			this.m_MarketPrice = 3000;
			this.m_BaseMaxPower = 4000f;
			this.CargoVisualPrefabID = 8;
			break;
		case EManeuverThrusterType.E_RACING:
			this.Name = "Racing Maneuvering Thruster";
			this.Desc = "Used almost exclusively for racing, this maneuvering thruster has superior thrust but requires a great deal of power. Provides the ability for the ship to translate in any direction.";
			this.m_MaxOutput = 0.22f;
			this.m_MarketPrice = 8000;
			this.m_BaseMaxPower = 7500f;
			this.CargoVisualPrefabID = 8;
			break;
		}
		// Output starts at full until the first Tick replaces it using throttle and power.
		this.m_CurrentOutput = this.m_MaxOutput;
		this.UpdateMaxPowerWatts();
		this.SysInstConduit = 7;
	}

	private void UpdateMaxPowerWatts()
	{
		this.m_MaxPowerUsage_Watts = this.m_BaseMaxPower * base.LevelMultiplier(0.5f, 1f);
	}

	public override void Tick()
	{
		base.Tick();
		// Preview stats and a missing ShipStats skip all power and output updates, leaving the
		// last values in place.
		if (this.ShipStats == null || this.ShipStats.isPreview)
		{
			return;
		}
		// The power budget is recomputed every frame from the current Level, not only in the
		// constructor.
		this.UpdateMaxPowerWatts();
		if (this.ShipStats.Ship.MyShipControl != null)
		{
			// Reverse throttle counts the same as forward. For example, throttle -0.8 with
			// engineering health 0.5 requests 0.8 × 0.5 = 0.4.
			this.m_RequestPowerUsage_Percent = Mathf.Clamp01(Mathf.Abs(this.ShipStats.Ship.MyShipControl.ManeuverThrottle)) * this.ShipStats.Ship.EngineeringSystem.GetHealthRatio();
		}
		else
		{
			this.m_RequestPowerUsage_Percent = 0f;
		}
		// Requests under 1% switch the thruster off and zero its output, so an idle throttle draws
		// no power.
		if (this.m_RequestPowerUsage_Percent < 0.01f)
		{
			this.IsPowerActive = false;
			this.m_CurrentOutput = 0f;
			return;
		}
		this.IsPowerActive = true;
		// Output uses the power actually delivered, not the request, so a thruster short of power
		// gives proportionally less thrust.
		this.m_CurrentOutput = this.m_MaxOutput * base.GetPowerPercentInput() * base.LevelMultiplier(0.18f, 1f);
	}

	/// <summary>
	/// The boost applies only on a player ship that has a friendly player of class 1. Each point of
	/// that player's talent 8 adds 5%, so 3 points multiply output by 1.15.
	/// </summary>
	private float GetBoostedThrustOutput()
	{
		if (PLServer.Instance != null && this.ShipStats.Ship != null && this.ShipStats.Ship.GetIsPlayerShip())
		{
			PLPlayer plplayer = PLServer.Instance.GetCachedFriendlyPlayerOfClass(1);
			if (plplayer != null)
			{
				return this.m_CurrentOutput * (1f + (float)plplayer.Talents[8] * 0.05f);
			}
		}
		return this.m_CurrentOutput;
	}

	public override void AddStats(PLShipStats inStats)
	{
		inStats.ManeuverThrustOutputCurrent += this.GetBoostedThrustOutput();
		// The maximum ignores both the talent boost and power, so it is the level-scaled rated
		// output.
		inStats.ManeuverThrustOutputMax += this.m_MaxOutput * base.LevelMultiplier(0.18f, 1f);
	}

	public override string GetStatLineLeft()
	{
		return PLLocalize.Localize("Maneuver Thrust", false) + "\n";
	}

	public override string GetStatLineRight()
	{
		// The output is displayed ×100: the standard 0.1 shows as 10 at a level multiplier of 1.
		return (this.m_MaxOutput * base.LevelMultiplier(0.18f, 1f) * 100f).ToString("0") + "\n";
	}

	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		// The remainder by 3 selects among three thruster types. The level is a seeded roll raised
		// to inRarity, times 2.7, rounded.
		return new PLManeuverThruster((EManeuverThrusterType)(plrand.Next() % 3), Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 2.7f));
	}

	public static PLShipComponent CreateManeuverThrusterFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLManeuverThruster((EManeuverThrusterType)inSubType, inLevel);
	}

	private float m_CurrentOutput;

	private float m_MaxOutput;

	private float m_BaseMaxPower;
}
