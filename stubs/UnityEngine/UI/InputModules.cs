// Stand-in for the Unity engine (UnityEngine.EventSystems): raycasters and input modules. The standalone module follows the
// mouse each frame and sends enter/exit, begin-drag and click to whatever the raycasters report under it; with nothing
// drawn, the GraphicRaycaster reports nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_Active = new List<BaseRaycaster>();
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        protected override void OnEnable() { base.OnEnable(); s_Active.Add(this); }
        protected override void OnDisable() { s_Active.Remove(this); base.OnDisable(); }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();
        public abstract void Process();
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        // True when the data was created by this call.
        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (m_PointerData.TryGetValue(id, out data) || !create) return false;
            m_PointerData[id] = data = new PointerEventData(eventSystem) { pointerId = id };
            return true;
        }
        protected PointerEventData GetLastPointerEventData(int id) { GetPointerData(id, out var data, false); return data; }

        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (var t = go != null ? go.transform : null; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }
        // Exit the objects left, enter the objects reached (the target and its parents), as the pointer moves.
        protected void HandlePointerExitAndEnter(PointerEventData data, GameObject newEnterTarget)
        {
            if (data.pointerEnter == newEnterTarget) return;
            List<GameObject> was = Chain(data.pointerEnter), now = Chain(newEnterTarget);
            foreach (var go in was.Except(now)) ExecuteEvents.Execute<IPointerExitHandler>(go, data, (h, d) => h.OnPointerExit((PointerEventData)d));
            data.pointerEnter = newEnterTarget;
            foreach (var go in now.Except(was)) ExecuteEvents.Execute<IPointerEnterHandler>(go, data, (h, d) => h.OnPointerEnter((PointerEventData)d));
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        Vector2 m_PressPosition;
        GameObject m_PressTarget;
        bool m_Dragging;

        /// <summary>
        /// Only the left mouse button is followed, and only enter, exit, begin-drag and click are
        /// sent in this stub; Unity's module also sends pointer-down, pointer-up, drag, end-drag,
        /// drop and scroll events.
        /// </summary>
        public override void Process()
        {
            GetPointerData(kMouseLeftId, out var data, true);
            Vector2 pos = Input.mousePosition;
            data.delta = pos - data.position;
            data.position = pos;
            var hits = new List<RaycastResult>();
            eventSystem.RaycastAll(data, hits);
            data.pointerCurrentRaycast = hits.FirstOrDefault();
            GameObject hit = data.pointerCurrentRaycast.gameObject;
            HandlePointerExitAndEnter(data, hit);
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                data.pointerPress = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
                eventSystem.SetSelectedGameObject(ExecuteEvents.GetEventHandler<ISelectHandler>(hit));
                m_PressTarget = hit; m_PressPosition = pos; m_Dragging = false;
            }
            // A drag begins once the held button has moved the pointer 10 pixels (Unity's default threshold).
            if (Input.GetMouseButton(0) && !m_Dragging && m_PressTarget != null && (pos - m_PressPosition).sqrMagnitude >= 100f)
            {
                m_Dragging = true;
                ExecuteEvents.Execute<IBeginDragHandler>(ExecuteEvents.GetEventHandler<IBeginDragHandler>(m_PressTarget), data, (h, d) => h.OnBeginDrag((PointerEventData)d));
            }
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                if (data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit))
                    ExecuteEvents.Execute<IPointerClickHandler>(data.pointerPress, data, (h, d) => h.OnPointerClick((PointerEventData)d));
                data.pointerPress = m_PressTarget = null;
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, ThreeD = 2 }
        public BlockingObjects blockingObjects { get; set; }
        protected LayerMask m_BlockingMask = -1;

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
