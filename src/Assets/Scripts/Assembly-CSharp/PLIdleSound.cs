/*
 * Plays the configured start event through PLMusic whenever this object is enabled and the stop
 * event when it is disabled or destroyed, skipping whichever event name is left empty.
 */
using UnityEngine;

public class PLIdleSound : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
		if (this.startIdleSound != "")
		{
			PLMusic.PostEvent(this.startIdleSound, base.gameObject);
		}
	}

	private void OnDisable()
	{
		if (this.stopIdleSound != "")
		{
			PLMusic.PostEvent(this.stopIdleSound, base.gameObject);
		}
	}

	private void OnDestroy()
	{
		if (this.stopIdleSound != "")
		{
			PLMusic.PostEvent(this.stopIdleSound, base.gameObject);
		}
	}

	public string startIdleSound = "";

	public string stopIdleSound = "";
}
