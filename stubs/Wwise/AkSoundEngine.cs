// Stand-in for Wwise (AkSoundEngine): the sound engine's static calls. No sound bank is loaded, so posted events
// play nothing (AK_INVALID_PLAYING_ID) and their callbacks never come; the other calls are accepted.
using UnityEngine;

public partial class AkSoundEngine
{
	public const uint AK_INVALID_PLAYING_ID = 0;
	public const ulong AK_INVALID_GAME_OBJECT = ulong.MaxValue;

	// Wwise 2017.1 (major in the high 16 bits, minor in the low ones).
	public static uint GetMajorMinorVersion() => 2017u << 16 | 1u;

	public static ulong GetAkGameObjectID(GameObject gameObject) =>
		gameObject == null ? AK_INVALID_GAME_OBJECT : unchecked((ulong)gameObject.GetInstanceID());

	public static AKRESULT RegisterGameObj(GameObject gameObject) => AKRESULT.AK_Success;
	public static AKRESULT SetObjectPosition(GameObject gameObject, Transform transform) => AKRESULT.AK_Success;
	public static AKRESULT SetDefaultListeners(ulong[] in_pListenerObjs, uint in_uNumListeners) => AKRESULT.AK_Success;
	public static AKRESULT AddDefaultListener(GameObject in_listenerGameObj) => AKRESULT.AK_Success;

	public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID) => AK_INVALID_PLAYING_ID;

	public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID, uint in_uFlags,
		AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie) => AK_INVALID_PLAYING_ID;

	public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value) => AKRESULT.AK_Success;
	public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value, GameObject in_gameObjectID) => AKRESULT.AK_Success;
	public static AKRESULT SetState(string in_pszStateGroup, string in_pszState) => AKRESULT.AK_Success;
	public static AKRESULT SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, GameObject in_gameObjectID) => AKRESULT.AK_Success;
	public static void StopAll() { }
}
