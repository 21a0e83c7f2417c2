/*
 * Holds a game mode's name, texture and highscore-eligibility flag, all set by the constructor and
 * exposed through plain properties with no validation.
 */
using UnityEngine;

public class PLGameModeInfo
{
	private string m_Name;

	private Texture2D m_MyTexture;

	private bool m_IsHighscoreEligible;

	public string Name
	{
		get
		{
			return m_Name;
		}
		set
		{
			m_Name = value;
		}
	}

	public Texture2D MyTexture
	{
		get
		{
			return m_MyTexture;
		}
		set
		{
			m_MyTexture = value;
		}
	}

	public bool IsHighscoreEligible
	{
		get
		{
			return m_IsHighscoreEligible;
		}
		set
		{
			m_IsHighscoreEligible = value;
		}
	}

	public PLGameModeInfo(string inName, Texture2D inTexture, bool isHighscoreEligible)
	{
		Name = inName;
		MyTexture = inTexture;
		IsHighscoreEligible = isHighscoreEligible;
	}
}
