/*
 * Sensor object that mirrors one ship. Signatures are copied from the ship's stats every frame and
 * before each detection check, and position and cloak state come from the ship. Readout strings
 * are the manual ones extended by the ship itself. The ship is detectable only when neither side
 * is in warp and it can be detected. It is then seen if the base check passes, the asker is the
 * ship itself, its distress signal is on, or the asker broadcasts on the trading channel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLSensorObjectShip : PLSensorObject
{
	public PLShipInfoBase MyShipInfo;

	public override List<PLSensorObjectString> GetAutoSensorStrings(PLShipInfoBase inScanningShip)
	{
		List<PLSensorObjectString> autoSensorStrings = base.GetAutoSensorStrings(inScanningShip);
		MyShipInfo.AddSensorStrings(ref autoSensorStrings, inScanningShip);
		return autoSensorStrings;
	}

	public override void Update()
	{
		// Base Update resets EM to the manual value, so UpdateEMSig runs afterwards to restore the
		// values from the ship's stats.
		base.Update();
		UpdateEMSig();
	}

	public void UpdateEMSig()
	{
		if (MyShipInfo != null && MyShipInfo.MyStats != null)
		{
			EMSignature = MyShipInfo.MyStats.EMSignature;
			QTSignature = MyShipInfo.MyStats.QTSignature;
			RASignature = MyShipInfo.MyStats.RASignature;
			LFSignature = MyShipInfo.MyStats.LFSignature;
		}
	}

	protected override void OnSigMinDetectComponents(PLShipInfoBase detectorShip)
	{
		base.OnSigMinDetectComponents(detectorShip);
		// Records each detector's ship ID only once in the ship's history of component-level
		// detections.
		if (MyShipInfo != null && !MyShipInfo.Ships_MinDetectCompHistory.Contains(detectorShip.ShipID))
		{
			MyShipInfo.Ships_MinDetectCompHistory.Add(detectorShip.ShipID);
		}
	}

	public override string GetName()
	{
		string shipName = "";
		if (MyShipInfo != null)
		{
			shipName = MyShipInfo.ShipNameValue;
		}
		if (shipName == "")
		{
			shipName = base.GetName();
		}
		shipName = PLLocalize.Localize(shipName);
		// A non-player ship is shown with its tag character in parentheses before its name.
		if (!MyShipInfo.GetIsPlayerShip())
		{
			char tagChar = PLGlobal.getTagChar(MyShipInfo.TagID);
			return "(" + tagChar + ") " + shipName;
		}
		return shipName;
	}

	public override bool GetIsCloaked()
	{
		return MyShipInfo.GetIsCloakingSystemActive();
	}

	public override Vector3 GetPosition()
	{
		return MyShipInfo.GetCurrentSensorPosition();
	}

	public override bool MasterClientCanDetect(PLShipInfoBase inShip)
	{
		UpdateEMSig();
		return inShip != null && !inShip.InWarp && MyShipInfo != null && MyShipInfo.MyStats != null && !MyShipInfo.InWarp && MyShipInfo.MyStats.CanBeDetected && (base.MasterClientCanDetect(inShip) || inShip == MyShipInfo || MyShipInfo.DistressSignalActive || inShip.BroadcastingTradingChannel);
	}
}
