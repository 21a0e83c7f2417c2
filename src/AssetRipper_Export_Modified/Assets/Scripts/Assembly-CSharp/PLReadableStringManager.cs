/*
 * Passes display strings through an optional profanity filter and caches the results. Each Update
 * reads the "ProFilter" option, and on the first frame or whenever the option changes it records
 * the new mode and empties the cache. Because of that, a cached result is never served from the
 * other mode. A lookup hashes the input, compares the stored input strings under that hash, and
 * otherwise formats the string and stores it.
 */
using System;
using System.Collections.Generic;
using Crosstales.BWF;
using Crosstales.BWF.Model;
using UnityEngine;

public class PLReadableStringManager : MonoBehaviour
{
	private void Awake()
	{
		// The single instance is stored here, so the most recently awakened manager is the one
		// used.
		PLReadableStringManager.Instance = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
		// The option is on only when its stored text equals "True".
		bool flag = PLXMLOptionsIO.Instance.CurrentOptions.GetStringValue("ProFilter") == bool.TrueString;
		if (this.Internal_ProFilterActive != flag || this.Internal_ProFilterActive_FirstFrame)
		{
			this.Internal_ProFilterActive = flag;
			this.m_FormattedStrings.Clear();
			this.Internal_ProFilterActive_FirstFrame = false;
		}
	}

	public string GetFormattedResultFromInputString(string inputString)
	{
		if(inputString == null)
			return string.Empty;

		// Different strings can share a hash code, so each entry found is checked against the full
		// input string.
		int hashCode = inputString.GetHashCode();
		if (this.m_FormattedStrings.ContainsKey(hashCode))
		{
			List<PLFormattedReadableString> list = this.m_FormattedStrings[hashCode];
			if (list.Count == 0)
			{
				if (list[0].InputString == inputString)
				{
					return list[0].ResultString;
				}
			}
			else
			{
				foreach (PLFormattedReadableString plformattedReadableString in list)
				{
					if (plformattedReadableString.InputString == inputString)
					{
						return plformattedReadableString.ResultString;
					}
				}
			}
		}
		PLFormattedReadableString plformattedReadableString2 = new PLFormattedReadableString
		{
			InputString = inputString,
			ResultString = this.NoCache_FormatString(inputString)
		};
		this.m_FormattedStrings.Add(inputString.GetHashCode(), plformattedReadableString2);
		return plformattedReadableString2.ResultString;
	}

	public string NoCache_FormatString(string inputString)
	{
		if (this.Internal_ProFilterActive)
		{
			// When the filter is on, the text goes through the Crosstales bad word filter's
			// ReplaceAll. Otherwise the input is returned unchanged.
			return BWFManager.ReplaceAll(inputString, (ManagerMask)2, Array.Empty<string>());
		}
		return inputString;
	}

	private PLMultiMap<PLFormattedReadableString> m_FormattedStrings = new PLMultiMap<PLFormattedReadableString>();

	public static PLReadableStringManager Instance;

	private bool Internal_ProFilterActive;

	/// <summary>
	/// This forces the cache to be cleared and the mode to be recorded on the first Update, even if
	/// the option already matches the default of false.
	/// </summary>
	private bool Internal_ProFilterActive_FirstFrame = true;
}
