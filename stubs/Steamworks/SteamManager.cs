// Stand-in for Steamworks.NET's SteamManager component: made on first use, it initialises the API in Awake
// (which fails without a Steam client, so Initialized stays false).
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	static SteamManager s_instance;
	bool m_bInitialized;

	static SteamManager Instance => s_instance != null ? s_instance : new GameObject("SteamManager").AddComponent<SteamManager>();

	public static bool Initialized => Instance.m_bInitialized;

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		m_bInitialized = SteamAPI.Init();
	}
}
