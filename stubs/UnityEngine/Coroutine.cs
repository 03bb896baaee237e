// Stand-in for the Unity engine: Coroutine (a script's IEnumerator resumed frame by frame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        object waitingFor;
        int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        // Runs to the next yield; a yielded IEnumerator runs nested, at once.
        internal void Advance()
        {
            frame = EngineHost.FrameCount;
            while (routines.Count > 0)
            {
                var top = routines.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                    done = true;
                    return;
                }
                if (!more)
                    routines.Pop();
                else if (top.Current is IEnumerator nested)
                    routines.Push(nested);
                else
                {
                    waitingFor = top.Current;
                    return;
                }
            }
            done = true;
        }

        // Once a frame: stops with its object, resumes when what it yielded is done (null: the next frame).
        internal void Resume()
        {
            if (done)
                return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                done = true;
                return;
            }
            if (frame == EngineHost.FrameCount)
                return;
            bool ready = waitingFor is AsyncOperation op ? op.isDone
                : waitingFor is WWW www ? www.isDone
                : waitingFor is Coroutine co ? co.done
                : true;
            if (ready)
                Advance();
        }
    }
}
