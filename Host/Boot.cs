// The start's part of Unity: points the engine stand-in at Resources/ and registers the scenes the game loads.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Boot
    {
        public const string FirstScene = "Logo";

        public static string RepoRoot { get; } = FindRoot();

        static bool s_PrefabsBuilt;

        /// <summary>Resets the engine, points it at Resources/ and the given save folder, and registers every scene builder.</summary>
        public static void Init(string persistentDataPath)
        {
            NetworkManager.Shutdown();
            NetworkClient.ShutdownAll();
            NetworkServer.Reset();
            EngineLoop.Init(Path.Combine(RepoRoot, "Resources"), persistentDataPath);
            if (!s_PrefabsBuilt)
                Prefabs.Build();
            s_PrefabsBuilt = true;
            EngineLoop.RegisterScene(FirstScene, LogoScene.Build);
            foreach (string name in MainMenuScene.Names)
                EngineLoop.RegisterScene(name, MainMenuScene.Build);
            EngineLoop.RegisterScene(WorldGenerationScene.Name, WorldGenerationScene.Build);
            EngineLoop.RegisterScene(CreditsScene.Name, CreditsScene.Build);
        }

        /// <summary>Init, then loads the first scene as Unity does at start.</summary>
        public static void Start(string persistentDataPath)
        {
            // The game keeps its saves under the user's Documents folder, as on a desktop.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
            Init(persistentDataPath);
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene " + scene.name + " is active");
            SceneManager.LoadScene(FirstScene);
        }

        static string FindRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj")))
                    return dir.FullName;
            }
            throw new DirectoryNotFoundException("Assembly-CSharp.csproj not found above " + AppContext.BaseDirectory);
        }
    }
}
