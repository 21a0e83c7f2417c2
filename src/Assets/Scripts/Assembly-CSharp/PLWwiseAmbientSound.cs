/*
 * Posts a start event on this object in Start, and posts a stop event when the object is disabled
 * or destroyed. Either post is skipped when its event name is empty.
 */
using UnityEngine;
using UnityEngine.Playables;

public class PLWwiseAmbientSound : MonoBehaviour
{
	private void Start()
	{
		if (this.m_PlayEvent != "")
		{
			PLMusic.PostEvent(this.m_PlayEvent, base.gameObject);
		}
	}

	private void OnDestroy()
	{
		if (this.m_StopEvent != "")
		{
			PLMusic.PostEvent(this.m_StopEvent, base.gameObject);
		}
	}

	/// <summary>
	/// Destroying an active object runs OnDisable before OnDestroy, so the stop event can be posted
	/// twice.
	/// </summary>
	private void OnDisable()
	{
		if (this.m_StopEvent != "")
		{
			PLMusic.PostEvent(this.m_StopEvent, base.gameObject);
		}
	}

	[SerializeField]
	private string m_PlayEvent = "";

	[SerializeField]
	private string m_StopEvent = "";
}
