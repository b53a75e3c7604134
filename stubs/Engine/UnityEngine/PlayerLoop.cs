// Stand-in for the Unity player's frame loop (Unity engine) and UnityEngine.Time: the scene registry, the
// lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke,
// deferred Destroy. Fixed game time step so runs repeat exactly; used by the console player and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Nothing runs on its own, unlike Unity, whose engine drives frames: work happens only when
    /// Frame or Run is called, and each frame adds exactly FrameTime to game time. AddToScene
    /// records objects and their MonoBehaviours, Activate sends Awake and OnEnable, and each frame
    /// sends Start, Update and LateUpdate by reflection. It also steps coroutines, each held as a
    /// stack of nested enumerators, and fires due Invoke entries. Only the seven messages in
    /// MessageSet are ever sent; FixedUpdate and every other message never are.
    /// </summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();        // scene objects, creation order
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        static int s_PendingIO;
        static int s_IOFinished;
        static int s_LastIOEndFrame;
        internal static double s_Time;
        internal static int s_FrameCount;

        public static bool QuitRequested;

        sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public double Due;
        }

        // ---- frames ----

        /// <summary>One frame: Start, Update, coroutines, Invoke timers, LateUpdate,
        /// end-of-frame coroutines, destroy queue, Input.EndFrame, then Time.time += FrameTime.</summary>
        public static void Frame()
        {
            s_FrameCount++;
            RunStarts();
            RunMessage(m => m.Update);
            RunCoroutines(false);
            RunInvokes();
            RunMessage(m => m.LateUpdate);
            RunCoroutines(true);
            RunDestroyQueue();
            Input.EndFrame();
            s_Time += FrameTime;
        }

        /// <summary>Runs frames for that much game time; then, while I/O is in flight (and for 15 frames after the
        /// last reply, so its continuation can run or start the next request), keeps running frames for up to 15 s
        /// real time, so replies land inside one console command.</summary>
        public static void Run(float seconds)
        {
            int ioAtStart = Volatile.Read(ref s_IOFinished);
            double end = s_Time + seconds - 1e-6;
            while (s_Time < end && !QuitRequested)
            {
                Frame();
                // Game time does not follow the wall clock here: a frame sleeps only 1 ms yet
                // advances Time.time by a whole FrameTime, unlike Unity, whose game time tracks
                // real time.
                Thread.Sleep(1);
            }
            var clock = Stopwatch.StartNew();
            while (!QuitRequested && clock.Elapsed.TotalSeconds < 15)
            {
                bool busy = PendingIO > 0;
                if (!busy)
                {
                    bool hadIO = Volatile.Read(ref s_IOFinished) != ioAtStart;
                    if (!hadIO || s_FrameCount - Volatile.Read(ref s_LastIOEndFrame) >= 15) break;
                }
                Frame();
                Thread.Sleep(busy ? 5 : 1);
            }
        }

        public static int PendingIO { get { return Math.Max(0, Volatile.Read(ref s_PendingIO)); } }

        public static void BeginIO()
        {
            Interlocked.Increment(ref s_PendingIO);
        }

        public static void EndIO()
        {
            Volatile.Write(ref s_LastIOEndFrame, s_FrameCount);
            Interlocked.Decrement(ref s_PendingIO);
            Interlocked.Increment(ref s_IOFinished);
        }

        /// <summary>Scene roots in creation order.</summary>
        public static IEnumerable<GameObject> RootObjects
        {
            get
            {
                foreach (var go in s_Objects.ToArray())
                    if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null) yield return go;
            }
        }

        /// <summary>Destroys every scene object (OnDisable/OnDestroy run), DontDestroyOnLoad ones included.</summary>
        public static void Shutdown()
        {
            // OnDestroy handlers may create objects (e.g. a singleton looked up late); a few passes clear them too.
            for (int pass = 0; pass < 3; pass++)
            {
                var roots = new List<GameObject>(RootObjects);
                if (roots.Count == 0) break;
                foreach (var go in roots) DestroyNow(go);
            }
            s_DestroyQueue.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
        }

        /// <summary>For tests: Shutdown, then clear all state; Time.time = 0, QuitRequested = false. (PendingIO is
        /// left alone: requests still in flight end it themselves.)</summary>
        public static void Reset()
        {
            Shutdown();
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Time = 0;
            s_FrameCount = 0;
            s_LastIOEndFrame = 0;
            QuitRequested = false;
            Resources.ClearCache();
            Screen.ResetToDefault();
        }

        // ---- scene registry ----

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var root in RootObjects)
                foreach (var go in Walk(root)) yield return go;
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (go.m_Destroyed) yield break;
            yield return go;
            foreach (var child in go.m_Transform.m_Children.ToArray())
                foreach (var g in Walk(child.m_GameObject)) yield return g;
        }

        internal static void AddToScene(GameObject go)
        {
            if (go.m_InScene) return;
            go.m_InScene = true;
            s_Objects.Add(go);
            foreach (var c in go.m_Components) RegisterComponent(c);
            foreach (var child in go.m_Transform.m_Children) AddToScene(child.m_GameObject);
        }

        internal static void RegisterComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if ((object)mb != null) s_Behaviours.Add(mb);
        }

        // ---- activation ----

        internal static void Activate(GameObject go)
        {
            if (!go.m_InScene || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                if ((object)child.m_Parent == go.m_Transform && child.m_GameObject.m_ActiveSelf) Activate(child.m_GameObject);
            }
        }

        internal static void Wake(Component c)
        {
            var mb = c as MonoBehaviour;
            if ((object)mb == null || mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, Messages(mb).Awake, null);
            }
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, Messages(mb).OnEnable, null);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if ((object)mb == null) continue;
                StopCoroutines(mb);
                if (mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    Call(mb, Messages(mb).OnDisable, null);
                }
            }
            foreach (var child in go.m_Transform.m_Children.ToArray()) Deactivate(child.m_GameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            var go = mb.m_GameObject;
            if ((object)go == null || !go.m_InScene || !mb.m_Awoken || mb.m_Destroyed || !go.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, Messages(mb).OnEnable, null);
            }
            else if (!mb.m_Enabled && mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Call(mb, Messages(mb).OnDisable, null);
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, s_Time + Math.Max(0f, delay)));
        }

        static void RunDestroyQueue()
        {
            var due = new List<Object>();
            for (int i = 0; i < s_DestroyQueue.Count; i++)
            {
                if (s_DestroyQueue[i].Value <= s_Time + 1e-9)
                {
                    due.Add(s_DestroyQueue[i].Key);
                    s_DestroyQueue.RemoveAt(i);
                    i--;
                }
            }
            foreach (var o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            var go = obj as GameObject;
            if ((object)go != null)
            {
                var t = go.m_Transform;
                if ((object)t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                    t.m_Parent = null;
                }
                Deactivate(go);
                DestroyTree(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
                return;
            }
            var c = obj as Component;
            if ((object)c != null)
            {
                var mb = c as MonoBehaviour;
                if ((object)mb != null) DestroyBehaviour(mb);
                c.m_Destroyed = true;
                if ((object)c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.m_Destroyed) DestroyBehaviour(mb);
                c.m_Destroyed = true;
            }
            foreach (var child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        // A destroyed object's OnDisable has already run (Deactivate), so only a component gets it here.
        static void DestroyBehaviour(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Call(mb, Messages(mb).OnDisable, null);
            }
            if (mb.m_Awoken) Call(mb, Messages(mb).OnDestroy, null);
            s_Behaviours.Remove(mb);
        }

        // ---- Start / Update / LateUpdate ----

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_Awoken || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
                    mb.m_Started = true;
                    any = true;
                    var r = Call(mb, Messages(mb).Start, null) as IEnumerator;
                    if (r != null) StartCoroutine(mb, r);
                }
                if (!any) break;
            }
        }

        static void RunMessage(Func<MessageSet, MethodInfo> pick)
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
                var m = pick(Messages(mb));
                if (m != null) Call(mb, m, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            var go = owner.m_GameObject;
            if (owner.m_Destroyed || !go.m_InScene || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + go.m_Name + "' is inactive!");
                return null;
            }
            var co = new Coroutine();
            co.m_Owner = owner;
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in s_Coroutines)
                if ((object)co.m_Owner == owner) co.m_Done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done) return;
                if (!moved) { co.m_Stack.Pop(); continue; }
                object cur = top.Current;
                var nested = cur as IEnumerator;
                if (nested != null) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = cur;
                co.m_ResumeFrame = s_FrameCount + 1;
                co.m_EndOfFrame = cur is WaitForEndOfFrame;
                var wfs = cur as WaitForSeconds;
                co.m_ResumeTime = wfs != null ? s_Time + wfs.m_Seconds : 0;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_Wait;
            if (w == null) return s_FrameCount >= co.m_ResumeFrame;
            if (w is WaitForSeconds) return s_Time >= co.m_ResumeTime - 1e-6;
            var other = w as Coroutine;
            if (other != null) return other.m_Done;
            var p = WaitProperty(w.GetType(), "keepWaiting");
            if (p != null) return !(bool)p.GetValue(w);
            p = WaitProperty(w.GetType(), "isDone");
            if (p != null) return (bool)p.GetValue(w);
            // Any other yielded object resumes on the next frame. That includes an AsyncOperation,
            // which has no isDone property in this stub, whereas Unity waits for the operation to
            // finish.
            return s_FrameCount >= co.m_ResumeFrame;
        }

        static readonly Dictionary<string, PropertyInfo> s_WaitProps = new Dictionary<string, PropertyInfo>();

        static PropertyInfo WaitProperty(Type t, string name)
        {
            string key = t.AssemblyQualifiedName + "|" + name;
            PropertyInfo p;
            if (!s_WaitProps.TryGetValue(key, out p))
            {
                p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.PropertyType != typeof(bool)) p = null;
                s_WaitProps[key] = p;
            }
            return p;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_EndOfFrame != endOfFrame) continue;
                if (!Object.IsAlive(co.m_Owner)) { co.m_Done = true; continue; }
                bool ready;
                try { ready = endOfFrame || Ready(co); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; continue; }
                if (!ready) continue;
                co.m_EndOfFrame = false;
                Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            s_Invokes.Add(new InvokeEntry { Target = mb, Method = method, Due = s_Time + delay });
        }

        static void RunInvokes()
        {
            var due = new List<InvokeEntry>();
            for (int i = 0; i < s_Invokes.Count; i++)
            {
                if (s_Invokes[i].Due <= s_Time + 1e-9)
                {
                    due.Add(s_Invokes[i]);
                    s_Invokes.RemoveAt(i);
                    i--;
                }
            }
            foreach (var e in due)
            {
                if (!Object.IsAlive(e.Target)) continue;
                var m = FindMethod(e.Target.GetType(), e.Method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
                else Call(e.Target, m, null);
            }
        }

        // ---- messages by reflection ----

        internal sealed class MessageSet
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
        }

        static readonly Dictionary<Type, MessageSet> s_MessageSets = new Dictionary<Type, MessageSet>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        static MessageSet Messages(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            MessageSet s;
            if (!s_MessageSets.TryGetValue(t, out s))
            {
                s = new MessageSet
                {
                    Awake = FindMethod(t, "Awake"),
                    OnEnable = FindMethod(t, "OnEnable"),
                    Start = FindMethod(t, "Start"),
                    Update = FindMethod(t, "Update"),
                    LateUpdate = FindMethod(t, "LateUpdate"),
                    OnDisable = FindMethod(t, "OnDisable"),
                    OnDestroy = FindMethod(t, "OnDestroy"),
                };
                s_MessageSets[t] = s;
            }
            return s;
        }

        // The parameterless method; the most derived declaration wins, private methods of base classes count too.
        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0) found = m;
                }
            }
            s_Methods[key] = found;
            return found;
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }
    }

    public static class Time
    {
        public static float time { get { return (float)PlayerLoop.s_Time; } }

        /// <summary>
        /// This is always 1/30 s, the fixed step each frame adds, while Unity's deltaTime is the
        /// measured duration of the previous frame.
        /// </summary>
        public static float deltaTime { get { return PlayerLoop.FrameTime; } }

    }
}
