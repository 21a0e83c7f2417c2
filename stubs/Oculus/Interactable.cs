// Stand-in for the Oculus Sample Framework: Interactable, the base of hand-interactable objects (no hands tracked).
using UnityEngine;

namespace OculusSampleFramework
{
    public abstract class Interactable : MonoBehaviour
    {
    }
}
