/*
 * Destroys its own object once it has lived longer than SoundTime, unless Looped is set.
 */
using UnityEngine;

public class PLAudioSource : MonoBehaviour
{
	private float m_LifeTime;

	public bool Looped;

	public float SoundTime;

	private void Start()
	{
	}

	private void Update()
	{
		m_LifeTime += Time.deltaTime;
		if (!Looped && m_LifeTime > SoundTime)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
