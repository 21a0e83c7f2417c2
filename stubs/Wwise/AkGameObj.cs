// Stand-in for Wwise: AkGameObj, AkAudioListener and the game object's listener list (ids of the listeners
// it was given, by their Wwise game object id).
using System.Collections.Generic;
using UnityEngine;

public class AkGameObj : MonoBehaviour
{
	public AkGameObjListenerList m_listeners = new AkGameObjListenerList();

	public AkGameObjListenerList GetListeners() => m_listeners;

	public void AddListener(AkAudioListener listener) => m_listeners.Add(listener);
}

public class AkAudioListener : MonoBehaviour
{
	public ulong GetAkGameObjectID() => AkSoundEngine.GetAkGameObjectID(gameObject);
}

[System.Serializable]
public class AkGameObjListenerList
{
	public bool useDefaultListeners = true;
	AkGameObj gameObj;
	readonly List<ulong> listenerIdList = new List<ulong>();

	public void Init(AkGameObj akGameObj) => gameObj = akGameObj;

	public void SetUseDefaultListeners(bool useDefault) => useDefaultListeners = useDefault;

	public List<ulong> GetListenerIdsList() => listenerIdList;

	/// <summary>
	/// Unlike Wwise's, this never passes the new listener to the sound engine.
	/// </summary>
	public bool Add(AkAudioListener listener)
	{
		if (listener == null) return false;
		ulong id = listener.GetAkGameObjectID();
		if (listenerIdList.Contains(id)) return false;
		listenerIdList.Add(id);
		return true;
	}
}
