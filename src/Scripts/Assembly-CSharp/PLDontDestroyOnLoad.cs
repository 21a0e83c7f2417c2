/*
 * Keeps its whole GameObject alive across scene loads from Awake on.
 */
using System;
using UnityEngine;

public class PLDontDestroyOnLoad : MonoBehaviour
{
	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}
}
