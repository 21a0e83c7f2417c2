/*
 * Pulses this object's flare, in play mode and in the editor, by moving its global scale along a
 * sine wave between 280 and 320.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PLPulsar : MonoBehaviour
{
	private void Start()
	{
		this.m_ProFlare = base.GetComponent<ProFlare>();
	}

	private void Update()
	{
		this.m_ProFlare.GlobalScale = 300f + 20f * Mathf.Sin(Time.time * 2f);
	}

	public ProFlare m_ProFlare;
}
