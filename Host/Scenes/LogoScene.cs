// The first scene, as the host builds it: plain objects with the scripts the scene holds.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class LogoScene
    {
        public static void Build()
        {
            Common.Camera().gameObject.AddComponent<FirstStartScreenResolutionScript>();
            new GameObject("ShaderWarmerUp").AddComponent<ShaderWarmerUp>();
            Common.SystemLoader();
            Common.EventSystem();

            // Steam: the manager keeps its object across scenes, with the achievements, the lobby invites (beside the
            // SteamScript they require) and the auth check on it.
            var steam = new GameObject("SteamManager");
            steam.AddComponent<SteamManager>();
            steam.AddComponent<SteamAchievements>();
            steam.AddComponent<SteamScript>();
            steam.AddComponent<SteamMMScript>();
            steam.AddComponent<SteamAuthCheck>();

            // The splash canvas survives into the main menu, whose intro fades it out.
            var canvas = new GameObject("LogoCanvas", typeof(RectTransform), typeof(Canvas));
            MainLogoChanger changer = canvas.AddComponent<MainLogoChanger>();
            changer.Set("obverel", canvas.UI<Image>("Obverel"))
                .Set("jalnoro", canvas.UI<Image>("Jalnoro"))
                .Set("text", canvas.UI<Text>("Text"))
                .Set("black", canvas.UI<Image>("Black"));
        }
    }
}
