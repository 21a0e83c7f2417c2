/*
 * Drives a door's animator and green lights every frame from two flags. The open flag comes from
 * an RPC and is replicated through Photon view serialization, and public calls switch on the
 * lights and start the gas particles.
 */
using UnityEngine;

public class PLLCContainmentDoor : PLMonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		this.Anim.SetBool("Open", this.IsOpen);
		foreach (Light light in this.GreenLights)
		{
			light.enabled = this.GreenLightsEnabled;
		}
	}

	[PunRPC]
	private void OpenNow()
	{
		this.IsOpen = true;
	}

	public void StartGasEffect()
	{
		foreach (ParticleSystem particleSystem in this.GasParticleSystems)
		{
			particleSystem.Play();
		}
	}

	public void GreenLightsOn()
	{
		this.GreenLightsEnabled = true;
	}

	public bool GetIsOpen()
	{
		return this.IsOpen;
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(this.IsOpen);
			return;
		}
		// OR-ing the received value means a false from the stream never closes a door that is
		// already open locally.
		this.IsOpen |= (bool)stream.ReceiveNext();
	}

	private bool IsOpen;

	public ParticleSystem[] GasParticleSystems;

	public Light[] GreenLights;

	public Animator Anim;

	private bool GreenLightsEnabled;
}
