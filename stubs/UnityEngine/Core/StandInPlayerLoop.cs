// Stand-in control surface (not Unity API): the player loop that drives frames, used by the Player and tests.
using System;

namespace UnityEngine.StandIn
{
    public static class PlayerLoop
    {
        // Seconds of unscaled time one frame advances (default 0.02, same as Time.fixedDeltaTime, so one FixedUpdate per frame).
        public static float FrameStep { get; set; } = 0.02f;
        // The image the cameras render (blank).
        static readonly RenderTexture s_Image = new RenderTexture(2, 2, 0);
        // Exceptions thrown by game callbacks or coroutines since the last Reset (each is logged to stderr and the frame goes on).
        public static int ExceptionCount => Engine.ExceptionCount;
        // The last such exception, or null.
        public static Exception LastException => Engine.LastException;
        // Set by Application.Quit; the Player stops running frames when it sees it.
        public static bool QuitRequested { get; set; }

        // One frame: time, scene loads, Start, FixedUpdate and the physics step, Update, coroutines, the animators' update (root
        // motion), LateUpdate, the cameras' OnPreCull and OnRenderImage (a blank image, rendered to the screen), OnGUI (one
        // Repaint event), end-of-frame coroutines, destroys.
        public static void RunFrame()
        {
            Time.Advance(FrameStep);
            SceneManagement.SceneManager.ProcessPending();
            Engine.RunStarts();
            while (Time.fixedDeltaTime > 0 && Time.s_Fixed + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                Time.s_Fixed += Time.fixedDeltaTime;
                Time.s_InFixedUpdate = true;
                try { Engine.RunUpdates("FixedUpdate"); Rigidbody.Simulate(Time.fixedDeltaTime); } finally { Time.s_InFixedUpdate = false; }
            }
            Engine.RunStarts();
            Engine.RunUpdates("Update");
            Engine.ResumeCoroutines(false);
            Animator.UpdateAll(Time.deltaTime);
            Engine.RunUpdates("LateUpdate");
            Engine.RunCameraUpdates("OnPreCull");
            Engine.RunCameraUpdates("OnRenderImage", s_Image, null);
            // Unity also calls OnGUI for a Layout event before the Repaint; here OnGUI gets only
            // the Repaint call.
            Event.current = new Event { type = EventType.Repaint };
            try { Engine.RunUpdates("OnGUI"); } finally { Event.current = null; }
            Engine.ResumeCoroutines(true);
            Engine.ProcessDestroys();
            Input.EndFrame();
            InputState.EndFrame();
        }
        // Runs n frames.
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        // Destroys every object (OnDisable/OnDestroy run) and clears scenes, registries, time, input and the exception count.
        public static void Reset()
        {
            foreach (var go in Engine.Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) Engine.DestroyNow(go);
            Engine.Objects.Clear(); Engine.Behaviours.Clear(); Engine.Coroutines.Clear(); Engine.PendingDestroy.Clear(); Collider.s_All.Clear(); Contacts.Reset();
            Engine.ExceptionCount = 0; Engine.LastException = null;
            SceneManagement.SceneManager.Reset();
            SceneRegistry.Clear();
            ResourceRegistry.Clear();
            Time.Reset();
            Input.Reset();
            InputState.Reset();
            Random.s_Rng = new System.Random(Settings.RandomSeed);
            QuitRequested = false;
        }
    }
}
