// Stand-in for UnityEngine.Networking.Match (NetworkMatch, MatchInfo, MatchInfoSnapshot): a matchmaker for the matches made in this process; no matchmaking server or relay is reached.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public string address;
        public int port;
        public int domain;
        public NetworkID networkId = NetworkID.Invalid;
        public NodeID nodeId = NodeID.Invalid;
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId { get; private set; }
        public string name { get; private set; }
        public int currentSize { get; private set; }

        internal MatchInfoSnapshot(NetworkID networkId, string name, int currentSize)
        {
            this.networkId = networkId;
            this.name = name;
            this.currentSize = currentSize;
        }
    }

    // Each request answers one frame later, as a web request would. A match made here is listed while it is advertised, until
    // it is destroyed; joining one would reach its host through a relay, which is not rebuilt, so a join fails.
    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);

        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        class Match
        {
            public NetworkID id;
            public string name;
            public string password;
            public bool advertise;
            public int domain;
        }

        const string k_NoRelay = "Cannot resolve destination host";
        const string k_NoMatch = "Match not found";

        static readonly List<Match> s_Matches = new List<Match>();
        static ulong s_LastId;

        public Uri baseUri { get; set; } = new Uri("https://mm.unet.unity3d.com");

        static Match Find(NetworkID id) => s_Matches.Find(m => m.id == id);

        public Coroutine CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            var match = new Match { id = (NetworkID)(++s_LastId), name = matchName, password = matchPassword ?? "", advertise = matchAdvertise, domain = requestDomain };
            s_Matches.Add(match);
            var info = new MatchInfo { address = publicClientAddress, domain = requestDomain, networkId = match.id, nodeId = (NodeID)1 };
            return StartCoroutine(Answer(() => callback?.Invoke(true, "", info)));
        }

        // Advertised matches of the domain whose name holds the filter, a page of them.
        public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            var list = new List<MatchInfoSnapshot>();
            int skip = startPageNumber * resultPageSize;
            foreach (Match m in s_Matches)
            {
                if (!m.advertise || m.domain != requestDomain || (filterOutPrivateMatchesFromResults && m.password.Length > 0)
                    || !m.name.Contains(matchNameFilter ?? "") || skip-- > 0)
                {
                    continue;
                }
                // currentSize is always 1 in this stub, unlike Unity's matchmaker, which reports
                // the number of players in the match.
                if (list.Count < resultPageSize) list.Add(new MatchInfoSnapshot(m.id, m.name, 1));
            }
            return StartCoroutine(Answer(() => callback?.Invoke(true, "", list)));
        }

        public Coroutine JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback) =>
            StartCoroutine(Answer(() => callback?.Invoke(false, Find(netId) == null ? k_NoMatch : k_NoRelay, null)));

        public Coroutine DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback)
        {
            bool found = s_Matches.Remove(Find(netId));
            return StartCoroutine(Answer(() => callback?.Invoke(found, found ? "" : k_NoMatch)));
        }

        public Coroutine SetMatchAttributes(NetworkID networkId, bool isListed, int requestDomain, BasicResponseDelegate callback)
        {
            Match match = Find(networkId);
            if (match != null) match.advertise = isListed;
            return StartCoroutine(Answer(() => callback?.Invoke(match != null, match != null ? "" : k_NoMatch)));
        }

        static IEnumerator Answer(Action respond)
        {
            yield return null;
            respond();
        }
    }
}
