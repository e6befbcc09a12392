// Stand-in for Steamworks.SteamFriends: the local user's persona name and rich presence; the overlay does not exist.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamFriends
    {
        private static readonly Dictionary<string, string> s_RichPresence = new Dictionary<string, string>();

        public static string GetPersonaName()
        {
            return Environment.UserName;
        }

        public static bool SetRichPresence(string pchKey, string pchValue)
        {
            if (string.IsNullOrEmpty(pchValue))
            {
                s_RichPresence.Remove(pchKey);
            }
            else
            {
                s_RichPresence[pchKey] = pchValue;
            }
            return true;
        }

        public static string GetFriendRichPresence(CSteamID steamIDFriend, string pchKey)
        {
            string value;
            if (steamIDFriend == SteamUser.GetSteamID() && s_RichPresence.TryGetValue(pchKey, out value))
            {
                return value;
            }
            return string.Empty;
        }

        public static void ActivateGameOverlayInviteDialog(CSteamID steamIDLobby)
        {
        }
    }
}
