/*
 * Shows a scrolling text console and a list of parameter errors on a large screen. AddLine
 * broadcasts each line to all clients through the containment system's photonView. ActualAddLine
 * appends the line locally and rebuilds the cached text. Once a second, Update copies the cache
 * into the target text and regenerates the error list. Every frame it then edits the displayed
 * console text a few characters at a time toward that target, producing a typing effect. Both text
 * panels mirror horizontally when the reflection flip is active locally.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using UnityEngine.UI;
using Behave.Runtime;

#pragma warning disable 618, 672

public class PLContainmentSystem_BigScreen : MonoBehaviour
{
	public PLContainmentSystem ContainmentSystem;

	List<string> Lines = new List<string>();
	public Text BigScreenConsole;
	public Text BigScreenErrors;
	string m_CachedLineText = "";
	StringBuilder m_CachedLineText_StringBuilder = new StringBuilder();

	float LastTargetLineTextSetTime;

	public void ActualAddLine(string line)
	{
		Lines.Add(line);
		// Trimming after the add keeps at most 89 lines.
		if (Lines.Count >= 90)
		{
			Lines.RemoveAt(0);
		}

		UpdateCachedLineText();
	}

	public void AddLine(string line)
	{
		ContainmentSystem.photonView.RPC("BigScreen_AddLine", PhotonTargets.All, line);
	}

	void UpdateCachedLineText()
	{
		if (m_CachedLineText_StringBuilder.Length > 0)
		{
			// The builder is cleared and reused so that each rebuild does not allocate a new one.
			m_CachedLineText_StringBuilder.Remove(0, m_CachedLineText_StringBuilder.Length);
		}

		for (int i = 0; i < Lines.Count; ++i)
		{
			m_CachedLineText_StringBuilder.AppendLine(Lines[i]);
		}

		m_CachedLineText = m_CachedLineText_StringBuilder.ToString();
	}

	void Start()
	{
	}
	
	string GenerateErrorsText()
	{
		// Shows nothing when there is no system or once it has been completed.
		if ((ContainmentSystem == null) || ContainmentSystem.GetHasBeenCompleted())
		{
			return string.Empty;
		}

		StringBuilder sb = new StringBuilder();

		List<ContainmentSystemParameter> myParameters = new List<ContainmentSystemParameter>(ContainmentSystem.Parameters);
		// A copy is sorted by category, then by display name, so each category header is printed
		// once above its group.
		myParameters.Sort(
			delegate (ContainmentSystemParameter a, ContainmentSystemParameter b)
			{
				if (a.Category != b.Category)
				{
					return a.Category.CompareTo(b.Category);
				}
				else
				{
					return a.DisplayName.CompareTo(b.DisplayName);
				}
			}
		);

		ContainmentSystemParameterCategory lastCategory = ContainmentSystemParameterCategory.E_NONE;

		for (int i = 0; i < myParameters.Count; ++i)
		{
			ContainmentSystemParameter param = myParameters[i];
			if (!param.GoalAndTargetMatch())
			{
				if (lastCategory != param.Category)
				{
					lastCategory = param.Category;
					sb.AppendLine("------- " + param.GetStringCategoryName().ToUpper() + " -------");
				}

				sb.AppendLine("<color=#AAAAAA>" + param.GetStringDisplayName(false).ToUpper() + "</color>\t[" + param.GetString_GoalValue() + "]\t[ <color=red>ERROR</color> ]");
			}
		}

		return sb.ToString();
	}
	
	string m_TargetLineText = "";

	void Update()
	{
		bool canRemoveCharacters = true;

		if (Time.time - LastTargetLineTextSetTime > 1f)
		{
			LastTargetLineTextSetTime = Time.time;

			m_TargetLineText = m_CachedLineText;
			BigScreenErrors.text = GenerateErrorsText();
		}

		string currTextStr = BigScreenConsole.text;

		bool charRemoved = false;

		int numAdded = 0;
		// Only the length gap is used to choose the typing speed. A target 200 characters longer
		// adds 4 characters per frame, 60 longer adds 2, and 50 or fewer adds 1.
		int numBadChars = m_TargetLineText.Length - currTextStr.Length;

		for (int i = 0; i < Mathf.Max(currTextStr.Length, m_TargetLineText.Length); ++i)
		{
			if (i >= currTextStr.Length)
			{
				// add characters to the end of our string
				currTextStr += m_TargetLineText[i];
				numAdded++;

				if (numBadChars > 150)
				{
					if (numAdded >= 4)
					{
						break;
					}
				}
				else if (numBadChars > 50)
				{
					if (numAdded >= 2)
					{
						break;
					}
				}
				else
				{
					break;
				}
			}

			if (i < m_TargetLineText.Length)
			{
				if (m_TargetLineText[i] == currTextStr[i])
				{
					charRemoved |= canRemoveCharacters;
				}
				else
				{
					// On a mismatch, the wrong character is deleted and the same index is checked
					// again. Past the midpoint of the longer string, one target character is
					// appended instead and the frame's edit stops.
					if (i > Mathf.RoundToInt(Mathf.Max(currTextStr.Length, m_TargetLineText.Length) * 0.5f))
					{
						currTextStr += m_TargetLineText[i];
						break;
					}
					currTextStr = currTextStr.Remove(i, 1);
					i--;
				}
			}
		}

		PLGlobal.SafeLabelSetText(BigScreenConsole, currTextStr);

		// The existing x scale magnitude is kept, and its sign becomes negative while the flip is
		// active. The errors panel copies this x value along with the console's y and z.
		float flipMod = Mathf.Abs(BigScreenConsole.transform.localScale.x) * Mathf.Sign((PLServer.Instance != null) && PLServer.Instance.IsReflection_FlipIsActiveLocal ? (-1f) : 1f);
		BigScreenConsole.transform.localScale = new Vector3(flipMod, BigScreenConsole.transform.localScale.y, BigScreenConsole.transform.localScale.z);

		BigScreenErrors.transform.localScale = new Vector3(flipMod, BigScreenConsole.transform.localScale.y, BigScreenConsole.transform.localScale.z);
	}
}
