// Stand-in for UnityEngine.SceneManagement: scenes are built by the host's registered builders.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle => m_Handle;

        public string name => SceneManager.Data(m_Handle)?.Name;

        public bool isLoaded => SceneManager.Data(m_Handle)?.Loaded ?? false;

        public bool IsValid() => SceneManager.Data(m_Handle) != null;

        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;

        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;

        public override bool Equals(object other) => other is Scene s && s.m_Handle == m_Handle;

        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public string Name;
            public int BuildIndex;
            public bool Loaded;
            public int Handle;
        }

        sealed class Pending
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Op;
            public int Frame;
        }

        internal const int DontDestroyHandle = -1;

        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<string> s_BuildOrder = new List<string>();
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        static int s_Active;
        static int s_Building;
        static int s_NextHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static int CreationHandle => s_Building != 0 ? s_Building : s_Active;

        internal static SceneData Data(int handle) => s_Scenes.Find(s => s.Handle == handle);

        internal static void Reset()
        {
            s_Builders.Clear();
            s_BuildOrder.Clear();
            s_Scenes.Clear();
            s_Pending.Clear();
            sceneLoaded = null;
            s_Building = 0;
            s_NextHandle = 1;
            s_Scenes.Add(new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true, Handle = DontDestroyHandle });
            s_Scenes.Add(new SceneData { Name = "", BuildIndex = -1, Loaded = true, Handle = s_NextHandle });
            s_Active = s_NextHandle;
        }

        internal static void Register(string name, Action build)
        {
            if (!s_BuildOrder.Contains(name)) s_BuildOrder.Add(name);
            s_Builders[name] = build;
        }

        public static Scene GetActiveScene() => new Scene(s_Active);

        public static Scene GetSceneByName(string name)
        {
            SceneData d = s_Scenes.Find(s => s.Loaded && s.Name == name && s.Handle != DontDestroyHandle);
            return new Scene(d?.Handle ?? 0);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // Outside a frame the scene loads at once, unlike Unity, whose LoadScene always
            // completes in the next frame.
            if (EngineLoop.InFrame) s_Pending.Add(new Pending { Name = sceneName, Mode = mode, Frame = -1 });
            else LoadNow(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(NameOf(sceneBuildIndex), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!s_Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            s_Pending.Add(new Pending { Name = sceneName, Mode = mode, Op = op, Frame = EngineLoop.FrameCount });
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadSceneAsync(NameOf(sceneBuildIndex), mode);

        static string NameOf(int index) => index >= 0 && index < s_BuildOrder.Count ? s_BuildOrder[index] : "#" + index;

        // Called at the end of each frame: synchronous loads requested during it, and async loads one frame
        // after they started (progress stays at 0.9 while allowSceneActivation is false).
        internal static void EndOfFrame()
        {
            foreach (Pending p in s_Pending.ToArray())
            {
                if (p.Op == null)
                {
                    s_Pending.Remove(p);
                    LoadNow(p.Name, p.Mode);
                    continue;
                }
                if (p.Frame == EngineLoop.FrameCount) continue;
                p.Op.progress = 0.9f;
                if (!p.Op.allowSceneActivation) continue;
                s_Pending.Remove(p);
                LoadNow(p.Name, p.Mode);
                p.Op.progress = 1f;
                p.Op.isDone = true;
            }
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (!s_Builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineLoop.AllGameObjects.ToArray())
                {
                    if (go && go.m_Transform.m_Parent == null && !go.m_IsAsset && go.m_Scene != DontDestroyHandle) Lifecycle.DestroyNow(go);
                }
                s_Scenes.RemoveAll(s => s.Handle != DontDestroyHandle);
            }
            var data = new SceneData { Name = name, BuildIndex = s_BuildOrder.IndexOf(name), Loaded = true, Handle = ++s_NextHandle };
            s_Scenes.Add(data);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = data.Handle;
                Time.LevelLoaded();
            }
            int previous = s_Building;
            s_Building = data.Handle;
            Lifecycle.BeginDefer();
            try
            {
                build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = previous;
                Lifecycle.EndDefer();
            }
            sceneLoaded?.Invoke(new Scene(data.Handle), mode);
        }
    }
}
