// The game scene ("worldGeneration"): the world and its systems, the camera, the in-game canvas. The player is spawned into it by the network host.
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Colorful;
using Pathfinding;
using UnityStandardAssets.ImageEffects;

namespace Host
{
    public static class WorldGenerationScene
    {
        public const string Name = "worldGeneration";

        public static void Build()
        {
            Common.SystemLoader();
            Common.EventSystem();
            Common.BackgroundSound();
            AddMusic();
            AddCamera();

            new GameObject("HubDayCounter").AddComponent<HubDayCounter>();
            AddWorld();
            AddDayNightAndWeather();
            new GameObject("FX");
            new GameObject("WindZone").AddComponent<WindZone>();
            Particles<StepParticles>("StepParticles", Enum.GetNames(typeof(StepForm)));
            Particles<HitParticles>("HitParticles", Enum.GetNames(typeof(HitType)));
            AddPathfinding();

            var selector = new GameObject("Selector");
            selector.Child("Projector", typeof(Projector));
            selector.AddComponent<Selector>();

            AddPool();
            new GameObject("LightingController").AddComponent<LightingController>();
            new GameObject("DomesticateCreaturesManager").AddComponent<DomesticateCreaturesManager>();
            AddTransit();

            // Scene objects of the network: the server spawns them when the host starts or the scene changes.
            Networked<CreatureManager>("CreatureManager");
            Networked<SyncChecker>("SyncChecker");
            new GameObject("WorldBridge").AddComponent<WorldBridge>();

            AddCanvas();
        }

        static void AddMusic()
        {
            var go = new GameObject("BackgroundMusic");
            var music = go.AddComponent<BackgroundMusic>();
            music.source = go.AddComponent<AudioSource>();
            music.audioClipsOnground.Add(Wire.Art<AudioClip>("MusicOnground"));
            music.audioClipsUnderground.Add(Wire.Art<AudioClip>("MusicUnderground"));
        }

        /// <summary>The camera sits back and above its rig, which follows the player, and looks down at it; the image effects are the ones the game toggles.</summary>
        static void AddCamera()
        {
            var rig = new GameObject("CameraRig");
            Camera camera = Common.Camera(rig);
            GameObject go = camera.gameObject;
            go.transform.localPosition = new Vector3(0, 14, -14);
            go.transform.localRotation = Quaternion.Euler(45, 0, 0);
            go.AddComponent<FastVignette>();
            go.AddComponent<GlobalFog>();
            go.AddComponent<BloomOptimized>();
            go.AddComponent<DynamicLookup>();
            go.AddComponent<VintageFast>().Filter = Vintage.InstragramFilter.Earlybird;
            go.AddComponent<Noise>();
            go.AddComponent<VignetteAndChromaticAberration>().enabled = false;
            go.AddComponent<BlurOptimized>().enabled = false;
            go.AddComponent<GaussianBlur>();
            go.AddComponent<CameraMovement>();
            go.AddComponent<CameraShake>();
        }

        /// <summary>The world with one start position per start tile (World.Awake activates the chosen one).</summary>
        static void AddWorld()
        {
            var go = new GameObject("World");
            var world = go.AddComponent<global::World>();
            int starts = Resources.Load<SystemStorage>("Data/SystemStorage").worldData.startTiles.Length;
            world.netPositions = new GameObject[starts];
            for (int i = 0; i < starts; i++)
            {
                world.netPositions[i] = go.Child("StartPosition" + i, typeof(NetworkStartPosition)).Inactive();
            }
            go.AddComponent<Respawner>();
            go.AddComponent(Wire.GameType("TileTeleportChecker"));
        }

        /// <summary>DayNightControl and WeatherController share an object (DeathMessage finds one through the other).</summary>
        static void AddDayNightAndWeather()
        {
            var go = new GameObject("DayNightControl");
            go.AddComponent<DayNightControl>();
            var weather = go.AddComponent<WeatherController>();
            weather.Set("snow", ParticlePrefab("Snow")).Set("winterStorm", ParticlePrefab("WinterStorm"));
        }

        static GameObject ParticlePrefab(string name)
        {
            GameObject go = EngineLoop.NewPrefab(name);
            go.AddComponent<ParticleSystem>();
            return go;
        }

        /// <summary>A particle player with one child per kind, named as the enum names it.</summary>
        static void Particles<T>(string name, string[] kinds) where T : MonoBehaviour
        {
            var go = new GameObject(name);
            foreach (string kind in kinds)
            {
                go.Child(kind, typeof(ParticleSystem));
            }
            go.AddComponent<T>();
        }

        /// <summary>The pooled effects the game pops by id: each child registers under its name when the group wakes.</summary>
        static void AddPool()
        {
            var go = new GameObject("PoolGroup");
            foreach (string id in new[] { "Stun", "Crit", "Punch", "PhantomEffect", "TeleporterEffect" })
            {
                go.Child(id, typeof(ParticleSystem), typeof(VisualEffect));
            }
            go.Child("OverlaySound", typeof(AudioSource), typeof(OverlaySound));
            go.Child("Aura", typeof(SphereCollider), typeof(EffectAura));
            GameObject popUp = go.Child("PopUpWorld", typeof(RectTransform), typeof(Canvas));
            popUp.AddComponent<PopUpWorld>().Set("textObj", popUp.UI<Text>("Text")).Set("imageObj", popUp.UI<Image>("Image"));
            go.AddComponent<PoolGroup>();
        }

        /// <summary>The A* graphs AIGrid switches between: ground, underground, laboratory.</summary>
        static void AddPathfinding()
        {
            var go = new GameObject("A*");
            var astar = go.AddComponent<AstarPath>();
            astar.astarData.graphs = new NavGraph[] { Grid(Vector3.zero), Grid(new Vector3(0, -200, 0)), Grid(new Vector3(0, -400, 0)) };
            go.AddComponent<AIGrid>();
        }

        static GridGraph Grid(Vector3 center) => new GridGraph { center = center, unclampedSize = new Vector2(100, 100), nodeSize = 1f };

        /// <summary>The transit line's stations, one per destination.</summary>
        static void AddTransit()
        {
            var go = new GameObject("TransitSystem");
            Component system = go.AddComponent(Wire.GameType("TransitSystem"));
            var destinations = new System.Collections.Generic.List<TransitDestination>();
            foreach (Destinations id in Enum.GetValues(typeof(Destinations)))
            {
                destinations.Add(new TransitDestination { id = id });
            }
            system.Set("destinations", destinations);
        }

        static void Networked<T>(string name) where T : NetworkBehaviour
        {
            var go = new GameObject(name);
            go.AddComponent<NetworkIdentity>();
            go.AddComponent<T>();
        }

        /// <summary>The in-game canvas: the HUD, the pause menu, the black screen for fades and the cut-scene layer.</summary>
        static void AddCanvas()
        {
            var go = new GameObject("GUICanvas", typeof(RectTransform), typeof(Canvas));
            var soul = go.AddComponent<GUICanvasSoul>();
            var hud = go.UI<GameInterfaceHolder>("GameInterfaceHolder").Set("prefab", HudPrefabs.GameInterface);
            var pause = go.UI<PauseUIHolder>("PauseUIHolder").Set("prefab", HudPrefabs.PauseUI);
            GameObject cutScene = go.UI("CutSceneInterface", typeof(CanvasGroup)).Inactive();
            soul.cutSceneInterface = cutScene;
            soul.Set("_gameInterface", hud)
                .Set("pauseUIHolder", pause)
                .Set("m_BlackScreen", go.UI<Image>("BlackScreen"))
                .Set("loadingControl", UiPrefabs.LoadingCanvas);
            CanvasPrefabs.SetInto(soul);
            TerminalWindows.SetInto(soul);
            HubWindows.SetInto(soul);
            CraftWindows.SetInto(soul);
            CreaturePrefabs.SetInto(soul);
        }
    }
}
