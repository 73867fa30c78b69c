// Stand-in for the Unity engine: EngineLoop (not Unity API): the player loop that the host and the tests drive,
// one RunFrame() a frame, and the bookkeeping of the live objects behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // ---- Host-facing hooks ----

        public static float FrameTime = 1f / 30f;
        public static int ExceptionCount;
        public static bool QuitRequested { get; private set; }
        public static int FrameCount { get { return Time.s_FrameCount; } }

        // Other stand-in files register here: PhysicsStep runs in each fixed step after FixedUpdate,
        // AfterUpdate after Update and the coroutines, before LateUpdate. Reset keeps them.
        public static readonly List<Action> PhysicsStep = new List<Action>();
        public static readonly List<Action> AfterUpdate = new List<Action>();

        // Run by Reset after the world is cleared (for the other stand-in files' own state).
        internal static readonly List<Action> ResetHooks = new List<Action>();

        // ---- State ----

        private static readonly List<GameObject> s_Objects = new List<GameObject>();        // live, creation order
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        private static readonly List<Component> s_Deferred = new List<Component>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> s_DelayedDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly List<Timer> s_Timers = new List<Timer>();
        private static int s_BuildDepth;
        private static int s_PrefabDepth;
        private static bool s_InFrame;
        private static bool s_QuitSent;

        internal static bool InPrefab { get { return s_PrefabDepth > 0; } }
        internal static bool InFrame { get { return s_InFrame; } }

        // ---- The frame ----

        public static void RunFrame()
        {
            if (s_InFrame) throw new InvalidOperationException("EngineLoop.RunFrame called during a frame");
            s_InFrame = true;
            try
            {
                // Game time advances by the fixed FrameTime each frame, unlike Unity, where
                // deltaTime follows the real time elapsed.
                Time.Advance(FrameTime);
                RunStarts();
                RunFixedSteps();
                RunBehaviours(0);
                RunTimers();
                Coroutine.RunPhase(Coroutine.Phase.Update);
                RunHooks(AfterUpdate);
                RunBehaviours(2);
                Coroutine.RunPhase(Coroutine.Phase.EndOfFrame);
                ProcessDestroys();
                SceneManager.LoadPending();
                Input.EndFrame();
            }
            finally
            {
                s_InFrame = false;
            }
        }

        private static void RunStarts()
        {
            for (int round = 0; round < 32 && s_StartQueue.Count > 0; round++)
            {
                MonoBehaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                bool any = false;
                foreach (MonoBehaviour b in batch)
                {
                    if (b.m_Destroyed || b.m_Started) { b.m_StartQueued = false; continue; }
                    if (!b.m_Enabled || !b.m_GameObject.m_ActiveInHierarchy) { s_StartQueue.Add(b); continue; }
                    b.m_Started = true;
                    b.m_StartQueued = false;
                    any = true;
                    MethodInfo start = FindMessage(b.GetType(), "Start", null, false);
                    if (start == null || start.GetParameters().Length != 0) continue;
                    IEnumerator routine = Call(b, start, null) as IEnumerator;
                    if (routine != null && !b.m_Destroyed && b.m_GameObject.m_ActiveInHierarchy)
                        b.StartCoroutine(routine);
                }
                if (!any) break;
            }
        }

        private static void RunFixedSteps()
        {
            int steps = 0;
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                // Past 1000 fixed steps in one frame the rest are dropped and fixed time jumps to
                // game time, unlike Unity, which limits catch-up with Time.maximumDeltaTime.
                if (++steps > 1000) { Time.s_FixedTime = Time.s_Time; break; }
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    RunBehaviours(1);
                    RunHooks(PhysicsStep);
                    Coroutine.RunPhase(Coroutine.Phase.FixedUpdate);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
        }

        // 0 Update, 1 FixedUpdate, 2 LateUpdate: to started, enabled scripts on active objects, in creation order.
        private static void RunBehaviours(int which)
        {
            int count = s_Behaviours.Count;
            for (int i = 0; i < count && i < s_Behaviours.Count; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                if (b.m_Destroyed || !b.m_Started || !b.m_Enabled || !b.m_GameObject.m_ActiveInHierarchy) continue;
                Action call = which == 0 ? b.m_Calls.Update : which == 1 ? b.m_Calls.FixedUpdate : b.m_Calls.LateUpdate;
                if (call == null) continue;
                try { call(); }
                catch (Exception e) { Report(e); }
            }
        }

        private static void RunHooks(List<Action> hooks)
        {
            foreach (Action hook in hooks.ToArray())
            {
                try { hook(); }
                catch (Exception e) { Report(e); }
            }
        }

        // ---- Fresh world, scene builds, prefabs, quit ----

        public static void Reset()
        {
            Coroutine.StopAll();
            // The objects go as at the end of a play session: OnDisable and OnDestroy are sent.
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && !go.m_IsAsset && go.m_Transform.m_Parent == null)
                {
                    try { DestroyNow(go, true); } catch (Exception) { }
                }
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed) continue;
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    if (c.m_Destroyed) continue;
                    c.m_Destroyed = true;
                    try { c.EngineDestroy(); } catch (Exception) { }
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            s_Deferred.Clear();
            s_PendingDestroy.Clear();
            s_DelayedDestroy.Clear();
            s_Timers.Clear();
            s_BuildDepth = 0;
            s_PrefabDepth = 0;
            Time.ResetAll();
            FrameTime = 1f / 30f;
            ExceptionCount = 0;
            QuitRequested = false;
            s_QuitSent = false;
            SceneManager.ResetState();
            Input.Clear();
            RunHooks(ResetHooks);
        }

        public static void Build(Action build)
        {
            s_BuildDepth++;
            try
            {
                build();
            }
            finally
            {
                s_BuildDepth--;
                if (s_BuildDepth == 0) FlushDeferred();
            }
        }

        private static void FlushDeferred()
        {
            Component[] made = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (Component c in made)
            {
                c.m_Deferred = false;
                if (!c.m_Destroyed && c.m_GameObject.m_ActiveInHierarchy) Activate(c);
            }
        }

        public static GameObject Prefab(Func<GameObject> build)
        {
            s_PrefabDepth++;
            try { return build(); }
            finally { s_PrefabDepth--; }
        }

        public static void Quit()
        {
            if (!s_QuitSent)
            {
                s_QuitSent = true;
                foreach (MonoBehaviour b in s_Behaviours.ToArray())
                    if (!b.m_Destroyed && b.m_GameObject.m_ActiveInHierarchy) Send(b, "OnApplicationQuit");
            }
            QuitRequested = true;
        }

        // ---- Live objects ----

        internal static void RegisterGameObject(GameObject go)
        {
            if (!go.m_IsAsset) s_Objects.Add(go);
        }

        // Scene objects (not assets, not destroyed), in creation order; safe while objects are added.
        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            for (int i = 0; i < s_Objects.Count; i++)
                if (!s_Objects[i].m_Destroyed) yield return s_Objects[i];
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.m_GameObject;
            if (go.m_IsAsset) return;
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                b.m_Calls = LoopCalls.For(b);
                s_Behaviours.Add(b);
            }
            if (s_BuildDepth > 0)
            {
                c.m_Deferred = true;
                s_Deferred.Add(c);
            }
            else if (go.m_ActiveInHierarchy)
            {
                Activate(c);
            }
        }

        // The object is (now) active: Awake the first time, then OnEnable if enabled.
        internal static void Activate(Component c)
        {
            GameObject go = c.m_GameObject;
            if (c.m_Deferred || c.m_Destroyed || go.m_IsAsset) return;
            MonoBehaviour b = c as MonoBehaviour;
            if (!c.m_Awakened)
            {
                c.m_Awakened = true;
                try { c.EngineAwake(); } catch (Exception e) { Report(e); }
                if (b != null)
                {
                    if (!b.m_StartQueued && !b.m_Started)
                    {
                        b.m_StartQueued = true;
                        s_StartQueue.Add(b);
                    }
                    Send(b, "Awake");
                }
                if (c.m_Destroyed || !go.m_ActiveInHierarchy) return;
            }
            Behaviour be = c as Behaviour;
            if ((be != null && !be.m_Enabled) || c.m_EnabledCalled) return;
            c.m_EnabledCalled = true;
            try { c.EngineEnable(); } catch (Exception e) { Report(e); }
            if (b != null) Send(b, "OnEnable");
        }

        // OnDisable if OnEnable was sent; an object going inactive also stops its scripts' coroutines.
        internal static void Deactivate(Component c, bool stopCoroutines)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (c.m_EnabledCalled)
            {
                c.m_EnabledCalled = false;
                try { c.EngineDisable(); } catch (Exception e) { Report(e); }
                if (b != null) Send(b, "OnDisable");
            }
            if (stopCoroutines && b != null) b.StopAllCoroutines();
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                s_DelayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
                return;
            }
            if (obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            s_PendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            for (int i = 0; i < s_DelayedDestroy.Count; i++)
            {
                var d = s_DelayedDestroy[i];
                if (Object.IsAlive(d.Key) && d.Value > Time.s_Time + 1e-5) continue;
                if (Object.IsAlive(d.Key)) QueueDestroy(d.Key, 0f);
                s_DelayedDestroy.RemoveAt(i--);
            }
            for (int round = 0; round < 100 && s_PendingDestroy.Count > 0; round++)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    o.m_DestroyPending = false;
                    DestroyNow(o, true);
                }
            }
            Compact();
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (!Object.IsAlive(obj)) return;
            GameObject go = obj as GameObject;
            if ((object)go != null) { DestroyGameObject(go, messages); return; }
            Component c = obj as Component;
            if ((object)c != null) { DestroyComponent(c, messages); return; }
            obj.m_Destroyed = true;
        }

        private static void DestroyGameObject(GameObject root, bool messages)
        {
            List<GameObject> all = new List<GameObject>();
            CollectTree(root, all);
            if (messages && !root.m_IsAsset)
            {
                foreach (GameObject go in all)
                    foreach (Component c in go.m_Components.ToArray())
                        if (!c.m_Destroyed) Deactivate(c, true);
                foreach (GameObject go in all)
                    foreach (Component c in go.m_Components.ToArray())
                        if (!c.m_Destroyed && c.m_Awakened)
                        {
                            MonoBehaviour b = c as MonoBehaviour;
                            if (b != null) Send(b, "OnDestroy");
                        }
            }
            Transform t = root.m_Transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = null;
            foreach (GameObject go in all)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components.ToArray())
                    MarkDestroyed(c);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                CollectTree(child.m_GameObject, into);
        }

        private static void DestroyComponent(Component c, bool messages)
        {
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'. Destroy the GameObject instead.");
                return;
            }
            if (messages && !c.m_GameObject.m_IsAsset)
            {
                Deactivate(c, true);
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && c.m_Awakened && !c.m_Destroyed) Send(b, "OnDestroy");
            }
            c.m_GameObject.m_Components.Remove(c);
            MarkDestroyed(c);
        }

        private static void MarkDestroyed(Component c)
        {
            if (c.m_Destroyed) return;
            c.m_Destroyed = true;
            try { c.EngineDestroy(); } catch (Exception e) { Report(e); }
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                b.StopAllCoroutines();
                CancelTimers(b, null);
            }
        }

        // Destroys the scene's objects (not those kept by DontDestroyOnLoad), with OnDisable/OnDestroy.
        internal static void UnloadSceneObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    DestroyNow(go, true);
            Compact();
        }

        private static void Compact()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_PendingDestroy.RemoveAll(o => o.m_Destroyed);
        }

        // ---- Invoke timers ----

        private sealed class Timer
        {
            internal MonoBehaviour Owner;
            internal string Method;
            internal double Due;
            internal float Rate;
            internal bool Repeat;
            internal bool Dead;
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float delay, float rate, bool repeat)
        {
            if (owner.m_Destroyed) return;
            s_Timers.Add(new Timer { Owner = owner, Method = method, Due = Time.s_Time + delay, Rate = rate, Repeat = repeat });
        }

        internal static void CancelTimers(MonoBehaviour owner, string method)
        {
            foreach (Timer t in s_Timers)
                if (t.Owner == (object)owner && (method == null || t.Method == method)) t.Dead = true;
        }

        private static void RunTimers()
        {
            foreach (Timer t in s_Timers.ToArray())
            {
                if (t.Dead || t.Owner.m_Destroyed) { t.Dead = true; continue; }
                if (Time.s_Time < t.Due - 1e-5) continue;
                if (t.Repeat) t.Due += t.Rate > 0f ? t.Rate : 0f;
                else t.Dead = true;
                MethodInfo m = FindMessage(t.Owner.GetType(), t.Method, null, false);
                if (m == null || m.GetParameters().Length != 0)
                    Debug.LogError("Trying to Invoke method: " + t.Owner.GetType().Name + "." + t.Method + " couldn't be called.");
                else
                    Call(t.Owner, m, null);
            }
            s_Timers.RemoveAll(t => t.Dead);
        }

        // ---- Messages by name ----

        internal sealed class LoopCalls
        {
            internal static readonly LoopCalls None = new LoopCalls();
            private static readonly Dictionary<Type, MethodInfo[]> s_Loop = new Dictionary<Type, MethodInfo[]>();
            internal Action Update, FixedUpdate, LateUpdate;

            internal static LoopCalls For(MonoBehaviour b)
            {
                Type type = b.GetType();
                MethodInfo[] ms;
                if (!s_Loop.TryGetValue(type, out ms))
                {
                    ms = new[] { NoArg(type, "Update"), NoArg(type, "FixedUpdate"), NoArg(type, "LateUpdate") };
                    if (ms[0] == null && ms[1] == null && ms[2] == null) ms = null;
                    s_Loop[type] = ms;
                }
                if (ms == null) return None;
                return new LoopCalls { Update = Bind(b, ms[0]), FixedUpdate = Bind(b, ms[1]), LateUpdate = Bind(b, ms[2]) };
            }

            private static MethodInfo NoArg(Type type, string name)
            {
                MethodInfo m = FindMessage(type, name, null, false);
                return m != null && m.GetParameters().Length == 0 ? m : null;
            }

            private static Action Bind(MonoBehaviour b, MethodInfo m)
            {
                if (m == null) return null;
                if (m.ReturnType == typeof(void))
                {
                    try { return (Action)Delegate.CreateDelegate(typeof(Action), b, m); }
                    catch (ArgumentException) { }
                }
                return () => m.Invoke(b, null);
            }
        }

        private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods =
            new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // Instance methods of that name with at most one parameter, most derived first (private ones too).
        private static MethodInfo[] MethodsNamed(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Methods.TryGetValue(type, out byName))
                s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (list.Exists(o => o.GetParameters().Length == m.GetParameters().Length &&
                        (o.GetParameters().Length == 0 || o.GetParameters()[0].ParameterType == m.GetParameters()[0].ParameterType))) continue;
                    list.Add(m);
                }
            }
            found = list.ToArray();
            byName[name] = found;
            return found;
        }

        // The method a message with (or without) that argument goes to, or null.
        internal static MethodInfo FindMessage(Type type, string name, object arg, bool hasArg)
        {
            MethodInfo[] ms = MethodsNamed(type, name);
            if (hasArg)
            {
                foreach (MethodInfo m in ms)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                        return m;
                }
            }
            foreach (MethodInfo m in ms)
                if (m.GetParameters().Length == 0) return m;
            if (!hasArg)
                foreach (MethodInfo m in ms)
                    return m;
            return null;
        }

        internal static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMessage(b.GetType(), message, null, false);
            if (m != null && m.GetParameters().Length == 0) Call(b, m, null);
        }

        // SendMessage: to every MonoBehaviour on the object (disabled ones too). True if any had the method.
        internal static bool SendToObject(GameObject go, string message, object value)
        {
            if (!Object.IsAlive(go)) return false;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.m_Destroyed) continue;
                MethodInfo m = FindMessage(b.GetType(), message, value, value != null);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    object a = value;
                    if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
                    args = new[] { a };
                }
                Call(b, m, args);
            }
            return received;
        }

        // Calls a game method; an exception is logged and counted, and the loop goes on.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            ExceptionCount++;
            Debug.LogException(e);
        }
    }
}
