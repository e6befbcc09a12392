/// <summary>
/// Playable characters. None is zero and means "no character"; the names match the player
/// prefab ids, and the order follows the character sprites (index = value).
/// </summary>
public enum PlayerCharacter : byte
{
    None,
    William,
    Cole,
    Vivian,
    Oliver,
    Anna,
    Chang,
    Robin,
    Jeffrey
}
