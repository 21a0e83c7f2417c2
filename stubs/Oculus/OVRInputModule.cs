// Stand-in for the Oculus Integration: the VR UI pointer (OVRInputModule, OVRPointerEventData, OVRRaycaster).
// With no tracked controller the module has no pointer to process, so it raises no UI events and the raycaster
// hits nothing.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class OVRPointerEventData : PointerEventData
    {
        public OVRPointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class OVRInputModule : PointerInputModule
    {
        public Transform rayTransform;
        public OVRRaycaster activeGraphicRaycaster;
        readonly Dictionary<int, OVRPointerEventData> pointerData = new Dictionary<int, OVRPointerEventData>();

        // Returns true only when the pointer's data was created by this call, as PointerInputModule does.
        public bool GetPointerData(int id, out OVRPointerEventData data, bool create)
        {
            if (!pointerData.TryGetValue(id, out data) && create)
            {
                data = new OVRPointerEventData(eventSystem) { pointerId = id };
                pointerData.Add(id, data);
                return true;
            }
            return false;
        }

        public override void Process() { }
    }
}

public class OVRRaycaster : GraphicRaycaster
{
    public GameObject lastHitGO;

    public void SetBlockingLayerMask(int mask) => m_BlockingMask = mask;
}
