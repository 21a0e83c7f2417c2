/*
 * Holds a visual object and a particle system; Start and Update are empty.
 */
using UnityEngine;

public class PLAbyssCapturedCreature : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public GameObject Visual;

	public ParticleSystem EffectPS;
}
