/*
 * Models a ship thruster whose thrust follows the throttle and the power it receives. The typed
 * constructor sets per-type name, thrust, price and base power draw. Each Tick recomputes the
 * level-scaled power draw and sets the requested power from throttle and engineering health. It
 * then derives the current output from the power supplied. AddStats pushes current thrust
 * (talent-boosted on the player ship) and maximum thrust into the ship stats, and the factories
 * rebuild a thruster from a hashed subtype and level or roll one from a seed.
 */
using UnityEngine;

public class PLThruster : PLPoweredShipComponent
{
	/// <summary>
	/// Sets current output straight to the given maximum; unlike the typed constructor it loads no
	/// icon, price or base power.
	/// </summary>
	public PLThruster(string inName, string inDesc, float inMaxOutput) : base(inName, inDesc, ESlotType.E_COMP_THRUSTER)
	{
		this.m_MaxOutput = inMaxOutput;
		this.m_CurrentOutput = this.m_MaxOutput;
	}

	public PLThruster(EThrusterType inType, int inLevel = 0) : base(ESlotType.E_COMP_THRUSTER)
	{
		this.SubType = (int)inType;
		this.Level = inLevel;
		this.m_IconTexture = (Texture2D)Resources.Load("Icons/81_Thrusters");
		// Types with no case of their own fall through to the normal thruster values through the
		// default label.
		switch (inType)
		{
		case EThrusterType.E_THRUSTER_NORMAL:
		default:
			this.Name = "The \"Adelaide\" Thruster";
			this.Desc = "Named after Captain Adelaide, an engineer and hero from the Old Wars. This thruster has a high max output and can propel many types of ships quickly and efficiently.";
			this.m_MaxOutput = 0.115f;
			this.m_MarketPrice = 1800;
			this.m_BaseMaxPower = 1200f;
			this.CargoVisualPrefabID = 8;
			break;
		case EThrusterType.E_THRUSTER_PERF:
			this.Name = "Performance Vector Thruster";
			this.Desc = "Military-grade thruster system capable of impressive forward thrust.";
			this.m_MaxOutput = 0.17f;
			this.m_MarketPrice = 2800;
			this.m_BaseMaxPower = 1800f;
			this.CargoVisualPrefabID = 8;
			break;
		case EThrusterType.E_THRUSTER_SMALL:
			this.Name = "Small Vector Thruster";
			this.Desc = "Used to propel a ship forward. It does not have as much thrust as other products on the market, but it uses little power.";
			this.m_MaxOutput = 0.03f;
			this.m_MarketPrice = 1000;
			this.m_BaseMaxPower = 400f;
			this.CargoVisualPrefabID = 8;
			break;
		case EThrusterType.E_THRUSTER_RACING:
			this.Name = "Racing Thruster";
			this.Desc = "A thruster with extreme forward thrust. It is a favorite among racing ships, though it is often tinkered with to push it to greater limits. As it requires a massive amount of power, it is not meant to be used over long durations.";
			this.m_MaxOutput = 0.25f;
			this.m_MarketPrice = 6000;
			this.m_BaseMaxPower = 4000f;
			this.CargoVisualPrefabID = 8;
			break;
		case EThrusterType.E_THRUSTER_DARK:
			this.Name = "Dark Thruster";
			this.Desc = "A forward thruster with very good power efficiency. It was originally designed to accompany a warp drive that has since been declared contraband by the Colonial Union. The thrusters, however, are still legal to use.";
			this.m_MaxOutput = 0.1f;
			this.m_MarketPrice = 12000;
			this.m_BaseMaxPower = 600f;
			this.CargoVisualPrefabID = 8;
			break;
		case EThrusterType.PROP:
			this.Name = "URV Propeller";
			this.Desc = "High-efficiency propeller system used by URV submersibles";
			this.m_MaxOutput = 0.115f;
			this.m_MarketPrice = 1800;
			this.m_BaseMaxPower = 1200f;
			this.CargoVisualPrefabID = 8;
			break;
		}
		this.m_CurrentOutput = this.m_MaxOutput;
		this.SysInstConduit = 5;
		// Output starts at zero, so a new thruster gives no thrust until a Tick with enough
		// throttle and power.
		this.m_CurrentOutput = 0f;
		this.UpdateMaxPowerWatts();
	}

	private void UpdateMaxPowerWatts()
	{
		// Power draw scales with level through LevelMultiplier at rate 0.2, while thrust uses
		// 0.18.
		this.m_MaxPowerUsage_Watts = this.m_BaseMaxPower * this.LevelMultiplier(0.2f, 1f);
	}

	public override void AddStats(PLShipStats inStats)
	{
		inStats.ThrustOutputCurrent += this.GetBoostedThrustOutput();
		// Max thrust ignores power and talents and applies only level scaling, the same value
		// GetStatLineRight shows.
		inStats.ThrustOutputMax += this.m_MaxOutput * this.LevelMultiplier(0.18f, 1f);
	}

	private float GetBoostedThrustOutput()
	{
		if (PLServer.Instance != null && this.ShipStats.Ship != null && this.ShipStats.Ship.GetIsPlayerShip())
		{
			PLPlayer cachedFriendlyPlayerOfClass = PLServer.Instance.GetCachedFriendlyPlayerOfClass(1);
			if (cachedFriendlyPlayerOfClass != null)
			{
				// Each point of talent 8 on the cached friendly player of class 1 adds 5%, so 3
				// points turn 0.1 output into 0.115.
				return this.m_CurrentOutput * (1f + (float)cachedFriendlyPlayerOfClass.Talents[8] * 0.05f);
			}
		}
		return this.m_CurrentOutput;
	}

	public override void Tick()
	{
		base.Tick();
		// With no stats or preview stats, output and power state are left as they were.
		if (this.ShipStats == null || this.ShipStats.isPreview)
		{
			return;
		}
		this.UpdateMaxPowerWatts();
		if (this.ShipStats.Ship.MyShipControl != null)
		{
			// Reverse throttle counts the same as forward; throttle -0.6 with engineering at half
			// health requests 0.3 of max power.
			this.m_RequestPowerUsage_Percent = Mathf.Clamp01(Mathf.Abs(this.ShipStats.Ship.MyShipControl.Throttle)) * this.ShipStats.Ship.EngineeringSystem.GetHealthRatio();
		}
		else
		{
			this.m_RequestPowerUsage_Percent = 0f;
		}
		// A request below 1% powers the thruster down with zero thrust, so a near-idle throttle
		// draws nothing.
		if (this.m_RequestPowerUsage_Percent < 0.01f)
		{
			this.IsPowerActive = false;
			this.m_CurrentOutput = 0f;
			return;
		}
		this.IsPowerActive = true;
		// Example: 0.17 max, half the power delivered and multiplier 1 give 0.085 output.
		this.m_CurrentOutput = this.m_MaxOutput * this.GetPowerPercentInput() * this.LevelMultiplier(0.18f, 1f);
	}

	public static PLShipComponent CreateThrusterFromHash(int inSubType, int inLevel, int inSubTypeData)
	{
		return new PLThruster((EThrusterType)inSubType, inLevel);
	}

	public override string GetStatLineLeft()
	{
		return PLLocalize.Localize("Thrust", false) + "\n";
	}

	public override string GetStatLineRight()
	{
		// Shows level-scaled max thrust as a whole-number percent; 0.17 at multiplier 1 displays
		// 17.
		return (this.m_MaxOutput * this.LevelMultiplier(0.18f, 1f) * 100f).ToString("0") + "\n";
	}

	public static PLShipComponent CreateRandom(float inRarity, int inSeed)
	{
		PLRand plrand = new PLRand(inSeed);
		// Subtype is Next() % 5, and level is NextDouble raised to the rarity, times 4.7, then
		// rounded: 0.5 with rarity 2 gives round(1.175) = 1, and for values below 1 a larger
		// rarity pulls levels toward 0.
		return new PLThruster((EThrusterType)(plrand.Next() % 5), Mathf.RoundToInt(Mathf.Pow((float)plrand.NextDouble(), inRarity) * 4.7f));
	}

	private float m_CurrentOutput;

	private float m_MaxOutput;

	private float m_BaseMaxPower;
}
