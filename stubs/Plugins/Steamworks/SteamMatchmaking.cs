// Stand-in for Steamworks.SteamMatchmaking: lobbies that exist only within this process.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamMatchmaking
    {
        private class Lobby
        {
            public CSteamID id;
            public ELobbyType type;
            public int maxMembers;
            public CSteamID owner;
            public readonly List<CSteamID> members = new List<CSteamID>();
            public readonly Dictionary<string, string> data = new Dictionary<string, string>();
        }

        private struct StringFilter
        {
            public string key;
            public string value;
            public ELobbyComparison comparison;
        }

        // Lobby ids are chat-type ids with the lobby instance flag, as Steam issues them.
        private const ulong LobbyIdBase = 0x0186000000000000UL;

        private static readonly List<Lobby> s_Lobbies = new List<Lobby>();
        private static readonly List<StringFilter> s_StringFilters = new List<StringFilter>();
        private static List<CSteamID> s_LobbyList = new List<CSteamID>();
        private static int s_SlotsAvailable;
        private static ulong s_LastLobby;

        private static Lobby Find(CSteamID id) => s_Lobbies.Find(l => l.id == id);

        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            var lobby = new Lobby { id = new CSteamID(LobbyIdBase + ++s_LastLobby), type = eLobbyType, maxMembers = cMaxMembers, owner = SteamUser.GetSteamID() };
            lobby.members.Add(lobby.owner);
            s_Lobbies.Add(lobby);
            var call = SteamAPI.PostCallResult(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = lobby.id.m_SteamID });
            SteamAPI.Post(EnterResult(lobby.id, EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess));
            return call;
        }

        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
        {
            var lobby = Find(steamIDLobby);
            var response = EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
            if (lobby == null)
            {
                response = EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist;
            }
            else if (!lobby.members.Contains(SteamUser.GetSteamID()))
            {
                if (lobby.members.Count >= lobby.maxMembers)
                {
                    response = EChatRoomEnterResponse.k_EChatRoomEnterResponseFull;
                }
                else
                {
                    lobby.members.Add(SteamUser.GetSteamID());
                }
            }
            return SteamAPI.PostCallResult(EnterResult(steamIDLobby, response));
        }

        private static LobbyEnter_t EnterResult(CSteamID lobby, EChatRoomEnterResponse response)
        {
            return new LobbyEnter_t { m_ulSteamIDLobby = lobby.m_SteamID, m_EChatRoomEnterResponse = (uint)response };
        }

        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            var lobby = Find(steamIDLobby);
            if (lobby == null)
            {
                return;
            }
            lobby.members.Remove(SteamUser.GetSteamID());
            if (lobby.members.Count == 0)
            {
                s_Lobbies.Remove(lobby);
            }
        }

        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
        {
            var lobby = Find(steamIDLobby);
            if (lobby == null || lobby.owner != SteamUser.GetSteamID() || pchKey == null)
            {
                return false;
            }
            lobby.data[pchKey] = pchValue ?? string.Empty;
            SteamAPI.Post(new LobbyDataUpdate_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_ulSteamIDMember = steamIDLobby.m_SteamID, m_bSuccess = 1 });
            return true;
        }

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
        {
            var lobby = Find(steamIDLobby);
            string value;
            return lobby != null && pchKey != null && lobby.data.TryGetValue(pchKey, out value) ? value : string.Empty;
        }

        public static bool RequestLobbyData(CSteamID steamIDLobby)
        {
            if (steamIDLobby.m_SteamID == 0)
            {
                return false;
            }
            byte success = (byte)(Find(steamIDLobby) != null ? 1 : 0);
            SteamAPI.Post(new LobbyDataUpdate_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_ulSteamIDMember = steamIDLobby.m_SteamID, m_bSuccess = success });
            return true;
        }

        public static void AddRequestLobbyListStringFilter(string pchKeyToMatch, string pchValueToMatch, ELobbyComparison eComparisonType)
        {
            s_StringFilters.Add(new StringFilter { key = pchKeyToMatch, value = pchValueToMatch, comparison = eComparisonType });
        }

        public static void AddRequestLobbyListFilterSlotsAvailable(int nSlotsAvailable)
        {
            s_SlotsAvailable = nSlotsAvailable;
        }

        // Every lobby of this process is as near as can be, so a distance filter removes none.
        public static void AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter eLobbyDistanceFilter)
        {
        }

        public static SteamAPICall_t RequestLobbyList()
        {
            s_LobbyList = new List<CSteamID>();
            foreach (var lobby in s_Lobbies)
            {
                if (lobby.type == ELobbyType.k_ELobbyTypePublic && lobby.maxMembers - lobby.members.Count >= s_SlotsAvailable
                    && s_StringFilters.TrueForAll(f => Matches(lobby, f)))
                {
                    s_LobbyList.Add(lobby.id);
                }
            }
            s_StringFilters.Clear();
            s_SlotsAvailable = 0;
            return SteamAPI.PostCallResult(new LobbyMatchList_t { m_nLobbiesMatching = (uint)s_LobbyList.Count });
        }

        private static bool Matches(Lobby lobby, StringFilter filter)
        {
            string value;
            lobby.data.TryGetValue(filter.key, out value);
            int order = string.CompareOrdinal(value ?? string.Empty, filter.value ?? string.Empty);
            switch (filter.comparison)
            {
                case ELobbyComparison.k_ELobbyComparisonEqualToOrLessThan: return order <= 0;
                case ELobbyComparison.k_ELobbyComparisonLessThan: return order < 0;
                case ELobbyComparison.k_ELobbyComparisonGreaterThan: return order > 0;
                case ELobbyComparison.k_ELobbyComparisonEqualToOrGreaterThan: return order >= 0;
                case ELobbyComparison.k_ELobbyComparisonNotEqual: return order != 0;
                default: return order == 0;
            }
        }

        public static CSteamID GetLobbyByIndex(int iLobby)
        {
            return iLobby >= 0 && iLobby < s_LobbyList.Count ? s_LobbyList[iLobby] : new CSteamID();
        }
    }
}
