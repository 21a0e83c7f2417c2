/*
 * Turns a station's child lights on or off from a powered flag that only the Photon master client
 * can set and that is streamed to other clients.
 */
using System;
using UnityEngine;

public class PLPoweredStation : PLMonoBehaviour
{
	private bool m_IsPowered = true;

	private Light[] Lights;

	/// <summary>
	/// Holds each light's enabled state as captured in Start, so restoring power relights only the
	/// lights that were on.
	/// </summary>
	private bool[] Lights_Status;

	public bool IsPowered
	{
		get
		{
			return m_IsPowered;
		}
		set
		{
			if (PhotonNetwork.isMasterClient)
			{
				m_IsPowered = value;
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		Lights = base.gameObject.GetComponentsInChildren<Light>(includeInactive: true);
		Lights_Status = new bool[Lights.Length];
		for (int i = 0; i < Lights.Length; i++)
		{
			Lights_Status[i] = Lights[i].enabled;
		}
	}

	protected override void Update()
	{
		base.Update();
		for (int i = 0; i < Lights.Length; i++)
		{
			Lights[i].enabled = Lights_Status[i] && IsPowered;
		}
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(IsPowered);
			return;
		}
		// A received value that is not a bool is ignored, and the previous state is kept.
		try
		{
			m_IsPowered = (bool)stream.ReceiveNext();
		}
		catch (InvalidCastException)
		{
		}
	}
}
