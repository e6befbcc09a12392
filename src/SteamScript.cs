/*
 * Sets up the player's Steam identity once per run, outside the editor. When SteamManager reports
 * success, it stores the persona name in Profile.netNick and passes the 64-bit SteamID to
 * analytics. The static isInit makes later calls return at once.
 */
using Steamworks;
using UnityEngine;

public class SteamScript : MonoBehaviour
{
    public static bool isInit;

    private void Start ()
    {
        Init();
	}

    public void Init()
    {
        if (isInit) return;
        // In the editor nothing is set, and isInit stays false.
        if (Application.isEditor)
        {
            return;
        }

        // if success
        if (SteamManager.Initialized)
        {
            CSteamID userID = SteamUser.GetSteamID();
            Profile.netNick = SteamFriends.GetPersonaName();
            isInit = true;
            Debug.Log("Steamworks initialized, account " + Profile.netNick + " id " + userID.ToString());
            MainAnalytic.SetUserID(userID.m_SteamID.ToString());
        }

        // if not
        else
        {
            Debug.Log("Steamworks not initialized");
        }
    }
}
