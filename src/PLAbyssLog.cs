/*
 * An abyss log point. Every enabled log sits in the static All, sorted by GameObject name and
 * renumbered so LogIndex matches its position in that order. GetLogOfID looks a log up by that
 * index. Start localizes the name and pages, and Update tints the light a pulsing white-grey, or
 * green once the player ship reports that index captured.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLAbyssLog : MonoBehaviour
{
	private void Start()
	{
		this.MyLight = base.GetComponentInChildren<Light>();
		// Registers each English string for mapping, then replaces it with its localized text.
		PLLocalize.Instance.GetMappedStringID_FromEnglish(this.DisplayName, this.DisplayName, "", LocalizationStringType.E_INGAME);
		this.DisplayName = PLLocalize.Localize(this.DisplayName, false);
		for (int i = 0; i < this.ContentByPage.Length; i++)
		{
			PLLocalize.Instance.GetMappedStringID_FromEnglish(this.ContentByPage[i], this.ContentByPage[i], "", LocalizationStringType.E_INGAME);
			this.ContentByPage[i] = PLLocalize.Localize(this.ContentByPage[i], false);
		}
	}

	private void Update()
	{
		if (this.AbyssPS == null)
		{
			this.AbyssPS = (PLEncounterManager.Instance.PlayerShip as PLAbyssShipInfo);
		}
		if (this.MyLight != null && this.AbyssPS != null)
		{
			// Pulses between white and grey about once a second (the sine of 6t). The light eases
			// toward that colour at 2 times deltaTime per frame.
			Color b = Color.Lerp(Color.white, Color.gray, Mathf.Sin(Time.time * 6f) * 0.5f + 0.5f);
			if (this.AbyssPS.IsLogOfIndex_Captured(this.LogIndex))
			{
				b = Color.green;
			}
			this.MyLight.color = Color.Lerp(this.MyLight.color, b, Time.deltaTime * 2f);
		}
	}

	private void OnEnable()
	{
		PLAbyssLog.All.Add(this);
		// Re-sorting on every enable makes each index follow name order, not enable order.
		PLAbyssLog.All.Sort((PLAbyssLog a, PLAbyssLog b) => a.gameObject.name.CompareTo(b.gameObject.name));
		for (int i = 0; i < PLAbyssLog.All.Count; i++)
		{
			PLAbyssLog.All[i].LogIndex = (byte)i;
		}
	}

	public static PLAbyssLog GetLogOfID(byte logIndex)
	{
		// Linear scan; returns null when no enabled log has that index.
		using (List<PLAbyssLog>.Enumerator enumerator = PLAbyssLog.All.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PLAbyssLog plabyssLog = enumerator.Current;
				if (plabyssLog.LogIndex == logIndex)
				{
					return plabyssLog;
				}
			}
		}
		return null;
	}

	private void OnDisable()
	{
		PLAbyssLog.All.Remove(this);
		// Renumbers the rest so indices stay contiguous from zero after a removal.
		for (int i = 0; i < PLAbyssLog.All.Count; i++)
		{
			PLAbyssLog.All[i].LogIndex = (byte)i;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(base.transform.position, PLAbyssLog.RadiusActivation);
	}

	public static List<PLAbyssLog> All = new List<PLAbyssLog>();

	public string DisplayName;

	[TextArea(8, 20)]
	public string[] ContentByPage;

	[HideInInspector]
	public byte LogIndex;

	public static float RadiusActivation = 90f;

	private Light MyLight;

	public float SignalMultiplier = 1f;

	private PLAbyssShipInfo AbyssPS;
}
