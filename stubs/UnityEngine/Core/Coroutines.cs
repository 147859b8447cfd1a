// Stand-in for UnityEngine's coroutines and yield instructions: a Coroutine steps its IEnumerator
// once a frame (EngineLoop decides when), waiting on what it yields: null, WaitForSeconds,
// WaitForEndOfFrame, another Coroutine, an AsyncOperation, a nested IEnumerator (run inside it)
// or a CustomYieldInstruction such as WaitUntil.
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

    // A wait that the coroutine asks each frame whether to go on waiting.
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

    // Waits on the unscaled clock; the end is fixed when the wait is first asked, so one
    // instance can be yielded again.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float endTime = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (endTime < 0f)
                {
                    endTime = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < endTime)
                {
                    return true;
                }
                endTime = -1f;
                return false;
            }
        }
    }

    // Work that finishes later; EngineLoop completes it at the start of a frame.
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        // Raised when the work is done; added after that, it is called at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    completedHandlers += value;
                }
            }
            remove { completedHandlers -= value; }
        }

        internal void Complete()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            progress = 1f;
            Action<AsyncOperation> handlers = completedHandlers;
            completedHandlers = null;
            if (handlers != null)
            {
                handlers(this);
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

        // What the coroutine waits on, and the frame it yielded in (it never resumes in that frame).
        object waitingOn;
        float resumeTime;
        int yieldFrame;

        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame
        {
            get { return waitingOn is WaitForEndOfFrame; }
        }

        internal bool WaitsFor(Coroutine other)
        {
            return !done && waitingOn == (object)other;
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
        }

        // Whether the coroutine may go on now, in the frame's coroutine step or its end-of-frame
        // step (EngineLoop asks each coroutine once per step, so an end-of-frame wait made in
        // that step waits for the next frame's).
        internal bool IsReady(bool endOfFrame)
        {
            if (done || WaitsForEndOfFrame != endOfFrame)
            {
                return false;
            }
            if (endOfFrame)
            {
                return true;
            }
            if (yieldFrame >= Time.frameCount)
            {
                return false;
            }
            if (waitingOn is WaitForSeconds)
            {
                // A thousandth of a frame of slack, so float sums of the step land on time.
                return Time.time >= resumeTime - EngineLoop.FrameTime * 0.001f;
            }
            Coroutine other = waitingOn as Coroutine;
            if (other != null)
            {
                return other.done;
            }
            AsyncOperation op = waitingOn as AsyncOperation;
            if (op != null)
            {
                return op.isDone;
            }
            return true;
        }

        // Runs the coroutine up to its next wait. A nested IEnumerator runs inside it and the
        // outer one goes on when it ends. An exception ends the coroutine and is logged.
        internal void Step()
        {
            waitingOn = null;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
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
                    stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = yielded;
                yieldFrame = Time.frameCount;
                WaitForSeconds wait = yielded as WaitForSeconds;
                if (wait != null)
                {
                    resumeTime = Time.time + wait.seconds;
                }
                return;
            }
            done = true;
        }
    }
}
