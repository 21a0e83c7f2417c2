/*
 * Shorter overloads that forward to fuller PLServer methods: one passes a default
 * PhotonMessageInfo, the other a third argument of zero.
 */
using System;
using UnityEngine;

public partial class PLServer : PLServerBase
{
	public void AttemptStartMissionOfTypeID(int inMissionTypeID, bool showNotification = false)
	{
		this.AttemptStartMissionOfTypeID(inMissionTypeID, showNotification, default(PhotonMessageInfo));
	}

	public void ClientRepairHull(int inShipID, int amount)
	{
		this.ClientRepairHull(inShipID, amount, 0);
	}
}
