/*
 * Holds the galaxy-generation settings (sector count, spawn scalars, faction strengths, ship
 * modifiers, seed) and turns them into a Base64 string and back. CreateDataString runs
 * WriteToStream into a memory buffer and Base64-encodes it. The string constructor decodes that
 * text and runs ReadFromStream, which reads the same fields in the same order. Every float is
 * rounded to one decimal place both when written and when read. The leading version number decides
 * which trailing groups are read, so older strings keep the field defaults for settings added
 * later.
 */
using System;
using System.IO;
using UnityEngine;

public class PLGalaxy_GenerationSettings
{
	public PLGalaxy_GenerationSettings()
	{
	}

	/// <summary>
	/// Overwrites only these eight fields and leaves the rest unchanged; call it before
	/// CreateDataString if the hard-mode values should be in the encoded string.
	/// </summary>
	public void SetToHardModeSettings()
	{
		this.ChaosScalar = 2f;
		this.DroneModifierScalar = 2f;
		this.MaxChaosLevel = 9f;
		this.BountyHunterScalar = 2f;
		this.EnemyRespawnTimerScalar = 2f;
		this.EnemyShipPowerScalar = 2f;
		this.BeaconCountScalar = 1.5f;
		this.EnemyBackupRate = 2f;
	}

	/// <summary>
	/// A null or empty string leaves every default in place. A decode or read failure is swallowed,
	/// so fields read before the failure keep their new values and the rest keep their defaults.
	/// </summary>
	public PLGalaxy_GenerationSettings(string inData)
	{
		if (!string.IsNullOrEmpty(inData))
		{
			try
			{
				MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(inData));
				BinaryReader binaryReader = new BinaryReader(memoryStream);
				this.ReadFromStream(binaryReader);
				binaryReader.Close();
				memoryStream.Close();
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>
	/// Closing the writer also closes the memory stream, but MemoryStream.ToArray still returns the
	/// written bytes after that.
	/// </summary>
	public string CreateDataString()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		this.WriteToStream(binaryWriter);
		binaryWriter.Close();
		memoryStream.Flush();
		byte[] inArray = memoryStream.ToArray();
		string result = Convert.ToBase64String(inArray);
		memoryStream.Close();
		return result;
	}

	/// <summary>
	/// Rounds to the nearest tenth: 1.26 becomes 12.6, RoundToInt gives 13, and 13 * 0.1 gives
	/// about 1.3.
	/// </summary>
	private float GetRoundedFloat(float inFloat)
	{
		return (float)Mathf.RoundToInt(inFloat * 10f) * 0.1f;
	}

	/// <summary>
	/// The binary layout is positional: ReadFromStream must read the same types in this exact
	/// order, and any new field has to go at the end behind a higher version check.
	/// </summary>
	public void WriteToStream(BinaryWriter writer)
	{
		// Writes the Version field as stored, so a changed Version changes which trailing groups a
		// reader will accept.
		writer.Write(this.Version);
		writer.Write(this.NumberOfSectors);
		writer.Write(this.GetRoundedFloat(this.SecTypeScalar_GenStore));
		writer.Write(this.GetRoundedFloat(this.SecTypeScalar_LongRangeWarp));
		writer.Write(this.GetRoundedFloat(this.SecTypeScalar_Scrapyard));
		writer.Write(this.GetRoundedFloat(this.SecTypeScalar_Nebula));
		writer.Write(this.GetRoundedFloat(this.ShipTypeScalar_Drones));
		writer.Write(this.GetRoundedFloat(this.ShipTypeScalar_Crewed));
		writer.Write(this.GetRoundedFloat(this.ShipTypeScalar_Special));
		writer.Write(this.GetRoundedFloat(this.FactionInitialStrengthScalar_CU));
		writer.Write(this.GetRoundedFloat(this.FactionInitialStrengthScalar_WD));
		writer.Write(this.GetRoundedFloat(this.FactionInitialStrengthScalar_FB));
		writer.Write(this.GetRoundedFloat(this.FactionStrengthScalar_CU));
		writer.Write(this.GetRoundedFloat(this.FactionStrengthScalar_WD));
		writer.Write(this.GetRoundedFloat(this.FactionStrengthScalar_FB));
		writer.Write(this.GetRoundedFloat(this.InfectionInitialStrength));
		writer.Write(this.GetRoundedFloat(this.InfectionStrength));
		writer.Write(this.GetRoundedFloat(this.BeaconCountScalar));
		writer.Write(this.GetRoundedFloat(this.BountyHunterScalar));
		writer.Write(this.GetRoundedFloat(this.ChaosScalar));
		writer.Write(this.GetRoundedFloat(this.DroneModifierScalar));
		writer.Write(this.GetRoundedFloat(this.EnemyShipPowerScalar));
		writer.Write(this.GetRoundedFloat(this.MoonCountScalar));
		writer.Write(this.GetRoundedFloat(this.EnemyRespawnTimerScalar));
		// CustomSeed is an int and is written without rounding, between the float groups.
		writer.Write(this.CustomSeed);
		writer.Write(this.GetRoundedFloat(this.Mod_ShieldChargeRate_PS));
		writer.Write(this.GetRoundedFloat(this.Mod_ShieldChargeRate_Other));
		writer.Write(this.GetRoundedFloat(this.Mod_WarpChargeRate_PS));
		writer.Write(this.GetRoundedFloat(this.Mod_WarpChargeRate_Other));
		writer.Write(this.GetRoundedFloat(this.Mod_ThrusterBoost_PS));
		writer.Write(this.GetRoundedFloat(this.Mod_ThrusterBoost_Other));
		writer.Write(this.GetRoundedFloat(this.Mod_ReactorBoost_PS));
		writer.Write(this.GetRoundedFloat(this.Mod_ReactorBoost_Other));
		writer.Write(this.GetRoundedFloat(this.Mod_EnergyDamageBoost_PS));
		writer.Write(this.GetRoundedFloat(this.Mod_EnergyDamageBoost_Other));
		writer.Write(this.GetRoundedFloat(this.Mod_PhysicalDamageBoost_PS));
		writer.Write(this.GetRoundedFloat(this.Mod_PhysicalDamageBoost_Other));
		writer.Write(this.GetRoundedFloat(this.MaxChaosLevel));
		writer.Write(this.GetRoundedFloat(this.SecTypeScalar_Graveyard));
		writer.Write(this.GetRoundedFloat(this.SecTypeScalar_Frontlines));
		writer.Write(this.GetRoundedFloat(this.SecTypeScalar_AsteroidField));
		writer.Write(this.GetRoundedFloat(this.SecTypeScalar_Minefield));
		// DroneModifierScalar is written a second time here; both copies hold the same value, and
		// ReadFromStream reads both.
		writer.Write(this.GetRoundedFloat(this.DroneModifierScalar));
		writer.Write(this.GetRoundedFloat(this.EnemyBackupRate));
	}

	/// <summary>
	/// Reads a stream laid out by WriteToStream; the reader must already be positioned at the
	/// version number, and a short stream throws from the Read calls.
	/// </summary>
	public void ReadFromStream(BinaryReader reader)
	{
		// The stored version is only used for the gates below and is not copied into the Version
		// field.
		int num = reader.ReadInt32();
		this.NumberOfSectors = reader.ReadInt32();
		this.SecTypeScalar_GenStore = this.GetRoundedFloat(reader.ReadSingle());
		this.SecTypeScalar_LongRangeWarp = this.GetRoundedFloat(reader.ReadSingle());
		this.SecTypeScalar_Scrapyard = this.GetRoundedFloat(reader.ReadSingle());
		this.SecTypeScalar_Nebula = this.GetRoundedFloat(reader.ReadSingle());
		this.ShipTypeScalar_Drones = this.GetRoundedFloat(reader.ReadSingle());
		this.ShipTypeScalar_Crewed = this.GetRoundedFloat(reader.ReadSingle());
		this.ShipTypeScalar_Special = this.GetRoundedFloat(reader.ReadSingle());
		this.FactionInitialStrengthScalar_CU = this.GetRoundedFloat(reader.ReadSingle());
		this.FactionInitialStrengthScalar_WD = this.GetRoundedFloat(reader.ReadSingle());
		this.FactionInitialStrengthScalar_FB = this.GetRoundedFloat(reader.ReadSingle());
		this.FactionStrengthScalar_CU = this.GetRoundedFloat(reader.ReadSingle());
		this.FactionStrengthScalar_WD = this.GetRoundedFloat(reader.ReadSingle());
		this.FactionStrengthScalar_FB = this.GetRoundedFloat(reader.ReadSingle());
		this.InfectionInitialStrength = this.GetRoundedFloat(reader.ReadSingle());
		this.InfectionStrength = this.GetRoundedFloat(reader.ReadSingle());
		this.BeaconCountScalar = this.GetRoundedFloat(reader.ReadSingle());
		this.BountyHunterScalar = this.GetRoundedFloat(reader.ReadSingle());
		this.ChaosScalar = this.GetRoundedFloat(reader.ReadSingle());
		this.DroneModifierScalar = this.GetRoundedFloat(reader.ReadSingle());
		this.EnemyShipPowerScalar = this.GetRoundedFloat(reader.ReadSingle());
		this.MoonCountScalar = this.GetRoundedFloat(reader.ReadSingle());
		this.EnemyRespawnTimerScalar = this.GetRoundedFloat(reader.ReadSingle());
		this.CustomSeed = reader.ReadInt32();
		// Data with version 1 stops after CustomSeed, so the ship modifiers keep their defaults of
		// 1.
		if (num >= 2)
		{
			this.Mod_ShieldChargeRate_PS = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_ShieldChargeRate_Other = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_WarpChargeRate_PS = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_WarpChargeRate_Other = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_ThrusterBoost_PS = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_ThrusterBoost_Other = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_ReactorBoost_PS = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_ReactorBoost_Other = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_EnergyDamageBoost_PS = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_EnergyDamageBoost_Other = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_PhysicalDamageBoost_PS = this.GetRoundedFloat(reader.ReadSingle());
			this.Mod_PhysicalDamageBoost_Other = this.GetRoundedFloat(reader.ReadSingle());
		}
		// Version 3 added only the chaos cap; older data keeps the default of 6.
		if (num >= 3)
		{
			this.MaxChaosLevel = this.GetRoundedFloat(reader.ReadSingle());
		}
		// With version 4 or higher, this second read of DroneModifierScalar replaces the value
		// read earlier in the stream.
		if (num >= 4)
		{
			this.SecTypeScalar_Graveyard = this.GetRoundedFloat(reader.ReadSingle());
			this.SecTypeScalar_Frontlines = this.GetRoundedFloat(reader.ReadSingle());
			this.SecTypeScalar_AsteroidField = this.GetRoundedFloat(reader.ReadSingle());
			this.SecTypeScalar_Minefield = this.GetRoundedFloat(reader.ReadSingle());
			this.DroneModifierScalar = this.GetRoundedFloat(reader.ReadSingle());
		}
		// Version 5 is the newest group here and matches the default of the Version field.
		if (num >= 5)
		{
			this.EnemyBackupRate = this.GetRoundedFloat(reader.ReadSingle());
		}
	}

	/// <summary>
	/// Written as the first int of every encoded string.
	/// </summary>
	public int Version = 5;

	public int NumberOfSectors = 1736;

	public float SecTypeScalar_GenStore = 1f;

	public float SecTypeScalar_LongRangeWarp = 1f;

	public float SecTypeScalar_Scrapyard = 1f;

	public float SecTypeScalar_Nebula = 1f;

	public float ShipTypeScalar_Drones = 1f;

	public float ShipTypeScalar_Crewed = 1f;

	public float ShipTypeScalar_Special = 1f;

	public float FactionInitialStrengthScalar_CU = 1f;

	public float FactionInitialStrengthScalar_WD = 1f;

	public float FactionInitialStrengthScalar_FB = 1f;

	public float FactionStrengthScalar_CU = 1f;

	public float FactionStrengthScalar_WD = 1f;

	public float FactionStrengthScalar_FB = 1f;

	public float InfectionInitialStrength = 1f;

	public float InfectionStrength = 1f;

	public float BeaconCountScalar = 1f;

	public float BountyHunterScalar = 1f;

	public float ChaosScalar = 1f;

	public float DroneModifierScalar = 1f;

	public float EnemyShipPowerScalar = 1f;

	public float MoonCountScalar = 1f;

	public float EnemyRespawnTimerScalar = 1f;

	/// <summary>
	/// Written and read as a plain int with no rounding, unlike the float settings.
	/// </summary>
	public int CustomSeed = -1;

	public float Mod_ShieldChargeRate_PS = 1f;

	public float Mod_ShieldChargeRate_Other = 1f;

	public float Mod_WarpChargeRate_PS = 1f;

	public float Mod_WarpChargeRate_Other = 1f;

	public float Mod_ThrusterBoost_PS = 1f;

	public float Mod_ThrusterBoost_Other = 1f;

	public float Mod_ReactorBoost_PS = 1f;

	public float Mod_ReactorBoost_Other = 1f;

	public float Mod_EnergyDamageBoost_PS = 1f;

	public float Mod_EnergyDamageBoost_Other = 1f;

	public float Mod_PhysicalDamageBoost_PS = 1f;

	public float Mod_PhysicalDamageBoost_Other = 1f;

	/// <summary>
	/// SetToHardModeSettings raises this to 9.
	/// </summary>
	public float MaxChaosLevel = 6f;

	public float EnemyBackupRate = 1f;

	public float SecTypeScalar_Graveyard = 1f;

	public float SecTypeScalar_Frontlines = 1f;

	public float SecTypeScalar_AsteroidField = 1f;

	public float SecTypeScalar_Minefield = 1f;
}
