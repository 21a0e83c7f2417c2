using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Desc: The game's dropdown widget: a list of options, the chosen index, the caption showing it, and the change event.
public class PLUI_Dropdown : Selectable
{
	public class OptionData
	{
		public string text;

		// what the option stands for when it differs from its shown text (e.g. a device id, "" for the default)
		public string value;

		public OptionData(string inText, string inValue)
		{
			text = inText;
			value = inValue;
		}
	}

	[Serializable]
	public class DropdownEvent : UnityEvent<int>
	{
	}

	public Text captionText;

	public List<OptionData> options = new List<OptionData>();

	public DropdownEvent onValueChanged = new DropdownEvent();

	private int m_Value;

	public int value
	{
		get
		{
			return m_Value;
		}
		set
		{
			int newValue = Mathf.Clamp(value, 0, Mathf.Max(options.Count - 1, 0));
			if (newValue == m_Value)
			{
				return;
			}
			m_Value = newValue;
			RefreshShownValue();
			onValueChanged.Invoke(m_Value);
		}
	}

	public void ClearOptions()
	{
		options.Clear();
		m_Value = 0;
		RefreshShownValue();
	}

	public void RefreshShownValue()
	{
		if (captionText != null)
		{
			captionText.text = m_Value < options.Count ? options[m_Value].text : "";
		}
	}
}
