/*
 * Sensor object for a planet. It reports no location, so the base distance term is skipped, and
 * MasterClientCanDetect always returns true, so every ship detects it. Its readout adds atmosphere
 * warnings from the attached teleport location, and its name falls back to "Planet".
 */
using System.Collections.Generic;
using UnityEngine;

public class PLSensorObjectPlanet : PLSensorObject
{
	public PLTeleportationLocationInstance MyTLI;

	public void UpdateEMSig()
	{
		EMSignature = 10f;
	}

	public override bool HasLocation()
	{
		return false;
	}

	public override bool IsPlanet()
	{
		return true;
	}

	public override List<PLSensorObjectString> GetAutoSensorStrings(PLShipInfoBase inScanningShip)
	{
		List<PLSensorObjectString> autoSensorStrings = base.GetAutoSensorStrings(inScanningShip);
		if (MyTLI != null)
		{
			string warningPrefix = "";
			string warningSuffix = "";
			// During the first half of each second the warnings are wrapped in red colour tags,
			// which makes them blink.
			if (Time.time % 1f < 0.5f)
			{
				warningPrefix = "[ff0000]";
				warningSuffix = "[-]";
			}
			if (MyTLI.AtmoSettings.Acidic)
			{
				autoSensorStrings.Add(new PLSensorObjectString(warningPrefix + PLLocalize.Localize("WARNING: ACIDIC", false) + warningSuffix, 1f));
			}
			if (!MyTLI.AtmoSettings.Oxygen)
			{
				autoSensorStrings.Add(new PLSensorObjectString(warningPrefix + PLLocalize.Localize("WARNING: NO OXYGEN", false) + warningSuffix, 1f));
			}
			// Temperatures above 2 and below 0 each produce a warning; values from 0 to 2
			// inclusive produce none.
			if (MyTLI.AtmoSettings.Temperature > 2f)
			{
				autoSensorStrings.Add(new PLSensorObjectString(warningPrefix + PLLocalize.Localize("WARNING: HIGH TEMP", false) + warningSuffix, 1f));
			}
			if (MyTLI.AtmoSettings.Temperature < 0f)
			{
				autoSensorStrings.Add(new PLSensorObjectString(warningPrefix + PLLocalize.Localize("WARNING: LOW TEMP", false) + warningSuffix, 1f));
			}
		}
		return autoSensorStrings;
	}

	public override string GetName()
	{
		// Only an empty name falls back to "Planet"; a null ManualName is returned unchanged.
		if (ManualName == "")
		{
			return "Planet";
		}
		return ManualName;
	}

	public override bool MasterClientCanDetect(PLShipInfoBase inShip)
	{
		return true;
	}
}
