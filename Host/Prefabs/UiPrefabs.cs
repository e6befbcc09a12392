// Prefabs the game loads from Resources by path: the loading screen, the tutorial hint windows, the sleep window,
// the pet's name label and the ambient sound player.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class UiPrefabs
    {
        public static LoadingController LoadingCanvas { get; private set; }

        public static void Build()
        {
            LoadingCanvas = BuildLoadingCanvas();
            EngineLoop.RegisterResource("Prefabs/UI/LoadingCanvas", LoadingCanvas);

            // One hint window per tutorial step (a step's id is its property name), and the highlight.
            foreach (PropertyInfo step in typeof(TutorialHintSystem).GetProperties())
            {
                if (step.PropertyType == typeof(TutorialHintSystem.Step))
                {
                    EngineLoop.RegisterResource("Prefabs/UI/HintWindows/" + step.Name, HintWindow(step.Name));
                }
            }
            GameObject highlight = Wire.UIPrefab("HintHighlight");
            highlight.AddComponent<Image>();
            EngineLoop.RegisterResource("Prefabs/UI/HintWindows/HintHighlight", highlight);

            EngineLoop.RegisterResource("Prefabs/UI/ShuteyeWindow", BuildShuteyeWindow());

            GameObject label = EngineLoop.NewPrefab("CreatureNameTextMesh");
            label.AddComponent<TextMesh>();
            EngineLoop.RegisterResource("Prefabs/UI/Pet/CreatureNameTextMesh", label);

            GameObject ambient = EngineLoop.NewPrefab("AmbientPrefab");
            ambient.AddComponent<AudioSource>();
            ambient.AddComponent<Ambient>();
            EngineLoop.RegisterResource("Prefabs/AmbientPrefab", ambient);
        }

        static LoadingController BuildLoadingCanvas()
        {
            GameObject root = Wire.UIPrefab("LoadingCanvas");
            root.AddComponent<Canvas>();
            var group = root.AddComponent<CanvasGroup>();
            var bar = root.UI<Image>("ProgressBar");
            return root.AddComponent<LoadingController>().Set("canvasGroup", group).Set("progressBar", bar);
        }

        /// <summary>A hint window: the controller writes its text ("Hint:" + id, rows split at |enter|) into the background.</summary>
        static GameObject HintWindow(string id)
        {
            GameObject root = Wire.UIPrefab(id);
            RectTransform background = root.UI("Background", typeof(Image)).GetComponent<RectTransform>();
            root.AddComponent<HintWindowController>().Set("myID", "Hint:" + id).Set("bgRect", background).Set("myFont", Wire.Art<Font>("Regular")).Set("fontSize", 14);
            return root;
        }

        static GameObject BuildShuteyeWindow()
        {
            GameObject root = Wire.UIPrefab("ShuteyeWindow");
            Text title = root.UI<Text>("Title");
            Text description = root.UI<Text>("Description");
            Text timer = root.UI<Text>("Timer");
            root.AddComponent<ShuteyeWindow>().Set("title", title).Set("description", description).Set("timer", timer);
            return root;
        }
    }
}
