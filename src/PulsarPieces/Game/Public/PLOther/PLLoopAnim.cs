/*
 * Replays the attached Animation's default clip every LoopTime seconds, from a coroutine started
 * each time the component is enabled.
 */
using System.Collections;
using UnityEngine;

public class PLLoopAnim : MonoBehaviour
{
	public float LoopTime;

	private void OnEnable()
	{
		base.StartCoroutine(this.RepeatAnimTimer());
	}

	private IEnumerator RepeatAnimTimer()
	{
		while (base.gameObject != null)
		{
			yield return new WaitForSeconds(this.LoopTime);
			base.GetComponent<Animation>().Play();
		}
		yield break;
	}
}
