using UnityEngine;

// Desc: Marks the camera that draws the starmap (PLGalaxy keeps it in m_StarmapCamera).
public class PLStarmapCamera : MonoBehaviour
{
}
