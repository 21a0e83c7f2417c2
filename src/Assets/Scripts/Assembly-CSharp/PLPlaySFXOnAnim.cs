/*
 * Forwards a sound event name to PLMusic.PostEvent, using this GameObject as the emitter.
 */
using UnityEngine;
using UnityEngine.Playables;

public class PLPlaySFXOnAnim : MonoBehaviour
{
	public void PlaySFX(string inEvent)
	{
		PLMusic.PostEvent(inEvent, base.gameObject);
	}
}
