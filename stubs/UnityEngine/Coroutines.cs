// Stand-in for the Unity engine (not Unity's code): coroutines, their wait objects, and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // Resumes the coroutine once this many seconds of scaled time have passed (0: next frame).
    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Resumes the coroutine after LateUpdate and the frame's destroys.
    public sealed class WaitForEndOfFrame
    {
    }

    internal static class Coroutines
    {
        sealed class Routine
        {
            internal MonoBehaviour owner;
            internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal int frame;       // frame of the last yield
            internal double until;    // scaled time to wait for
            internal bool endOfFrame;
            internal bool done;
        }

        sealed class Call
        {
            internal MonoBehaviour target;
            internal string method;
            internal double at;
            internal bool done;
        }

        static List<Routine> routines = new List<Routine>();
        static List<Call> calls = new List<Call>();

        internal static void Start(MonoBehaviour owner, IEnumerator routine)
        {
            // As in Unity, an inactive object cannot start one.
            if (routine == null || !owner._gameObject.activeInHierarchy)
                return;
            Routine r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Routine r in routines)
                if (ReferenceEquals(r.owner, owner))
                    r.done = true;
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            calls.Add(new Call { target = target, method = method, at = Time.now + delay });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            foreach (Call c in calls)
                if (ReferenceEquals(c.target, target) && c.method == method)
                    c.done = true;
        }

        // After Update: coroutines due this frame, then due Invokes. Ones started now wait for the next frame.
        internal static void Step()
        {
            int n = routines.Count;
            for (int i = 0; i < n; i++)
            {
                Routine r = routines[i];
                if (r.done || Stopped(r) || r.endOfFrame || r.frame >= Engine.frame || Time.now < r.until)
                    continue;
                Advance(r);
            }
            routines.RemoveAll(r => r.done);

            n = calls.Count;
            for (int i = 0; i < n; i++)
            {
                Call c = calls[i];
                if (c.done)
                    continue;
                if (c.target.destroyed)
                {
                    c.done = true;
                    continue;
                }
                if (Time.now < c.at)
                    continue;
                c.done = true;
                Engine.Message m = Engine.FindMethod(c.target.GetType(), c.method, false);
                if (m != null)
                    Engine.Call(c.target, m, null);
            }
            calls.RemoveAll(c => c.done);
        }

        // Coroutines waiting for the end of the frame.
        internal static void EndOfFrame()
        {
            int n = routines.Count;
            for (int i = 0; i < n; i++)
            {
                Routine r = routines[i];
                if (r.done || Stopped(r) || !r.endOfFrame)
                    continue;
                r.endOfFrame = false;
                Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        internal static void Clear()
        {
            routines.Clear();
            calls.Clear();
        }

        // A destroyed script or an inactive object ends its coroutines.
        static bool Stopped(Routine r)
        {
            if (r.owner.destroyed || !r.owner._gameObject.activeInHierarchy)
                r.done = true;
            return r.done;
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested.
        static void Advance(Routine r)
        {
            while (true)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    r.done = true;
                    return;
                }
                if (r.done)
                    return;
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        r.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.frame = Engine.frame;
                r.until = y is WaitForSeconds w ? Time.now + w.seconds : 0;
                r.endOfFrame = y is WaitForEndOfFrame;
                return;
            }
        }
    }
}
