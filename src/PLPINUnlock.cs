/*
 * The master client picks a random PIN at start. The EnterPIN RPC unlocks the object when its
 * value matches, and the PIN and unlocked flag are streamed to other clients.
 */
using UnityEngine;

public class PLPINUnlock : PLMonoBehaviour
{
	public int NumberOfDigits = 8;

	private int PIN = -1;

	private bool m_IsUnlocked;

	protected override void Start()
	{
		base.Start();
		if (PhotonNetwork.isMasterClient && PIN == -1)
		{
			// With 8 digits the range is 0 to 99,999,999, because the int upper bound of
			// Random.Range is exclusive.
			PIN = Random.Range(0, Mathf.RoundToInt(Mathf.Pow(10f, NumberOfDigits)));
		}
	}

	public int GetNumberOfDigits()
	{
		return NumberOfDigits;
	}

	public int GetPIN()
	{
		return PIN;
	}

	public bool IsUnlocked()
	{
		return m_IsUnlocked;
	}

	public void Unlock()
	{
		m_IsUnlocked = true;
	}

	[PunRPC]
	public void EnterPIN(int inPIN)
	{
		if (inPIN == PIN)
		{
			Unlock();
		}
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(PIN);
			stream.SendNext(m_IsUnlocked);
			return;
		}
		PIN = (int)stream.ReceiveNext();
		// OR-ing keeps a client unlocked once it has been, even if a later packet says false.
		m_IsUnlocked |= (bool)stream.ReceiveNext();
	}
}
