// Stand-in for Unity's engine (not the real engine): the player loop and Time. Engine is host-only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)(Engine.frameCount * (double)Engine.FixedStep);
        /// <summary>
        /// Each frame here is exactly one fixed step, so deltaTime always equals fixedDeltaTime and
        /// FixedUpdate runs once per frame; in Unity deltaTime is the measured frame time and
        /// FixedUpdate may run zero or several times in a frame.
        /// </summary>
        public static float deltaTime => Engine.FixedStep;
        public static float fixedDeltaTime => Engine.FixedStep;
    }

    public static class Engine
    {
        internal const float FixedStep = 0.02f;
        internal const float Epsilon = 1e-4f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Task> inFlight = new List<Task>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> delayedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static int frameCount;
        internal static bool inFrame;
        static int phase;

        // host-only: runs one frame.
        public static void Frame()
        {
            inFrame = true;
            try
            {
                WaitForDownloads();
                Broadcast("Start");
                Broadcast("FixedUpdate");
                Resume(true);
                Physics.Simulate(FixedStep);
                Broadcast("Update");
                Resume(false);
                Broadcast("LateUpdate");
                EndOfFrame();
            }
            finally
            {
                inFrame = false;
                frameCount++;
            }
        }

        // host-only: runs frames until that much game time has passed.
        public static void Run(float seconds)
        {
            for (int i = FramesIn(seconds); i > 0; i--)
                Frame();
        }

        // host-only: runs frames until done() (checked before each frame) or the time runs out.
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (int i = FramesIn(maxSeconds); i > 0; i--)
            {
                if (done())
                    return true;
                Frame();
            }
            return done();
        }

        static int FramesIn(float seconds) => (int)Math.Ceiling(seconds / FixedStep - Epsilon);

        // host-only: destroys every object at once and puts the engine back to its start state.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentT == null)
                    DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            inFlight.Clear();
            frameCount = 0;
            phase = 0;
            Input.Clear();
            Resources.registry.Clear();
            SceneManagement.SceneManager.Clear();
            Screen.width = 1920;
            Screen.height = 1080;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.isMobilePlatform = false;
            SystemInfo.supportsGyroscope = false;
            SystemInfo.deviceUniqueIdentifier = SystemInfo.defaultId;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Random.rng = new System.Random(0);
        }

        // host-only: a prefab, an object outside the scene that Instantiate copies into it.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, typeof(Transform), false);
        }

        // host-only: sends OnApplicationQuit to every living MonoBehaviour.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed)
                    Send(mb, "OnApplicationQuit");
        }

        // Downloads and pings finish within the frame they were waiting in, so simulated time
        // does not run away from real input/output.
        static void WaitForDownloads()
        {
            if (inFlight.Count == 0)
                return;
            try { Task.WaitAll(inFlight.ToArray(), 15000); }
            catch (AggregateException) { }
            inFlight.RemoveAll(t => t.IsCompleted);
        }

        // Start goes once to each enabled script that has not started; the updates to those that have.
        static void Broadcast(string message)
        {
            phase++;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started == (message == "Start") || !mb.enableSent || mb.destroyed)
                    continue;
                mb.started = true;
                Send(mb, message);
            }
        }

        internal static void Register(GameObject go)
        {
            go.registered = true;
            objects.Add(go);
            foreach (Component c in go.components)
                Register(c);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour)
                behaviours.Add((MonoBehaviour)c);
        }

        // Brings the scripts of go and its children up to date with their active and enabled state.
        internal static void Refresh(GameObject go)
        {
            if (!go.registered || go.destroyed)
                return;
            foreach (Component c in go.components.ToArray())
                RefreshComponent(c);
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.go.registered)
                return;
            if (!mb.awoken && mb.go.activeInHierarchy)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool active = mb.go.activeInHierarchy;
            bool want = active && mb.m_Enabled;
            if (want != mb.enableSent)
            {
                mb.enableSent = want;
                Send(mb, want ? "OnEnable" : "OnDisable");
            }
            if (!active)
                StopCoroutines(mb);
        }

        // Calls a message as Unity does: the most-derived method of that name, whatever its access.
        internal static void Send(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, withArg);
            if (m == null)
                return;
            try
            {
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // Update or Awake included, while Unity runs only some messages, such as Start, as
                // coroutines.
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator)
                    mb.StartCoroutine((IEnumerator)result);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= (withArg ? 1 : 0));
            methods[key] = found;
            return found;
        }

        // ---- coroutines ----

        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        if (co.stack.Count == 0)
                        {
                            Finish(co);
                            foreach (Coroutine waiter in coroutines.ToArray())
                                if (waiter.waitingFor == co)
                                    Step(waiter);
                        }
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                co.waitingFor = y;
                co.yieldPhase = phase;
                if (y is WaitForSeconds)
                    co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        static void Resume(bool fixedStep)
        {
            phase++;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.yieldPhase >= phase)
                    continue;
                object w = co.waitingFor;
                // A coroutine that yields null or another plain value from inside Update is
                // resumed by this pass in the same frame, because this pass has a later phase than
                // the Update broadcast; Unity resumes such a coroutine only in the next frame.
                bool ready = fixedStep ? w is WaitForFixedUpdate
                    : !(w is WaitForFixedUpdate) && (w is WaitForSeconds ? Time.time + Epsilon >= co.resumeAt
                        : w is Coroutine ? ((Coroutine)w).done
                        : w is CustomYieldInstruction ? !((CustomYieldInstruction)w).keepWaiting
                        : true);
                if (ready)
                    Step(co);
            }
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)mb)
                    Finish(co);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0)
                delayedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else if (!pendingDestroy.Contains(obj))
                pendingDestroy.Add(obj);
        }

        static void EndOfFrame()
        {
            phase++;
            float now = Time.time + Epsilon;
            foreach (var d in delayedDestroy.ToArray())
                if (d.Value <= now)
                    ScheduleDestroy(d.Key, 0);
            delayedDestroy.RemoveAll(d => d.Value <= now);
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
            SceneManagement.SceneManager.LoadPending();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            var go = obj is Transform ? ((Transform)obj).gameObject : obj as GameObject;
            var c = obj as Component;
            if (go != null)
            {
                foreach (Component part in go.components.ToArray())
                    Kill(part);
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child);
                go.destroyed = true;
                objects.Remove(go);
                if (go.transform.parentT != null && !go.transform.parentT.destroyed)
                    go.transform.parentT.children.Remove(go.transform);
            }
            else if (c != null)
            {
                Kill(c);
                c.go.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null && !mb.destroyed)
            {
                if (mb.enableSent)
                    Send(mb, "OnDisable");
                if (mb.awoken)
                    Send(mb, "OnDestroy");
                mb.enableSent = false;
                StopCoroutines(mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }
    }
}
