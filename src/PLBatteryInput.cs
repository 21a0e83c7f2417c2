/*
 * Shows a networked on/off status as a green or red light. Each instance is listed in All while it
 * exists. The status travels as a single bool through Photon view serialization.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLBatteryInput : PLMonoBehaviour
{
	public static List<PLBatteryInput> All = new List<PLBatteryInput>();

	public Light StatusLight;

	public bool CurrentStatus;

	private void Start()
	{
		All.Add(this);
	}

	private void OnDestroy()
	{
		All.Remove(this);
	}

	private void Update()
	{
		if (CurrentStatus)
		{
			StatusLight.color = Color.green;
		}
		else
		{
			StatusLight.color = Color.red;
		}
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(CurrentStatus);
		}
		else
		{
			CurrentStatus = (bool)stream.ReceiveNext();
		}
	}
}
