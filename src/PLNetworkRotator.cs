/*
 * Spins this transform from its starting local rotation by LocalRotation degrees per second times
 * SpeedFactor, driven by estimated server time when a server exists.
 */
using UnityEngine;

public class PLNetworkRotator : MonoBehaviour
{
    public Vector3 LocalRotation;
    private Quaternion OriginalLocalRotation;

    private void Start()
    {
        this.OriginalLocalRotation = base.transform.localRotation;
    }

    private void OnEnable()
    {
        this.OriginalLocalRotation = base.transform.localRotation;
    }

    /// <summary>
    /// Server milliseconds are cut to uint, turned into seconds and wrapped at 360: 725000 ms gives
    /// 725 s and then 5. Without a server, local time since startup is used without wrapping.
    /// </summary>
    private float GetTime()
    {
        if (PLServer.Instance != null)
        {
            return (float)((uint)PLServer.Instance.GetEstimatedServerMs() * 0.001 % 360.0);
        }
        return Time.realtimeSinceStartup;
    }

    private void Update()
    {
        Vector3 euler = this.LocalRotation * this.GetTime() * this.SpeedFactor;
        // Applying the offset on top of the stored start rotation keeps the rotor's placed
        // orientation as its base.
        base.transform.localRotation = this.OriginalLocalRotation * Quaternion.Euler(euler);
    }

    public float SpeedFactor = 1f;
}
