// Stand-in for Steamworks.Callback<T>: a handler registered for every callback of type T.
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<Callback<T>> s_Registered = new List<Callback<T>>();
        private readonly DispatchDelegate m_Func;

        private Callback(DispatchDelegate func)
        {
            m_Func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            s_Registered.Add(callback);
            return callback;
        }

        internal static void Dispatch(T data)
        {
            foreach (var callback in s_Registered.ToArray())
            {
                callback.m_Func(data);
            }
        }
    }
}
