using UnityEngine;

// Token: 0x020007E6 RID: 2022
public class PLElevatorControl : MonoBehaviour
{
	// Token: 0x06003A8A RID: 14986 RVA: 0x00179178 File Offset: 0x00177378
	private void Start()
	{
		this.networkManager = GameObject.Find("PLNetworkManager").GetComponent<PLNetworkManager>();
	}

	// Token: 0x06003A8B RID: 14987 RVA: 0x0017918C File Offset: 0x0017738C
	private void Update()
	{
		Vector3 forward = this.networkManager.MyLocalPawn.PawnCamera.transform.forward;
		Vector3 position = this.networkManager.MyLocalPawn.PawnCamera.transform.position;
		RaycastHit raycastHit;
		// This acts on release of the Action button. The raycast reaches 50 units from the pawn
		// camera, and only a hit on this object's own collider counts.
		if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.Action) && Physics.Raycast(new Ray(position, forward), out raycastHit, 50f, 131072) && raycastHit.collider == base.GetComponent<Collider>())
		{
			if (this.Toggle)
			{
				// In toggle mode, a target of 0 becomes 1 and any other target becomes 0. For
				// example, 2 becomes 0.
				if (this.MyElevator.TargetFloor == 0)
				{
					this.MyElevator.TargetFloor = 1;
					return;
				}

				this.MyElevator.TargetFloor = 0;
				return;
			}
			// TargetFloor is set locally here, with no RPC.
			this.MyElevator.TargetFloor = this.MyFloor;
		}
	}

	// Token: 0x040054A7 RID: 21671
	public PLElevator MyElevator;

	// Token: 0x040054A8 RID: 21672
	public int MyFloor;

	// Token: 0x040054A9 RID: 21673
	public bool Toggle;

	// Token: 0x040054AA RID: 21674
	private PLNetworkManager networkManager;
}
