// Stand-in for Unity (UnityEngine): Coroutine and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            Frame,
            Fixed,
            EndOfFrame
        }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        Wait phase;
        int readyFrame;
        float until = float.NegativeInfinity;
        Func<bool> waiting;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner;
            this.root = root;
            this.methodName = methodName;
            stack.Push(root);
        }

        internal bool Ready(Wait now)
        {
            if (now != phase || Time.frameCount < readyFrame)
            {
                return false;
            }
            if (Time.time < until)
            {
                return false;
            }
            return waiting == null || !waiting();
        }

        internal bool Yield(object y)
        {
            phase = Wait.Frame;
            readyFrame = Time.frameCount + 1;
            until = float.NegativeInfinity;
            waiting = null;
            switch (y)
            {
                case WaitForSeconds w:
                    until = Time.time + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    phase = Wait.EndOfFrame;
                    readyFrame = Time.frameCount;
                    break;
                case WaitForFixedUpdate _:
                    phase = Wait.Fixed;
                    break;
                case CustomYieldInstruction cy:
                    if (!cy.keepWaiting)
                    {
                        return false;
                    }
                    waiting = () => cy.keepWaiting;
                    break;
                case Coroutine other:
                    if (other.done)
                    {
                        return false;
                    }
                    waiting = () => !other.done;
                    break;
                case AsyncOperation op:
                    if (op.isDone)
                    {
                        return false;
                    }
                    waiting = () => !op.isDone;
                    break;
                case IEnumerator nested:
                    stack.Push(nested);
                    return false;
            }
            return true;
        }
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

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
