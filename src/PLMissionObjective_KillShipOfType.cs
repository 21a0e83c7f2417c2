/// <summary>
/// Counts destroyed ships of one EShipType. The static OnShipDeath increments every matching open
/// objective, and CheckIfCompleted completes it when AmountNeeded is reached. ShipName turns the
/// type into the display name used in the objective text.
/// </summary>
public class PLMissionObjective_KillShipOfType : PLMissionObjective
{
	private EShipType ShipType;

	public PLMissionObjective_KillShipOfType(EShipType inType, int inAmountNeeded = 1)
	{
		this.ShipType = inType;
		this.AmountNeeded = inAmountNeeded;
		if (this.AmountNeeded > 1)
		{
			// For E_WDDRONE2 with 4 needed, the text reads "Destroy 4 Security Drone(s)".
			this.m_ObjectiveText = PLLocalize.Localize("Destroy", false) + " " + this.AmountNeeded.ToString() + " " + this.ShipName(this.ShipType);
			return;
		}
		// With one needed, the text becomes for example "Destroy the Grim Cutlass".
		this.m_ObjectiveText = PLLocalize.Localize("Destroy the", false) + " " + this.ShipName(this.ShipType);
	}

	public override void CheckIfCompleted()
	{
		base.CheckIfCompleted();
		if (this.AmountCompleted >= this.AmountNeeded)
		{
			this.IsCompleted = true;
		}
	}

	protected override string CustomPostString()
	{
		return " (" + this.AmountCompleted.ToString() + "/" + this.AmountNeeded.ToString() + ")";
	}

	private string ShipName(EShipType inType)
	{
		// These names are literal and not passed through PLLocalize, unlike the verb before them.
		// Types not listed return an empty string, leaving the text as just "Destroy the ".
		switch (inType)
		{
		case EShipType.E_WDDRONE1:
			return "Small Security Drone(s)";
		case EShipType.E_WDDRONE2:
			return "Security Drone(s)";
		case EShipType.E_WDDRONE3:
			return "Tactical Security Drone(s)";
		case EShipType.E_INTREPID:
			return "Intrepid-class starship(s)";
		case EShipType.E_INTREPID_SC:
			return "Grim Cutlass";
		case EShipType.E_STARGAZER:
			return "Stargazer-class starship(s)";
		case EShipType.E_CARRIER:
			return "Carrier-class starship(s)";
		case EShipType.E_WDCRUISER:
			return "W.D. Cruiser-class starship(s)";
		case EShipType.E_ANNIHILATOR:
			return "W.D. Annihilator-class starship(s)";
		case EShipType.E_DESTROYER:
			return "W.D. Destroyer-class starship(s)";
		case EShipType.E_BOARDING_DRONE:
			return "W.D. Transport Drone(s)";
		case EShipType.E_CORRUPTED_DRONE:
			return "Ancient Sentry";
		case EShipType.E_CIVILIAN_FUEL:
			return "Civilian Fuel Ship(s)";
		default:
			return "";
		}
	}

	public static void OnShipDeath(PLShipInfoBase inShip)
	{
		if (inShip != null)
		{
			foreach (PLMissionObjective objective in PLMissionObjective.AllMissionObjectives)
			{
				if (objective != null && !objective.IsCompleted)
				{
					PLMissionObjective_KillShipOfType killObjective = objective as PLMissionObjective_KillShipOfType;
					// Every ship whose ShipTypeID equals ShipType counts, whatever its team.
					if (killObjective != null && killObjective.ShipType == inShip.ShipTypeID)
					{
						killObjective.AmountCompleted++;
					}
				}
			}
		}
	}
}
