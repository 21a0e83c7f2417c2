/*
 * Animates a warp gate that opens as the player ship moves along a capsule from GoalMarkerBegin to
 * GoalMarkerEnd. Update decides whether the ship is inside, tracks OpenAlpha as progress along the
 * segment, and pushes the ship along the gate axis. Once progress reaches 0.99 and the ship then
 * leaves the capsule, the master client starts a warp to the LCWBATTLE sector. Smoothed progress
 * drives particle emission, lights and the rotation of moving parts from rest rotations captured
 * in Start. A looping sound runs while the ship is within maxDistance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PLGWG : PLWarpStation
{
    Vector3 playerShipToWarpgate = Vector3.zero;
    /// <summary>
    /// Distance from the gate within which the loop sound plays.
    /// </summary>
    float maxDistance = 3000f;

    public Transform[] FrontMovingParts;
    private Quaternion[] FrontMovingParts_Rot;
    public Transform[] BackMovingParts;
    private Quaternion[] BackMovingParts_Rot;
    public ParticleSystem[] WarpPS;
    private ParticleSystem.EmissionModule[] WarpPS_Emm;
    public bool ShouldBeOpen;
    private float OpenAlpha;
    private float OpenAlphaScaled;
    private float OpenAlphaSmooth;
    public float GoalMarkerRadius = 200f;
    public Vector3 GoalMarkerBegin;
    public Vector3 GoalMarkerEnd;
    /// <summary>
    /// Set while progress inside the capsule is at least 0.99. It is consumed when the ship leaves,
    /// which triggers the warp.
    /// </summary>
    private bool WarpIsArmed;
    private bool ps_Inside;
    /// <summary>
    /// Makes the warp request one-shot for this gate instance.
    /// </summary>
    private bool m_InitWarpCompleted;
    public Vector3 Back_MovingParts_StartRotOffset = new Vector3(20f, 0f, 0f);
    public Vector3 Front_MovingParts_StartRotOffset = new Vector3(-25f, 0f, 0f);
    public Vector3 Back_MovingParts_EndRotOffset = new Vector3(-45f, 0f, 0f);
    public Vector3 Front_MovingParts_EndRotOffset = new Vector3(60f, 0f, 0f);
    private List<Light> MyLights;
    private AkGameObj akGameObj;
    
    private bool isPlayingSound = false;

    protected override void Start()
    {
        base.Start();
        MyLights = new List<Light>(GetComponentsInChildren<Light>());
        // Lights are sorted by ascending local z so they switch on in that order as the gate
        // opens.
        MyLights.Sort(delegate (Light a, Light b)
        {
            Vector3 localPosition = a.transform.localPosition;
            return localPosition.z.CompareTo(b.transform.localPosition.z);
        });
        // Rest rotations are captured once, and the open and closed offsets are applied relative
        // to them.
        FrontMovingParts_Rot = new Quaternion[FrontMovingParts.Length];
        BackMovingParts_Rot = new Quaternion[BackMovingParts.Length];
        for (int i = 0; i < FrontMovingParts.Length; i++)
        {
            FrontMovingParts_Rot[i] = FrontMovingParts[i].localRotation;
        }
        for (int j = 0; j < BackMovingParts.Length; j++)
        {
            BackMovingParts_Rot[j] = BackMovingParts[j].localRotation;
        }
        WarpPS_Emm = new ParticleSystem.EmissionModule[WarpPS.Length];
        for (int k = 0; k < WarpPS_Emm.Length; k++)
        {
            WarpPS_Emm[k] = WarpPS[k].emission;
        }
        //нужно для музыки, на всякий случай
        akGameObj = gameObject.GetComponent<AkGameObj>();
        if (akGameObj == null)
        {
            akGameObj = gameObject.AddComponent<AkGameObj>();
            Debug.LogWarning(gameObject.name + ": Missing AkGameObj component. A new one was created automatically.");
        }

        GoAroundScale = 8.0f;
    }

    /// <summary>
    /// The empty override stops the base FixedUpdate from running for this gate.
    /// </summary>
    protected override void FixedUpdate()
    {
    }

    protected override void Update()
    {
        base.Update();
        Vector3 vector = Vector3.zero;
        ps_Inside = false;
        IsAligned = (PLServer.Instance != null && PLServer.Instance.GetNumFragmentsCollected() >= 4);
        // Without a player ship, the position stays at the world origin.
        if (PLEncounterManager.Instance.PlayerShip != null)
        {
            vector = PLEncounterManager.Instance.PlayerShip.Exterior.transform.position;
        }
        Vector3 normalized = (base.transform.TransformPoint(GoalMarkerEnd) - base.transform.TransformPoint(GoalMarkerBegin)).normalized;
        Vector3 normalized2 = (vector - base.transform.TransformPoint(GoalMarkerBegin)).normalized;
        Vector3 normalized3 = (vector - base.transform.TransformPoint(GoalMarkerEnd)).normalized;
        // The ship counts as inside when it lies between the planes through Begin and End that are
        // perpendicular to the segment, and within GoalMarkerRadius of the segment. Comparing
        // squared distances avoids a square root.
        if (Vector3.Dot(normalized, normalized2) > 0f && Vector3.Dot(normalized, normalized3) < 0f && PLGlobal.ClosestSqDistBetweenSegmentAndPoint(base.transform.TransformPoint(GoalMarkerBegin), base.transform.TransformPoint(GoalMarkerEnd), vector) < GoalMarkerRadius * GoalMarkerRadius)
        {
            ps_Inside = true;
        }
        if (PLServer.GetCurrentSector() != null && PLServer.GetCurrentSector().VisualIndication == ESectorVisualIndication.TOPSEC)
        {
            ps_Inside = false;
        }
        // Being inside is overridden off in the TOPSEC sector and while fewer than 4 fragments are
        // collected.
        if (PLServer.Instance != null && PLServer.Instance.GetNumFragmentsCollected() < 4)
        {
            ps_Inside = false;
        }
        if (ps_Inside)
        {
            float magnitude = (vector - base.transform.TransformPoint(GoalMarkerBegin)).magnitude;
            float magnitude2 = (base.transform.TransformPoint(GoalMarkerBegin) - base.transform.TransformPoint(GoalMarkerEnd)).magnitude;
            // Progress is the straight-line distance from Begin over the segment length. The 1.75
            // factor makes the scaled value reach 1 sooner. For a 1000-unit segment with the ship
            // 400 away, num is 0.4 and num2 is 0.7.
            float num = Mathf.Clamp01(magnitude / magnitude2);
            float num2 = Mathf.Clamp01(magnitude * 1.75f / magnitude2);
            // Progress always accepts moving back or staying under 0.25. Beyond 0.25 it only
            // advances in steps smaller than deltaTime per frame, so jumping forward does not snap
            // the gate open.
            if (num < OpenAlpha || Mathf.Abs(num - OpenAlpha) < Time.deltaTime || num < 0.25f)
            {
                OpenAlpha = num;
                OpenAlphaScaled = num2;
            }
            if (OpenAlpha >= 0.99f)
            {
                WarpIsArmed = true;
            }
            else
            {
                WarpIsArmed = false;
            }
            // The push is applied every frame along the Begin-to-End axis, with a strength of
            // 20000 × the scaled progress.
            PLEncounterManager.Instance.PlayerShip.ExteriorRigidbody.AddForce((base.transform.TransformPoint(GoalMarkerEnd) - base.transform.TransformPoint(GoalMarkerBegin)).normalized * 20000f * OpenAlphaScaled);


        }
        else
        {
            OpenAlpha = 0f;
            OpenAlphaScaled = 0f;

            // Leaving the capsule after being armed triggers the warp, but only on the master
            // client. The RPC also requires a local player.
            if (WarpIsArmed && PhotonNetwork.isMasterClient && !m_InitWarpCompleted)
            {
                WarpIsArmed = false;
                m_InitWarpCompleted = true;
                int sectorID = PLGlobal.Instance.Galaxy.GetSectorOfVisualIndication(ESectorVisualIndication.LCWBATTLE).ID;
                if (PLNetworkManager.Instance.LocalPlayer != null)
                {
                    PLServer.Instance.photonView.RPC("NetworkBeginWarp", PhotonTargets.All, new object[]
                    {
                        PLEncounterManager.Instance.PlayerShip.ShipID,
                        sectorID,
                        PLServer.Instance.GetEstimatedServerMs(),
                        PLNetworkManager.Instance.LocalPlayer.GetPlayerID()
                    });
                }
            }
        }
        OpenAlpha = Mathf.Clamp01(OpenAlpha);
        // Moving toward the target by a deltaTime fraction each frame gives roughly a one-second
        // smoothing of the visuals.
        OpenAlphaSmooth = Mathf.Lerp(OpenAlphaSmooth, OpenAlphaScaled, Time.deltaTime);
        for (int i = 0; i < WarpPS_Emm.Length; i++)
        {
            WarpPS_Emm[i].enabled = (OpenAlphaSmooth > 0.85f);
        }
        for (int j = 0; j < MyLights.Count; j++)
        {
            // With 10 lights and smoothed progress 0.5, the cutoff is 10 × 0.45 × 1.35 = 6.075, so
            // lights 0–6 are on. All 10 are on once progress is about 0.79.
            MyLights[j].enabled = ((float)j < (float)MyLights.Count * (OpenAlphaSmooth - 0.05f) * 1.35f);
        }
        for (int k = 0; k < FrontMovingParts.Length; k++)
        {
            // Front parts finish opening at smoothed progress 1/3, because Quaternion.Lerp clamps
            // t to 1.
            FrontMovingParts[k].localRotation = Quaternion.Lerp(FrontMovingParts_Rot[k] * Quaternion.Euler(Front_MovingParts_StartRotOffset), FrontMovingParts_Rot[k] * Quaternion.Euler(Front_MovingParts_EndRotOffset), OpenAlphaSmooth * 3f);
        }
        for (int l = 0; l < BackMovingParts.Length; l++)
        {
            // Back parts only start at 0.5 and finish near 0.83.
            BackMovingParts[l].localRotation = Quaternion.Lerp(BackMovingParts_Rot[l] * Quaternion.Euler(Back_MovingParts_StartRotOffset), BackMovingParts_Rot[l] * Quaternion.Euler(Back_MovingParts_EndRotOffset), Mathf.Clamp01(OpenAlphaSmooth - 0.5f) * 3f);
        }

        //стоит ли запускать музыку в зависимости от дистанции от корабля.
       playerShipToWarpgate = vector - gameObject.transform.position;
       if (playerShipToWarpgate.magnitude <= maxDistance)
       {
            // isPlayingSound ensures the play and stop events fire once per crossing of
            // maxDistance.
            if (!isPlayingSound)
            {
               AkSoundEngine.PostEvent("play_sx_space_warpgate_loop", gameObject);

               isPlayingSound = true;
            }
        }
        else
        {
            if (isPlayingSound)
            {
               AkSoundEngine.PostEvent("stop_sx_space_warpgate_loop", gameObject);
               isPlayingSound = false;
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(base.transform.TransformPoint(GoalMarkerBegin), 5f);
        Gizmos.DrawWireSphere(base.transform.TransformPoint(GoalMarkerBegin), GoalMarkerRadius);
        Gizmos.DrawWireSphere(base.transform.TransformPoint(GoalMarkerEnd), 5f);
        Gizmos.DrawWireSphere(base.transform.TransformPoint(GoalMarkerEnd), GoalMarkerRadius);
    }

    public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The write order of OpenAlpha then ShouldBeOpen must match the read order below.
        if (stream.isWriting)
        {
            stream.SendNext(OpenAlpha);
            stream.SendNext(ShouldBeOpen);
            return;
        }
        OpenAlpha = (float)stream.ReceiveNext();
        ShouldBeOpen = (bool)stream.ReceiveNext();
    }
}
