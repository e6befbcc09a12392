// Objects every scene of the game holds: the system loader, the UI event system, the sound player.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static class Common
    {
        /// <summary>The SystemStorage asset is not under Resources in the game; the host keeps it at Data/SystemStorage.</summary>
        public static SystemLoader SystemLoader()
        {
            var loader = new GameObject("SystemLoader").AddComponent<SystemLoader>();
            loader.Set("systemStorage", Resources.Load<SystemStorage>("Data/SystemStorage"));
            return loader;
        }

        public static EventSystem EventSystem() => new GameObject("EventSystem").AddComponent<EventSystem>();

        public static BackgroundSound BackgroundSound() => new GameObject("BackgroundSound").AddComponent<BackgroundSound>();

        public static Camera Camera(GameObject parent = null)
        {
            GameObject go = parent != null ? parent.Child("Main Camera") : new GameObject("Main Camera");
            go.tag = "MainCamera";
            return go.AddComponent<Camera>();
        }
    }
}
