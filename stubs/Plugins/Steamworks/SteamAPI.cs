// Stand-in for Steamworks.SteamAPI: one local user signed in, callbacks queued and delivered by RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static List<Action> s_Queue = new List<Action>();
        private static ulong s_LastCall;

        public static bool Init()
        {
            return true;
        }

        public static void RunCallbacks()
        {
            var batch = s_Queue;
            s_Queue = new List<Action>();
            foreach (var deliver in batch)
            {
                deliver();
            }
        }

        internal static void Post<T>(T data)
        {
            s_Queue.Add(() => Callback<T>.Dispatch(data));
        }

        internal static SteamAPICall_t PostCallResult<T>(T data)
        {
            var call = new SteamAPICall_t(++s_LastCall);
            s_Queue.Add(() =>
            {
                CallResult<T>.Dispatch(call, data);
                Callback<T>.Dispatch(data);
            });
            return call;
        }
    }
}
