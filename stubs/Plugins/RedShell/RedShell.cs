// Stand-in for RedShellUnity.RedShell (conversion tracking): every call does nothing.
namespace RedShellUnity
{
    public static class RedShell
    {
        public static void SetVerboseLogs(bool enabled)
        {
        }

        public static void SetApiKey(string apiKey)
        {
        }

        public static void SetUserId(string userId)
        {
        }

        public static void MarkConversion()
        {
        }
    }
}
