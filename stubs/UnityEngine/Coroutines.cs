// Part of the stand-in for the Unity engine: coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, FixedUpdate, EndOfFrame, Other }
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    /// <summary>Scheduler: a coroutine runs at once up to its first yield, then resumes in the frame phase its yield asks for.</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            // A null routine makes this return null, where Unity's StartCoroutine throws a
            // NullReferenceException for a null routine.
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy || !owner.gameObject.inScene)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
            All.Add(c);
            Advance(c);
            return c;
        }

        internal static Coroutine StartByName(MonoBehaviour owner, string methodName, object value)
        {
            MethodInfo m = Messages.Candidates(owner.GetType(), methodName)
                .FirstOrDefault(x => x.ReturnType == typeof(IEnumerator) && x.GetParameters().Length == (value == null ? 0 : 1))
                ?? Messages.Candidates(owner.GetType(), methodName).FirstOrDefault(x => x.ReturnType == typeof(IEnumerator));
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator e;
            try { e = (IEnumerator)m.Invoke(owner, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
            return Start(owner, e, methodName);
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            if (ReferenceEquals(owner, null)) return;
            foreach (Coroutine c in All.Where(c => ReferenceEquals(c.owner, owner) && which(c)).ToArray())
            {
                c.done = true;
                All.Remove(c);
            }
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (c.done) return;
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.routine.Current;
            c.yieldFrame = Time.renderedFrameCount;
            c.wait = Coroutine.Wait.Frame;
            if (y is WaitForSeconds ws) { c.wait = Coroutine.Wait.Seconds; c.resumeAt = Time.time + ws.seconds; }
            else if (y is WaitForFixedUpdate) c.wait = Coroutine.Wait.FixedUpdate;
            else if (y is WaitForEndOfFrame) c.wait = Coroutine.Wait.EndOfFrame;
            else if (y is Coroutine other && !other.done) { c.wait = Coroutine.Wait.Other; other.waiters.Add(c); }
            else if (y is IEnumerator nested)
            {
                Coroutine inner = Start(c.owner, nested, null);
                if (inner != null && !inner.done) { c.wait = Coroutine.Wait.Other; inner.waiters.Add(c); }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            All.Remove(c);
            foreach (Coroutine w in c.waiters.ToArray())
                if (!w.done && Object.IsAlive(w.owner)) Advance(w);
        }

        /// <summary>Resumes the coroutines of one phase that were waiting before it began.</summary>
        internal static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine c in All.Where(due).ToArray())
            {
                if (c.done) continue;
                if (!Object.IsAlive(c.owner) || !c.owner.gameObject.activeInHierarchy) { c.done = true; All.Remove(c); continue; }
                Advance(c);
            }
        }

        internal static void ResumeFixed() => Resume(c => c.wait == Coroutine.Wait.FixedUpdate && c.yieldFrame < Time.renderedFrameCount);
        internal static void ResumeAfterUpdate() => Resume(c =>
            (c.wait == Coroutine.Wait.Frame && c.yieldFrame < Time.renderedFrameCount)
            || (c.wait == Coroutine.Wait.Seconds && c.yieldFrame < Time.renderedFrameCount && Time.time >= c.resumeAt));
        internal static void ResumeEndOfFrame() => Resume(c => c.wait == Coroutine.Wait.EndOfFrame);
    }
}
