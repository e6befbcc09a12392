// Stand-in for Steamworks.SteamUser: the one local user, with auth tickets that this process issues and accepts.
using System;

namespace Steamworks
{
    public static class SteamUser
    {
        private static readonly CSteamID s_LocalUser = new CSteamID(76561197960265729UL);
        private static uint s_LastTicket;

        public static CSteamID GetSteamID()
        {
            return s_LocalUser;
        }

        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            var ticket = new HAuthTicket(++s_LastTicket);
            byte[] bytes = new byte[12];
            BitConverter.GetBytes(s_LocalUser.m_SteamID).CopyTo(bytes, 0);
            BitConverter.GetBytes(ticket.m_HAuthTicket).CopyTo(bytes, 8);
            pcbTicket = (uint)Math.Min(bytes.Length, Math.Min(cbMaxTicket, pTicket.Length));
            Array.Copy(bytes, pTicket, pcbTicket);
            return ticket;
        }

        public static EBeginAuthSessionResult BeginAuthSession(byte[] pAuthTicket, int cbAuthTicket, CSteamID steamID)
        {
            if (pAuthTicket == null || cbAuthTicket < 12 || BitConverter.ToUInt64(pAuthTicket, 0) != steamID.m_SteamID)
            {
                return EBeginAuthSessionResult.k_EBeginAuthSessionResultInvalidTicket;
            }
            SteamAPI.Post(new ValidateAuthTicketResponse_t
            {
                m_SteamID = steamID,
                m_eAuthSessionResponse = EAuthSessionResponse.k_EAuthSessionResponseOK,
                m_OwnerSteamID = steamID
            });
            return EBeginAuthSessionResult.k_EBeginAuthSessionResultOK;
        }
    }
}
