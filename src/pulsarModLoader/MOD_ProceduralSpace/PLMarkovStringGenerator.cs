/*
 * Builds a character-level Markov chain from space-separated words and generates new capitalised
 * names from it, deterministically per seed. Each name is rejected if it repeats an earlier result
 * or one of the source words.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLMarkovStringGenerator
{
	/// <summary>
	/// Words are upper-cased and kept only if longer than order. Each order-length substring maps
	/// to every letter that follows it, duplicates included, so common transitions are drawn more
	/// often. With order 2, "ABCA" gives AB to C and BC to A.
	/// </summary>
	public PLMarkovStringGenerator(string[] inputStrings, int order, int minLength)
	{
		this.m_Order = order;
		this.m_MinLength = minLength;
		for (int i = 0; i < inputStrings.Length; i++)
		{
			string[] array = inputStrings[i].Split(new char[]
			{
				' '
			});
			for (int j = 0; j < array.Length; j++)
			{
				string text = array[j].Trim().ToUpper();
				if (text.Length >= order + 1)
				{
					this.m_InputStrings.Add(text);
				}
			}
		}
		foreach (string text2 in this.m_InputStrings)
		{
			for (int k = 0; k < text2.Length - order; k++)
			{
				string key = text2.Substring(k, order);
				List<char> list = null;
				if (this.m_Chains.ContainsKey(key))
				{
					list = this.m_Chains[key];
				}
				else
				{
					list = new List<char>();
					this.m_Chains[key] = list;
				}
				list.Add(text2[k + order]);
			}
		}
	}

	public string GetName(int seed)
	{
		int num = 0;
		int num2 = 500;
		PLRand plrand = new PLRand(seed);
		while (num < num2)
		{
			string input;
			do
			{
				int index = plrand.Next(this.m_InputStrings.Count);
				int length = this.m_InputStrings[index].Length;
				input = this.m_InputStrings[index].Substring(plrand.Next(0, this.m_InputStrings[index].Length - this.m_Order), this.m_Order);
				// Growth stops at the length of the word the seed fragment came from, or when the
				// last order letters have no recorded successor.
				while (input.Length < length)
				{
					string token = input.Substring(input.Length - this.m_Order, this.m_Order);
					// The successor check and the appended letter are separate random draws.
					if (this.GetLetter(token, ref plrand) == '?')
					{
						break;
					}
					input += this.GetLetter(token, ref plrand).ToString();
				}
				// Names containing spaces get each word capitalised. Single words keep their first
				// letter and have the rest lower-cased.
				if (input.Contains(" "))
				{
					string[] array = input.Split(new char[]
					{
						' '
					});
					input = "";
					for (int i = 0; i < array.Length; i++)
					{
						if (!(array[i] == ""))
						{
							if (array[i].Length == 1)
							{
								array[i] = array[i].ToUpper();
							}
							else
							{
								array[i] = array[i].Substring(0, 1) + array[i].Substring(1).ToLower();
							}
							if (input != "")
							{
								input += " ";
							}
							input += array[i];
						}
					}
				}
				else
				{
					input = input.Substring(0, 1) + input.Substring(1).ToLower();
				}
			}
			while (input.Length < this.m_MinLength);
			// The random generator is recreated from the seed on each call, so the same seed
			// replays the same candidates. Already-returned names are then skipped. After 500
			// rejected candidates, an error string is returned.
			if (!this.m_GeneratedNames.Contains(input) && !this.m_InputStrings.Contains(input.Trim().ToUpper()))
			{
				this.m_GeneratedNames.Add(input);
				return input;
			}
			num++;
		}
		return "NAME FUNC ERROR";
	}

	public void ResetGeneratedNames()
	{
		// After this, earlier names may be generated again.
		this.m_GeneratedNames.Clear();
	}

	/// <summary>
	/// '?' marks a token with no recorded successor.
	/// </summary>
	private char GetLetter(string token, ref PLRand inRand)
	{
		if (!this.m_Chains.ContainsKey(token))
		{
			return '?';
		}
		List<char> list = this.m_Chains[token];
		int index = inRand.Next(list.Count);
		return list[index];
	}

	/// <summary>
	/// Reads a text asset from Resources and splits it into lines, one source string per line.
	/// </summary>
	public static string[] LoadFromResource(string inName)
	{
		return ((TextAsset)Resources.Load(inName)).text.Split(new char[]
		{
			'\n'
		});
	}

	private int m_Order;

	private int m_MinLength;

	private List<string> m_GeneratedNames = new List<string>();

	private Dictionary<string, List<char>> m_Chains = new Dictionary<string, List<char>>();

	private List<string> m_InputStrings = new List<string>();
}
