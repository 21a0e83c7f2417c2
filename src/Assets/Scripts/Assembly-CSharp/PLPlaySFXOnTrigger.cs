/*
 * Posts a sound event when something enters the trigger of the first BoxCollider found on this
 * object or its children. Update keeps that collider enabled and set as a trigger while IsCollide
 * is false, and turns both off otherwise.
 */
using UnityEngine;
using UnityEngine.Playables;

public class PLPlaySFXOnTrigger : MonoBehaviour
{
	private void Start()
	{
		this.collider = base.GetComponentInChildren<BoxCollider>();
	}

	private void Update()
	{
		if (this.collider != null)
		{
			this.collider.enabled = !this.IsCollide;
			this.collider.isTrigger = !this.IsCollide;
		}
	}

	private void OnTriggerEnter(Collider trigger)
	{
		// An empty playEvent name means no sound is posted.
		if (this.playEvent != "")
		{
			PLMusic.PostEvent(this.playEvent, base.gameObject);
		}
	}

	public string playEvent = "";

	public BoxCollider collider;

	private bool IsCollide;
}
