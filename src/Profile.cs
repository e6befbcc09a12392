/*
 * Singleton holding the chosen backpack id, plus static game-mode state and default player names.
 * SetGameMode marks a mode as picked and reloads effects for it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;
using NetStructures;

public class Profile : Singleton<Profile> 
{

    /// <summary>
    /// Default backpack id until BackpackID is set.
    /// </summary>
    private string backpack = "Standart";

    public static GameMode currentMode;

    public static bool modePicked;
    public static void SetGameMode(GameMode mode)
    {
        modePicked = true;
        currentMode = mode;
        Effect.Load(true, mode);
    }


    public string BackpackID
    {
        get { return backpack;  }
        set { backpack = value;  }
    }

    private const string backpackId = "BackpackID";

    public bool loaded = false;
    public bool correctQuit = false;

    private const string playerName = "PlayerName";
    public static string player = "Player";
    public static string netNick = "WildPlayer";
}
