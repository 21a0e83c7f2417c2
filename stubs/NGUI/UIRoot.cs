// Stand-in for NGUI: UIRoot, the top of an NGUI hierarchy and UICamera, the camera that feeds it events (no input).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
}
