/*
 * Requests a Steam auth session ticket for the current user and starts an auth session against
 * that same user's SteamID. The result is logged and published as a rich presence value. OnEnable,
 * which Unity runs before Start, registers the ticket validation callback, so the handler is in
 * place before the session begins. The handler logs the response and copies the persona name into
 * Profile.netNick.
 */
using System;
using Steamworks;
using UnityEngine;

public class SteamAuthCheck : MonoBehaviour
{
    EBeginAuthSessionResult ret;
    byte[] m_Ticket;
    uint m_pcbTicket;

    HAuthTicket m_HAuthTicket;
    protected Callback<ValidateAuthTicketResponse_t> m_ValidateAuthTicketResponse;

    public void Start()
    {
        if (SteamAPI.Init()) { BeginSteamAuthCheck(); }
    }

    // Authenticates the player
    public void BeginSteamAuthCheck()
    {
        // Create ticket byte array
        m_Ticket = new byte[1024];
        // Get authentication session ticket
        m_HAuthTicket = SteamUser.GetAuthSessionTicket(m_Ticket, 1024, out m_pcbTicket);

        // Begin authentication session
        ret = SteamUser.BeginAuthSession(m_Ticket, (int)m_pcbTicket, SteamUser.GetSteamID());
        // The printed length is the ticket size that GetAuthSessionTicket wrote, not the 1024-byte
        // buffer size.
        print("SteamUser.BeginAuthSession(m_Ticket, " + (int)m_pcbTicket + ", " + SteamUser.GetSteamID() + ") - " + ret);

        SteamFriends.SetRichPresence("SteamAuthTicketResult", ret.ToString());
    }

    void OnEnable()
    {
        m_ValidateAuthTicketResponse = Callback<ValidateAuthTicketResponse_t>.Create(OnValidateAuthTicketResponse);
    }

    private void OnValidateAuthTicketResponse(ValidateAuthTicketResponse_t pCallback)
    {
        Debug.Log((System.String.Format("[{0} - ValidateAuthTicketResponse] - {1} -- {2} -- {3}", 143, pCallback.m_SteamID, pCallback.m_eAuthSessionResponse, pCallback.m_OwnerSteamID)));
        Profile.netNick = Steamworks.SteamFriends.GetPersonaName();
    }
}
