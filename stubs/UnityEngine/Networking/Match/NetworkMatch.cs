// Stand-in for UnityEngine.Networking.Match (NetworkMatch, MatchInfo, MatchInfoSnapshot): there is no matchmaking server to reach.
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
    }

    // Each request answers one frame later, as a web request would: a list is empty, anything else fails.
    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);

        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        const string k_NoServer = "Cannot resolve destination host";

        public Uri baseUri { get; set; } = new Uri("https://mm.unet.unity3d.com");

        public Coroutine CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback) =>
            StartCoroutine(Answer(() => callback?.Invoke(false, k_NoServer, null)));

        public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback) =>
            StartCoroutine(Answer(() => callback?.Invoke(true, "", new List<MatchInfoSnapshot>())));

        public Coroutine JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback) =>
            StartCoroutine(Answer(() => callback?.Invoke(false, k_NoServer, null)));

        public Coroutine DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback) =>
            StartCoroutine(Answer(() => callback?.Invoke(false, k_NoServer)));

        public Coroutine SetMatchAttributes(NetworkID networkId, bool isListed, int requestDomain, BasicResponseDelegate callback) =>
            StartCoroutine(Answer(() => callback?.Invoke(false, k_NoServer)));

        static IEnumerator Answer(Action respond)
        {
            yield return null;
            respond();
        }
    }
}
