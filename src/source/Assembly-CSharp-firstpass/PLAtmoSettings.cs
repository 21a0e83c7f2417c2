/*
 * Holds an atmosphere's base temperature, acidity, oxygen and radiation values, and refines
 * temperature and acidity for a world position using the temperature and acid radius sources
 * listed on PLGameStatic.Instance. Both position methods scan their list and keep only sources on
 * the player's side (planet or ship) that are in the player's current interior. They score each
 * source, pick the one with the lowest score, and override the base value only when the position
 * lies inside that source's range.
 */
using System;
using UnityEngine;

[Serializable]
public class AtmoSettings
{
	/// <summary>
	/// Copies all four values; a null source leaves this instance unchanged.
	/// </summary>
	public void CopyFrom(AtmoSettings atmoB)
	{
		if (atmoB == null)
		{
			return;
		}
		this.Temperature = atmoB.Temperature;
		this.Acidic = atmoB.Acidic;
		this.Oxygen = atmoB.Oxygen;
		this.Radiation = atmoB.Radiation;
	}

	public float CalculateTempAtPosition(Vector3 inPos, PLPlayer player)
    {
        if (PLGameStatic.Instance != null && player != null)
        {
            float num2 = float.MaxValue;
            float result = 0f;
            float num3 = 0f;
            PLTempRadius pLTempRadius = null;
            foreach (PLTempRadius pLTempRadius2 in PLGameStatic.Instance.m_TempRadius)
            {
                // The XOR keeps planetary sources while the player is on a planet and ship sources
                // otherwise.
                if (pLTempRadius2 != null && player.OnPlanet ^ pLTempRadius2.IsOnShip && player.CurrentInterior == pLTempRadius2.MyInterior)
                {
                    float num4 = (pLTempRadius2.transform.position - inPos).magnitude;
                    // Normalized distance: 0 at MinRange and 1 at MaxRange. Example: MinRange 2,
                    // MaxRange 10, distance 6 gives 0.5.
                    float num5 = (num4 - pLTempRadius2.MinRange) / (pLTempRadius2.MaxRange - pLTempRadius2.MinRange);
                    // The score is the raw distance plus that fraction, so the nearest source
                    // nearly always wins.
                    float num6 = num4 + num5;
                    if (num6 < num2)
                    {
                        num2 = num6;
                        pLTempRadius = pLTempRadius2;
                        result = num5;
                        num3 = num4;
                    }
                }
            }
            if (pLTempRadius != null && num3 < pLTempRadius.MaxRange)
            {
                // The weight is 1 minus the clamped fraction, so the source temperature applies
                // fully within MinRange; at the 0.5 of the example the result is midway between
                // the base and source temperatures.
                return Mathf.Lerp(this.Temperature, pLTempRadius.Temperature, 1f - Mathf.Clamp01(result));
            }
        }
        return this.Temperature;
    }

	public bool CalculateAcidAtPosition(Vector3 inPos, PLPlayer player)
	{
		if (PLGameStatic.Instance != null)
		{
			float num = 3.4028235E+38f;
			float num2 = 0f;
			PLAcidRadius placidRadius = null;
			foreach (PLAcidRadius placidRadius2 in PLGameStatic.Instance.m_AcidRadius)
			{
				if (placidRadius2 != null && player.OnPlanet ^ placidRadius2.IsOnShip && player.CurrentInterior == placidRadius2.MyInterior)
				{
					float num3 = (placidRadius2.transform.position - inPos).magnitude;
					float num4 = num3 - placidRadius2.Range;
					float num5 = num3 + num4;
					if (num5 < num)
					{
						num = num5;
						placidRadius = placidRadius2;
						num2 = num3;
					}
				}
			}
			// Inside the best source's Range the result is true; otherwise it falls back to the
			// base Acidic value.
			if (placidRadius != null && num2 < placidRadius.Range)
			{
				return true;
			}
		}
		return this.Acidic;
	}

	public float Temperature = 1f;

	public bool Acidic;

	public bool Oxygen = true;

	public float Radiation = 0f;
}
