/*
 * Presents a warp station's long-range alignment options on the comms screen. There is one refund
 * choice plus one priced "align to" choice for each other sector in the long-range warp network,
 * sorted by sector ID. Update tries a rebuild at most every 3 s, or every frame while there are no
 * align choices. It rebuilds only when the ship is at a hub, not in warp, and the count of network
 * sectors has changed. Each frame after the first build, align choices are enabled only while the
 * station has no target, and cancel only while a refundable target exists. The choice callbacks
 * send RPCs to the master.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLHailTarget_WarpStation : PLHailTarget
{
	public override void Start()
	{
		base.Start();
	}

	private void OnAlignToSector(int inSectorID, bool authority, bool local)
	{
		// Requires authority and more than 0.3 s since the last accepted click; a rejected click
		// does not move the timer. The & evaluates both operands, with the same result as && here.
		if (Time.time - this.LastButtonClickTime > 0.3f & authority)
		{
			this.LastButtonClickTime = Time.time;
			this.MyStation.photonView.RPC("SetTargetedSectorID", PhotonTargets.MasterClient, new object[]
			{
				inSectorID,
				true
			});
		}
	}

	private void OnCancel(bool authority, bool local)
	{
		if (Time.time - this.LastButtonClickTime > 0.3f & authority)
		{
			this.LastButtonClickTime = Time.time;
			this.MyStation.photonView.RPC("RefundTarget", PhotonTargets.MasterClient, new object[0]);
		}
	}

	/// <summary>
	/// Counts network sectors other than the current one. Update compares this count with
	/// NumSectors_LastInit to decide whether to rebuild.
	/// </summary>
	private int CalculateLongRangeSectorCount(PLSectorInfo currentSectorInfo)
	{
		int num = 0;
		foreach (PLSectorInfo plsectorInfo in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
		{
			if (plsectorInfo != currentSectorInfo && plsectorInfo.IsPartOfLongRangeWarpNetwork)
			{
				num++;
			}
		}
		return num;
	}

	public override void Update()
	{
		base.Update();
		if (PLEncounterManager.Instance.PlayerShip != null && PLGlobal.Instance.Galaxy != null && PLServer.Instance != null)
		{
			if (Time.time - this.LastInitAttemptTime > 3f || this.AlignChoices.Count == 0)
			{
				this.LastInitAttemptTime = Time.time;
				int num = -1;
				// A hub ID is used only when the ship is not in warp. Otherwise num stays -1 and
				// nothing is rebuilt.
				if (!PLEncounterManager.Instance.PlayerShip.InWarp && PLServer.Instance.GetCurrentHubID() != -1)
				{
					num = PLServer.Instance.GetCurrentHubID();
				}
				if (num != -1 && PLGlobal.Instance.Galaxy.AllSectorInfos.ContainsKey(num))
				{
					PLSectorInfo plsectorInfo = PLGlobal.Instance.Galaxy.AllSectorInfos[num];
					if (plsectorInfo != null)
					{
						int num2 = this.CalculateLongRangeSectorCount(plsectorInfo);
						// The list is rebuilt only when the count differs, so labels and their
						// prices keep their earlier text while the count stays the same.
						if (this.NumSectors_LastInit != num2)
						{
							this.HasInitChoices = true;
							this.NumSectors_LastInit = num2;
							this.m_AllChoices.Clear();
							this.AlignChoices.Clear();
							this.CancelChoice = new PLHailChoice_SimpleCustom(PLLocalize.Localize("Cancel Alignment (Refund)", false), new PLHailChoiceDelegate(this.OnCancel));
							this.m_AllChoices.Add(this.CancelChoice);
							foreach (PLSectorInfo plsectorInfo2 in PLGlobal.Instance.Galaxy.AllSectorInfos.Values)
							{
								if (plsectorInfo2 != plsectorInfo && plsectorInfo2.IsPartOfLongRangeWarpNetwork)
								{
									PLHailChoice_SimpleCustomData item = new PLHailChoice_SimpleCustomData(PLLocalize.Localize("Align to", false) + " " + plsectorInfo2.Name + " (" + PLLocalize.Localize("Price", false) + ": " + this.MyStation.GetPriceForSectorID(plsectorInfo2.ID).ToString() + " " + PLLocalize.Localize("Cr", false) + ")", new PLHailChoiceDelegateData(this.OnAlignToSector), plsectorInfo2.ID);
									this.AlignChoices.Add(item);
								}
							}
							// Align choices are sorted ascending by their data, the sector ID. The
							// cancel choice stays first in m_AllChoices.
							this.AlignChoices.Sort((PLHailChoice_SimpleCustomData a, PLHailChoice_SimpleCustomData b) => a.GetData().CompareTo(b.GetData()));
							foreach (PLHailChoice_SimpleCustomData item2 in this.AlignChoices)
							{
								this.m_AllChoices.Add(item2);
							}
						}
					}
				}
			}
		}
		if (this.HasInitChoices)
		{
			foreach (PLHailChoice_SimpleCustomData plhailChoice_SimpleCustomData in this.AlignChoices)
			{
				// A TargetedWarpSectorID of -1 means the station has no alignment target.
				plhailChoice_SimpleCustomData.IsAvailable = (this.MyStation.TargetedWarpSectorID == -1);
			}
			this.CancelChoice.IsAvailable = (this.MyStation.TargetedWarpSectorID != -1 && this.MyStation.RefundAvailable);
		}
	}

	public PLWarpStation MyStation;

	private PLHailChoice_SimpleCustom CancelChoice;

	private bool HasInitChoices;

	private List<PLHailChoice_SimpleCustomData> AlignChoices = new List<PLHailChoice_SimpleCustomData>();

	private int NumSectors_LastInit;

	private float LastInitAttemptTime;

	private float LastButtonClickTime;
}
