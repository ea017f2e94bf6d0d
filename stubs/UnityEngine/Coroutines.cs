// Stand-in for the Unity engine's coroutines and yield instructions (UnityEngine): resumed by the host's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.real + waitTime;
                bool wait = Time.real < until - 1e-6;
                if (!wait) until = -1;
                return wait;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        MonoBehaviour owner;
        IEnumerator routine;
        object wait;
        double until;
        int frame, fixedStep;
        internal bool done;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            all.Add(co);
            co.Step();
            return co;
        }

        internal void Stop()
        {
            done = true;
            all.Remove(this);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in all.ToArray())
                if (co.owner == owner) co.Stop();
        }

        void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (done) return;
            if (!more) { Stop(); return; }
            wait = routine.Current;
            frame = Time.frameCount;
            fixedStep = Time.fixedSteps + (Time.inFixed ? 0 : 1);
            if (wait is WaitForSeconds w) until = Time.now + w.seconds;
            else if (wait is CustomYieldInstruction c) c.MoveNext();
        }

        bool Ready()
        {
            if (!owner || frame >= Time.frameCount) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.now >= until - 1e-6;
                case WaitForFixedUpdate _: return false;
                case CustomYieldInstruction c: return !c.MoveNext();
                // Anything else, null included, resumes on the next frame. Unity instead waits for
                // a yielded Coroutine to finish and runs a yielded IEnumerator as a nested
                // coroutine; neither happens in this stub.
                default: return true;
            }
        }

        internal static void RunFrame()
        {
            foreach (var co in all.ToArray())
                if (!co.done && co.Ready()) co.Step();
        }

        internal static void RunFixed()
        {
            foreach (var co in all.ToArray())
                if (!co.done && co.wait is WaitForFixedUpdate && co.owner && Time.fixedSteps >= co.fixedStep) co.Step();
        }
    }
}
