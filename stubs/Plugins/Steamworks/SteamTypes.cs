// Stand-in for the Steamworks.NET handle and id structs (CSteamID, CGameID, AppId_t, SteamAPICall_t, HAuthTicket).
using System;

namespace Steamworks
{
    [Serializable]
    public struct CSteamID : IEquatable<CSteamID>
    {
        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID)
        {
            m_SteamID = ulSteamID;
        }

        public static explicit operator CSteamID(ulong value) => new CSteamID(value);

        public static explicit operator ulong(CSteamID that) => that.m_SteamID;

        public static bool operator ==(CSteamID x, CSteamID y) => x.m_SteamID == y.m_SteamID;

        public static bool operator !=(CSteamID x, CSteamID y) => !(x == y);

        public bool Equals(CSteamID other) => m_SteamID == other.m_SteamID;

        public override bool Equals(object other) => other is CSteamID id && Equals(id);

        public override int GetHashCode() => m_SteamID.GetHashCode();

        public override string ToString() => m_SteamID.ToString();
    }

    [Serializable]
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public override string ToString() => m_AppId.ToString();
    }

    [Serializable]
    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t nAppID)
        {
            m_GameID = nAppID.m_AppId;
        }

        public static explicit operator ulong(CGameID that) => that.m_GameID;

        public override string ToString() => m_GameID.ToString();
    }

    [Serializable]
    public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);

        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }

        public static bool operator ==(SteamAPICall_t x, SteamAPICall_t y) => x.m_SteamAPICall == y.m_SteamAPICall;

        public static bool operator !=(SteamAPICall_t x, SteamAPICall_t y) => !(x == y);

        public bool Equals(SteamAPICall_t other) => m_SteamAPICall == other.m_SteamAPICall;

        public override bool Equals(object other) => other is SteamAPICall_t call && Equals(call);

        public override int GetHashCode() => m_SteamAPICall.GetHashCode();

        public override string ToString() => m_SteamAPICall.ToString();
    }

    [Serializable]
    public struct HAuthTicket
    {
        public uint m_HAuthTicket;

        public HAuthTicket(uint value)
        {
            m_HAuthTicket = value;
        }

        public override string ToString() => m_HAuthTicket.ToString();
    }
}
