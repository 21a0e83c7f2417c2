/*
 * Defines a drone-flagged ship with one hull and one fusion reactor. A cave creature fires a
 * damaging sphere-cast beam through it. On a real kill seen by the master client, it awards crew
 * XP and broadcasts an achievement unlock. FireBeam needs the creature's eye object and its beam
 * particle system.
 */
using System.Linq;
using UnityEngine;

public class PLAlienTentacleCreatureInfo : PLShipInfoBase {
    public override void SetupShipStats(bool previewStats = false, bool startingPlayerShip = false) {
        base.SetupShipStats(previewStats, startingPlayerShip);
        ShipTypeID = EShipType.E_ALIEN_TENTACLE_EYE;
        IsDrone = true;
        MyStats.Mass = 12931f;
        FactionID = 6;
        CreditsLeftBehind = 0;
        MyStats.SetSlotLimit(ESlotType.E_COMP_HULL, 1);
        MyStats.SetSlotLimit(ESlotType.E_COMP_REACTOR, 1);
        ShipNameValue = "V'uurog";
        // Components are added only on the master client; other clients run the same stat setup
        // but add nothing here.
        if (PhotonNetwork.isMasterClient)
        {
            MyStats.AddShipComponent(new PLHull(EHullType.E_CCG_HULL, 5), -1, ESlotType.E_COMP_NONE);
            MyStats.AddShipComponent(new PLReactor(EReactorType.E_REAC_CU_FUSION_REACTOR, 5), -1, ESlotType.E_COMP_NONE);
        }
    }


    public override void ShipFinalCalculateStats(ref PLShipStats inStats)
    {
        base.ShipFinalCalculateStats(ref inStats);
        inStats.EMSignature += 2;
    }

    public override void AboutToBeDestroyed()
    {
        // Runs only on the master and only when the hull has reached zero or below, so removing
        // the creature without killing it grants nothing.
        if (PhotonNetwork.isMasterClient && MyStats != null && MyStats.HullCurrent <= 0)
        {
            if (PersistantShipInfo != null && !PersistantShipInfo.IsShipDestroyed)
            {
                // Ten separate XP grants, skipped when there is no persistent record or it is
                // already marked destroyed; the achievement RPC below is sent either way.
                for (int i = 0; i < 10; i++)
                {
                    PLServer.Instance.AddOneCrewXP();
                }
            }
            PLServer.Instance.photonView.RPC("ClientUnlockAchievement", PhotonTargets.All, new object[] { 13 });
        }

        base.AboutToBeDestroyed();
    }

    public void FireBeam(PLAlienTentacleMonsterInCave inCreature)
    {
        Ray ray = new Ray(inCreature.EyeBJ.transform.position, inCreature.EyeBJ.transform.forward);
        RaycastHit hit;
        int layerMask = 524289;
        // A sphere of radius 3 is cast up to 20000 units along the eye's forward axis; on a miss
        // nothing happens, not even a beam resize.
        if (Physics.SphereCast(ray, 3f, out hit, 20000f, layerMask))
        {
            PLShipInfoBase oBJInfoRPC = null;
            if (hit.collider != null)
            {
                oBJInfoRPC = hit.collider.GetComponentInParent<PLShipInfoBase>();
            }
            // Hitting the creature's own colliders or non-ship geometry only spawns an explosion
            // with ship id -1.
            if (oBJInfoRPC != null && oBJInfoRPC != this)
            {
                oBJInfoRPC.TakeDamage(1200f, false, EDamageType.E_BEAM, 0f, -1, this, -1);
                PLServer.Instance.LaserTurretExplosion(hit.point, oBJInfoRPC.ShipID, 0);
            }
            else
            {
                PLServer.Instance.LaserTurretExplosion(hit.point, -1, 0);
            }
            var beamMain = inCreature.BeamPS1.main;
            float distance = Vector3.Distance(hit.point, inCreature.EyeBJ.transform.position);
            beamMain.startSizeX = distance;
            // Centres the stretched beam at the midpoint in the creature's local units: a
            // 1000-unit hit with lossy x scale 2 gives z = 250.
            inCreature.BeamPS1.transform.localPosition = new Vector3(0f, 0f, distance * 0.5f / inCreature.transform.lossyScale.x);
        }
    }
}
