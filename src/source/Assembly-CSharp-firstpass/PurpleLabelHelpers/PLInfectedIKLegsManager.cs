/*
 * Tracks the object's per-frame displacement and turns it into a smoothed velocity that legs read
 * to predict foot placement. Update records the displacement, and GetVelocity divides it by
 * Time.smoothDeltaTime.
 */
using UnityEngine;

public class PLInfectedIKLegsManager : MonoBehaviour
{
    private Vector3 lastFramePos;
    private Vector3 smoothVel = Vector3.zero;

    private Vector3 deltaPos;

    public bool Debug_MoveSmoothly = false;

    void Start()
    {
        lastFramePos = transform.position;
        smoothVel = Vector3.zero;
    }

    void Update()
    {
        // When the debug flag is set, the object oscillates along world forward.
        if (Debug_MoveSmoothly) transform.position += Vector3.forward * Mathf.Sin(Time.time * 2.5f) * Time.deltaTime * 6f;

        deltaPos = transform.position - lastFramePos;

        lastFramePos = transform.position;
        // The blend factor is deltaTime × 6, so at 60 fps smoothVel moves about 10% toward the
        // latest velocity each frame.
        smoothVel = Vector3.Lerp(smoothVel, GetVelocity(), Time.deltaTime * 6f);
    }

    public Vector3 GetVelocity()
    {
        // Returns zero instead of dividing by a zero smoothed delta time.
        if (Time.smoothDeltaTime == 0f) return Vector3.zero;
        return deltaPos / Time.smoothDeltaTime;
    }

    public Vector3 GetSmoothVelocity()
    {
        return smoothVel;
    }
}
