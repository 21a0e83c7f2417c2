/*
 * Generates a planet's mass, gravity, atmosphere mix and name from one seed in SetupPlanet. Every
 * value is drawn in turn from a single PLRand, so adding or moving a draw changes everything drawn
 * after it. GetLevelIDOfPlanet maps the type to a level ID.
 */
using UnityEngine;

public class PLPlanetInfo
{
	public PLPlanetInfo()
	{
	}

	public void SetupPlanet(int inType, int inSeed)
	{
		this.PlanetType = inType;
		PLRand plrand = new PLRand(inSeed);
		// A NextDouble of 0.5 gives a Mass of 5.0 and a Gravity of 5.0 / 5.972 × 9.81 ≈ 8.21.
		this.Mass = (float)(plrand.NextDouble() * 3.0) + 3.5f;
		this.Gravity = this.Mass / 5.972f * 9.81f;
		this.AtmosphereBreathability = (float)plrand.NextDouble();
		// Breathability picks the gas ranges: the breathable branch adds 15 rather than 5 to
		// oxygen and uses smaller offsets for the other gases.
		if (this.AtmosphereBreathability > 0.5f)
		{
			this.Atmo_Unknown = (float)(plrand.NextDouble() * 2.0);
			this.Atmo_Argon = (float)(plrand.NextDouble() * 3.0) + 1f;
			this.Atmo_Other = (float)(plrand.NextDouble() * 3.0) + 2f;
			this.Atmo_Oxygen = (float)(plrand.NextDouble() * 10.0) + 15f;
			// Nitrogen takes the remainder so that the five shares total 100: draws of 1, 2.5, 3.5
			// and 20 leave 73.
			this.Atmo_Nitrogen = 100f - (this.Atmo_Unknown + this.Atmo_Argon + this.Atmo_Other + this.Atmo_Oxygen);
		}
		else
		{
			this.Atmo_Unknown = (float)(plrand.NextDouble() * 12.0) + 5f;
			this.Atmo_Argon = (float)(plrand.NextDouble() * 15.0) + 10f;
			this.Atmo_Other = (float)(plrand.NextDouble() * 18.0) + 10f;
			this.Atmo_Oxygen = (float)(plrand.NextDouble() * 5.0) + 5f;
			this.Atmo_Nitrogen = 100f - (this.Atmo_Unknown + this.Atmo_Argon + this.Atmo_Other + this.Atmo_Oxygen);
		}
		this.PlanetName = this.AllNames[plrand.Next(this.AllNames.Length)];
		// The numeral is drawn before the coin flip, so it uses up a draw even when it is not
		// appended.
		int num = plrand.Next(6) + 2;
		if (plrand.Next(2) == 0)
		{
			this.PlanetName = this.PlanetName + " " + num.ToString();
		}
	}

	public int GetLevelIDOfPlanet()
	{
		// Type 1 gives level 2; every other type, including 0, gives 3.
		int planetType = this.PlanetType;
		if (planetType == 0)
		{
			return 3;
		}
		if (planetType != 1)
		{
			return 3;
		}
		return 2;
	}

	public int PlanetType;

	public int MaxPlanetType = 2;

	public float Mass;

	public float AtmosphereBreathability;

	public float Atmo_Unknown;

	public float Atmo_Argon;

	public float Atmo_Other;

	public float Atmo_Oxygen;

	public float Atmo_Nitrogen;

	public float Gravity;

	public int DiscoveryDate;

	public string PlanetName;

	private string[] AllNames = new string[]
	{
		"Klast",
		"Thaumn",
		"Katha",
		"Nessa",
		"Etesh",
		"Kresh",
		"Hegue",
		"Coste",
		"Draseck",
		"Yierte",
		"Plarte",
		"Kleck",
		"Ergell",
		"Desue"
	};
}
