/*
 * Drives an indicator light, a scrap counter text and a row of side lights from the server's
 * upgrade material count and the ship's last hull heal attempt times. Start shuffles the side
 * lights once, so Update later lights them in a random order. Each frame Update then picks a color
 * scheme and drains LitUpAmt_SideLights by the elapsed time, so any value it is given fades out
 * over seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PLHullHealSwitch : MonoBehaviour
{
	private void Start()
	{
		if (this.SideLights != null && this.SideLights.Length != 0)
		{
			// Eighty random swaps scramble the array in place; a swap may pick the same index
			// twice, which leaves it unchanged.
			for (int i = 0; i < 80; i++)
			{
				int indexA = UnityEngine.Random.Range(0, this.SideLights.Length);
				int indexB = UnityEngine.Random.Range(0, this.SideLights.Length);
				Light light = this.SideLights[indexB];
				this.SideLights[indexB] = this.SideLights[indexA];
				this.SideLights[indexA] = light;
			}
		}
	}

	protected virtual void Update()
	{
		if (this.ProcessedScrapText != null && PLServer.Instance != null)
		{
			this.ProcessedScrapText.text = PLServer.Instance.CurrentUpgradeMats.ToString();
		}
		if (PLServer.Instance != null && PLServer.Instance.CurrentUpgradeMats > 0)
		{
			if (this.OptionalShipInfo != null && Time.time - this.OptionalShipInfo.LastHullHealAttemptFailedTime < 1.5f)
			{
				// A failed attempt in the last 1.5 seconds blinks red for the first half of each
				// second and white for the second half.
				this.MyLight.color = ((Time.time % 1f < 0.5f) ? Color.red : Color.white);
				if (this.ProcessedScrapText != null)
				{
					this.ProcessedScrapText.color = this.MyLight.color;
				}
			}
			else
			{
				this.MyLight.color = Color.green;
				if (this.ProcessedScrapText != null)
				{
					this.ProcessedScrapText.color = Color.green;
				}
				int litCount = 0;
				Light[] sideLights = this.SideLights;
				for (int i = 0; i < sideLights.Length; i++)
				{
					Light light = sideLights[i];
					// A light is green while its position is below LitUpAmt_SideLights times the
					// count: with 0.5 and 8 lights, positions 0 to 3 are green and 4 to 7 white,
					// and a value at or below zero turns them all white.
					if ((float)litCount < this.LitUpAmt_SideLights * (float)this.SideLights.Length)
					{
						light.color = Color.green;
					}
					else
					{
						light.color = Color.white;
					}
					litCount++;
				}
			}
		}
		else
		{
			if (this.OptionalShipInfo != null && Time.time - this.OptionalShipInfo.LastHullHealAttemptSuccessTime < 2f)
			{
				this.MyLight.color = Color.white;
				if (this.ProcessedScrapText != null)
				{
					this.ProcessedScrapText.color = Color.white;
				}
			}
			else
			{
				this.MyLight.color = Color.red;
				if (this.ProcessedScrapText != null)
				{
					this.ProcessedScrapText.color = Color.red;
				}
			}
			foreach (Light light2 in this.SideLights)
			{
				if (this.OptionalShipInfo != null && Time.time - this.OptionalShipInfo.LastHullHealAttemptSuccessTime < 2f)
				{
					light2.color = ((Time.time % 1f < 0.5f) ? Color.blue : Color.cyan);
				}
				else if (UnityEngine.Random.value < 0.05f)
				{
					light2.color = Color.red;
				}
			}
		}
		this.LitUpAmt_SideLights -= Time.deltaTime;
	}

	public Light MyLight;

	public PLShipInfo OptionalShipInfo;

	public Light[] SideLights;

	public Text ProcessedScrapText;

	public float LitUpAmt_SideLights;
}
