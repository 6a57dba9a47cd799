// Stand-in for Unity's engine (not the real engine): MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool enableSent;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName, false);
            if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                return StartCoroutine((IEnumerator)m.Invoke(this, null));
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldPhase;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;

        // Realtime is the simulated clock, so runs are repeatable.
        public WaitForSecondsRealtime(float time) => until = Time.time + time;

        /// <summary>
        /// Unity ends this wait against unscaled real time since startup; this stub ends it against
        /// Time.time, and treats it as ended once it comes within Engine.Epsilon of the target.
        /// </summary>
        public override bool keepWaiting => Time.time + Engine.Epsilon < until;
    }
}
