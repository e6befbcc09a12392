/*
 * Maps a GameMode to its lowercase mode name, logging and returning "unknown" for other values.
 */
namespace NetStructures
{
    public static class GameModeExtensions
    {
        /// <summary>
        /// When called as mode.ToString(), the enum's own ToString takes precedence, so this runs
        /// only when called as GameModeExtensions.ToString(mode).
        /// </summary>
        public static string ToString(this GameMode mode)
        {
            switch (mode)
            {
                case GameMode.Norm:
                    return "survival";
                case GameMode.EZ:
                    return "exploration";
                default:
                    UnityEngine.Debug.LogError("Unknown GameMode: " + mode);
                    return "unknown";
            }
        }
    }
}
