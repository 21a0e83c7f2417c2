/*
 * Serializable records that pair a light or renderer with a minimum quality level, along with an
 * on-ship flag or the light's original shadow mode.
 */
using System;
using UnityEngine;

[Serializable]
public class QualityLightInfo
{
	public Light light;

	public LightShadows originalShadows;

	public int shadowMinLevel = 2;
}
[Serializable]
public class DisableLightInfo
{
	public Light light;

	public bool isOnShip;

	public int minQualityLevel;
}
[Serializable]
public class DisableObjectInfo
{
	public int minQualityLevel;

	public Renderer myRenderer;

	public bool isOnShip;
}
