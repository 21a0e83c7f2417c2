/*
 * Models one option in an encounter. Its type string sets the success roll, the label and the
 * colour, and it keeps follow-up encounters for success and failure. Callers roll IsSuccessful,
 * then take GetSuccessEncounter or GetFailureEncounter, each giving the first one added or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLChoice
{
	protected string MyType;

	private PLEncounter MyParentEncounter;

	private List<PLEncounter> SuccessEncounters = new List<PLEncounter>();

	private List<PLEncounter> FailureEncounters = new List<PLEncounter>();
	
	/// <summary>
	/// The choice adds itself to the encounter's choice list only when an encounter is given; with
	/// null, the caller must add it.
	/// </summary>
	public PLChoice(PLEncounter inEncounter)
	{
		MyParentEncounter = inEncounter;
		if (MyParentEncounter != null)
			MyParentEncounter.AddChoice(this);
	}

	public void AddSuccess(PLEncounter inEncounter)
	{
		SuccessEncounters.Add(inEncounter);
	}

	public void AddFailure(PLEncounter inEncounter)
	{
		FailureEncounters.Add(inEncounter);
	}

	public void SetType(string inType)
	{
		MyType = inType;
	}

	/// <summary>
	/// Random.value lies in [0,1] and is compared with a chance taken from the enemy ship. A null
	/// or unknown type keeps 1.0 and always succeeds. Example: with a chance of 0.3, a roll of 0.3
	/// or lower succeeds.
	/// </summary>
	public bool IsSuccessful(PLShipInfoBase myInfo, PLShipInfoBase enemyInfo)
	{
		float sucChance = 1.0f;
		string myType = MyType;
		if (myType != null)
		{
			switch (myType)
			{
			case "intimidate":
				sucChance = enemyInfo.GetChanceOfIntimidation(myInfo);
				break;
			case "diplomacy":
				sucChance = enemyInfo.GetChanceOfDiplomacy(myInfo);
				break;
			case "trade":
				sucChance = enemyInfo.GetChanceOfTrade(myInfo);
				break;
			default:
				sucChance = 1.0f;
				break;
			}
		}
		
		return UnityEngine.Random.value <= sucChance;
	}

	public string GetText()
	{
		string myType = MyType;
		if (myType != null)
		{
			if (myType == "diplomacy")
			{
				return "Diplomacy";
			}
			if (myType == "intimidate")
			{
				return "Intimidate";
			}
			if (myType == "trade")
			{
				return "Trade";
			}
			if (myType == "attack")
			{
				return "Attack";
			}
			if (myType == "closecomms")
			{
				return "Close Comms";
			}
		}
		return "Diplomacy";
	}

	public Color GetColor()
	{
		string myType = MyType;
		if (myType != null && myType == "attack")
		{
			return Color.red;
		}
		return Color.white;
	}

	public void OnSuccess()
	{
	}

	public void OnFailure()
	{
	}

	public PLEncounter GetFailureEncounter()
	{
		if (FailureEncounters.Count > 0)
		{
			return FailureEncounters[0];
		}
		return null;
	}

	public PLEncounter GetSuccessEncounter()
	{
		if (SuccessEncounters.Count > 0)
		{
			return SuccessEncounters[0];
		}
		return null;
	}
}
