/*
 * A pickup that, once the player ship's exterior comes within 60 units, adds coolant, processed
 * scrap or fuel capsules by PickupAmount and marks itself picked up. Non-persistent pickups
 * register in the global probe pickup list, and the master client broadcasts a notification of the
 * gain.
 */
using System;
using UnityEngine;

public class PLAbyssPickup : PLProbePickup
{
    private void Start()
    {
        if (!this.Persistant)
        {
            PLGameStatic.Instance.m_AllProbePickups.Add(this);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!this.PickedUp && PLEncounterManager.Instance.PlayerShip != null && ((this.MyPEI != null && this.PickupID != -1) || !this.Persistant))
        {
            // While the last squared distance is under 250000 (500 units), the check runs every
            // frame. Farther away it runs on about 10% of frames, so a distant pickup is checked
            // only now and then.
            if (this.LastPSDistance < 250000f || UnityEngine.Random.value < 0.1f)
            {
                this.LastPSDistance = Vector3.SqrMagnitude(base.transform.position - PLEncounterManager.Instance.PlayerShip.Exterior.transform.position);
                // 3600 is 60 units squared, the pickup radius.
                if (this.LastPSDistance < 3600f)
                {
                    switch (this.PickupType)
                    {
                        case EAbyssPickupType.COOLANT:
                            // Coolant is a 0..1 fraction clamped at full. A PickupAmount of 0.25
                            // shows "+25% coolant refill".
                            PLEncounterManager.Instance.PlayerShip.ReactorCoolantLevelPercent = Mathf.Clamp01(PLEncounterManager.Instance.PlayerShip.ReactorCoolantLevelPercent + this.PickupAmount);
                            this.SendNotification(PLLocalize.Localize(string.Format("+{0}% coolant refill", Mathf.RoundToInt(this.PickupAmount * 100f)), false));
                            break;
                        case EAbyssPickupType.SCRAP:
                        {
                            PLServer instance = PLServer.Instance;
                            instance.CurrentUpgradeMats += Mathf.RoundToInt(this.PickupAmount);
                            this.SendNotification(PLLocalize.Localize(string.Format("+{0} processed scrap", Mathf.RoundToInt(this.PickupAmount)), false));
                            break;
                        }
                        case EAbyssPickupType.FUEL:
                            PLEncounterManager.Instance.PlayerShip.NumberOfFuelCapsules += Mathf.RoundToInt(this.PickupAmount);
                            this.SendNotification(PLLocalize.Localize(string.Format("+{0} fuel capsules", Mathf.RoundToInt(this.PickupAmount)), false));
                            break;
                    }
                    // Setting PickedUp stops every later check, so the effect is applied once.
                    this.PickedUp = true;
                }
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(base.transform.position, 100f);
    }

    private void SendNotification(string msg)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Only the master sends the notification. Its third argument is 6000 ms past the
            // estimated server time.
            PLServer.Instance.photonView.RPC("AddNotification", PhotonTargets.All, new object[]
            {
                msg,
                -1,
                PLServer.Instance.GetEstimatedServerMs() + 6000,
                false
            });
        }
    }

    public EAbyssPickupType PickupType;

    public float PickupAmount;

    public bool Persistant = true;

    private float LastPSDistance = float.MaxValue;
}
