// Stand-in for the Unity engine (UnityEngine): the engine's live state — object registries, script messages by reflection,
// activation, destruction and the coroutine scheduler (driven by UnityEngine.StandIn.PlayerLoop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, float time)> PendingDestroy = new List<(Object, float)>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static int ExceptionCount;
        internal static Exception LastException;

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            ExceptionCount++;
            LastException = e;
            Debug.LogException(e);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (s_Methods.TryGetValue((type, name, argc), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc);
            return s_Methods[(type, name, argc)] = found;
        }
        internal static object Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(mb, null); } catch (Exception e) { Report(e); return null; }
        }

        // A message by name with an optional argument (SendMessage); false if the script has no such method.
        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            var t = mb.GetType();
            var m = value == null ? FindMethod(t, name, 0) ?? FindMethod(t, name, 1) : FindMethod(t, name, 1) ?? FindMethod(t, name, 0);
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null); } catch (Exception e) { Report(e); }
            return true;
        }

        // Activation: Awake once, OnEnable/OnDisable as the behaviour becomes live or not. The children are those the object
        // had as it became active: one that an Awake moves out of the hierarchy is activated all the same, as Unity does.
        internal static void Activate(GameObject go)
        {
            var children = go.m_Transform.m_Children.ToArray();
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) Awaken(mb);
            foreach (var t in children)
                if (t.gameObject.activeInHierarchy && t.gameObject.InScene) Activate(t.gameObject);
        }
        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }
        internal static void Enable(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { Awaken(mb); return; }
            if (mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = true;
            Call(mb, "OnEnable");
        }
        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable");
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb, _ => true); }
            foreach (var t in go.m_Transform.m_Children.ToArray()) Deactivate(t.gameObject);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var t in go.m_Transform.m_Children.ToArray())
                foreach (var g in Subtree(t.gameObject)) yield return g;
        }
        internal static void SetInScene(GameObject root, bool inScene)
        {
            foreach (var g in Subtree(root))
            {
                if (inScene) Objects.Add(g); else Objects.Remove(g);
                foreach (var c in g.m_Components)
                    if (c is MonoBehaviour mb) { if (inScene) Behaviours.Add(mb); else Behaviours.Remove(mb); }
            }
        }

        // Destruction: OnDisable, then OnDestroy for what was awoken, then the objects are dead.
        internal static void DestroyNow(Object o)
        {
            if (!Object.IsAlive(o)) return;
            switch (o)
            {
                case GameObject go:
                    bool live = go.InScene;
                    if (live && go.activeInHierarchy) Deactivate(go);
                    var all = Subtree(go).ToList();
                    if (live)
                        foreach (var g in all)
                            foreach (var c in g.m_Components.ToArray())
                                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
                    go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                    foreach (var g in all)
                    {
                        g.m_Destroyed = true;
                        foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true); }
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component comp:
                    if (comp is MonoBehaviour b)
                    {
                        Disable(b);
                        StopCoroutines(b, _ => true);
                        if (b.m_Awoken) Call(b, "OnDestroy");
                    }
                    comp.gameObject.m_Components.Remove(comp);
                    comp.m_Destroyed = true;
                    break;
                default:
                    o.m_Destroyed = true;
                    break;
            }
        }
        internal static void ProcessDestroys()
        {
            while (PendingDestroy.Any(p => p.time <= Time.time))
            {
                var due = PendingDestroy.Where(p => p.time <= Time.time).ToList();
                PendingDestroy.RemoveAll(p => p.time <= Time.time);
                foreach (var p in due) DestroyNow(p.obj);
            }
            Compact();
        }
        internal static void Compact()
        {
            Objects.RemoveAll(g => g.m_Destroyed);
            Behaviours.RemoveAll(b => b.m_Destroyed);
            Coroutines.RemoveAll(c => c.m_Done);
        }

        // Per-frame script calls.
        internal static void RunStarts()
        {
            foreach (var mb in Behaviours.ToArray())
                if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.m_Started = true;
                    if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
                }
        }
        internal static void RunUpdates(string message)
        {
            // Unity orders these calls by Script Execution Order and DefaultExecutionOrder; here,
            // as in RunStarts, they run in the order of the Behaviours list, with no execution
            // order applied.
            foreach (var mb in Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy) Call(mb, message);
        }

        // A camera's rendering callbacks (OnPreCull before it culls, OnRenderImage with the image it rendered): each enabled
        // camera calls them on the behaviours beside it; nothing is drawn.
        internal static void RunCameraUpdates(string message, params object[] args)
        {
            foreach (var mb in Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.m_Enabled && FindMethod(mb.GetType(), message, args.Length) is MethodInfo m && mb.gameObject.activeInHierarchy
                    && mb.GetComponent<Camera>() is Camera c && c.enabled)
                    try { m.Invoke(mb, args); } catch (Exception e) { Report(e); }
        }

        // Coroutines: run at once up to the first yield, then resumed by the player loop.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy || !owner.gameObject.InScene)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            Coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in Coroutines) if (c.m_Owner == (object)owner && !c.m_Done && which(c)) c.m_Done = true;
        }
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                var e = c.m_Stack.Peek();
                bool more;
                try { more = e.MoveNext(); } catch (Exception ex) { Report(ex); c.m_Done = true; return; }
                if (c.m_Done) return;
                if (!more) { c.m_Stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator inner) { c.m_Stack.Push(inner); continue; }
                c.m_Wait = y;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitStart = y is WaitForSecondsRealtime ? Time.realtimeSinceStartup : Time.time;
                return;
            }
        }
        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            foreach (var w in Coroutines.ToArray()) if (!w.m_Done && w.m_Wait == c) Step(w);
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.m_WaitFrame) return false;
            switch (c.m_Wait)
            {
                case WaitForSeconds w: return Time.time >= c.m_WaitStart + w.m_Seconds;
                case WaitForSecondsRealtime w: return Time.realtimeSinceStartup >= c.m_WaitStart + w.m_Seconds;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.m_Done;
                default: return true;
            }
        }
        internal static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToArray())
                if (!c.m_Done && Ready(c, endOfFrame)) Step(c);
            Coroutines.RemoveAll(c => c.m_Done);
        }
    }
}
