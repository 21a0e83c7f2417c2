/*
 * Holds one AudioListener reference, settable in the Unity inspector or by code.
 */
using UnityEngine;

public class PLGameOverCamera : MonoBehaviour
{
	public AudioListener MyAudioListener;
}
