// Part of the stand-in for the Unity engine: EngineHost, the frame loop a host or a test steps (scene registry,
// messages, coroutines, Invoke, deferred Destroy, main-thread queue, pacing).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Simulated length of one frame.
        public const float FrameTime = 1f / 30f;
        // Simulated time runs no more than this many times the real clock: real time unless a test raises it.
        public static float MaxSpeedUp = 1f;

        static readonly HashSet<GameObject> s_Objects = new HashSet<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        static readonly ConcurrentQueue<Action> s_MainThread = new ConcurrentQueue<Action>();
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static bool s_InFrame;
        static bool s_InEndOfFrame;

        public static bool QuitRequested { get; set; }
        public static string ResourcesDir { get; private set; }
        public static string StreamingAssetsDir { get; private set; }
        public static string PersistentDir { get; private set; }
        public static bool InFrame { get { return s_InFrame; } }

        sealed class InvokeEntry
        {
            internal MonoBehaviour Owner;
            internal string Name;
            internal float Due;
            internal float Repeat;
            internal bool Cancelled;
        }

        sealed class PendingDestroy
        {
            internal Object Target;
            internal float Due;
        }

        // Resets all engine state so a program can be started fresh.
        public static void Init(string resourcesDir, string streamingAssetsDir, string persistentDir)
        {
            if (s_InFrame) throw new InvalidOperationException("EngineHost.Init inside a frame");
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Transform.m_Parent == null) roots.Add(go);
            }
            foreach (GameObject go in roots)
            {
                try { go.DestroyNow(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Colliders.Clear();
            s_Cameras.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            while (s_MainThread.TryDequeue(out _)) { }

            ResourcesDir = resourcesDir != null ? Path.GetFullPath(resourcesDir) : null;
            StreamingAssetsDir = streamingAssetsDir != null ? Path.GetFullPath(streamingAssetsDir) : null;
            PersistentDir = persistentDir != null ? Path.GetFullPath(persistentDir) : null;
            if (PersistentDir != null) Directory.CreateDirectory(PersistentDir);
            QuitRequested = false;

            Time.Reset();
            Application.Reset();
            Screen.Reset();
            Input.Reset();
            Physics.Reset();
            Resources.Reset();
            PlayerPrefs.Load();
            EventSystems.EventSystem.current = null;
            s_Clock.Restart();
        }

        // ---- frames ----
        public static void Step()
        {
            if (s_InFrame) throw new InvalidOperationException("EngineHost.Step inside a frame");
            s_InFrame = true;
            try
            {
                Time.Advance(FrameTime);
                RunMainThreadActions();
                RunStarts();
                // FixedUpdate runs exactly once every frame, whereas Unity runs it zero or more
                // times per frame according to fixedDeltaTime.
                RunMessage(1);
                RunMessage(2);
                // The physics step runs after Update here; Unity runs it right after FixedUpdate,
                // before Update.
                Physics.Simulate();
                RunCoroutines(false);
                RunInvokes();
                RunMessage(3);
                s_InEndOfFrame = true;
                RunCoroutines(true);
                RunDestroys();
                Compact();
            }
            finally
            {
                s_InFrame = false;
                s_InEndOfFrame = false;
            }
            Pace();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Step();
        }

        public static bool RunUntil(Func<bool> cond, float maxSimSeconds)
        {
            float end = Time.realtimeSinceStartup + maxSimSeconds;
            while (true)
            {
                if (cond()) return true;
                if (Time.realtimeSinceStartup >= end) return false;
                Step();
            }
        }

        public static void RunUntilQuit()
        {
            while (!QuitRequested) Step();
        }

        // Thread-safe: the action runs inside the next frame, on the thread that steps the loop.
        public static void RunOnMainThread(Action a)
        {
            if (a != null) s_MainThread.Enqueue(a);
        }

        // Sends OnApplicationFocus / OnApplicationPause to the active scripts, as the engine does when the app
        // gains or loses focus.
        public static void SendApplicationFocus(bool focus) { Broadcast(t => t.OnApplicationFocus, focus); }

        public static void SendApplicationPause(bool pause) { Broadcast(t => t.OnApplicationPause, pause); }

        static void Broadcast(Func<MessageTable, MessageTable.Message> pick, object arg)
        {
            int n = s_Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                if (b.m_Destroyed || !b.m_Enabled || !b.m_Awoken || !b.m_GameObject.IsLive) continue;
                MessageTable.Message m = pick(b.Messages);
                if (m != null) Call(b, m, arg);
            }
        }

        static void Pace()
        {
            double target = Time.realtimeSinceStartup / MaxSpeedUp;
            double real = s_Clock.Elapsed.TotalSeconds;
            if (target > real) Thread.Sleep(TimeSpan.FromSeconds(target - real));
        }

        static void RunMainThreadActions()
        {
            int n = s_MainThread.Count;
            for (int i = 0; i < n && s_MainThread.TryDequeue(out Action a); i++)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunStarts()
        {
            // Start, like the other messages, goes to the scripts in the order they entered the
            // list; Unity's script execution order settings are not applied.
            int n = s_Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                if (b.m_Started || b.m_Destroyed || !b.m_Enabled || !b.m_Awoken || !b.m_GameObject.IsLive) continue;
                b.m_Started = true;
                Call(b, b.Messages.Start, null);
            }
        }

        // 1 FixedUpdate, 2 Update, 3 LateUpdate
        static void RunMessage(int which)
        {
            int n = s_Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                if (b.m_Destroyed || !b.m_Enabled || !b.m_Awoken) continue;
                MessageTable t = b.Messages;
                MessageTable.Message m = which == 1 ? t.FixedUpdate : (which == 2 ? t.Update : t.LateUpdate);
                if (m == null && b.m_Started) continue;
                if (!b.m_GameObject.IsLive) continue;
                if (!b.m_Started)
                {
                    b.m_Started = true;
                    Call(b, t.Start, null);
                    if (m == null || b.m_Destroyed || !b.m_Enabled || !b.m_GameObject.IsLive) continue;
                }
                Call(b, m, null);
            }
        }

        internal static void Call(MonoBehaviour b, MessageTable.Message m, object arg)
        {
            if (m == null) return;
            try
            {
                m.Method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.HasArg ? new object[] { arg } : null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void Compact()
        {
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            s_Cameras.RemoveAll(c => c.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        // ---- scene registry and activation ----
        internal static IEnumerable<GameObject> SceneObjects() { return s_Objects; }

        internal static void EnterScene(GameObject root)
        {
            root.m_IsScene = true;
            s_Objects.Add(root);
            foreach (Component c in root.m_Components) Register(c);
            foreach (Transform child in root.m_Transform.m_Children) EnterScene(child.m_GameObject);
        }

        internal static void LeaveScene(GameObject go) { s_Objects.Remove(go); }

        static void Register(Component c)
        {
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            else if (c is Collider col) s_Colliders.Add(col);
            else if (c is Camera cam) s_Cameras.Add(cam);
        }

        internal static void OnComponentAdded(Component c)
        {
            GameObject go = c.m_GameObject;
            if (!go.m_IsScene) return;
            Register(c);
            if (c is MonoBehaviour mb && go.IsLive) AwakeAndEnable(mb);
        }

        internal static void ActivateIfLive(GameObject go)
        {
            if (go.IsLive) ActivateTree(go);
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, mb.Messages.Awake, null);
            }
            if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.IsLive)
            {
                mb.m_EnableCalled = true;
                Call(mb, mb.Messages.OnEnable, null);
            }
        }

        // Runs Awake (first time) and OnEnable on the scripts of a tree that just became active.
        internal static void ActivateTree(GameObject go)
        {
            if (!go.IsLive) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.IsLive) return;
                if (c is MonoBehaviour mb && !mb.m_Destroyed) AwakeAndEnable(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf) ActivateTree(child.m_GameObject);
            }
        }

        // Runs OnDisable and stops the coroutines of the scripts of a tree that just became inactive.
        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    mb.SendDisable();
                    StopCoroutines(mb, null);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
            }
        }

        internal static List<Object> FindSceneObjects(Type type, bool includeInactive)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in s_Objects)
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.m_Components)
                {
                    if (!type.IsInstanceOfType(c)) continue;
                    if (!includeInactive && c is Behaviour bh && !bh.m_Enabled) continue;
                    list.Add(c);
                }
            }
            return list;
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_Destroys.Add(new PendingDestroy { Target = obj, Due = t > 0f ? Time.time + t : float.NegativeInfinity });
        }

        static void RunDestroys()
        {
            if (s_Destroys.Count == 0) return;
            List<PendingDestroy> due = s_Destroys.FindAll(d => d.Due <= Time.time);
            s_Destroys.RemoveAll(d => d.Due <= Time.time);
            foreach (PendingDestroy d in due)
            {
                try { d.Target.DestroyNow(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- coroutines ----
        const int WaitFrame = 0, WaitEndOfFrame = 1, WaitSeconds = 2, WaitCoroutine = 3;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == owner && !co.m_Done && (routine == null || co.m_Root == routine)) co.Finish();
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int n = s_Coroutines.Count;
            int frame = Time.frameCount;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = s_Coroutines[i];
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed)
                {
                    co.Finish();
                    continue;
                }
                bool ready;
                switch (co.m_WaitKind)
                {
                    case WaitEndOfFrame: ready = endOfFrame && co.m_ResumeFrame <= frame; break;
                    case WaitSeconds: ready = !endOfFrame && co.m_ResumeFrame <= frame && Time.time >= co.m_ResumeTime; break;
                    case WaitCoroutine: ready = !endOfFrame && co.m_WaitFor.m_Done; break;
                    default: ready = !endOfFrame && co.m_ResumeFrame <= frame; break;
                }
                if (ready) Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.m_Done) return;
                if (co.m_Stack.Count == 0)
                {
                    co.Finish();
                    return;
                }
                IEnumerator e = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    co.Finish();
                    return;
                }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                // Only nested enumerators, WaitForEndOfFrame, WaitForSeconds and unfinished
                // Coroutines get special handling; any other yielded value waits one frame,
                // whereas Unity also waits on things such as WaitForFixedUpdate.
                int frame = Time.frameCount;
                co.m_WaitKind = WaitFrame;
                co.m_ResumeFrame = frame + 1;
                if (y is WaitForEndOfFrame)
                {
                    co.m_WaitKind = WaitEndOfFrame;
                    co.m_ResumeFrame = s_InFrame && !s_InEndOfFrame ? frame : frame + 1;
                }
                else if (y is WaitForSeconds ws)
                {
                    co.m_WaitKind = WaitSeconds;
                    co.m_ResumeTime = Time.time + ws.m_Seconds;
                }
                else if (y is Coroutine other && !other.m_Done)
                {
                    co.m_WaitKind = WaitCoroutine;
                    co.m_WaitFor = other;
                }
                return;
            }
        }

        // ---- invoke ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) return m;
                }
            }
            return null;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Due = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (e.Owner == owner && (name == null || e.Name == name)) e.Cancelled = true;
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (!e.Cancelled && e.Owner == owner && (name == null || e.Name == name)) return true;
            }
            return false;
        }

        static void RunInvokes()
        {
            int n = s_Invokes.Count;
            for (int i = 0; i < n; i++)
            {
                InvokeEntry e = s_Invokes[i];
                if (e.Cancelled) continue;
                if (e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (Time.time < e.Due) continue;
                if (e.Repeat > 0f) e.Due += e.Repeat;
                else e.Cancelled = true;
                MethodInfo m = FindMethod(e.Owner.GetType(), e.Name);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
                    continue;
                }
                try
                {
                    m.Invoke(e.Owner, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }
}
