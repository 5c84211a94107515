// Stand-in for the Unity engine: the player loop (frames, lifecycle messages, coroutines, destroys, scene
// switches, queued messages) and the API the start and the tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        static readonly Queue<(string obj, string method, string message)> messages = new Queue<(string, string, string)>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static long nextId;
        static float fixedAccum;
        static bool startsPending;

        public static bool HasQuit { get; internal set; }
        // Raised at the end of Reset so other parts can clear their own static state.
        public static event Action ResetHooks;

        // Implemented by the input part if it needs to roll its per-frame state.
        static partial void BeginFrameInput();

        public static void Reset()
        {
            // Teardown only marks objects destroyed, and no OnDisable or OnDestroy is sent, unlike
            // a scene unload in Unity.
            foreach (GameObject go in roots.ToArray()) MarkDestroyed(go);
            roots.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            messages.Clear();
            fixedAccum = 0f;
            startsPending = false;
            HasQuit = false;
            Time.ResetClock();
            SceneManager.ResetState();
            Physics.Reset();
            Resources.ClearCache();
            ResetHooks?.Invoke();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform t in go.transform.children) MarkDestroyed(t.go);
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            BeginFrameInput();
            SceneManager.FrameStart();
            while (messages.Count > 0)
            {
                var (objName, method, message) = messages.Dequeue();
                GameObject go = Find(objName);
                if (go != null) go.SendMessage(method, message);
                else Debug.LogError($"SendMessage: object {objName} not found!");
            }
            RunStarts();

            fixedAccum += Time.deltaTime;
            float dt = Time.deltaTime;
            // Unity caps this catch-up with Time.maximumDeltaTime, while here a long deltaTime
            // runs every fixed step that fits: 0.5 s at a 0.02 s step runs 25 FixedUpdate calls
            // and physics steps.
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunPhase("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;

            RunPhase("Update");
            RunCoroutines(false);
            RunPhase("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
        }

        public static void Run(float seconds)
        {
            float step = 1f / 60f, done = 0f;
            while (done < seconds - 1e-5f && !HasQuit)
            {
                Frame(step);
                done += step;
            }
        }

        public static void UnitySendMessage(string objectName, string method, string message) =>
            messages.Enqueue((objectName, method, message));

        // First active object whose name is the argument, or whose path ends with it when it holds '/'.
        public static GameObject Find(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath)) return null;
            bool fromRoot = nameOrPath.StartsWith("/");
            string[] parts = nameOrPath.Trim('/').Split('/');
            foreach (GameObject go in LiveObjects())
                if (PathMatches(go.transform, parts, fromRoot)) return go;
            return null;
        }

        static bool PathMatches(Transform t, string[] parts, bool fromRoot)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parentT)
                if (t == null || t.go.name != parts[i]) return false;
            return !fromRoot || t == null;
        }

        // Active objects of the scene, depth first over the roots.
        internal static IEnumerable<GameObject> LiveObjects()
        {
            var stack = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (go.destroyed || !go.activeValue) continue;
                yield return go;
                var ch = go.transform.children;
                for (int i = ch.Count - 1; i >= 0; i--) stack.Push(ch[i].go);
            }
        }

        static IEnumerable<GameObject> AllSceneObjects()
        {
            var stack = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                yield return go;
                var ch = go.transform.children;
                for (int i = ch.Count - 1; i >= 0; i--) stack.Push(ch[i].go);
            }
        }

        // ---- object registry and hierarchy ----

        internal static void Register(GameObject go)
        {
            go.id = ++nextId;
            if (!go.template) roots.Add(go);
        }

        internal static void Reparent(Transform t, Transform p)
        {
            if (t.parentT != null) t.parentT.children.Remove(t);
            else roots.Remove(t.go);
            t.parentT = p;
            if (p != null) p.children.Add(t);
            else if (!t.go.template && !t.go.destroyed) AddRoot(t.go);
        }

        static void AddRoot(GameObject go)
        {
            int i = roots.Count;
            while (i > 0 && roots[i - 1].id > go.id) i--;
            // Roots stay sorted by id, so an object moved back to the root returns to its
            // creation-order place, while Unity's SetParent(null) puts it last among the roots.
            roots.Insert(i, go);
        }

        // ---- lifecycle ----

        internal static void RefreshTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) RefreshComponent(c, go.IsLive);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.go);
        }

        internal static void RefreshComponent(Component c) => RefreshComponent(c, c.go.IsLive);

        // Awake once the object is live, then OnEnable/OnDisable as live-and-enabled changes.
        static void RefreshComponent(Component c, bool live)
        {
            if (c.destroyed) return;
            if (!live)
            {
                if (c.enabledState) { c.enabledState = false; Send(c, "OnDisable"); }
                if (c is MonoBehaviour mb && !c.go.IsLive) StopCoroutines(mb, _ => true);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || !c.go.IsLive) return;
            }
            bool en = !(c is Behaviour b) || b.enabledValue;
            if (en != c.enabledState)
            {
                c.enabledState = en;
                if (en && !c.started) startsPending = true;
                Send(c, en ? "OnEnable" : "OnDisable");
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100 && startsPending; pass++)
            {
                startsPending = false;
                var pending = new List<Component>();
                foreach (GameObject go in LiveObjects())
                    foreach (Component c in go.components)
                        if (c.enabledState && !c.started) pending.Add(c);
                if (pending.Count == 0) return;
                foreach (Component c in pending)
                {
                    if (c.destroyed || !c.enabledState || c.started) continue;
                    c.started = true;
                    Send(c, "Start");
                }
            }
        }

        static void RunPhase(string message)
        {
            var list = new List<Component>();
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components)
                    if (c.started && FindMethod(c.GetType(), message) != null) list.Add(c);
            foreach (Component c in list)
                if (!c.destroyed && c.enabledState && c.go.IsLive) Send(c, message);
        }

        // Sends a message to every component of the scene, active or not (used for OnApplicationQuit).
        internal static void Broadcast(string message)
        {
            var list = new List<Component>();
            foreach (GameObject go in AllSceneObjects()) list.AddRange(go.components);
            foreach (Component c in list) if (!c.destroyed) Send(c, message);
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m != null) Call(c, m, arg);
        }

        internal static void Call(Component c, MethodInfo m, object arg)
        {
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                // Any message that returns an IEnumerator starts a coroutine here, while Unity
                // does so for Start and some event messages but reports an error for an Awake or
                // Update written as a coroutine.
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, m.Name);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
        }

        // A method by name on the type or its bases, any access level, taking 0 or 1 argument.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
            methodCache[(type, name)] = found;
            return found;
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t) => pendingDestroys.Add((obj, Time.scaledNow + t));

        static void RunDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var due = pendingDestroys.FindAll(p => Time.Reached(Time.scaledNow, p.at));
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => Time.Reached(Time.scaledNow, p.at));
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Subtree(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c.enabledState) { c.enabledState = false; Send(c, "OnDisable"); }
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                if (go.destroyed) return;
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
                    }
                    g.destroyed = true;
                }
                Transform t = go.transform;
                if (t.parentT != null) t.parentT.children.Remove(t);
                else roots.Remove(go);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c.enabledState) { c.enabledState = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
            }
            else obj.destroyed = true;
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform t in go.transform.children) Subtree(t.go, into);
        }

        // Scene switch: every root not kept by DontDestroyOnLoad goes at once.
        internal static void UnloadSceneRoots()
        {
            foreach (GameObject go in roots.ToArray())
                if (!go.keepOnLoad) DestroyNow(go);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.go.IsLive)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && !co.done && which(co)) co.done = true;
        }

        // Runs the coroutine to its next wait; nested enumerators (custom yield instructions too) run inline.
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    // Finished: a coroutine waiting on this one goes on at once.
                    co.done = true;
                    foreach (Coroutine waiter in coroutines.ToArray())
                        if (waiter.wait == co && !waiter.done) Step(waiter);
                    return;
                }
                IEnumerator e = co.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds ws) co.resumeAt = Time.scaledNow + ws.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.IsLive) { co.done = true; continue; }
                // WaitForEndOfFrame resumes here after LateUpdate and before due destroys, while
                // Unity resumes it after the frame is rendered, a step this stub does not have.
                if (endOfFrame != co.wait is WaitForEndOfFrame) continue;
                bool ready = co.wait switch
                {
                    WaitForEndOfFrame _ => true,
                    Coroutine other => other.done,
                    AsyncOperation op => op.isDone,
                    WaitForSeconds _ => Time.frameCount > co.yieldFrame && Time.Reached(Time.scaledNow, co.resumeAt),
                    _ => Time.frameCount > co.yieldFrame,
                };
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
