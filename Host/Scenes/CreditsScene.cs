// The credits scene the main menu opens: the credits roll over their music until Escape (or BackButton) returns to the menu.
using UnityEngine;

namespace Host
{
    public static class CreditsScene
    {
        public const string Name = "Credits";

        public static void Build()
        {
            Common.SystemLoader();
            Common.EventSystem();
            Common.BackgroundSound();
            Common.Camera();

            var canvas = new GameObject("CreditsCanvas", typeof(RectTransform), typeof(Canvas));
            var credits = canvas.AddComponent<Credits>();
            credits.loaderPrefab = UiPrefabs.LoadingCanvas;
            credits.music = canvas.AddComponent<AudioSource>();
            canvas.Button("BackButton", credits.PressEscape);
        }
    }
}
