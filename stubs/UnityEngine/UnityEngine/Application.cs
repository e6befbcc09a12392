// Stand-in for UnityEngine.Application: paths set by EngineLoop.Init; Quit ends the host loop.
namespace UnityEngine
{
    public static class Application
    {
        internal static bool s_QuitCancelled;

        public static string dataPath { get; internal set; }

        public static string persistentDataPath { get; internal set; }

        public static bool isEditor => false;

        public static bool isPlaying => true;

        public static string version => "1.0";

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => EngineLoop.Quit();

        public static void CancelQuit() => s_QuitCancelled = true;
    }
}
