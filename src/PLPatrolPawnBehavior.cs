/*
 * The InformMasterClientOfChat RPC stamps the current time as this object's dialogue actor's last
 * active time, if such an actor exists.
 */
using UnityEngine;

public class PLPatrolPawnBehavior : MonoBehaviour
{
	private PLDialogueActorInstance DialogueActorInstance;

	private void Start()
	{
		DialogueActorInstance = GetComponent<PLDialogueActorInstance>();
	}

	[PunRPC]
	private void InformMasterClientOfChat()
	{
		if (DialogueActorInstance != null)
		{
			DialogueActorInstance.LastDialogueActorIsActiveTime = Time.time;
		}
	}
}
