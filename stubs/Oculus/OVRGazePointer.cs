// Stand-in for the Oculus Integration: OVRGazePointer, the world-space cursor of the VR pointer. It sits where it
// was last placed and shows only while it is being asked to (it hides once requests stop).
using UnityEngine;

public class OVRGazePointer : MonoBehaviour
{
    static OVRGazePointer _instance;

    const float ShowTimeoutPeriod = 1f;

    public Transform rayTransform;
    float lastShowRequestTime = float.NegativeInfinity;

    public static OVRGazePointer instance => _instance != null ? _instance : (_instance = FindObjectOfType<OVRGazePointer>());

    public bool hidden { get; private set; } = true;

    public void RequestShow()
    {
        lastShowRequestTime = Time.time;
        hidden = false;
    }

    public void SetCursorStartDest(Vector3 start, Vector3 dest, Vector3 normal)
    {
        transform.position = dest;
        if (normal != Vector3.zero) transform.rotation = Quaternion.LookRotation(normal);
    }

    void Update()
    {
        if (Time.time - lastShowRequestTime > ShowTimeoutPeriod) hidden = true;
    }
}
