/*
 * Base class for something the comms screen can hail. Each instance registers in a static list for
 * its lifetime. The master client numbers instances from a static counter, and other clients
 * receive that number through Photon serialization. Every frame, Update rebuilds the list of
 * offered choices from all choices, keeping only non-null, available ones. The dialogue-text and
 * line-visibility members return empty defaults that subclasses override.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLHailTarget : MonoBehaviour
{
	protected List<PLHailChoice> m_AllChoices = new List<PLHailChoice>();

	protected List<PLHailChoice> m_AvailableChoices = new List<PLHailChoice>();

	protected int HailTargetID = -1;

	public PLSensorObject SensorObject;

	public bool AvailableInWarp;

	private bool RecievedSerialize;

	/// <summary>
	/// Starts true, so DialogueHasBegun reports true unless a subclass changes it.
	/// </summary>
	protected bool abp = true;

	public bool HasBeenSelected;

	public int LineExpirationTimeServerMs;

	protected bool newLineFlag;

	private static int HailTargetCounter = 0;

	/// <summary>
	/// Static registry of live hail targets. Awake adds each instance once, and OnDestroy removes
	/// it.
	/// </summary>
	public static List<PLHailTarget> AllHailTargets = new List<PLHailTarget>();

	private void Awake()
	{
		if (!AllHailTargets.Contains(this))
		{
			AllHailTargets.Add(this);
		}
		if (PhotonNetwork.isMasterClient)
		{
			// Only the master client assigns IDs. Other clients keep -1 until
			// OnPhotonSerializeView delivers the master's value.
			HailTargetID = HailTargetCounter++;
		}
	}

	private void OnDestroy()
	{
		AllHailTargets.Remove(this);
	}

	public virtual bool IsLinePercentVisible(LineData line)
	{
		return false;
	}

	public virtual void MakeLinePercentVisible(LineData line)
	{
	}

	public virtual int GetLinePercentVisibleCount()
	{
		return 0;
	}

	public int GetHailTargetID()
	{
		return HailTargetID;
	}

	public bool DialogueHasBegun()
	{
		return abp;
	}

	public virtual void Start()
	{
		// Overrides any AvailableInWarp value set in the inspector with false.
		AvailableInWarp = false;
		PhotonView component = GetComponent<PhotonView>();
		if (component == null)
		{
			Debug.Log("ERROR: PLHailTarget has no PhotonView!");
		}
		else
		{
			// Unreliable synchronization makes Photon call OnPhotonSerializeView repeatedly, which
			// keeps the ID in step.
			component.synchronization = ViewSynchronization.Unreliable;
		}
	}

	public virtual void OnSelectedFromCommsScreen()
	{
		HasBeenSelected = true;
	}

	public virtual void Update()
	{
		UpdateAvailableChoicesList();
	}

	public virtual string GetName()
	{
		return SensorObject.GetName();
	}

	/// <summary>
	/// Reuses one list, clearing and refilling it. Callers holding the list from
	/// GetAvailableChoices see it change on each rebuild.
	/// </summary>
	public void UpdateAvailableChoicesList()
	{
		m_AvailableChoices.Clear();
		foreach (PLHailChoice allChoice in m_AllChoices)
		{
			if (allChoice != null && allChoice.IsAvailable)
			{
				m_AvailableChoices.Add(allChoice);
			}
		}
	}

	public virtual string GetCurrentDialogueText()
	{
		return "";
	}

	public virtual string GetCurrentDialogueLeft()
	{
		return GetCurrentDialogueText();
	}

	public virtual string GetCurrentDialogueRight()
	{
		return "";
	}

	/// <summary>
	/// Returns the live internal list, not a copy.
	/// </summary>
	public List<PLHailChoice> GetAvailableChoices()
	{
		return m_AvailableChoices;
	}

	protected virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Set on both send and receive, and not read anywhere in this class.
		RecievedSerialize = true;
		if (stream.isWriting)
		{
			stream.SendNext(HailTargetID);
		}
		else
		{
			HailTargetID = (int)stream.ReceiveNext();
		}
	}
}
