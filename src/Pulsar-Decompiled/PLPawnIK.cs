/*
 * Drives FinalIK full-body and look-at IK for one pawn, on top of its Animator. Start captures the
 * original effector and look-at targets and hooks two solver callbacks. Each LateUpdate computes
 * how far the pawn looks down, decays shot recoil, and aims the look-at target at a dice-game turn
 * player or a nearby visible pawn. It also blends the upper-body animator layer and sets effector
 * and bend weights, and picks the right-to-left-hand offset. During the FBBIK solve,
 * OnPreIKReadPose places the right-hand target from the active item's AnimID, and OnPostIKUpdate
 * pins the left hand to the solved right hand using that offset.
 */
using System;
using RootMotion.FinalIK;
using UnityEngine;

public class PLPawnIK : MonoBehaviour
{
    public PLPawn MyPawn;
    public Animator MyAnimator;
    public FullBodyBipedIK MyFBBIK;
    /// <summary>
    /// Its solver target is swapped between OriginalLookAtIK_Target and CameraLookAtTransform each
    /// LateUpdate, and its enabled flag is driven by IKUpdate.
    /// </summary>
    public LookAtIK LookAtIK;
    public GameObject VRRightHandAnchor;
    public GameObject VRLeftHandAnchor;
    public GameObject VRHeadAnchor;
    public GameObject VRRightHandTarget;
    public GameObject VRLeftHandTarget;
    public GameObject VRHeadTarget;
    public Transform RightHandJoint;
    /// <summary>
    /// Captured in Start so LateUpdate can restore the look-at target after CameraLookAtTransform
    /// has replaced it.
    /// </summary>
    public Transform OriginalLookAtIK_Target;
    /// <summary>
    /// Set in LateUpdate and read by IKUpdate, so IKUpdate acts on the value from the latest
    /// LateUpdate.
    /// </summary>
    private bool LookAtIKEnabled;
    private Vector3 lookAtTarget_OriginalLocalPos;
    public Transform AimIK_AimTransform;
    /// <summary>
    /// Recoil amount: OnPreIKReadPose pushes the right hand back by six times this, capped at 0.3,
    /// and LateUpdate decays it toward zero.
    /// </summary>
    public float ShotFeedbackAmt;
    /// <summary>
    /// Written to animator layer 1 on controllers with three or fewer layers.
    /// </summary>
    private float itemLayerWeightCurrent;
    private float upperAnimLayerWeightCurrent;
    /// <summary>
    /// Chosen each LateUpdate from the Gun_, Scanner_ or TwoHandedGun_ pair below, and read by
    /// OnPostIKUpdate in the right hand's local space.
    /// </summary>
    private Vector3 diffPos_RightToLeftHand;
    private Quaternion diffRot_RightToLeftHand;
    public Vector3 Gun_diffPos_RightToLeftHand;
    public Quaternion Gun_diffRot_RightToLeftHand;
    public Vector3 Scanner_diffPos_RightToLeftHand;
    public Quaternion Scanner_diffRot_RightToLeftHand;
    public Vector3 Scanner_Anims_RightHandOffset;
    public Vector3 Scanner_Anims_RightHandOffset_LocalRot;
    public Vector3 Scanner_Anims_RightHandOffset_LOOKINGDOWN;
    public Vector3 Scanner_Anims_RightHandOffset_LocalRot_LOOKINGDOWN;
    public Vector3 TwoHandedGun_diffPos_RightToLeftHand;
    public Quaternion TwoHandedGun_diffRot_RightToLeftHand;
    public Vector3 TwoHanded_Anims_RightHandOffset;
    public Vector3 TwoHanded_Anims_RightHandOffset_Rot;
    public Vector3 TwoHanded_Anims_RightHandOffset_LOOKINGDOWN_THIRDPERSON;
    public Vector3 TwoHanded_Anims_RightHandOffset_Rot_LOOKINGDOWN_THIRDPERSON;
    public Vector3 TwoHanded_Anims_RightHandOffset_LOCALPAWN;
    public Transform CameraLookAtTransform;
    /// <summary>
    /// Despite the name, Start assigns the pawn's camera transform here, so two-handed offsets are
    /// measured in the camera's frame.
    /// </summary>
    public Transform ChestJoint;
    /// <summary>
    /// When true, the local pawn takes the third-person placement for AnimID 4 instead of the
    /// eye-anchor placement.
    /// </summary>
    public bool RunLookAt_RightHandRotationOverride_OnLocalPawn;
    /// <summary>
    /// Right-hand target's local pose captured in Start. Items other than AnimID 3 and 4 snap back
    /// to it, and AnimID 4 on the local pawn reuses the rotation.
    /// </summary>
    private Vector3 rightHandEffector_OriginalLocalPos;
    private Quaternion rightHandEffector_OriginalLocalRot;
    /// <summary>
    /// Value CurrentSlowHandIKWeight chases at rate 5 per second. LateUpdate pulls this back toward
    /// 1 at rate 1 per second, so a lower value written here only dips hand IK for a while.
    /// </summary>
    public float TargetSlowHandIKWeight;
    private float m_CurrentSlowHandIKWeight;
    /// <summary>
    /// Kept across frames: it is re-picked only on random frames, and tracking holds in between.
    /// </summary>
    private PLPawn closestPawn_AutoLookAt;
    /// <summary>
    /// 0 when level or looking up, rising to 1 at 90 degrees down. Scales the LOOKINGDOWN offsets
    /// and the two-handed body weight.
    /// </summary>
    private float lookingDownAlpha;
	public float CurrentSlowHandIKWeight
	{
		get {return m_CurrentSlowHandIKWeight;}
		set {m_CurrentSlowHandIKWeight = value;}
	}
	/// <summary>
	/// Start overwrites any inspector values of the offset fields below, so editing them in the
	/// inspector has no effect.
	/// </summary>
	private void Start()
    {
        MyAnimator.SetLayerWeight(1, 1f);
        Gun_diffPos_RightToLeftHand = new Vector3(0.03661f, -0.06913f, -0.02936f);
        Gun_diffRot_RightToLeftHand = new Quaternion(0.06996f, -0.37226f, 0.897365f, -0.2264f);
        Scanner_diffPos_RightToLeftHand = new Vector3(0.37f, -0.38f, -0.05f);
        Scanner_diffRot_RightToLeftHand = new Quaternion(-0.17f, -0.09f, 0.8f, -0.52f);
        Scanner_Anims_RightHandOffset = new Vector3(0.27f, -0.35f, 0.42f);
        Scanner_Anims_RightHandOffset_LocalRot = new Vector3(-127.6f, 191.6f, 42.2f);
        Scanner_Anims_RightHandOffset_LOOKINGDOWN = new Vector3(0.018f, 0.3f, -0.03f);
        Scanner_Anims_RightHandOffset_LocalRot_LOOKINGDOWN = new Vector3(28.7f, 35.2f, -44.7f);
        TwoHandedGun_diffPos_RightToLeftHand = new Vector3(0.21f, -0.06913f, -0.02936f);
        TwoHandedGun_diffRot_RightToLeftHand = new Quaternion(0.06996f, -0.71f, 0.897365f, -0.2264f);
        TwoHanded_Anims_RightHandOffset = new Vector3(0.4f, -0.5f, 0.05f);
        TwoHanded_Anims_RightHandOffset_Rot = new Vector3(-74.14f, -117.67f, 36.3f);
        TwoHanded_Anims_RightHandOffset_LOOKINGDOWN_THIRDPERSON = new Vector3(-0.1f, 0f, 0.05f);
        TwoHanded_Anims_RightHandOffset_Rot_LOOKINGDOWN_THIRDPERSON = new Vector3(-87.2f, 21.7f, -52.9f);
        TwoHanded_Anims_RightHandOffset_LOCALPAWN = new Vector3(0.19f, -0.26f, 0.18f);
        if (LookAtIK != null)
        {
            OriginalLookAtIK_Target = LookAtIK.solver.target;
            LookAtIK.enabled = true;
        }
        if (MyFBBIK != null)
        {
            RightHandJoint = MyFBBIK.references.rightHand;
            IKSolverFullBodyBiped solver = MyFBBIK.solver;
            // The solver now calls OnPostIKUpdate after each solve and OnPreIKReadPose before it
            // reads the pose. IKUpdate calls the same pair by hand around a manual solve.
            solver.OnPostUpdate = (IKSolver.UpdateDelegate)Delegate.Combine(solver.OnPostUpdate, new IKSolver.UpdateDelegate(OnPostIKUpdate));
            IKSolverFullBodyBiped solver2 = MyFBBIK.solver;
            solver2.OnPreRead = (IKSolver.UpdateDelegate)Delegate.Combine(solver2.OnPreRead, new IKSolver.UpdateDelegate(OnPreIKReadPose));
            ChestJoint = MyPawn.PawnCamera;
            // Saved before any frame moves the target, so the untouched pose can be restored for
            // ordinary items.
            rightHandEffector_OriginalLocalPos = MyFBBIK.solver.rightHandEffector.target.localPosition;
            rightHandEffector_OriginalLocalRot = MyFBBIK.solver.rightHandEffector.target.localRotation;
            this.MyFBBIK.enabled = true;
        }
        // Resting look-at point, 5 units along local z in the target's parent frame. The auto
        // look-at also lerps back to it.
        lookAtTarget_OriginalLocalPos = new Vector3(0f, 0f, 5f);
    }
    /// <summary>
    /// The left-hand target follows wherever the solver just placed the right hand, offset by
    /// diffPos/diffRot in the right hand's local frame. The left hand therefore stays attached to
    /// the held item.
    /// </summary>
    private void OnPostIKUpdate()
    {
        MyFBBIK.solver.leftHandEffector.target.position = RightHandJoint.TransformPoint(diffPos_RightToLeftHand);
        MyFBBIK.solver.leftHandEffector.target.rotation = RightHandJoint.rotation * diffRot_RightToLeftHand;
    }
    private void OnPreIKReadPose()
    {
        // Set only on the third-person AnimID 4 path, which uses the aimed pose without recoil
        // offset.
        bool flag = false;
        if (MyPawn.MyPlayer != null && MyPawn.MyPlayer.MyInventory != null && MyPawn.MyPlayer.MyInventory.ActiveItem != null)
        {
            if (MyPawn.MyPlayer.MyInventory.ActiveItem.AnimID == 4)
            {
                // Smoothed yaw change becomes a small x-axis Euler tilt of the hand. For example,
                // a y delta of 50 gives 0.1 degrees.
                Vector3 vector = new Vector3(MyPawn.DeltaEulerAngleSmooth.y, 0f, 0f) * 0.002f;
                if (MyPawn != PLNetworkManager.Instance.MyLocalPawn || this.RunLookAt_RightHandRotationOverride_OnLocalPawn)
                {
                    // Look-down adds to the third-person offsets linearly: at lookingDownAlpha
                    // 0.5, half of each LOOKINGDOWN vector is added.
                    Vector3 b = this.TwoHanded_Anims_RightHandOffset_LOOKINGDOWN_THIRDPERSON * this.lookingDownAlpha;
                    Vector3 b2 = this.TwoHanded_Anims_RightHandOffset_Rot_LOOKINGDOWN_THIRDPERSON * this.lookingDownAlpha;
                    this.MyFBBIK.solver.rightHandEffector.target.position = this.ChestJoint.TransformPoint(this.TwoHanded_Anims_RightHandOffset + b);
                    this.MyFBBIK.solver.rightHandEffector.target.rotation = this.ChestJoint.rotation * Quaternion.Euler(this.TwoHanded_Anims_RightHandOffset_Rot + b2 + vector);
                    flag = true;
                }
                else
                {
                    // The local pawn places its right hand relative to the centre eye anchor, so
                    // it matches the view camera, and keeps the captured local rotation plus the
                    // yaw tilt.
                    this.MyFBBIK.solver.rightHandEffector.target.position = PLCameraSystem.GetCenterEyeAnchor().TransformPoint(this.TwoHanded_Anims_RightHandOffset_LOCALPAWN);
                    this.MyFBBIK.solver.rightHandEffector.target.localRotation = this.rightHandEffector_OriginalLocalRot * Quaternion.Euler(vector);
                }
            }
            else if (MyPawn.MyPlayer.MyInventory.ActiveItem.AnimID == 3)
            {
                Vector3 vector2 = Vector3.zero;
                if (MyPawn == PLNetworkManager.Instance.MyLocalPawn)
                {
                    // Hand is pulled back in proportion to field of view: at 60 degrees the z
                    // offset is -0.15. Other pawns use a fixed -0.2.
                    vector2 = new Vector3(0f, 0f, -0.0025f * PLCameraSystem.GetACamera().fieldOfView);
                }
                else
                {
                    vector2 = new Vector3(0f, 0f, -0.2f);
                }
                this.MyFBBIK.solver.rightHandEffector.target.position = this.MyPawn.PawnCamera.TransformPoint(this.Scanner_Anims_RightHandOffset + vector2 + this.Scanner_Anims_RightHandOffset_LOOKINGDOWN * this.lookingDownAlpha);
                this.MyFBBIK.solver.rightHandEffector.target.localRotation = Quaternion.Euler(this.Scanner_Anims_RightHandOffset_LocalRot + this.Scanner_Anims_RightHandOffset_LocalRot_LOOKINGDOWN * this.lookingDownAlpha);
            }
            else
            {
                // Restored every frame because the AnimID 3 and 4 branches move this target and
                // nothing else resets it.
                MyFBBIK.solver.rightHandEffector.target.localPosition = rightHandEffector_OriginalLocalPos;
                MyFBBIK.solver.rightHandEffector.target.localRotation = rightHandEffector_OriginalLocalRot;
                if (PLServer.Instance != null && PLServer.Instance.IsReflection_FlipIsActiveLocal)
                {
                    // With the reflection flip active, the restored local x is mirrored, moving
                    // the hand to the other side.
                    MyFBBIK.solver.rightHandEffector.target.localPosition = new Vector3(-MyFBBIK.solver.rightHandEffector.target.localPosition.x, MyFBBIK.solver.rightHandEffector.target.localPosition.y, MyFBBIK.solver.rightHandEffector.target.localPosition.z);
                }
            }
        }
        if (!flag)
        {
            // Recoil pushes the hand back along the horizontal look direction. For example,
            // ShotFeedbackAmt 0.03 gives 0.18, while 0.1 gives 0.6, clamped to 0.3.
            MyFBBIK.solver.rightHandEffector.positionOffset = MyPawn.HorizontalMouseLook.transform.forward * -Mathf.Clamp(ShotFeedbackAmt * 6f, 0f, 0.3f);
            return;
        }
        // Cleared on the third-person AnimID 4 path so no leftover recoil offset is kept.
        MyFBBIK.solver.rightHandEffector.positionOffset = Vector3.zero;
    }
    public void LateUpdate()
    {
        if (MyFBBIK == null)
        {
            return;
        }
        if (MyPawn == null || MyPawn.VerticalMouseLook == null || MyPawn.VerticalMouseLook.RotationY >= 0f)
        {
            this.lookingDownAlpha = 0f;
        }
        else
        {
            // For example, RotationY -45 gives 0.5, and -120 clamps to 1.
            this.lookingDownAlpha = Mathf.Clamp01(-MyPawn.VerticalMouseLook.RotationY / 90f);
        }
        // Exponential decay. At 60 fps the factor is about 0.05, so about 5% of the recoil goes
        // each frame.
        ShotFeedbackAmt = Mathf.Lerp(ShotFeedbackAmt, 0f, Mathf.Clamp01(Time.deltaTime * 3f));
        // True only for a pawn that is not the local one and holds AnimID 4. It picks the camera
        // look-at target and, below, the head weight.
        bool flag = MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.GetPlayer().MyInventory != null && MyPawn.GetPlayer().MyInventory.ActiveItem != null && MyPawn.GetPlayer().MyInventory.ActiveItem.AnimID == 4 && MyPawn != PLNetworkManager.Instance.MyLocalPawn;
        if (LookAtIK != null && LookAtIK.solver.target != null && MyPawn.CustomPawn != null)
        {
            if (flag)
            {
                // Body follows the look less as the pawn looks down: alpha 0 gives 0.6, and alpha
                // 1 gives 0.2.
                LookAtIK.solver.bodyWeight = 0.6f - lookingDownAlpha * 0.4f;
                LookAtIK.solver.eyesWeight = 1f;
                LookAtIK.solver.target = CameraLookAtTransform;
            }
            else
            {
                if (MyPawn.GetPlayer() != null && MyPawn.GetPlayer().IsSittingInCaptainsChair())
                {
                    LookAtIK.solver.bodyWeight = 0.1f;
                    LookAtIK.solver.eyesWeight = 1f;
                }
                else if (MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.GetPlayer().MyInventory != null && MyPawn.GetPlayer().MyInventory.ActiveItem != null && MyPawn.GetPlayer().MyInventory.ActiveItem.PawnItemType == EPawnItemType.Tool)
                {
                    LookAtIK.solver.bodyWeight = 0f;
                    LookAtIK.solver.eyesWeight = 1f;
                }
                else
                {
                    LookAtIK.solver.bodyWeight = 0.25f;
                    LookAtIK.solver.eyesWeight = 1f;
                }
                LookAtIK.solver.target = OriginalLookAtIK_Target;
            }
            // Default is the resting point. The branches below may replace it, and the final lerp
            // eases toward it.
            Vector3 vector = lookAtTarget_OriginalLocalPos;
            if (MyPawn != null && MyPawn.GetPlayer() != null && !MyPawn.IsDead && !MyPawn.PreviewPawn && PLServer.Instance != null)
            {
                if (MyPawn.GetPlayer().CurrentlyInLiarsDiceGame != null && MyPawn.GetPlayer().CurrentlyInLiarsDiceGame.Game_IsActive && MyPawn.GetPlayer().CurrentlyInLiarsDiceGame.GetCurrentTurn_PlayerID() != -1)
                {
                    PLPlayer playerFromPlayerID = PLServer.Instance.GetPlayerFromPlayerID(MyPawn.GetPlayer().CurrentlyInLiarsDiceGame.GetCurrentTurn_PlayerID());
                    if (playerFromPlayerID != null && playerFromPlayerID.GetPawn() != null && playerFromPlayerID.GetPawn() != MyPawn && playerFromPlayerID.GetPawn().CustomPawn != null && playerFromPlayerID.GetPawn().CustomPawn.HeadTransform != null)
                    {
                        if (Vector3.Dot((playerFromPlayerID.GetPawn().CustomPawn.HeadTransform.position - MyPawn.CustomPawn.HeadTransform.position).normalized, MyPawn.HorizontalMouseLook.transform.forward) > 0.3f)
                        {
                            vector = LookAtIK.solver.target.InverseTransformPoint(playerFromPlayerID.GetPawn().CustomPawn.HeadTransform.position);
                        }
                        // While watching the turn player, only head and eyes turn. This overrides
                        // the body weight chosen above.
                        LookAtIK.solver.bodyWeight = 0f;
                    }
                }
                else
                {
                    // Integer Random.Range excludes 150, so the search runs on about 4 of 150
                    // frames. This spreads the player scan across frames.
                    if (UnityEngine.Random.Range(0, 150) < 4)
                    {
                        // Score ceiling: 16 equals 4 metres squared for a pawn straight ahead.
                        float num = 16f;
                        this.closestPawn_AutoLookAt = null;
                        if (MyPawn.GetPlayer() != null && (MyPawn.GetPlayer().MyInventory == null || MyPawn.GetPlayer().MyInventory.ActiveItem == null || MyPawn.GetPlayer().MyInventory.ActiveItem.AnimID != 4))
                        {
                            foreach (PLPlayer plplayer in PLServer.Instance.AllPlayers)
                            {
                                if (plplayer != null && plplayer.GetPawn() != null && plplayer.GetPawn().CustomPawn != null)
                                {
                                    if (MyPawn != plplayer.GetPawn() && MyPawn.HadRecentLOSSuccessToTarget(plplayer.GetPawn()))
                                    {
                                        float num2 = Vector3.SqrMagnitude(plplayer.GetPawn().transform.position - MyPawn.transform.position);
                                        float num3 = Vector3.Dot((plplayer.GetPawn().CustomPawn.HeadTransform.position - MyPawn.CustomPawn.HeadTransform.position).normalized, MyPawn.HorizontalMouseLook.transform.forward);
                                        // Squared distance shrinks as the pawn nears the view
                                        // centre. For example, 3 m with dot 0.5 scores 9 × 0.5 =
                                        // 4.5, which is under 16 and wins if lowest.
                                        num2 *= 1f - Mathf.Clamp01(num3);
                                        // A pawn needs dot above 0.3 to be chosen. The check below
                                        // keeps tracking it down to 0.2, so the gaze does not
                                        // flicker at the edge.
                                        if (num2 < num && num3 > 0.3f)
                                        {
                                            num = num2;
                                            this.closestPawn_AutoLookAt = plplayer.GetPawn();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (this.closestPawn_AutoLookAt != null && Vector3.Dot((this.closestPawn_AutoLookAt.CustomPawn.HeadTransform.position - MyPawn.CustomPawn.HeadTransform.position).normalized, MyPawn.HorizontalMouseLook.transform.forward) > 0.2f)
                    {
                        // Aims 0.16 above the other pawn's head transform, converted into the
                        // look-at target's parent space to match localPosition.
                        vector = LookAtIK.solver.target.parent.InverseTransformPoint(this.closestPawn_AutoLookAt.CustomPawn.HeadTransform.position + Vector3.up * 0.16f);
                    }
                }
            }
            // Eases toward the chosen point at a rate of 1 per second rather than snapping, so
            // switching or losing a target turns the head smoothly.
            LookAtIK.solver.target.localPosition = Vector3.Lerp(LookAtIK.solver.target.localPosition, vector, Mathf.Clamp01(Time.deltaTime));
        }
        // Upper-body layer fades in only while an item with AnimID not -1 is held, the pawn is not
        // sprinting, and it is alive.
        if (this.MyPawn.MyPlayer != null && this.MyPawn.MyPlayer.MyInventory != null && this.MyPawn.MyPlayer.MyInventory.ActiveItem != null && !this.MyPawn.IsSprinting && this.MyPawn.MyPlayer.MyInventory.ActiveItem.AnimID != -1 && !this.MyPawn.IsDead)
        {
            this.upperAnimLayerWeightCurrent = Mathf.Lerp(this.upperAnimLayerWeightCurrent, 1f, Mathf.Clamp01(Time.deltaTime * 6f));
        }
        else
        {
            this.upperAnimLayerWeightCurrent = Mathf.Lerp(this.upperAnimLayerWeightCurrent, 0f, Mathf.Clamp01(Time.deltaTime * 6f));
        }
        if (MyPawn.MyAnim.runtimeAnimatorController != null && MyPawn.MyAnim.enabled)
        {
            if (!MyPawn.IsDead)
            {
                // Layer weights are written only for the pawn's default controller. Any other
                // controller keeps its own weights.
                if (MyPawn.MyAnim.runtimeAnimatorController == MyPawn.DefaultAnimatorController)
                {
                    if (MyPawn.MyAnim.layerCount > 3)
                    {
                        MyPawn.MyAnim.SetLayerWeight(1, 1f);
                        // Scaled by the slow hand weight, so a temporary hand-IK dip also fades
                        // the item layer.
                        MyPawn.MyAnim.SetLayerWeight(2, upperAnimLayerWeightCurrent * CurrentSlowHandIKWeight);
                    }
                    else
                    {
                        MyPawn.MyAnim.SetLayerWeight(0, 1f);
                        MyPawn.MyAnim.SetLayerWeight(1, itemLayerWeightCurrent);
                    }
                }
            }
            else if (MyPawn.MyAnim.layerCount > 3)
            {
                MyPawn.MyAnim.SetLayerWeight(1, 1f);
                MyPawn.MyAnim.SetLayerWeight(2, 0f);
            }
            else
            {
                MyPawn.MyAnim.SetLayerWeight(0, 0f);
                MyPawn.MyAnim.SetLayerWeight(1, 0f);
            }
        }
        if (MyFBBIK != null)
        {
            if (MyPawn != null && MyPawn.GetPlayer() != null && MyPawn.GetPlayer().MyInventory != null && MyPawn.GetPlayer().MyInventory.ActiveItem != null && MyPawn.GetPlayer().MyInventory.ActiveItem.AnimID == 3)
            {
                // Bend weights: 0.5 on both arms for AnimID 3, none for the viewed pawn, and
                // otherwise the full left and weak right arm.
                MyFBBIK.solver.leftArmChain.bendConstraint.weight = 0.5f;
                MyFBBIK.solver.rightArmChain.bendConstraint.weight = 0.5f;
            }
            else if (MyPawn == PLNetworkManager.Instance.ViewedPawn)
            {
                MyFBBIK.solver.leftArmChain.bendConstraint.weight = 0f;
                MyFBBIK.solver.rightArmChain.bendConstraint.weight = 0f;
            }
            else
            {
                MyFBBIK.solver.leftArmChain.bendConstraint.weight = 1f;
                MyFBBIK.solver.rightArmChain.bendConstraint.weight = 0.1f;
            }
        }
        bool flag2 = false;
        if (!MyPawn.IsDead)
        {
            if (MyPawn.MyPlayer != null && MyPawn.MyPlayer.MyInventory != null && MyPawn.MyPlayer.MyInventory.ActiveItem != null && !MyPawn.IsSprinting && MyPawn.MyPlayer.MyInventory.ActiveItem.AnimID == 3)
            {
                // Scanner offset applies only when not sprinting. While sprinting with AnimID 3,
                // the final else branch picks the gun pair.
                this.diffPos_RightToLeftHand = this.Scanner_diffPos_RightToLeftHand;
                this.diffRot_RightToLeftHand = this.Scanner_diffRot_RightToLeftHand;
                flag2 = true;
            }
            else if (MyPawn.MyPlayer != null && MyPawn.MyPlayer.MyInventory != null && MyPawn.MyPlayer.MyInventory.ActiveItem != null && MyPawn.MyPlayer.MyInventory.ActiveItem.AnimID == 4)
            {
                if (MyPawn == PLNetworkManager.Instance.MyLocalPawn)
                {
                    this.diffPos_RightToLeftHand = this.Gun_diffPos_RightToLeftHand;
                    this.diffRot_RightToLeftHand = this.Gun_diffRot_RightToLeftHand;
                }
                else
                {
                    this.diffPos_RightToLeftHand = this.TwoHandedGun_diffPos_RightToLeftHand;
                    this.diffRot_RightToLeftHand = this.TwoHandedGun_diffRot_RightToLeftHand;
                }
            }
            else
            {
                this.diffPos_RightToLeftHand = this.Gun_diffPos_RightToLeftHand;
                this.diffRot_RightToLeftHand = this.Gun_diffRot_RightToLeftHand;
            }
            // Must run each frame for the dip from TargetSlowHandIKWeight to show and recover.
            // IKPositionWeight below multiplies by it.
            this.CurrentSlowHandIKWeight = Mathf.Lerp(this.CurrentSlowHandIKWeight, this.TargetSlowHandIKWeight, Mathf.Clamp01(Time.deltaTime * 5f));
            if (!flag2)
            {
                if (this.MyPawn == PLNetworkManager.Instance.MyLocalPawn)
                {
                    // Local pawn follows its targets almost exactly. Other pawns blend more with
                    // animation at 0.6 and 0.8.
                    this.MyFBBIK.solver.rightHandEffector.positionWeight = 0.975f;
                    this.MyFBBIK.solver.rightHandEffector.rotationWeight = 0.975f;
                }
                else
                {
                    this.MyFBBIK.solver.rightHandEffector.positionWeight = 0.6f;
                    this.MyFBBIK.solver.rightHandEffector.rotationWeight = 0.8f;
                }
                this.MyFBBIK.solver.leftHandEffector.positionWeight = 1f;
                this.MyFBBIK.solver.leftHandEffector.rotationWeight = 1f;
            }
            else if (this.MyPawn == PLNetworkManager.Instance.MyLocalPawn)
            {
                this.MyFBBIK.solver.rightHandEffector.positionWeight = 0.975f;
                this.MyFBBIK.solver.rightHandEffector.rotationWeight = 0.975f;
                this.MyFBBIK.solver.leftHandEffector.positionWeight = 0.975f;
                this.MyFBBIK.solver.leftHandEffector.rotationWeight = 0.975f;
            }
            else
            {
                this.MyFBBIK.solver.rightHandEffector.positionWeight = 0.9f;
                this.MyFBBIK.solver.rightHandEffector.rotationWeight = 0.9f;
                this.MyFBBIK.solver.leftHandEffector.positionWeight = 0.9f;
                this.MyFBBIK.solver.leftHandEffector.rotationWeight = 0.9f;
            }
            if (this.LookAtIK != null)
            {
                // Since flag already requires a non-local pawn, this is true exactly for pawns
                // that are not the local one.
                this.LookAtIKEnabled = (PLNetworkManager.Instance.MyLocalPawn != this.MyPawn || flag);
                if (this.LookAtIKEnabled)
                {
                    this.LookAtIK.solver.IKPositionWeight = 1f;
                    if (flag)
                    {
                        // The third-person AnimID 4 pose turns the head more: 0.5 instead of 0.4.
                        this.LookAtIK.solver.headWeight = 0.5f;
                    }
                    else
                    {
                        this.LookAtIK.solver.headWeight = 0.4f;
                    }
                }
            }
            this.TargetSlowHandIKWeight = Mathf.Lerp(this.TargetSlowHandIKWeight, 1f, Mathf.Clamp01(Time.deltaTime));
        }
        else if (this.LookAtIK != null)
        {
            // Dead pawns drop look-at influence entirely.
            this.LookAtIK.solver.IKPositionWeight = 0f;
        }
        if (MyPawn != null && !MyPawn.IsDead)
        {
            // Full-body IK strength is the product of both blends. For example, a layer weight of
            // 0.5 and a hand weight of 0.8 give 0.4, and it is 0 when dead.
            MyFBBIK.GetIKSolver().IKPositionWeight = upperAnimLayerWeightCurrent * CurrentSlowHandIKWeight;
        }
        else
        {
            MyFBBIK.GetIKSolver().IKPositionWeight = 0f;
        }
        if (this.MyPawn != PLNetworkManager.Instance.MyLocalPawn)
        {
            // Only non-local pawns reach this from here, and for them IKUpdate just toggles the
            // components so FinalIK updates itself.
            this.IKUpdate();
        }
    }
    /// <summary>
    /// Non-local pawns turn both IK components on or off and let FinalIK update them. The local
    /// pawn turns them off and steps the solvers itself: look-at, then the pre-read pose, the
    /// full-body solve, and the left-hand pin. The local-pawn branch does not run through
    /// LateUpdate.
    /// </summary>
    public void IKUpdate()
    {
        if (MyFBBIK == null)
        {
            return;
        }
        if (MyPawn != PLNetworkManager.Instance.MyLocalPawn)
        {
            // The pawn whose player sits in this chair gets no IK at all.
            if (PLLCChair.Instance != null && MyPawn.GetPlayer() != null && PLLCChair.Instance.PlayerIDInChair == MyPawn.GetPlayer().GetPlayerID())
            {
                LookAtIK.enabled = false;
                MyFBBIK.enabled = false;
                return;
            }
            if (LookAtIK != null)
            {
                LookAtIK.enabled = LookAtIKEnabled;
            }
            if (MyFBBIK != null)
            {
                MyFBBIK.enabled = true;
                return;
            }
        }
        else
        {
            if (LookAtIK != null)
            {
                LookAtIK.enabled = false;
            }
            if (MyFBBIK != null)
            {
                MyFBBIK.enabled = false;
            }
            if (PLLCChair.Instance == null || MyPawn.GetPlayer() == null || PLLCChair.Instance.PlayerIDInChair != MyPawn.GetPlayer().GetPlayerID())
            {
                if (this.LookAtIKEnabled)
                {
                    this.LookAtIK.solver.Update();
                }
                // Called directly because the solver runs by hand here. The right-hand target must
                // be placed before Update reads it, and the left hand pinned after.
                this.OnPreIKReadPose();
                this.MyFBBIK.solver.Update();
                this.OnPostIKUpdate();
            }
        }
    }
    private Vector3 leftHandOffset = new Vector3(-90f, 0f, 90f);
    private Vector3 rightHandOffset = new Vector3(90f, 0f, 90f);
    private Vector3 headOffset = new Vector3(0f, 0f, -90f);
    private bool shouldSetupHandOffset = true;
}
