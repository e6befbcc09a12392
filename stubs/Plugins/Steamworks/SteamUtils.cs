// Stand-in for Steamworks.SteamUtils: the app id (Valve's public test app 480) and overlay settings, which show nothing.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return new AppId_t(480);
        }

        public static void SetOverlayNotificationPosition(ENotificationPosition eNotificationPosition)
        {
        }
    }
}
