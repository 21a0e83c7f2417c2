/*
 * Bot command that sends the bot to the nearest engineering node. On arrival it sets the power
 * level of the system at SystemIndex on the bot's current ship to 1 and completes.
 */
using UnityEngine;

public class PLShipPowerLevelCommand : PLCommand
{
	public PLShipPowerLevelCommand(Texture2D inCommandCardTex, int inSystemIndex) : base(inCommandCardTex, NodeDestType.NODE_SYSTEM_ENGINEERING)
	{
		this.SystemIndex = inSystemIndex;
	}

	public PLShipPowerLevelCommand(PLShipPowerLevelCommand inCommand) : base(inCommand)
	{
		this.SystemIndex = inCommand.SystemIndex;
	}

	public override PLCommand Clone()
	{
		return new PLShipPowerLevelCommand(this);
	}

	public override void OnReachedDestination(PLBotController bot)
	{
		bot.MyPawn.CurrentShip.SystemPowerLevels[this.SystemIndex] = 1f;
		this.IsCompleted = true;
	}

	public int SystemIndex;

	public int ShipIndex;
}
