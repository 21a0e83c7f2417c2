using UnityEngine;
using UnityEngine.EventSystems;

// Token: 0x02000A43 RID: 2627
public class PLAcademyLever : MonoBehaviour
{
    // Token: 0x1700099E RID: 2462
    // (get) Token: 0x0600475F RID: 18271 RVA: 0x00025989 File Offset: 0x00023B89
    // (set) Token: 0x06004760 RID: 18272 RVA: 0x00025991 File Offset: 0x00023B91
    public bool ShouldBeUp
    {
        get
        {
            return this.m_ShouldBeUp;
        }
        set
        {
            // The setter only changes the wanted state. Update plays the animation on the next
            // frame.
            this.m_ShouldBeUp = value;
        }
    }

    // Token: 0x06004761 RID: 18273 RVA: 0x002788C0 File Offset: 0x00026AC0
    private void Update()
    {
        // The lever can only be used from less than 5 units away (square distance below 25), and
        // only with a hit within 8 units along the ray.
        if (PLNetworkManager.Instance.MyLocalPawn != null && PLNetworkManager.Instance.MyLocalPawn.PawnCamera != null && Vector3.SqrMagnitude(PLNetworkManager.Instance.MyLocalPawn.transform.position - base.transform.position) < 25f)
        {
            RaycastHit raycastHit = default(RaycastHit);
            Ray ray;
            if (PLSteamVR_AllPlatforms.XRSettingsenabled)
            {
                ray = new Ray(PLTabMenu.Instance.vrInputModule.rayTransform.position, PLTabMenu.Instance.vrInputModule.rayTransform.forward);
            }
            else
            {
                ray = PLCameraSystem.GetACamera().ScreenPointToRay(PLStandaloneInputModule.Instance.GetUpdatedMousePosition(true));
            }
            if (this.BoxCollider.Raycast(ray, out raycastHit, 8f))
            {
                if (PLSteamVR_AllPlatforms.XRSettingsenabled)
                {
                    OVRGazePointer.instance.SetCursorStartDest(Vector3.zero, raycastHit.point, raycastHit.normal);
                    OVRGazePointer.instance.RequestShow();
                }
                // The lever toggles when the click is released, and presses closer together than
                // 0.25 s are ignored.
                if (PLInput.Instance.GetButtonUp(PLInputBase.EInputActionName.EInput_Click) && Time.time - this.LastSwitchPulledTime > 0.25f)
                {
                    this.LastSwitchPulledTime = Time.time;
                    this.m_ShouldBeUp = !this.m_ShouldBeUp;
                }
            }
        }
        // IsUp follows the animation state, so the animation plays only when the wanted state
        // differs. Both start true, so nothing plays at start.
        if (!this.m_ShouldBeUp)
        {
            if (this.IsUp)
            {
                this.IsUp = false;
                // Going down plays forward from the start. Going up plays backward from the end.
                base.GetComponent<Animation>()[this.AnimationName].speed = 1f;
                base.GetComponent<Animation>()[this.AnimationName].time = 0f;
                this.MyAnimation.Play(this.AnimationName);
                return;
            }
        }
        else if (!this.IsUp)
        {
            this.IsUp = true;
            base.GetComponent<Animation>()[this.AnimationName].speed = -1f;
            base.GetComponent<Animation>()[this.AnimationName].time = base.GetComponent<Animation>()[this.AnimationName].length;
            base.GetComponent<Animation>().Play(this.AnimationName);
        }
    }

    // Token: 0x0400420E RID: 16910
    public PLShipInfo MyShipInfo;

    // Token: 0x0400420F RID: 16911
    public Animation MyAnimation;

    // Token: 0x04004210 RID: 16912
    public BoxCollider BoxCollider;

    // Token: 0x04004211 RID: 16913
    public PLAcademy MyAcademy;

    // Token: 0x04004212 RID: 16914
    private float LastSwitchPulledTime;

    // Token: 0x04004213 RID: 16915
    private bool m_ShouldBeUp = true;

    // Token: 0x04004214 RID: 16916
    private bool IsUp = true;

    // Token: 0x04004215 RID: 16917
    public string AnimationName;
}

// Token: 0x02000A48 RID: 2632
public class PLAcademyTest_PilotCollider : MonoBehaviour
{
    // Token: 0x06004765 RID: 18277 RVA: 0x00278C38 File Offset: 0x00276E38
    private void OnCollisionEnter(Collision collision)
    {
        PLShipInfoBase componentInParent = collision.collider.GetComponentInParent<PLShipInfoBase>();
        // Only the first ship to collide is taken. Later hits are ignored until the fade callback
        // clears the field.
        if (componentInParent != null && this.TargetShipToMove == null)
        {
            this.TargetShipToMove = componentInParent;
            PLLoader.Instance.LoadThis(new PLLoadRequest(new CustomRequestExecuteFuntion(this.MoveShipViaFade), 0, 0));
        }
    }

    // Token: 0x06004766 RID: 18278 RVA: 0x00025A54 File Offset: 0x00023C54
    public void MoveShipViaFade(int data0, int data1)
    {
        if (this.TargetShipToMove != null)
        {
            this.TargetShipToMove.ExteriorRigidbody.MovePosition(new Vector3(513.3f, 0f, 0f));
        }
        // The field is cleared even if the ship is gone, so the next collision can start a new
        // move.
        this.TargetShipToMove = null;
    }

    // Token: 0x0400424B RID: 16971
    private PLShipInfoBase TargetShipToMove;
}

// Token: 0x02000A49 RID: 2633
public class PLAcademy_ShootingTarget : MonoBehaviour
{
    // Token: 0x0600476D RID: 18285 RVA: 0x00025890 File Offset: 0x00023A90
    private void Start()
    {
        this.startingPos = base.transform.position;
        PLDamageablePlanetObject component = base.GetComponent<PLDamageablePlanetObject>();
        if (component != null)
        {
            // The post-increment gives each target its own combat ID.
            component.CombatTargetID = PLServer.Instance.PawnBaseIDCounter++;
        }
    }

    // Token: 0x0600476E RID: 18286 RVA: 0x00278EA0 File Offset: 0x002770A0
    private void Update()
    {
        // The target moves around its start position with a period of about 6.28 s. For example,
        // with Sin (1,0,0) and Cos (0,1,0) it traces a circle of radius 1.
        base.transform.position = this.startingPos + (Mathf.Sin(Time.time) * this.SinMultiplier + Mathf.Cos(Time.time) * this.CosMultiplier);
    }

    // Token: 0x0400426D RID: 17005
    public Vector3 SinMultiplier;

    // Token: 0x0400426E RID: 17006
    public Vector3 CosMultiplier;

    // Token: 0x0400426F RID: 17007
    private Vector3 startingPos;
}
