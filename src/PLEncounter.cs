/*
 * Holds an encounter's faction, level and type IDs, dialogue lines and choices. GetLines and
 * GetChoices return the stored lists themselves, so callers that change them change the encounter.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLEncounter
{
	private string MyFaction;

	private string ReqPlayerFaction;

	private int m_LevelID;

	private int m_EncounterTypeID;

	private List<string> Lines = new List<string>();

	private List<PLChoice> Choices = new List<PLChoice>();

	public List<string> GetLines()
	{
		return Lines;
	}

	public List<PLChoice> GetChoices()
	{
		return Choices;
	}

	public string GetFaction()
	{
		return MyFaction;
	}

	public void AddLine(string inLine)
	{
		Lines.Add(inLine);
	}

	public void AddChoice(PLChoice inChoice)
	{
		Choices.Add(inChoice);
	}

	public void SetFaction(string inFaction)
	{
		MyFaction = inFaction;
	}

	public void SetRequiredPlayerFaction(string inFaction)
	{
		ReqPlayerFaction = inFaction;
	}

	public int LevelID
	{
		get
		{
			return m_LevelID;
		}
		set
		{
			m_LevelID = value;
		}
	}

	public int EncounterTypeID
	{
		get
		{
			return m_EncounterTypeID;
		}
		set
		{
			m_EncounterTypeID = value;
		}
	}

	/// <summary>
	/// These choices pass null to their base constructor, so they must be added here. Each call
	/// appends another attack and close-comms pair.
	/// </summary>
	public void AddDefaultChoices()
	{
		AddChoice(new PLDefaultChoice("attack"));
		AddChoice(new PLDefaultChoice("closecomms"));
	}
}
