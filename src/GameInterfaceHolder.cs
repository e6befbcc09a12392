
/// <summary>
/// Holds the HUD prefab so that the GameInterface instance can be reached through the shared
/// holder.
/// </summary>
public class GameInterfaceHolder : PrefabHolder<GameInterface>
{
}
