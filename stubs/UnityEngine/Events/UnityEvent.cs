// Stand-in for UnityEngine.Events: UnityAction, UnityEventBase and UnityEvent (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                m_Calls.Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls.Remove(call);
        }

        // For Instantiate: the clone gets its own listener list, and a listener on an object of the
        // original is moved to that object's copy (Unity remaps persistent calls the same way).
        internal UnityEventBase CloneFor(Func<object, object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.m_Calls = new List<Delegate>();
            foreach (Delegate call in m_Calls)
            {
                object target = call.Target != null ? remap(call.Target) : null;
                copy.m_Calls.Add(target != null && !ReferenceEquals(target, call.Target)
                    ? Delegate.CreateDelegate(call.GetType(), target, call.Method)
                    : call);
            }
            return copy;
        }

        // A copy, so listeners may add or remove listeners while the event runs.
        protected Delegate[] Calls()
        {
            return m_Calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
