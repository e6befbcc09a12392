using UnityEngine;

/// <summary>
/// Marks the MultiplayerManager prefab that waits for a new manager while connecting; the manager
/// looks it up in Awake.
/// </summary>
public class WaitConnectingNewManager : MonoBehaviour
{
}
