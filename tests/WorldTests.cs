using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using WildMap;
using Xunit;

namespace Tests
{
    public class WorldTests : GameTest
    {
        public WorldTests()
        {
            Reset();
            World.seed = 7;
        }

        /// <summary>The game's statics that outlive a scene: the prefab and tile caches, the map, the garden, the save.</summary>
        void Reset(bool keepSave = false)
        {
            Save.path = System.IO.Path.Combine(DataPath, "Saves") + System.IO.Path.DirectorySeparatorChar;
            if (!keepSave)
                Save.Clear();
            Save.lastSave = false;
            Singleton<WildMap.MapController>.ShutDown();
            Garden.instance.Unload();
            Player.Players.Clear();
            Player.local = null;
            // The first sound players of a run stay the static instances unless cleared.
            BackgroundSound.instance = null;
            AudioSystem.ShutDown();
            AudioAssets.instance = null;
            typeof(BackgroundMusic).GetProperty("Instance").SetValue(null, null);
            // The prefab and tile-template lookups cache the prefabs of the engine they were first read in.
            foreach (string field in new[] { "ids", "prefabs", "models", "groups" })
                typeof(Prefab).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(TileTemplate).GetField("tiles", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Starts a single-player game from the main menu as a new game or a chosen save does: a MultiplayerManager hosts alone and loads the world.</summary>
        void StartGame()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(Host.MainMenuScene.Names[0]);
            Frames(2);
            MainMenuCanvasSoul.Instance.StartSingleGame();
            for (int i = 0; i < 600 && (World.current == null || World.current.state != WorldState.ReadyAndLoaded || Player.local == null); i++)
                Frames(1);
            Assert.Equal(WorldState.ReadyAndLoaded, World.current.state);
            Assert.NotNull(Player.local);
        }

        /// <summary>Saves the game through Save.Saving, then loads that save into a fresh engine as the load-game list does.</summary>
        void SaveAndLoad()
        {
            bool saved = false;
            World.current.StartCoroutine(Save.Saving(() => saved = true, errors => throw new AggregateException(errors)));
            for (int i = 0; i < 600 && !saved; i++)
                Frames(1);
            Assert.True(saved);
            Save.Load(Save.current.name);
            World.seed = Save.current.seed;
            Host.Boot.Init(DataPath);
            Reset(keepSave: true);
            StartGame();
        }

        /// <summary>Walks the local player straight to a point, a metre a frame, as the tiles around it load.</summary>
        static void WalkTo(Vector3 target)
        {
            Transform player = Player.local.transform;
            for (int i = 0; i < 2000 && player.position != target; i++)
            {
                player.position = Vector3.MoveTowards(player.position, target, 1f);
                Frames(1);
            }
        }

        /// <summary>A tile's objects from its template (the rocks), without the zone's creatures.</summary>
        static ObjectData[] Rocks(Tile tile) => tile.objects.Where(o => o.id == "Rock").ToArray();

        static string Layout() => string.Join(" ", World.current.Select(t => t.id + t.index + t.direction));

        [Fact]
        public void TheWorldIsGeneratedFromItsDataAndSeedAndLoadsTilesAroundThePlayer()
        {
            StartGame();
            World world = World.current;
            Index center = WorldData.instance.firstWorldCenter;
            Tile start = world[center];
            Assert.Equal(("StartCamp", "Hub-1", "HomeTutorial"), (start.id, world[center + new Index(2, 0)].id, world[center + new Index(0, 2)].id));
            Assert.Equal(world.GetPlayerStartPosition(), Player.local.transform.position);

            // The start tile's objects stand where its template places them, loaded with the tile.
            Assert.Equal(TileState.Loaded, start.state);
            Assert.Equal(start.template.objects.Select(o => start.position + start.rotation * o.localPosition), Rocks(start).Select(o => o.position));
            Assert.All(Rocks(start), o => Assert.Equal(o.position, o.model.transform.position));

            // Walking away loads the tiles on the way and unloads the start tile, its objects back in the pool.
            Index far = new Index(0, 0);
            WalkTo(Tile.GetPosition(far));
            Frames(120);
            Assert.Equal(TileState.Loaded, world[far].state);
            Assert.Equal(TileState.Unloaded, start.state);
            Assert.All(start.objects, o => Assert.Null(o.model));

            // The same seed gives the same world.
            string layout = Layout();
            Host.Boot.Init(DataPath);
            Reset();
            StartGame();
            Assert.Equal(layout, Layout());
        }

        [Fact]
        public void ObjectsChangedOnATileSurviveASaveAndLoad()
        {
            StartGame();
            Tile start = World.current[WorldData.instance.firstWorldCenter];
            ObjectData damaged = Rocks(start)[0], removed = Rocks(start)[1];
            damaged.health = 3;
            removed.Remove();
            var placed = new ObjectData("Rock", start.position + new Vector3(1, 0, 2), new Vector3(0, 90, 0), PlayerCharacter.None, 0, null, true);

            SaveAndLoad();
            start = World.current[WorldData.instance.firstWorldCenter];
            Assert.Equal(3, ObjectData.Get(damaged.uid).health);
            Assert.Null(ObjectData.Get(removed.uid));
            ObjectData loaded = ObjectData.Get(placed.uid);
            Assert.Equal((placed.position, placed.eulerAngles), (loaded.position, loaded.eulerAngles));
            Assert.Equal(new[] { damaged.uid, placed.uid }, Rocks(start).Select(o => o.uid).OrderBy(u => u));
            Assert.All(Rocks(start), o => Assert.Equal(o.position, o.model.transform.position));
        }

        [Fact]
        public void RemovedObjectsGrowBackOnTilesNoPlayerIsNear()
        {
            StartGame();
            Tile start = World.current[WorldData.instance.firstWorldCenter];
            Vector3[] spots = Rocks(start).Select(o => o.position).ToArray();
            uint[] removed = Rocks(start).Select(o => o.uid).ToArray();
            foreach (ObjectData rock in Rocks(start))
                rock.Remove();
            // Each new day gives each missing rock its daily chance (RespawnData) to grow back in its
            // spot, unless a player is near its tile.
            UnityEngine.Random.InitState(1);
            Action days = () =>
            {
                for (int day = 0; day < 12; day++)
                {
                    DayNightControl.Instance.SetDawn();
                    Frames(80);
                }
            };
            days();
            Assert.Empty(Rocks(start));

            WalkTo(Tile.GetPosition(new Index(0, 0)));
            Frames(60);
            days();
            Assert.Equal(spots, Rocks(start).Select(o => o.position).OrderBy(p => Array.IndexOf(spots, p)));
            Assert.DoesNotContain(Rocks(start), o => removed.Contains(o.uid));
        }

        // CanPut leaves out a sibling that falls outside the grid, and so does the placing. The prefabs are built once
        // a run, so the radio station loses the sibling again.
        [Fact]
        public void ARegionWhoseSiblingFallsOutsideTheGridIsPutWithoutIt()
        {
            TileTemplate radio = Resources.Load<TileTemplate>("Prefabs/Tiles/Radio-1");
            radio.siblings.Add(Resources.Load<TileTemplate>("Prefabs/Tiles/Field-1"));
            radio.offsets.Add(new Index(1000, 1000));
            try
            {
                StartGame();
                Assert.Single(World.current, t => t.id == "Radio-1");
                Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
            }
            finally
            {
                radio.siblings.Clear();
                radio.offsets.Clear();
            }
        }

        [Fact]
        public void APlayerFallenOutOfEveryTileIsBroughtBackToTheStart()
        {
            StartGame();
            Vector3 start = World.current.GetPlayerStartPosition();
            Player.local.transform.position = start + new Vector3(0, -30, 0);
            Frames(20);
            Assert.Equal(start + new Vector3(0, -30, 0), Player.local.transform.position);
            RunUntil(() => Player.local.transform.position == start, 180);
            Assert.True(GUICanvasSoul.Instance.blackScreen.color.a > 0);
            RunUntil(() => GUICanvasSoul.Instance.blackScreen.color.a == 0, 120);
        }

        /// <summary>A right click on a map object, as the input module delivers it.</summary>
        static void RightClick(GameObject target, Vector2 position)
        {
            var click = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right, position = position };
            ExecuteEvents.Execute(target, click, ExecuteEvents.pointerClickHandler);
        }

        [Fact]
        public void WalkingRevealsTilesOnTheMapAndMarkersAndTheMapSurviveASave()
        {
            StartGame();
            var map = Singleton<MapController>.GetInstance();
            Index start = WorldData.instance.firstWorldCenter, hub = start + new Index(2, 0);
            Player.local.AddSkill("Map");
            WalkTo(Tile.GetPosition(hub));
            Frames(150);
            Func<Index, MapTile> cell = i => MapCreator.instance.gameMap[i.x, i.y];
            Assert.True(cell(start).is_Opened);
            Assert.True(cell(hub).is_Opened);
            Assert.Equal(World.current[hub].template.map, cell(hub).image.sprite);
            Assert.False(cell(new Index(0, 0)).is_Opened);

            // Once the controls tutorial is over, the map key opens the map (its HUD button stays hidden
            // through the tutorial); a right click on it places the player's marker, one on the marker removes it.
            EngineLoop.PressKey(KeyCode.M);
            Frames(2);
            Assert.True(map.isMapOpen);
            Transform viewport = MapCreator.instance.MapFocus.transform.Find("Viewport");
            RightClick(viewport.gameObject, new Vector2(30, 40));
            Assert.True(map.TryGetLocalMarker(out Vector2 marker));
            Frames(2);
            MarkerButton button = viewport.GetComponentInChildren<MarkerButton>();
            RightClick(button.gameObject, marker);
            Assert.False(map.TryGetLocalMarker(out _));
            RightClick(viewport.gameObject, new Vector2(30, 40));

            SaveAndLoad();
            Frames(60);
            Assert.True(Singleton<MapController>.GetInstance().TryGetLocalMarker(out Vector2 loaded));
            Assert.Equal(marker, loaded);
            Assert.True(cell(start).is_Opened && cell(hub).is_Opened);
            Assert.False(cell(new Index(0, 0)).is_Opened);
        }

        [Fact]
        public void EnteringARadioStationTileCountsItOnceAndTheCountIsSaved()
        {
            StartGame();
            Index radio = World.current.FindTileById("Radio-1").Value, start = WorldData.instance.firstWorldCenter;
            Func<int> counted = () => Singleton<MapController>.GetInstance().m_tileOpenedCounter.radiostations;
            foreach (Index i in new[] { radio, start, radio, start })
            {
                WalkTo(Tile.GetPosition(i));
                Frames(40);
            }
            Assert.Equal(1, counted());

            SaveAndLoad();
            Assert.Equal(1, counted());
        }

        /// <summary>The clips of the ambient sounds playing now.</summary>
        static string[] Ambients() => BackgroundSound.instance.GetComponentsInChildren<Ambient>()
            .Select(a => a.GetComponent<AudioSource>()).Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name).OrderBy(n => n).ToArray();

        static void RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
                Frames(1);
            Assert.True(done());
        }

        [Fact]
        public void DayAndNightPassOnTheClockAndABlizzardComesAndGoesWithItsFog()
        {
            StartGame();
            DayNightControl clock = DayNightControl.Instance;
            WeatherController weather = WeatherController.instance;
            var fog = CameraMovement.instance.GetComponent<UnityStandardAssets.ImageEffects.GlobalFog>();
            const float stormFog = 413f, clearFog = 479f; // the controller's fog start distances
            // A short day (a scene value), so that a blizzard of 10 to 20 in-game hours lasts seconds.
            clock.dayCycleLength = 144;

            // Dusk turns to night on the clock and the night ambient takes over from the day's.
            clock.time = 0.7f * clock.dayCycleLength - 0.5f;
            Frames(60);
            Assert.Equal(DayNightControl.DayPhase.Night, clock.currentPhase);
            Frames(120);

            // Midnight counts a day and dawn brings the day ambient back.
            int day = clock.DayCount;
            clock.time = clock.dayCycleLength - 0.5f;
            Frames(180);
            Assert.Equal((day + 1, DayNightControl.DayPhase.Dawn), (clock.DayCount, clock.currentPhase));
            Assert.Equal(new[] { "ambient_day" }, Ambients());

            // Each in-game hour rolls the weather (a failed roll waits a while): with the chance made
            // certain (a scene value), a blizzard starts, and its fog, cold and storm sound stay until it ends.
            Host.Wire.Set(weather, "chance", 1f);
            RunUntil(() => weather.CurrentWeather == WeatherController.WeatherState.Blizzard, 2400);
            RunUntil(() => fog.startDistance == stormFog, 1200);
            Assert.Contains(Player.local.effects, e => e.id == "Blizzard");
            Assert.Equal(new[] { "ambient_day", "winter_storm" }, Ambients());

            RunUntil(() => weather.CurrentWeather == WeatherController.WeatherState.Clear, 2000);
            Assert.DoesNotContain(Player.local.effects, e => e.id == "Blizzard");
            RunUntil(() => fog.startDistance == clearFog, 1200);
            Assert.Equal(new[] { "ambient_day" }, Ambients());
        }

        [Fact]
        public void MusicAmbientAndLightingFollowTheTimeOfDayAndTheSummerTile()
        {
            StartGame();
            Frames(120);
            BackgroundMusic music = BackgroundMusic.Instance;
            Assert.Equal(music.audioClipsOnground[0], music.source.clip);
            Assert.Equal(new[] { "ambient_day" }, Ambients());

            // The summer tile's teleport trigger. Physics finds nothing: its enter and exit handlers
            // are called as the player's collider would.
            var trigger = new GameObject("TeleportTrigger").AddComponent<SideQuest11.TeleportTrigger>();
            trigger.partPrefab = new GameObject("Part", typeof(Animator));
            Frames(1);
            trigger.SendMessage("OnTriggerEnter", Player.local.GetComponent<Collider>());
            Frames(120);
            Assert.Equal(("summer_music", true), (music.source.clip.name, music.IsPlaying));
            Assert.Equal(new[] { "summer_ambient" }, Ambients());
            Assert.Equal((true, DayNightControl.DayPhase.Summer), (DayNightControl.Instance.InSummer, DayNightControl.Instance.currentPhase));
            Assert.False(RenderSettings.fog);

            trigger.SendMessage("OnTriggerExit", Player.local.GetComponent<Collider>());
            Frames(120);
            Assert.Equal(music.audioClipsOnground[0], music.source.clip);
            Assert.Equal(new[] { "ambient_day" }, Ambients());
            Assert.Equal((false, DayNightControl.DayPhase.Dawn), (DayNightControl.Instance.InSummer, DayNightControl.Instance.currentPhase));
            Assert.True(RenderSettings.fog);
        }

        [Fact]
        public void BattleMusicFadesInAndBackOutAtFullVolume()
        {
            StartGame();
            BackgroundMusic music = BackgroundMusic.Instance;
            BackgroundSound.instance.PlayBattle();
            Frames(90);
            Assert.Equal(("fight_music", true, 1f), (music.source.clip.name, music.source.loop, music.source.volume));

            BackgroundSound.instance.StopBattle();
            Frames(90);
            Assert.Equal((music.audioClipsOnground[0], 1f), (music.source.clip, music.source.volume));
        }

        [Fact]
        public void FootstepsFollowTheGround()
        {
            StartGame();
            FootSteps steps = Player.local.GetComponentInChildren<FootSteps>();
            Transform foot = steps.feet[0];
            // The animation lifts and sets down a foot (a plain Animator moves nothing, so the test does).
            Action step = () =>
            {
                foot.localPosition += Vector3.up * 0.1f;
                Frames(1);
                foot.localPosition -= Vector3.up * 0.1f;
                Frames(1);
            };
            Func<int> splashes = () => UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name.StartsWith("Water("));

            // A stream's ground toggler. Physics finds nothing: its enter and exit handlers are called
            // as the player's collider would.
            var stream = new GameObject("Stream").AddComponent<StepToggler>();
            stream.type = StepType.Water;
            Collider body = Player.local.GetComponent<Collider>();
            stream.SendMessage("OnTriggerEnter", body);
            Assert.Equal(StepType.Water, steps.type);
            step();
            Assert.Equal(1, splashes());

            stream.SendMessage("OnTriggerExit", body);
            Assert.Equal(StepType.Snow, steps.type);
            step();
            Assert.Equal(1, splashes());
        }

        [Fact]
        public void APlantedVegetableGrowsThroughItsStagesAndIsHarvested()
        {
            StartGame();
            Index hub = WorldData.instance.firstWorldCenter + new Index(2, 0);
            WalkTo(Tile.GetPosition(hub));
            Frames(60);
            GameObject bed = World.current[hub].model.transform.Find("Garden").gameObject;
            Usable gardener = bed.GetComponent<Usable>();
            Usable plot = bed.transform.Find("Plants/Plot0").GetComponent<Usable>();
            Func<string> stage = () => plot.GetComponentsInChildren<Transform>(false).Select(t => t.name).ElementAtOrDefault(1);
            Assert.Equal(("PlantedEarth", VegetableStatus.NotPlanted), (stage(), Garden.instance.GetStatus("Carrot0")));

            // Planting takes the seed and sows every plot of the bed.
            Player.local.transform.position = bed.transform.position;
            Singleton<QuestSystem>.GetInstance().AddQuestItem(new Item("SeedCarrot", 1));
            Assert.True(gardener.Use(Player.local));
            Assert.False(Singleton<QuestSystem>.GetInstance().CheckQuestItem("SeedCarrot"));
            Assert.Equal(VegetableStatus.Growing, Garden.instance.GetStatus("Carrot1"));
            Frames(2);
            Assert.Equal("Seedling", stage());

            // Three days from the planting pass on the clock (the console's skip to dawn, then a moment); the plot shows the grown plant with its vegetables.
            for (int i = 0; i < 3; i++) // the carrot's growUpTime in Data/Kitchen
                DayNightControl.Instance.SetDawn();
            RunUntil(() => Garden.instance.GetStatus("Carrot0") == VegetableStatus.Growed, 600);
            Frames(70);
            Assert.Equal(new[] { "Grown", "Carrot0", "Carrot1", "Carrot2" }, plot.GetComponentsInChildren<Transform>(false).Skip(1).Select(t => t.name));

            // The harvest fills the inventory and leaves the plot to be planted again.
            Assert.True(plot.Use(Player.local));
            Assert.Equal(3, Player.local.inventory.Count("Carrot"));
            Assert.Equal(("PlantedEarth", VegetableStatus.NotPlanted), (stage(), Garden.instance.GetStatus("Carrot0")));
        }

        [Fact]
        public void ThePlantedGardenAndTheNightSurviveASave()
        {
            StartGame();
            Index hub = WorldData.instance.firstWorldCenter + new Index(2, 0);
            WalkTo(Tile.GetPosition(hub));
            Frames(60);
            Transform bed = World.current[hub].model.transform.Find("Garden");
            Player.local.transform.position = bed.position;
            Singleton<QuestSystem>.GetInstance().AddQuestItem(new Item("SeedCarrot", 1));
            bed.GetComponent<Usable>().Use(Player.local);
            float planted = Garden.instance.GetTime("Carrot0");
            DayNightControl.Instance.SetNight();
            float time = DayNightControl.Instance.time;

            SaveAndLoad();
            Assert.Equal((VegetableStatus.Growing, planted), (Garden.instance.GetStatus("Carrot0"), Garden.instance.GetTime("Carrot0")));
            Assert.InRange(DayNightControl.Instance.time, time, time + 10);
            Frames(120);
            Assert.Equal(DayNightControl.DayPhase.Night, DayNightControl.Instance.currentPhase);
            Assert.Equal(new[] { "ambient_night" }, Ambients());
        }
    }
}
