/*
 * Provides localization support: language tables mapping string IDs to text, and components that
 * register a UI element's text by its hierarchy path and rewrite it when the active language
 * changes. Init maps the current text to an ID, then starts from the built-in default language so
 * that OnLangChange applies a translation only for a different language. A helper reverses strings
 * by grapheme cluster.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

internal static class PLLocalizeStatic
{
	/// <summary>
	/// Walks text elements, so combining marks and surrogate pairs stay attached to their base
	/// character when reversed.
	/// </summary>
	private static IEnumerable<string> GraphemeClusters(this string s)
	{
		TextElementEnumerator enumerator = System.Globalization.StringInfo.GetTextElementEnumerator(s);
		while (enumerator.MoveNext())
        {
			yield return (string)enumerator.Current;
        }

		yield break;
	}

	public static string ReverseStringByCluster(string s)
	{
		return string.Join("", GraphemeClusters(s).Reverse<string>().ToArray<string>());
	}
}

public class PLLang
{
	public PLLang(string id)
	{
		this.ID = id;
	}

	public string GetMappedString(int inputStringID)
	{
		if (this.Strings.ContainsKey(inputStringID))
		{
			return this.Strings[inputStringID];
		}
		// Unknown IDs yield an empty string rather than throwing.
		return string.Empty;
	}

	public string ID;

	public Dictionary<int, string> Strings = new Dictionary<int, string>();
}

public abstract class PLAutoComponent
{
	public virtual void Init(PLLang curLang)
	{
		this.CurrentLanguage = PLLocalize.Instance.DefaultLanguage_BuiltIn;
		this.OnLangChange(curLang);
	}

	/// <summary>
	/// Returns true only when the language actually changed; overrides update their text only in
	/// that case.
	/// </summary>
	public virtual bool OnLangChange(PLLang curLang)
	{
		if (this.CurrentLanguage != curLang)
		{
			this.CurrentLanguage = curLang;
			return true;
		}
		return false;
	}

	public abstract string GetContextString();

	public string RecursiveParentString(Transform cTransform)
	{
		if (cTransform.parent != null)
		{
			// Builds a dot-joined path from the root, for example Canvas.Panel.Title.
			return this.RecursiveParentString(cTransform.parent) + "." + cTransform.gameObject.name;
		}
		return cTransform.gameObject.name;
	}

	/// <summary>
	/// Stays -1 until a subclass Init maps the text to an ID.
	/// </summary>
	protected int MyStringID = -1;

	protected PLLang CurrentLanguage;
}

public class PLAutoText : PLAutoComponent
{
	public override void Init(PLLang curLang)
	{
		// The text is read here, so it must be assigned before Init is called.
		this.MyStringID = PLLocalize.Instance.GetMappedStringID_FromEnglish(this.text.text, this.text.text, this.GetContextString(), LocalizationStringType.E_INGAME);
		base.Init(curLang);
	}

	public override string GetContextString()
	{
		if (this.text != null)
		{
			return this.RecursiveParentString(this.text.transform);
		}
		return string.Empty;
	}

	public override bool OnLangChange(PLLang curLang)
	{
		if (base.OnLangChange(curLang))
		{
			if (this.text != null)
			{
				this.text.text = PLLocalize.Instance.GetLocalizedStringForID(this.MyStringID);
			}
			return true;
		}
		return false;
	}

	public Text text;
}

public class PLAutoUILabel : PLAutoComponent
{
	public override void Init(PLLang curLang)
	{
		this.MyStringID = PLLocalize.Instance.GetMappedStringID_FromEnglish(this.label.text, this.label.text, this.GetContextString(), LocalizationStringType.E_INGAME);
		base.Init(curLang);
	}

	public override string GetContextString()
	{
		if (this.label != null)
		{
			return this.RecursiveParentString(this.label.transform);
		}
		return string.Empty;
	}

	public override bool OnLangChange(PLLang curLang)
	{
		if (base.OnLangChange(curLang))
		{
			if (this.label != null)
			{
				this.label.text = PLLocalize.Instance.GetLocalizedStringForID(this.MyStringID);
			}
			return true;
		}
		return false;
	}

	public UILabel label;
}
