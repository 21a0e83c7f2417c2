/*
 * Axis-aligned box centered on the object's position, sized by Dimensions and an optional per-call
 * scale, for point-inside tests.
 */
using UnityEngine;

public class PLAABB : PLMonoBehaviour
{
    public Vector3 Dimensions = Vector3.one;

    /// <summary>
    /// Makes negative dimensions positive in place, then tests strictly inside: at position zero
    /// with Dimensions (2,2,2) and scale 0.5, x = 0.4 is inside but x = 0.5, on the face, is not.
    /// </summary>
    public virtual bool Contains(Vector3 point, float scale = 1f)
    {
        if (Dimensions.x < 0f)
        {
            Dimensions.x = Mathf.Abs(Dimensions.x);
        }
        if (Dimensions.y < 0f)
        {
            Dimensions.y = Mathf.Abs(Dimensions.y);
        }
        if (Dimensions.z < 0f)
        {
            Dimensions.z = Mathf.Abs(Dimensions.z);
        }

        Vector3 max = GetMax(scale);
        Vector3 min = GetMin(scale);

        return point.x > min.x && point.x < max.x &&
               point.y > min.y && point.y < max.y &&
               point.z > min.z && point.z < max.z;
    }

    public Vector3 GetMax(float scale = 1f)
    {
        return transform.position + Dimensions * 0.5f * scale;
    }

    public Vector3 GetMin(float scale = 1f)
    {
        return transform.position - Dimensions * 0.5f * scale;
    }

    protected virtual void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, Dimensions);
    }
}
