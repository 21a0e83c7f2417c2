/*
 * Static wrapper that exposes the SteamVR active and enabled flags and keeps a static Instance
 * reference.
 */
using UnityEngine;
using Valve.VR;

public class PLSteamVR_AllPlatforms
{
	public static PLSteamVR_AllPlatforms Instance;

	public static bool XRSettingsenabled;

	private void Awake()
	{
		PLSteamVR_AllPlatforms.Instance = this;
	}

	public static bool active
	{
		get
		{
			return SteamVR.active;
		}
	}

	public static bool enabled
	{
		get
		{
			return SteamVR.enabled;
		}
	}
}
