// Stands in for Unity's coroutine types: Coroutine, the yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators and custom yields) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal bool done;
        object waitFor;
        int waitFrame;
        double waitUntil;
        bool waitEndOfFrame;
        bool yieldedAtEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Add(routine);
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
        }

        /// <summary>Runs the coroutine until its next yield that waits.</summary>
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack[stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!more)
                {
                    stack.RemoveAt(stack.Count - 1);
                    if (stack.Count == 0)
                    {
                        Stop();
                        // As in Unity, a coroutine waiting on this one goes on in the same frame.
                        foreach (Coroutine waiting in Engine.coroutines.ToArray())
                        {
                            if (!waiting.done && waiting.waitFor == this)
                            {
                                waiting.Step();
                            }
                        }
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Add(nested);
                    continue;
                }
                if (y is Coroutine other && other.done)
                {
                    continue;
                }
                waitFor = y;
                waitFrame = Time.frameCount;
                waitEndOfFrame = y is WaitForEndOfFrame;
                yieldedAtEndOfFrame = Engine.inEndOfFrame;
                if (y is WaitForSeconds w)
                {
                    waitUntil = Time.timeValue + w.seconds;
                }
                return;
            }
        }

        /// <summary>True when what it waits for has come, in the coroutine pass or the end-of-frame pass.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (waitEndOfFrame)
            {
                return endOfFrame && (!yieldedAtEndOfFrame || Time.frameCount > waitFrame);
            }
            if (endOfFrame)
            {
                return false;
            }
            if (waitFor is Coroutine c)
            {
                return c.done;
            }
            if (waitFor is AsyncOperation op)
            {
                return op.isDone;
            }
            if (Time.frameCount <= waitFrame)
            {
                return false;
            }
            if (waitFor is WaitForSeconds)
            {
                return Time.timeValue + Time.Epsilon >= waitUntil;
            }
            return true;
        }
    }
}
