/*
 * Box-shaped volume that keeps itself in a static registry while it exists and reports how
 * strongly its fog applies at a world position. The alpha is 1 at the centre and falls to 0 as the
 * offset grows, measured per axis in units of the fade-scaled dimensions.
 */
using System.Collections.Generic;
using UnityEngine;

public class PLFogControlVolume : PLAABB
{
    /// <summary>
    /// Entries are added in Start and removed in OnDestroy, so the list holds only volumes that
    /// have started and not yet been destroyed.
    /// </summary>
    public static List<PLFogControlVolume> AllFCVs = new List<PLFogControlVolume>();

    public Color FogColor;

    public float FogAmt;

    public float FogMaxAmt;

    public float FogMultiplier;

    public float FogMaxDepthValue;

    public float FadeDistMulitplier = 1.0f;

    public ParticleSystem CameraFogPS;

    protected override void Start()
    {
        base.Start();
        AllFCVs.Add(this);
    }

    private void OnDestroy()
    {
        AllFCVs.Remove(this);
    }

    public float GetAlphaFromPos(Vector3 pos)
    {
        Vector3 vector = this.transform.position - pos;
        Vector3 dimensionsWithFadeDist = this.GetDimensionsWithFadeDist();
        float x = Mathf.Abs(vector.x) / dimensionsWithFadeDist.x;
        float y = Mathf.Abs(vector.y) / dimensionsWithFadeDist.y;
        float z = Mathf.Abs(vector.z) / dimensionsWithFadeDist.z;
        Vector3 vector2 = new Vector3(x, y, z);
        // Each axis ratio is the offset divided by the scaled half-extent. For ratios (0.3, 0.4,
        // 0) the magnitude is 0.5, giving alpha 0.5. Any magnitude of 1 or more clamps to alpha 0,
        // so the returned value is always in 0..1.
        if (vector2.x < 3f || vector2.y < 3f || vector2.z < 3f)
        {
            return 1f - Mathf.Clamp01(vector2.magnitude);
        }
        return 0f;
    }

    private Vector3 GetDimensionsWithFadeDist()
    {
        return this.Dimensions * this.FadeDistMulitplier;
    }

    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();
        Gizmos.color = Color.grey;
        // The matrix scales a unit sphere by the fade-scaled dimensions, drawing the fade region
        // as an ellipsoid. Resetting the matrix afterwards keeps other gizmos from inheriting the
        // scale.
        Gizmos.matrix = Matrix4x4.TRS(this.transform.position, Gizmos.matrix.rotation, this.GetDimensionsWithFadeDist());
        Gizmos.DrawWireSphere(Vector3.zero, 0.725f);
        Gizmos.matrix = Matrix4x4.identity;
    }
}
