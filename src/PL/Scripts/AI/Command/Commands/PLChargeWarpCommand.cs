/*
 * Bot command that walks the bot to the nearest engineering node, then sets the current ship's
 * IsChargingWarp flag and completes at once.
 */
using UnityEngine;

public class PLChargeWarpCommand : PLCommand
{
	public PLChargeWarpCommand(Texture2D inCommandCardTex) : base(inCommandCardTex, NodeDestType.NODE_SYSTEM_ENGINEERING)
	{
	}

	public PLChargeWarpCommand(PLChargeWarpCommand inCommand) : base(inCommand)
	{
	}

	public override PLCommand Clone()
	{
		return new PLChargeWarpCommand(this);
	}

	public override void OnReachedDestination(PLBotController bot)
	{
		bot.MyPawn.CurrentShip.IsChargingWarp = true;
		this.IsCompleted = true;
	}
}
