/*
 * Shows the abyss HUD canvas unless a video, the tab menu, the starmap or hidden UI is active. In
 * "SensorDish" or "Pilot" camera modes, it drives a row of signal bars toward uncaptured logs and
 * uncollected probe pickups. Each target's pull combines a distance falloff with alignment to the
 * facing direction. That pull bends an aggregate direction toward the target and adds to a total
 * strength clamped to 0–1.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class PLAbyssUI : MonoBehaviour
{
	private void Start()
	{
		this.MyCanvas = base.GetComponent<Canvas>();
	}

	private void Update()
	{
		this.MyCanvas.enabled = (!PLCameraSystem.Instance.IsVideoPlayer_Playing() && !PLTabMenu.Instance.TabMenuActive && !PLStarmap.Instance.IsActive && !PLInGameUI.Instance.UIIsHidden);
		if (PLEncounterManager.Instance.PlayerShip != null)
		{
			if (this.AbyssPS == null)
			{
				this.AbyssPS = PLAbyssShipInfo.Instance;
			}
			if (this.AbyssPS != null)
			{
				this.AbyssPS.GetDepth();
				string modeString = PLCameraSystem.Instance.GetModeString();
				PLGlobal.SafeGameObjectSetActive(this.SignalUIRoot, modeString == "SensorDish" || modeString == "Pilot");
				if (this.SignalUIRoot.activeSelf)
				{
					float num = 0f;
					Vector3 vector = this.AbyssPS.Exterior.transform.forward;
					Vector3 vector2 = this.AbyssPS.Exterior.transform.up;
					// In sensor dish mode, the dish's own rotation replaces the ship's facing.
					if (modeString == "SensorDish")
					{
						vector = (this.AbyssPS.SensorDishRotation * Vector3.forward).normalized;
						vector2 = (this.AbyssPS.SensorDishRotation * Vector3.up).normalized;
					}
					Vector3 vector3 = vector;
					foreach (PLAbyssLog plabyssLog in PLAbyssLog.All)
					{
						if (plabyssLog != null && !this.AbyssPS.IsLogOfIndex_Captured(plabyssLog.LogIndex))
						{
							Vector3 vector4 = plabyssLog.transform.position - this.AbyssPS.Exterior.transform.position;
							float num2 = Vector3.SqrMagnitude(vector4);
							// Range is 800 units (squared) times SignalMultiplier, with falloff
							// ((r² − d²) / r²)². For example, at 400 units with multiplier 1:
							// (640000 − 160000) / 640000 = 0.75, squared 0.5625; beyond range it
							// is 0.
							float num3 = 640000f * plabyssLog.SignalMultiplier;
							float num4 = num3 - Mathf.Clamp(num2, 0f, num3);
							num4 /= num3;
							num4 *= num4;
							vector4.Normalize();
							float num5 = Vector3.Dot(vector, vector4);
							// Only targets in front count. The fifth power of the cosine narrows
							// the cone, and squaring the strength in the lerp means weak targets
							// barely bend the direction.
							if (num5 > 0f)
							{
								float num6 = num5 * num5 * num5 * num5 * num5 * num4;
								vector3 = Vector3.Lerp(vector3, vector4, 0.7f * num6 * num6);
								num += num6;
							}
						}
					}
					foreach (PLProbePickup plprobePickup in PLGameStatic.Instance.m_AllProbePickups)
					{
						if (plprobePickup != null && !plprobePickup.PickedUp)
						{
							Vector3 vector5 = plprobePickup.transform.position - this.AbyssPS.Exterior.transform.position;
							float num7 = Vector3.SqrMagnitude(vector5);
							// Probes use a fixed 400-unit range, a sixth power and a weaker 0.4
							// lerp.
							float num8 = 160000f;
							float num9 = num8 - Mathf.Clamp(num7, 0f, num8);
							num9 /= num8;
							num9 *= num9;
							vector5.Normalize();
							float num10 = Vector3.Dot(vector, vector5);
							if (num10 > 0f)
							{
								float num11 = num10 * num10 * num10 * num10 * num10 * num10 * num9;
								vector3 = Vector3.Lerp(vector3, vector5, 0.4f * num11 * num11);
								num += num11;
							}
						}
					}
					num = Mathf.Clamp01(num);
					// Yaw between the facing and the bent direction, remapped to −180..180 and
					// sign-flipped when up points downward.
					Vector3 eulerAngles = (Quaternion.LookRotation(vector, vector2) * Quaternion.Inverse(Quaternion.LookRotation(vector3, vector2))).eulerAngles;
					if (eulerAngles.y > 180f)
					{
						eulerAngles.y -= 360f;
					}
					eulerAngles.y *= Mathf.Sign(Vector3.Dot(vector2, Vector3.up));
					int num12 = 0;
					foreach (Image image in this.SignalBars)
					{
						// Each bar gets a sine bump over its position, shifted by the yaw at 0.08
						// per degree and at most ±0.8. With yaw 0 and five bars the factors are 0,
						// 0.71, 1, 0.71, 0, peaking at the centre.
						float num13 = Mathf.Sin(Mathf.Clamp01((float)num12 / (float)(this.SignalBars.Length - 1) + Mathf.Clamp(eulerAngles.y * 0.08f, -0.8f, 0.8f)) * 3.1415927f);
						// Height scales with random jitter and the fourth power of total strength;
						// colour turns red as a bar nears full height.
						float num14 = UnityEngine.Random.Range(0.7f, 1f) * UnityEngine.Random.Range(0.7f, 1f) * num * num * num * num * num13 * num13;
						image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60f * num14);
						image.color = Color.Lerp(Color.white, Color.red, num14 * num14 * num14);
						num12++;
					}
					// Buffer rises while strength exceeds 0.5, falls while it is below 0.5, and
					// resets once it passes 1.
					this.BeaconBeepBuffer += Mathf.Clamp01(num - 0.5f) * Time.deltaTime;
					if (num < 0.5f)
					{
						this.BeaconBeepBuffer -= Time.deltaTime;
					}
					if (this.BeaconBeepBuffer > 1f)
					{
						this.BeaconBeepBuffer = 0f;
					}
				}
			}
		}
	}

	public Image PressureGauge;

	public Text DepthLabel;

	public GameObject SignalUIRoot;

	public Image FloodLevelFill;

	public Image[] SignalBars;

	private Canvas MyCanvas;

	private float BeaconBeepBuffer;

	private PLAbyssShipInfo AbyssPS;
}
