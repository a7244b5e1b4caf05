// Stand-in for the Unity engine's script life cycle: Behaviour, MonoBehaviour (Awake, Start,
// Update, LateUpdate, FixedUpdate, coroutines, Invoke), the yield instructions, Time, and the frame
// loop that the Player and the tests step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_enabled = true;
        /// <summary>
        /// Setting enabled only stores the flag here, whereas Unity also calls OnEnable or
        /// OnDisable on the behaviour when the value changes.
        /// </summary>
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        internal bool activeAndEnabled { get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A custom wait: the coroutine resumes once keepWaiting is false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneWhen;
        public bool isDone { get { return doneWhen == null || doneWhen(); } }
    }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal object waitingOn;
        internal float resumeAt;
        internal bool finished;
        internal int frame = -1;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        internal void ResetRuntimeState()
        {
            coroutines = new List<Coroutine>();
            invokes = new List<KeyValuePair<string, float>>();
            awoken = started = false;
        }

        internal void Awaken()
        {
            // Awake runs here whenever the behaviour is added in the scene or woken as part of a
            // clone, even if its object is inactive; Unity defers Awake until the object first
            // becomes active.
            if (awoken) return;
            awoken = true;
            FrameLoop.behaviours.Add(this);
            Invoke0("Awake");
        }

        internal MethodInfo Method(string name)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls a message method with no arguments; an IEnumerator result runs as a coroutine.</summary>
        internal void Invoke0(string name)
        {
            MethodInfo m = Method(name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(this, null);
                if (r is IEnumerator e) StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Nothing checks the owner's state here, while Unity refuses to start a coroutine on
            // an inactive object and logs an error.
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            FrameLoop.Advance(c);
            return c;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList()) c.finished = true;
            coroutines.Clear();
        }

        /// <summary>Calls the named method after the delay, on the frame loop.</summary>
        public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(p => p.Key == methodName); }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    /// <summary>
    /// The engine's frame loop. Step runs one frame: Start, FixedUpdate, Update, coroutines resumed
    /// by null, time or a finished wait, Invoke calls, LateUpdate, then end-of-frame waits.
    /// </summary>
    public static class FrameLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Action> mainThreadQueue = new List<Action>();

        /// <summary>Queues work for the main thread; it runs at the start of the next frame.</summary>
        public static void Post(Action action) { lock (mainThreadQueue) mainThreadQueue.Add(action); }

        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            Action[] posted;
            lock (mainThreadQueue) { posted = mainThreadQueue.ToArray(); mainThreadQueue.Clear(); }
            foreach (Action a in posted) Safe(a);

            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && Alive(mb)) { mb.started = true; mb.Invoke0("Start"); }
            Time.deltaTime = Time.fixedDeltaTime;
            // FixedUpdate runs exactly once per Step in this stub, whatever the frame's delta;
            // Unity runs it zero or more times per frame from accumulated time.
            foreach (MonoBehaviour mb in Live()) if (mb.started && Alive(mb)) mb.Invoke0("FixedUpdate");
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour mb in Live()) if (mb.started && Alive(mb)) mb.Invoke0("Update");
            Resume(w => !(w is WaitForEndOfFrame), false);
            foreach (MonoBehaviour mb in Live())
            {
                if (!Alive(mb)) continue;
                foreach (var inv in mb.invokes.Where(p => p.Value <= Time.time).ToList())
                {
                    mb.invokes.Remove(inv);
                    MethodInfo m = mb.Method(inv.Key);
                    if (m != null) Safe(() => m.Invoke(mb, null));
                }
            }
            foreach (MonoBehaviour mb in Live()) if (mb.started && Alive(mb)) mb.Invoke0("LateUpdate");
            Resume(w => w is WaitForEndOfFrame, true);
        }

        /// <summary>Steps frames until the condition holds or the frame count runs out; real time passes between frames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 600, int sleepMs = 5)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step();
                if (sleepMs > 0) System.Threading.Thread.Sleep(sleepMs);
            }
            return condition();
        }

        /// <summary>Drops every object, behaviour and pending call: a fresh scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToList()) go.DestroyTree();
            behaviours.Clear();
            lock (mainThreadQueue) mainThreadQueue.Clear();
        }

        static List<MonoBehaviour> Live()
        {
            behaviours.RemoveAll(b => b.destroyed || b.gameObject == null || b.gameObject.destroyed);
            return behaviours.ToList();
        }
        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.activeAndEnabled; }

        static void Safe(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Resume(Func<object, bool> which, bool sameFrame)
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                foreach (Coroutine c in mb.coroutines.ToList())
                {
                    if (c.finished || !which(c.waitingOn) || !Ready(c)) continue;
                    if (!sameFrame && c.frame == Time.frameCount) continue;
                    Advance(c);
                }
            }
        }

        static bool Ready(Coroutine c)
        {
            object w = c.waitingOn;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            if (w is Coroutine inner) return inner.finished;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        /// <summary>Runs the coroutine until its next wait; nested IEnumerators run inside it.</summary>
        internal static void Advance(Coroutine c)
        {
            c.waitingOn = null;
            c.frame = Time.frameCount;
            while (c.stack.Count > 0 && !c.finished)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.stack.Clear();
                    break;
                }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    // A custom wait's MoveNext is keepWaiting, so it runs like a nested routine.
                    c.stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
                if (y is Coroutine inner && inner.finished) continue;
                if (y is AsyncOperation op && op.isDone) { c.waitingOn = null; return; }
                c.waitingOn = y;
                return;
            }
            c.finished = true;
            c.owner.coroutines.Remove(c);
        }
    }
}
