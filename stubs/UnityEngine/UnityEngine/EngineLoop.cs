// Stand-in for Unity's player loop; the host-facing entry points (not a Unity API).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        struct Timed
        {
            public MonoBehaviour Owner;
            public Object Target;
            public string Method;
            public float Time;
            public int Frame;
        }

        internal static readonly List<GameObject> AllGameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<Timed> s_Invokes = new List<Timed>();
        static readonly List<Timed> s_Destroys = new List<Timed>();
        internal static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();
        static float s_FixedTime;

        // Seconds of unscaled time one Frame() advances.
        public static float FrameDeltaTime = 1f / 60f;

        // Debug.isDebugBuild returns this (false, as in a release player).
        public static bool DebugBuild;

        public static int FrameCount { get; private set; }

        public static bool QuitRequested { get; internal set; }

        internal static bool InFrame { get; private set; }

        internal static string ResourcesRoot { get; private set; }

        // Resets the whole engine state (objects, scenes, time, input, log handler, PlayerPrefs from disk);
        // register scenes and resources and set a log handler after this.
        public static void Init(string resourcesRoot, string persistentDataPath)
        {
            // Registered assets (the host's prefabs) stay, as assets outlive scenes; every scene object goes.
            foreach (GameObject go in AllGameObjects)
            {
                if (go.transform.root.gameObject.m_IsAsset) continue;
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            Resources.Reset();
            AllGameObjects.RemoveAll(g => g.m_Destroyed);
            Behaviours.Clear();
            s_StartQueue.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            Lifecycle.Reset();
            CoroutineRunner.Reset();
            SceneManager.Reset();
            Input.Reset();
            Time.Reset();
            Debug.Reset();
            s_FixedTime = 0f;
            FrameCount = 0;
            QuitRequested = false;
            InFrame = false;
            ResourcesRoot = Path.GetFullPath(resourcesRoot);
            Application.dataPath = Path.GetDirectoryName(ResourcesRoot.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            Application.persistentDataPath = Path.GetFullPath(persistentDataPath);
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        // A GameObject (or a component's object) registered here becomes a prefab asset: never awake, updated,
        // found or unloaded; Resources.Load returns it, or its component of the requested type.
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is Component c) asset = c.gameObject;
            if (asset is GameObject go) MakeAsset(go);
            Registered[path] = asset;
        }

        // A prefab root: components added to it or to its children get no messages until it is instantiated.
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name);
            MakeAsset(go);
            return go;
        }

        static void MakeAsset(GameObject go)
        {
            GameObject root = go.transform.root.gameObject;
            bool was = root.activeInHierarchy;
            root.m_IsAsset = true;
            if (was) Lifecycle.PropagateActive(root, false);
        }

        public static void PressKey(KeyCode key) => Input.QueuePress(key);

        // Holds a key down (or releases it) from the next frame on.
        public static void HoldKey(KeyCode key, bool down) => Input.QueueHold(key, down);

        // Puts the pointer at this screen position (pixels from the bottom left).
        public static void MoveMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0f);

        public static void TypeText(string text) => Input.QueueText(text);

        public static void Frame()
        {
            InFrame = true;
            try
            {
                FrameCount++;
                Time.Advance(FrameDeltaTime);
                Input.BeginFrame();
                RunStarts();
                float dt = Time.deltaTime;
                while (Time.fixedDeltaTime > 0f && s_FixedTime + Time.fixedDeltaTime <= Time.time)
                {
                    s_FixedTime += Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    CallAll("FixedUpdate");
                    CoroutineRunner.ResumeFixed();
                }
                Time.deltaTime = dt;
                RunStarts();
                CallAll("Update");
                CoroutineRunner.ResumeUpdate();
                RunInvokes();
                CallAll("LateUpdate");
                CoroutineRunner.ResumeEndOfFrame();
                RunDestroys();
                SceneManager.EndOfFrame();
                AllGameObjects.RemoveAll(g => g.m_Destroyed);
                Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            finally
            {
                InFrame = false;
            }
        }

        internal static void QueueStart(MonoBehaviour mb) => s_StartQueue.Add(mb);

        internal static void QueueInvoke(MonoBehaviour owner, string method, float delay) =>
            s_Invokes.Add(new Timed { Owner = owner, Method = method, Time = Time.time + delay, Frame = FrameCount });

        internal static void QueueDestroy(Object target, float delay) =>
            s_Destroys.Add(new Timed { Target = target, Time = Time.time + delay });

        static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                MonoBehaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (!mb || mb.m_Started || !mb.m_EnableCalled) continue;
                    mb.m_Started = true;
                    if (Lifecycle.Call(mb, "Start") is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) Lifecycle.Call(mb, message);
            }
        }

        static void RunInvokes()
        {
            Timed[] due = s_Invokes.FindAll(t => Time.time >= t.Time && FrameCount > t.Frame).ToArray();
            s_Invokes.RemoveAll(t => Time.time >= t.Time && FrameCount > t.Frame);
            foreach (Timed t in due)
            {
                if (t.Owner) Lifecycle.Call(t.Owner, t.Method);
            }
        }

        static void RunDestroys()
        {
            Timed[] due = s_Destroys.FindAll(t => Time.time >= t.Time).ToArray();
            s_Destroys.RemoveAll(t => Time.time >= t.Time);
            foreach (Timed t in due) Lifecycle.DestroyNow(t.Target);
        }

        // Application.Quit: OnApplicationQuit everywhere, then the loop ends unless a handler cancelled it.
        internal static void Quit()
        {
            Application.s_QuitCancelled = false;
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb && mb.m_GameObject.activeInHierarchy) Lifecycle.Call(mb, "OnApplicationQuit");
            }
            if (Application.s_QuitCancelled) return;
            PlayerPrefs.Save();
            QuitRequested = true;
        }
    }
}
