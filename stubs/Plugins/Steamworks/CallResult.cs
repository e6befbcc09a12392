// Stand-in for Steamworks.CallResult<T>: a handler for the result of one API call, set with Set(handle).
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private static readonly List<CallResult<T>> s_Waiting = new List<CallResult<T>>();
        private readonly APIDispatchDelegate m_Func;
        private SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

        private CallResult(APIDispatchDelegate func)
        {
            m_Func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            return new CallResult<T>(func);
        }

        public void Set(SteamAPICall_t hAPICall)
        {
            m_hAPICall = hAPICall;
            if (!s_Waiting.Contains(this))
            {
                s_Waiting.Add(this);
            }
        }

        internal static void Dispatch(SteamAPICall_t call, T data)
        {
            foreach (var result in s_Waiting.ToArray())
            {
                if (result.m_hAPICall == call)
                {
                    s_Waiting.Remove(result);
                    result.m_hAPICall = SteamAPICall_t.Invalid;
                    result.m_Func?.Invoke(data, false);
                }
            }
        }
    }
}
