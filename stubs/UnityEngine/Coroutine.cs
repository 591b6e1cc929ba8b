// Part of the stand-in for Unity (not Unity): Coroutine, a running IEnumerator of a MonoBehaviour, resumed by Host.Step.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal object waitingFor;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool done;
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator current = routines.Peek();
                bool moved;
                try
                {
                    moved = current.MoveNext();
                }
                catch (Exception exception)
                {
                    Stop();
                    Host.Report(exception);
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!moved)
                {
                    routines.Pop();
                    if (routines.Count == 0)
                    {
                        Stop();
                        Host.ResumeWaiters(this);
                        return;
                    }
                    continue;
                }
                object yielded = current.Current;
                if (yielded is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }
                if (yielded is Coroutine other && other.done)
                {
                    continue;
                }
                waitingFor = yielded;
                resumeFrame = Time.frameCount + 1;
                if (yielded is WaitForSeconds wait)
                {
                    resumeTime = Host.time + wait.seconds;
                }
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
