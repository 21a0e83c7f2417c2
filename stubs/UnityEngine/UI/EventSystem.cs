// Stand-in for the Unity engine (UnityEngine.EventSystems): UIBehaviour, EventSystem (selection, raycasts, ticking its
// input module), event data, the handler interfaces and ExecuteEvents.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

        GameObject m_Selected;
        public GameObject currentSelectedGameObject => m_Selected;

        protected override void OnEnable() { base.OnEnable(); s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        protected virtual void Update()
        {
            if (current == this) GetComponents<BaseInputModule>().FirstOrDefault(m => m.isActiveAndEnabled)?.Process();
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Results stay in the order the raycasters were enabled and appended them in this
            // stub, whereas Unity sorts them (by sort order, depth and distance, among other keys)
            // before returning, so its first result is the front-most hit.
            foreach (var r in BaseRaycaster.s_Active.ToArray()) if (r.isActiveAndEnabled) r.Raycast(eventData, raycastResults);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == m_Selected) return;
            var data = new BaseEventData(this);
            ExecuteEvents.Execute<IDeselectHandler>(m_Selected, data, (h, d) => h.OnDeselect(d));
            m_Selected = selected;
            ExecuteEvents.Execute<ISelectHandler>(m_Selected, data, (h, d) => h.OnSelect(d));
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The EventSystem argument is dropped in this stub, while Unity's BaseEventData keeps it
        /// and exposes its current input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        static bool Live<T>(T c) => !(c is Behaviour b) || b.isActiveAndEnabled;

        // The object itself or its nearest parent with a live handler of T.
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (t.GetComponents<T>().Any(Live<T>)) return t.gameObject;
            return null;
        }

        // Calls every live handler of T on the object; true if there was one.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = target.GetComponents<T>().Where(Live<T>).ToList();
            foreach (var h in handlers) functor(h, eventData);
            return handlers.Count > 0;
        }
    }
}
