/*
 * Offers a single fuel deal: a hail choice that spends crew credits for fuel and then disables
 * itself, so the dialogue text switches to a thank-you line.
 */
using UnityEngine;

public class PLHailTarget_CustomFuelTrader : PLHailTarget
{
	public override void Start()
	{
		base.Start();
		this.TradeFuelChoice = new PLHailChoice_SimpleCustom(PLLocalize.Localize("Trade 600 Cr for 2 Fuel", false), new PLHailChoiceDelegate(this.TradeForFuel));
		this.m_AllChoices.Add(this.TradeFuelChoice);
	}

	public override string GetCurrentDialogueText()
	{
		if (this.TradeFuelChoice.IsAvailable)
		{
			return PLDialogueActorInstance.AddNewLinesToText(PLLocalize.Localize(this.NormalText, false), false, 70, true);
		}
		return PLDialogueActorInstance.AddNewLinesToText(PLLocalize.Localize("Thanks for the business!", false), false, 70, true);
	}

	private void TradeForFuel(bool authority, bool local)
	{
		// Only the local selector sends requests. It sends two CaptainBuy_Fuel calls of 300 each,
		// matching the label's 2 fuel for 600 Cr, and then hides the choice.
		if (PLServer.Instance != null && PLServer.Instance.CurrentCrewCredits >= 600 && local)
		{
			PLServer.Instance.photonView.RPC("CaptainBuy_Fuel", PhotonTargets.MasterClient, new object[]
			{
				PLEncounterManager.Instance.PlayerShip.ShipID,
				300
			});
			PLServer.Instance.photonView.RPC("CaptainBuy_Fuel", PhotonTargets.MasterClient, new object[]
			{
				PLEncounterManager.Instance.PlayerShip.ShipID,
				300
			});
			this.TradeFuelChoice.IsAvailable = false;
		}
	}

	private PLHailChoice_SimpleCustom TradeFuelChoice;

	private string NormalText = "I think this is a fair price considering the circumstances!";
}
