// Stand-in for Unity's coroutine types (Coroutine, yield instructions, AsyncOperation) and their scheduler.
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
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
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

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Until;

        public WaitForSecondsRealtime(float time)
        {
            m_Until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting => Time.realtimeSinceStartup < m_Until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Custom, Async, Child }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_Frame;
        internal int m_Pass;
        internal float m_Until;
        internal object m_On;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
    }

    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();
        static int s_Pass;

        internal static void Reset() => s_All.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner ? owner.name : "null") + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            s_All.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Owner == (object)owner && !c.m_Done && match(c)) Finish(c, false);
            }
        }

        internal static void StopAllOn(GameObject go)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (!c.m_Done && c.m_Owner.m_GameObject == go) Finish(c, false);
            }
        }

        static void Step(Coroutine c)
        {
            if (c.m_Done) return;
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.m_Done) return;
            if (!more)
            {
                Finish(c, true);
                return;
            }
            object y = c.m_Routine.Current;
            c.m_Frame = EngineLoop.FrameCount;
            c.m_Pass = s_Pass;
            c.m_On = y;
            switch (y)
            {
                case WaitForSeconds w:
                    c.m_Wait = Coroutine.Wait.Seconds;
                    c.m_Until = Time.time + w.m_Seconds;
                    break;
                case WaitForFixedUpdate _:
                    c.m_Wait = Coroutine.Wait.Fixed;
                    break;
                case WaitForEndOfFrame _:
                    c.m_Wait = Coroutine.Wait.EndOfFrame;
                    break;
                case CustomYieldInstruction _:
                    c.m_Wait = Coroutine.Wait.Custom;
                    break;
                case AsyncOperation _:
                    c.m_Wait = Coroutine.Wait.Async;
                    break;
                case Coroutine child:
                    WaitFor(c, child);
                    break;
                case IEnumerator nested:
                    WaitFor(c, Start(c.m_Owner, nested, null));
                    break;
                default:
                    c.m_Wait = Coroutine.Wait.Frame;
                    break;
            }
        }

        static void WaitFor(Coroutine c, Coroutine child)
        {
            if (child == null || child.m_Done)
            {
                c.m_Wait = Coroutine.Wait.Frame;
                return;
            }
            c.m_Wait = Coroutine.Wait.Child;
            child.m_Waiters.Add(c);
        }

        static void Finish(Coroutine c, bool completed)
        {
            c.m_Done = true;
            s_All.Remove(c);
            foreach (Coroutine w in c.m_Waiters)
            {
                if (completed) Step(w);
                else w.m_Wait = Coroutine.Wait.Frame;
            }
            c.m_Waiters.Clear();
        }

        internal static void ResumeFixed() => Resume(Coroutine.Wait.Fixed);

        internal static void ResumeEndOfFrame() => Resume(Coroutine.Wait.EndOfFrame);

        internal static void ResumeUpdate() => Resume(null);

        static void Resume(Coroutine.Wait? phase)
        {
            int frame = EngineLoop.FrameCount;
            s_Pass++;
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done || c.m_Pass == s_Pass) continue;
                if (!c.m_Owner)
                {
                    Finish(c, false);
                    continue;
                }
                bool ready;
                if (phase.HasValue)
                {
                    ready = c.m_Wait == phase.Value;
                }
                else
                {
                    switch (c.m_Wait)
                    {
                        case Coroutine.Wait.Frame:
                            ready = frame > c.m_Frame;
                            break;
                        case Coroutine.Wait.Seconds:
                            ready = frame > c.m_Frame && Time.time >= c.m_Until;
                            break;
                        case Coroutine.Wait.Custom:
                            ready = frame > c.m_Frame && !((CustomYieldInstruction)c.m_On).keepWaiting;
                            break;
                        case Coroutine.Wait.Async:
                            ready = frame > c.m_Frame && ((AsyncOperation)c.m_On).isDone;
                            break;
                        default:
                            ready = false;
                            break;
                    }
                }
                if (ready) Step(c);
            }
        }
    }
}
