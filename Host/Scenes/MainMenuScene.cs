// The main menu scene (MainMenu, and its holiday variants MainMenuChristmas and MainMenuHalloween, which hold the same scripts).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class MainMenuScene
    {
        public static readonly string[] Names = { "MainMenu", "MainMenuChristmas", "MainMenuHalloween" };

        public static void Build()
        {
            Common.SystemLoader();
            Common.EventSystem();
            Common.BackgroundSound();
            Common.Camera();

            // The menu canvas: its lines (click them by name) and the holders of the windows they open.
            var canvas = new GameObject("MainMenuCanvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
            var soul = canvas.AddComponent<MainMenuCanvasSoul>();
            soul.Set("startGameLine", Line(canvas, "StartGameButton"))
                .Set("howToPlayLine", Line(canvas, "HowToPlayButton"))
                .Set("optionsLine", Line(canvas, "OptionsButton"))
                .Set("creditsLine", Line(canvas, "CreditsButton"))
                .Set("quitLine", Line(canvas, "QuitButton"))
                .Set("startGameWindowHolder", Holder<StartGameWindowHolder>(canvas, MenuWindows.StartGame))
                .Set("modeSelectWindowHolder", Holder<ModeSelectWindowHolder>(canvas, MenuWindows.ModeSelect))
                .Set("howToPlayWindowHolder", Holder<HowToPlayWindowHolder>(canvas, MenuWindows.HowToPlay))
                .Set("optionsWindowHolder", Holder<OptionsWindowHolder>(canvas, MenuWindows.Options))
                .Set("music", canvas.Child("Music", typeof(AudioSource)).GetComponent<AudioSource>());

            // Why the last network game ended (host quit, kicked, timeout): its window shows until MessageBreakOKButton.
            GameObject notice = canvas.UI("MessageBreakWindow");
            var breakWindow = notice.AddComponent<MessageBreakWindow>();
            GameObject window = notice.UI("Window").Inactive();
            window.Button("MessageBreakOKButton", breakWindow.PressOK);
            breakWindow.Set("window", window).Set("messageText", window.UI<Text>("Text"));
            MultiplayerWindows.Nickname(canvas);

            // The intro over the menu: logos fade, then the menu fades in and takes input.
            var intro = new GameObject("MainMenuLogo", typeof(RectTransform), typeof(Canvas));
            MainMenuLogo logo = intro.AddComponent<MainMenuLogo>();
            logo.Set("canvasSoul", soul)
                .Set("logoSprite", new[] { Wire.Art<Sprite>("Logo") })
                .Set("logoImage", intro.UI<Image>("Logo"))
                .Set("blackImage", intro.UI<Image>("Black"))
                .Set("logo1", intro.Child("Logo1", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>())
                .Set("logo2", intro.Child("Logo2", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        }

        /// <summary>A menu line: its button calls MenuLine.Click, which raises the line's Clicked.</summary>
        static MenuLine Line(GameObject canvas, string name)
        {
            GameObject go = canvas.UI(name);
            var line = go.AddComponent<MenuLine>();
            go.AddComponent<Image>();
            go.AddComponent<Button>().onClick.AddListener(line.Click);
            go.UI<Text>("Text").text = name;
            return line;
        }

        static T Holder<T>(GameObject canvas, Object prefab) where T : MonoBehaviour
        {
            GameObject go = canvas.UI(typeof(T).Name);
            return go.AddComponent<T>().Set("prefab", prefab);
        }
    }
}
