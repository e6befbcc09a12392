using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Host;

namespace Tests
{
    public class TerminalTests : GameTest
    {
        public TerminalTests()
        {
            MultiplayerManager.instance = null;
            Player.local = null;
            Save.path = Path.Combine(DataPath, "TheWildEight") + Path.DirectorySeparatorChar;
            Save.Clear();
            Singleton<QuestSystem>.ShutDown();
            MindSystem.Unload();
            SteamAchievements.ResetCountersAndTriggers();
            WorldSync.resultWindowOpened = false;
        }

        // Steam keeps achievements for the whole run: the endings' ones are taken back, so later tests start without them.
        public override void Dispose()
        {
            ((HashSet<string>)typeof(Steamworks.SteamUserStats).GetField("s_Achieved", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            base.Dispose();
        }

        /// <summary>New game from the main menu, classic mode, until the local player is in the ready world.</summary>
        static void HostGame()
        {
            SceneManager.LoadScene(Host.MainMenuScene.Names[0]);
            Frames(2);
            ConfirmNickname();
            foreach (string name in new[] { "StartGameButton", "NewGameButton", "ClassicModeButton" })
            {
                Assert.True(EventSystem.HostClick(name), name);
                Frames(1);
            }
            for (int i = 0; i < 300 && !(Player.local && World.current.state == WorldState.ReadyAndLoaded); i++) Frames(1);
            Assert.True(Player.local);
        }

        static Tile PlayerTile => World.current[Tile.GetIndex(Player.local.transform.position)];

        /// <summary>A terminal of the player's tile, as its model holds it: TerminalLoad lists it and passes it the tile's index.</summary>
        static T Place<T>(string name, System.Action<T> fields = null) where T : Terminal
        {
            Tile tile = PlayerTile;
            Assert.True(tile.model != null, $"{tile.id} {tile.state} {tile.index} {Player.local.transform.position} {World.current.state}");
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(tile.model.transform, false);
            T terminal = go.AddComponent<T>();
            fields?.Invoke(terminal);
            go.SetActive(true);
            tile.model.terminals.Add(terminal);
            terminal.Loaded(tile.index);
            Frames(1);
            return terminal;
        }

        static long NetMessages(string name)
        {
            System.Type debugger = Host.Wire.GameType("MultiplayerManagerDebugger");
            object singleton = debugger.GetProperty("Singleton").GetValue(null);
            var counts = (Dictionary<string, long>)debugger.GetField("messages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(singleton);
            return counts.TryGetValue(name, out long n) ? n : 0;
        }

        class Recorder : UsableBehaviors
        {
            public int performed;
            public override void Perform(ObjectModel sender) => performed++;
        }

        // Physics finds nothing, so Terminal.CanBeUsedBy's line-of-sight ray never hits: Use's own handler, Perform, is called.
        [Fact]
        public void UsingARadioStationTakesTheGeneratorRunsItsBehavioursSyncsTheStateAndKeepsItInTheSave()
        {
            HostGame();
            var behaviour = new GameObject("Antenna").AddComponent<Recorder>();
            TerminalMapOpener station = Place<TerminalMapOpener>("RadioTerminal", t =>
            {
                t.m_Behaviours = new UsableBehaviors[] { behaviour };
                t.m_RadiotowerLights = new Light[0];
                t.m_StreetLamps = new StreetLamp[0];
                t.m_GeneratorSlot = new GameObject("Slot");
            });
            Assert.Equal(TerminalState.NonActive, station.State);

            station.Perform();
            Assert.Equal(TerminalState.NonActive, station.State);
            Assert.Equal(0, behaviour.performed);

            QuestSystem.GetInstance().AddQuestItem(new Item("Generator"));
            long commands = NetMessages("[CMD] Perform");
            Frames(130);
            station.Perform();
            Frames(1);
            Assert.Equal(TerminalState.Active, station.State);
            Assert.False(QuestSystem.GetInstance().CheckQuestItem("Generator"));
            Assert.Equal(1, behaviour.performed);
            Assert.True(station.m_GeneratorSlot.activeSelf);
            Assert.True(Singleton<WildMap.MapController>.GetInstance().radiostations.ContainsKey(PlayerTile.index));
            Assert.Equal((commands + 2, commands + 2), (NetMessages("[CMD] Perform"), NetMessages("[RPC] Perform")));
            Assert.Equal(TerminalState.Active, PlayerTile.GetState("RadioTerminal").state);

            // The save's toggler record, read back into a tile that lost the state, restores the terminal.
            var stream = new MemoryStream();
            PlayerTile.SerializeTogglers(new BinaryWriter(stream));
            PlayerTile.ClearState("RadioTerminal");
            var reader = new BinaryReader(new MemoryStream(stream.ToArray()));
            var index = new Index(reader.ReadInt32(), reader.ReadInt32());
            Tile.DeserializeTogglers(reader, World.current[index], index);
            Assert.Equal(TerminalState.Active, PlayerTile.GetState("RadioTerminal").state);

            // Another player's use arrives as WorldSync's Rpc_Perform, which hands it to Terminal.Perform.
            Terminal.Perform(new PerformData { index = index, name = "RadioTerminal", state = TerminalState.Broken }, null);
            Assert.Equal(TerminalState.Broken, station.State);
        }

        // The test's terminals see the player: Physics finds nothing, so Terminal.CanBeUsedBy's line-of-sight ray never hits.
        class DoorConsole : TerminalDoor { public override bool CanBeUsedBy(Player sender) => true; }
        class KeyLock : TerminalDoorKey { public override bool CanBeUsedBy(Player sender) => true; }

        static Door PlaceDoor(string name) => Place<Door>(name, d =>
        {
            d.gameObject.AddComponent<Animator>();
            d.m_Roofs = new Renderer[0];
            d.m_Ceilings = new[] { new GameObject(name + "Ceiling") };
        });

        static bool IsOpen(Door door) => door.m_Animator.GetBool("Open") && !door.m_Ceilings[0].activeSelf;

        class Keypad : SideQuest11.GatesTerminal { public override bool CanBeUsedBy(Player sender) => true; }

        [Fact]
        public void ACodeLockRefusesAWrongCombinationAndOpensItsGateWithTheRightOne()
        {
            HostGame();
            Door gate = PlaceDoor("TheDoor");
            Keypad keypad = Place<Keypad>("GatesTerminal", t => t.Set("m_State", TerminalState.Active).gate = gate);

            Assert.True(keypad.Use(Player.local));
            Frames(2);
            TheDoorCombination window = Object.FindObjectOfType<TheDoorCombination>();
            Assert.False(window.checkButton.interactable);
            for (int i = 0; i < 6; i++) window.inputs[i].text = (keypad.keys[i] + (i == 5 ? 1 : 0)).ToString();
            Assert.True(EventSystem.HostClick("CheckButton"));
            Assert.True(window.errorText.enabled);
            Assert.Equal("", window.inputs[0].text);
            Assert.False(IsOpen(gate));

            for (int i = 0; i < 6; i++) window.inputs[i].text = keypad.keys[i].ToString();
            Assert.True(EventSystem.HostClick("CheckButton"));
            Frames(1);
            Assert.True(IsOpen(gate));
            Assert.Equal(TerminalState.NonActive, keypad.State);
            Assert.False(Object.FindObjectOfType<TheDoorCombination>());
        }

        static object Get(object target, string field) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

        /// <summary>The line's cart, as its station tile holds it.</summary>
        static Usable BuildCart()
        {
            var cartGo = new GameObject("Cart");
            cartGo.SetActive(false);
            var cart = (Usable)cartGo.AddComponent(Wire.GameType("Cart"));
            cart.Set("parentTransform", cartGo.transform).Set("cartDoors", cartGo.AddComponent<Animator>())
                .Set("passHolder", cartGo.Child("PassHolder").transform).Set("doorSound", cartGo.AddComponent<Sound>())
                .Set("wagonSound", cartGo.Child("Wagon", typeof(Sound)).GetComponent<Sound>())
                .Set("doorCollider", cartGo.AddComponent<BoxCollider>()).Set("KillerCollider", cartGo.Child("Killer", typeof(BoxCollider)).GetComponent<BoxCollider>());
            cart.Set("current", Destinations.Nowhere).Set("destination", Destinations.Nowhere);
            cartGo.Child("PassTrigger", typeof(BoxCollider), Wire.GameType("PassTrigger"));
            cartGo.SetActive(true);
            return cart;
        }

        static Ticket PlaceStation(Destinations location, TerminalState state) => Place<Ticket>("StationTerminal", t =>
        {
            t.Set("m_State", state).currentLocation = location;
            t.vokzalMesh = t.gameObject.AddComponent<MeshRenderer>();
            t.vokzalMesh.materials = new Material[4];
        });

        class Ticket : Hub.StationTerminal { public override bool CanBeUsedBy(Player sender) => true; }

        [Fact]
        public void ChoosingADestinationInTheTransitWindowBringsTheCartThatTakesThePlayerThere()
        {
            HostGame();
            // Both stations and their tracks lie on loaded tiles: a player off every tile is taken back to the start.
            Tile other = World.current.active.Select(i => World.current[i]).First(t => t != null && t.model != null && t != PlayerTile);
            Vector3 here = Player.local.transform.position, there = Tile.GetPosition(other.index);
            var destinations = (List<TransitDestination>)Get(Object.FindObjectOfType(Wire.GameType("TransitSystem")), "destinations");
            foreach (var (id, at) in new[] { (Destinations.Hub, here), (Destinations.Harrington, there) })
            {
                TransitDestination d = destinations.Find(x => x.id == id);
                (d.isActive, d.startPoint, d.endPoint, d.leavePoint) = (true, at - new Vector3(0, 0, 10), at, at + new Vector3(0, 0, 10));
            }

            Usable cart = BuildCart();
            GameObject cartGo = cart.gameObject, passTrigger = cartGo.transform.Find("PassTrigger").gameObject;
            new GameObject("Transit").AddComponent(Wire.GameType("Transit"));
            Assert.True(PlaceStation(Destinations.Hub, TerminalState.Active).Use(Player.local));
            Frames(2);
            Assert.False(Object.FindObjectOfType<TransitWindow>().destinationButtons[(int)Destinations.Bridge1].interactable);
            Assert.True(EventSystem.HostClick("HarringtonButton"));
            Frames(200);
            Assert.Equal(here, cartGo.transform.position);
            Assert.True(cartGo.GetComponent<Animator>().GetBool("Open"));

            // The player meets the pass trigger: its handler is called, as Physics finds nothing.
            passTrigger.SendMessage("OnTriggerEnter", Player.local.GetComponent<Collider>());
            Assert.True(cart.Use(Player.local));
            Frames(400);
            Assert.Equal(Destinations.Harrington, Get(cart, "current"));
            Assert.Equal(there, cartGo.transform.position);
            Assert.True(Vector3.Distance(there, Player.local.transform.position) < 1f);
        }

        class Generator : Hub.StationGeneratorTerminal { public override bool CanBeUsedBy(Player sender) => true; }

        [Fact]
        public void AStationGeneratorTakesAGeneratorAndPowersItsStationAndDestination()
        {
            HostGame();
            BuildCart();
            Ticket station = PlaceStation(Destinations.Hub, TerminalState.NonActive);
            Generator generator = Place<Generator>("StationGenerator", t =>
            {
                t.Set("m_State", TerminalState.NonActive).stationTerminal = station;
                t.thisDestination = Destinations.Hydra1;
                t.light = t.gameObject.AddComponent<Light>();
                t.lever = t.gameObject.AddComponent<Animator>();
                t.slot = new GameObject("Slot");
                t.slot.SetActive(false);
            });
            var transit = (List<TransitDestination>)Get(Object.FindObjectOfType(Wire.GameType("TransitSystem")), "destinations");

            Assert.True(generator.Use(Player.local));
            Assert.Equal(TerminalState.NonActive, station.State);

            QuestSystem.GetInstance().AddQuestItem(new Item("Generator"));
            Frames(130);
            Assert.True(generator.Use(Player.local));
            Frames(1);
            Assert.Equal((TerminalState.Active, TerminalState.Active, Destinations.Hydra1), (generator.State, station.State, station.currentLocation));
            Assert.True(transit.Find(d => d.id == Destinations.Hydra1).isActive);
            Assert.True(generator.light.enabled && generator.slot.activeSelf && generator.lever.GetBool("Action"));
            Assert.False(QuestSystem.GetInstance().CheckQuestItem("Generator"));
        }

        class TurretConsole : SideQuest1.TurretControllerTerminal { public override bool CanBeUsedBy(Player sender) => true; }

        // Physics finds nothing: the turret and its targets are the inspector's and the detection trigger's; animation events are called.
        [Fact]
        public void ThePrisonTurretTurnsToATargetItsDetectionMetFiresSixShotsAndAMissileAndStandsDown()
        {
            HostGame();
            var mount = new GameObject("TurretMount", typeof(Animator));
            mount.transform.position = Player.local.transform.position + new Vector3(0, 0, 5);
            var events = mount.AddComponent<SideQuest1.TurretEvents>();
            GameObject head = mount.Child("Turret");
            var turret = head.AddComponent<SideQuest1.Turret>();
            (turret.m_Animator, turret.m_LeftBulletPoint, turret.m_RightBulletPoint) = (mount.GetComponent<Animator>(), head.transform, head.transform);
            (turret.m_LeftParts, turret.m_RightParts) = (head.AddComponent<ParticleSystem>(), head.AddComponent<ParticleSystem>());
            (turret.m_LeftLight, turret.m_RightLight) = (head.AddComponent<Light>(), head.AddComponent<Light>());
            (turret.Weapon, turret.m_MissileSpawn) = (SideQuest1.Turret.WeaponType.MachinegunWithMissile, head.transform);
            events.m_Turret = turret;
            head.Child("Detection", typeof(SphereCollider), Wire.GameType("TurretDetection")).Inactive().GetComponent(Wire.GameType("TurretDetection"))
                .Set("tags", new List<string> { "Enemy" }).gameObject.SetActive(true);
            TurretConsole console = Place<TurretConsole>("TurretTerminal", t => (t.Set("m_State", TerminalState.Active).m_Turret, t.m_TurretAnimator) = (turret, mount.GetComponent<Animator>()));
            turret.m_Terminal = console;
            var target = new GameObject("Target", typeof(BoxCollider)) { tag = "Enemy" };
            target.transform.position = mount.transform.position + new Vector3(8, 0, 0);
            var second = new GameObject("Target", typeof(BoxCollider)) { tag = "Enemy" };
            second.transform.position = mount.transform.position + new Vector3(0, 0, 8);

            Assert.True(console.Use(Player.local));
            Assert.True(mount.GetComponent<Animator>().GetBool("Activating"));
            events.Activating();
            Frames(60);
            head.transform.Find("Detection").SendMessage("OnTriggerEnter", second.GetComponent<Collider>());
            head.transform.Find("Detection").SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
            Frames(700);
            Assert.True(Vector3.Angle(head.transform.forward, Vector3.right) < 1f);
            Assert.Equal(12, ObjectData.All.Count(o => o.id == "Bullet"));
            Assert.Equal(2, ObjectData.All.Count(o => o.id == "Missile"));
            Assert.True(mount.GetComponent<Animator>().GetBool("Deactivating"));
            events.Deactivating();
            Assert.False(console.m_Flag);

            // A shot of the seated player's fire input (manual mode).
            turret.ManualShot(target.transform.position, true);
            Frames(2);
            Assert.Equal(1, ObjectData.All.Count(o => o.id == "TurretBullet"));
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        class Harrington : MainQuest.HarringtonRadiostationTerminal { public override bool CanBeUsedBy(Player sender) => true; }

        // The Harrington station hands over the Vapor3C key card; with it the powered Hydra station is activated.
        [Fact]
        public void TheHarringtonKeyCardActivatesThePoweredHydraStation()
        {
            HostGame();
            Harrington harrington = Place<Harrington>("HarringtonTerminal", t =>
                (t.Set("m_State", TerminalState.Active).m_MindTrigger, t.m_MindTriggerExitFromRoom) = (new GameObject("Mind"), new GameObject("MindExit")));
            Assert.True(harrington.Use(Player.local));
            Assert.True(QuestSystem.GetInstance().CheckQuestItem("KeyCardVapor3C"));

            MainQuest.TerminalHydra hydra = Place<MainQuest.TerminalHydra>("HydraTerminal", t =>
            {
                t.Set("m_State", TerminalState.Active);
                (t.m_Lights, t.m_StreetLamps, t.m_AudioSourceGenerators, t.m_Particles) = (new Light[0], new StreetLamp[0], new AudioSource[0], new ParticleSystem[0]);
                t.m_GeneratorSlot = new GameObject("Slot");
            });
            Assert.True(hydra.Use(Player.local));
            Frames(1);
            Assert.True(MindSystem.thinks["M2HydraActivated"].used);
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        [Fact]
        public void TheFourthEndingRunsItsSequenceToTheResultsAndRecordsItsAchievement()
        {
            HostGame();
            var hall = new GameObject("EndingFour", typeof(Animator));
            hall.SetActive(false);
            var ending = hall.AddComponent<EndingFour>();
            ending.places = new List<Transform> { hall.Child("Place0").transform };
            ending.blur = Camera.main.GetComponent<Colorful.GaussianBlur>();
            ending.RoofLights = new[] { hall.AddComponent<Light>() };
            ending.Signalka = Enumerable.Range(0, 5).Select(i => hall.Child("Signal" + i, typeof(Light)).GetComponent<Light>()).ToArray();
            ending.places[0].position = Player.local.transform.position + new Vector3(2, 0, 0);
            hall.SetActive(true);
            Frames(1);
            Assert.True(SteamAchievements.Ending4);
            // The teleported player meets the hall's trigger: its handler is called, as Physics finds nothing.
            hall.SendMessage("OnTriggerEnter", Player.local.GetComponent<Collider>());
            Assert.Equal(ending.places[0].position, Player.local.transform.position);

            Frames(60 * 26);
            Assert.False(Object.FindObjectOfType<ResultsWindow>());
            Frames(60 * 2);
            Assert.True(Object.FindObjectOfType<ResultsWindow>());
            Assert.True(GUICanvasSoul.Instance.isEnding);
        }

        [Fact]
        public void TheFirstEndingFloatsThePlayerInSpaceUntilTheResultsRecordsItsAchievementAndQuitsToTheMenu()
        {
            HostGame();
            Ending1 ending = Place<Ending1>("SpaceTrigger");
            ending.SendMessage("OnTriggerEnter", Player.local.GetComponent<Collider>());
            Assert.True(Player.local.control.Cutscene);
            Frames(60 * 26);
            Assert.False(SteamAchievements.Ending1);
            Frames(60 * 2);
            Assert.True(SteamAchievements.Ending1 && Object.FindObjectOfType<ResultsWindow>());
            // Quitting from the results saves and goes back to the main menu.
            Click("ResultsQuitButton");
            Frames(120);
            Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheThirdEndingPlaysTheFatherAndSonSceneUntilTheResultsAndRecordsItsAchievement()
        {
            HostGame();
            Ending3 ending = Place<Ending3>("FatherAndSon", t => (t.sonAndFather, t.cameraHolder) = (t.gameObject.AddComponent<Animator>(), t.gameObject.Child("CameraHolder").transform));
            ending.SendMessage("OnTriggerEnter", Player.local.GetComponent<Collider>());
            Assert.True(ending.sonAndFather.GetBool("Start") && CameraMovement.instance.targetTransform == ending.cameraHolder);
            Frames(60 * 47);
            Assert.False(SteamAchievements.Ending3);
            Frames(60 * 3);
            Assert.True(SteamAchievements.Ending3 && Object.FindObjectOfType<ResultsWindow>());
        }

        // Physics finds nothing, so Terminal.CanBeUsedBy's line-of-sight ray never hits: Use's own handler, Perform, is called.
        [Fact]
        public void TheSecondEndingOpensTheTowerDoorAndRunsToTheResultsRecordingItsAchievement()
        {
            HostGame();
            var go = new GameObject("EndingTwoTerminal");
            go.SetActive(false);
            var terminal = (Terminal)go.AddComponent(Wire.GameType("EndingTwoTerminal"));
            terminal.Set("m_State", TerminalState.Active).Set("doorAnimator", go.AddComponent<Animator>()).Set("walkCollider", go.AddComponent<BoxCollider>())
                .Set("Distorion", go.AddComponent<ParticleSystem>()).Set("Smoke", go.Child("Smoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>())
                .Set("towerLights", new[] { go.AddComponent<Light>() }).Set("violetLight", go.Child("Violet", typeof(Light)).GetComponent<Light>())
                .Set("cameraHolder", go.Child("CameraHolder", typeof(Animator)).Inactive().transform).Set("blur", Camera.main.GetComponent<Colorful.GaussianBlur>());
            go.SetActive(true);
            Frames(1);
            Assert.True(terminal.Perform());
            Frames(1);
            Assert.True(SteamAchievements.Ending2 && go.GetComponent<Animator>().GetBool("Open") && go.GetComponent<BoxCollider>().enabled);
            Frames(60 * 21);
            Assert.False(Object.FindObjectOfType<ResultsWindow>());
            Frames(60 * 3);
            Assert.True(Object.FindObjectOfType<ResultsWindow>());
        }

        // A trigger's collider meets the player's: Physics finds nothing, so its handler is called as the engine would.
        [Fact]
        public void MindTriggersShowTheirThoughtOrSpeechFromTheMindsDataOnceAndTheSaveKeepsThatTheyWereShown()
        {
            HostGame();
            Collider player = Player.local.GetComponent<Collider>();
            var thought = new GameObject("WolfTrigger", typeof(BoxCollider));
            thought.AddComponent<MindTrigger>().m_MindID = "MeetWolf";
            var speech = new GameObject("AlarmTrigger", typeof(BoxCollider));
            speech.AddComponent<SpeechTrigger>().m_SpeechID = "S11Alarm";

            thought.SendMessage("OnTriggerEnter", player);
            Frames(1);
            var bubble = Object.FindObjectOfType<MindObjectController>();
            Assert.Equal("Mind:MeetWolf".T(), ((UnityEngine.UI.Text)Get(bubble, "mindText")).text);
            Assert.False(thought.GetComponent<Collider>().enabled);

            speech.SendMessage("OnTriggerEnter", player);
            Frames(2);
            bubble = Object.FindObjectOfType<MindObjectController>();
            Assert.Equal("Speech:S11Alarm".T(), ((UnityEngine.UI.Text)Get(bubble, "speechText")).text);

            MindSystem.Think("MeetWolf", Player.local);
            Frames(1);
            Assert.Equal("", ((UnityEngine.UI.Text)Get(Object.FindObjectOfType<MindObjectController>(), "mindText")).text);

            var stream = new MemoryStream();
            MindSystem.Seriazize(new BinaryWriter(stream));
            MindSystem.Unload();
            MindSystem.Deserialize(new BinaryReader(new MemoryStream(stream.ToArray())), Save.latestFormatVersion);
            Assert.True(MindSystem.thinks["MeetWolf"].used && MindSystem.speeches["S11Alarm"].used);
            Assert.False(MindSystem.thinks["MeetBear"].used);

            // An old save wrote no counts: its first speech, read as a think, is one of its speeches, and the
            // data after them is left unread.
            stream = new MemoryStream();
            var legacy = new BinaryWriter(stream);
            legacy.Write("MeetBear");
            legacy.Write(true);
            foreach (string id in new[] { "S11Alarm", "Old1", "Old2", "Old3" })
            {
                legacy.Write(id);
                legacy.Write(true);
            }
            legacy.Write(77);
            MindSystem.Unload();
            var reader = new BinaryReader(new MemoryStream(stream.ToArray()));
            MindSystem.Deserialize(reader, Save.FormatVersion.v0_8);
            Assert.True(MindSystem.thinks["MeetBear"].used && MindSystem.speeches["S11Alarm"].used);
            Assert.Equal(77, reader.ReadInt32());
        }

        [Fact]
        public void ADoorOpensFromItsTerminalOnce()
        {
            HostGame();
            Door door = PlaceDoor("Door");
            DoorConsole console = Place<DoorConsole>("DoorTerminal", t => t.Set("m_State", TerminalState.Active).m_Doors = new[] { door });
            Assert.False(IsOpen(door));

            Assert.True(console.Use(Player.local));
            Assert.True(IsOpen(door));
            Assert.Equal(TerminalState.NonActive, console.State);
            Assert.Equal(TerminalState.Error, PlayerTile.GetState("Door").state);
        }

        // Closed while its roof still fades out, the door brings the roof back whole rather than leaving it half faded.
        [Fact]
        public void ADoorClosedJustAfterOpeningBringsItsRoofBack()
        {
            HostGame();
            Renderer roof = new GameObject("Roof").AddComponent<MeshRenderer>();
            roof.material.color = Color.white;
            Door door = PlaceDoor("Door");
            door.m_Roofs = new[] { roof };
            door.Open();
            Frames(10);
            door.Close();
            Frames(120);
            Assert.True(roof.gameObject.activeSelf);
            Assert.Equal(1f, roof.materials[0].color.a);
        }

        [Fact]
        public void AQuestKeyLockRefusesWithoutItsKeyAndOpensWithItTakingTheKey()
        {
            HostGame();
            Door door = PlaceDoor("RoomDoor");
            KeyLock keyLock = Place<KeyLock>("RoomLock", t =>
            {
                t.Set("m_State", TerminalState.Active).m_Doors = new[] { door };
                t.m_ItemKeyID = "HUBKey1";
            });

            Assert.True(keyLock.Use(Player.local));
            Assert.False(IsOpen(door));
            Assert.Equal(TerminalState.Active, keyLock.State);

            QuestSystem.GetInstance().AddQuestItem(new Item("HUBKey1"));
            Frames(130);
            Assert.True(keyLock.Use(Player.local));
            Assert.True(IsOpen(door));
            Assert.Equal(TerminalState.NonActive, keyLock.State);
            Assert.False(QuestSystem.GetInstance().CheckQuestItem("HUBKey1"));
        }

        [Fact]
        public void ASimpleKeyLockOpensOnlyWithItsKeyInHandAndUsesItUp()
        {
            HostGame();
            Door door = PlaceDoor("GateDoor");
            KeyLock keyLock = Place<KeyLock>("GateLock", t =>
            {
                t.Set("m_State", TerminalState.Active).m_Doors = new[] { door };
                t.m_ItemKeyID = "Crowbar";
                t.itemType = TerminalDoorKey.ItemType.Simple;
                t.tag = "Usable";
            });
            PlayerInventory inventory = Player.local.inventory;
            inventory.activeSlot = inventory.Add(new Item("Carrot"));
            inventory.Add(new Item("Crowbar"));

            Assert.True(keyLock.Use(Player.local));
            Player.local.Use(keyLock.gameObject);
            Assert.False(IsOpen(door));

            inventory.activeSlot = inventory.slots.FindIndex(i => i != null && i.id == "Crowbar");
            Frames(130);
            Player.local.Use(keyLock.gameObject);
            Assert.True(IsOpen(door));
            Assert.False(inventory.Contains("Crowbar"));
            Assert.Equal(TerminalState.NonActive, keyLock.State);
        }

        // The windows the terminals open (GUICanvasSoul's fields as the Host sets them). Physics finds nothing, so
        // Terminal.CanBeUsedBy's line-of-sight ray never hits: the test's terminals see the player.
        class Radio : MainQuest.HarringtonRadiostationTerminal { public override bool CanBeUsedBy(Player sender) => true; }
        class Reactor : Hub.HubMainGeneratorTerminal { public override bool CanBeUsedBy(Player sender) => true; }
        class NavigationScreen : Hub.HubNavigationTerminal { public override bool CanBeUsedBy(Player sender) => true; }
        class Trainer : Hub.TrainingTerminal { public override bool CanBeUsedBy(Player sender) => true; }
        class Car : Q14CarTerminal { public override bool CanBeUsedBy(Player sender) => true; }
        class LabDoor : TwilightZone.DoorLabTerminal { public override bool CanBeUsedBy(Player sender) => true; }
        class Laura : M4Lab.LauraTerminal { public override bool CanBeUsedBy(Player sender) => true; }
        class InstantCamera : SideQuest11.Lowpolyroid { public override bool CanBeUsedBy(Player sender) => true; }

        static void Click(string path) => Assert.True(EventSystem.HostClick(path), "no " + path);

        // Before its activation (NonActive) the station only shows its message; the activation's key card is another job.
        [Fact]
        public void ARadioStationsMessageShowsItsTextAndQuestItemAndTheControlsHintBlocksMovingUntilClosed()
        {
            HostGame();
            Radio radio = Place<Radio>("HarringtonTerminal", t =>
            {
                t.Set("m_State", TerminalState.NonActive);
                (t.m_MindTrigger, t.m_MindTriggerExitFromRoom, t.m_KeyCardPic) = (new GameObject("Mind"), new GameObject("MindExit"), Wire.Art<Sprite>("KeyCard"));
            });
            Assert.True(radio.Use(Player.local));
            Frames(1);
            var message = Object.FindObjectOfType<QuestMessageWindow>();
            Assert.Equal("Dialog:M5Harrington:Msg3".T(), ((UnityEngine.UI.Text)Get(message, "mainText")).text);
            Assert.Equal(radio.m_KeyCardPic, ((UnityEngine.UI.Image)Get(message, "questItemImage")).sprite);
            Click("QuestMessageWindow(Clone)/CloseButton");
            Frames(1);
            Assert.False(Object.FindObjectOfType<QuestMessageWindow>());

            // What the medical bed and the turret seat open (the bed is internal to the game, the seat needs the model's animation helper).
            GUICanvasSoul.Instance.InstControlHintWindow(true);
            Frames(1);
            var hint = Object.FindObjectOfType<ControlHintWindow>();
            Assert.Equal("Dialog:S12HomeSweetHome:StandUp".T().ToUpper(), hint.GetComponentsInChildren<UnityEngine.UI.Text>().Single().text);
            Assert.True(GUICanvasSoul.Instance.moveBlocker);
            Click("ControlHintWindow(Clone)/CloseButton");
            Frames(1);
            Assert.False(Object.FindObjectOfType<ControlHintWindow>() || GUICanvasSoul.Instance.moveBlocker);
        }

        [Fact]
        public void TheHubReactorsWindowPowersTheHubWhoseMapShowsTheOpenRoomsAndTheTrainingTerminalShowsTheSkillRows()
        {
            HostGame();
            Hub.HubRoomTerminal[] rooms = new[] { "Greenhouse", "Transit", "Fitness", "Recreation", "Cafeteria", "Administration" }
                .Select(room => Place<Hub.HubRoomTerminal>(room + "Terminal")).ToArray();
            NavigationScreen map = Place<NavigationScreen>("NavigationTerminal", t =>
            {
                t.gameObject.AddComponent<MeshRenderer>();
                (t.greenhouse, t.transit, t.fitness, t.recreation, t.cafeteria, t.administation) = (rooms[0], rooms[1], rooms[2], rooms[3], rooms[4], rooms[5]);
            });
            Reactor reactor = Place<Reactor>("ReactorTerminal", t =>
            {
                (t.Set("m_State", TerminalState.Active).lights, t.roomTerminals, t.adminRoomTerminal) = (new Hub.HubLight[0], rooms.Take(5).ToArray(), rooms[5]);
                (t.reactorSound, t.nvterm) = (new GameObject("ReactorSound"), map);
                t.tv = Place<Hub.HubTV>("TV", tv => tv.noise = new GameObject("Noise"));
                t.torchere = Place<Hub.HubTorchere>("Torchere", lamp => lamp.light = lamp.gameObject.AddComponent<MeshRenderer>().gameObject.AddComponent<Light>());
            });

            Assert.True(reactor.Use(Player.local));
            Frames(2);
            Click("ReactorWindow(Clone)/StartReactorButton");
            Frames(1);
            Assert.False(Object.FindObjectOfType<HUBReactorWindow>());
            Assert.Equal((TerminalState.NonActive, TerminalState.Active, TerminalState.Active), (reactor.State, map.State, rooms[0].State));

            rooms[0].State = TerminalState.NonActive; // its door opened
            map.Use(Player.local);
            Frames(1);
            var window = Object.FindObjectOfType<NavigationTerminal>();
            Assert.Equal((window.openColor, window.closedColor, 1f), (window.Greenhouse[0].color, window.Transit[0].color, window.mapCanvasGroup.alpha));
            Assert.Equal(HubDayCounter.Instance.DaysText(), window.daysText.text);
            Click("NavigationWindow(Clone)/CloseButton");

            Assert.True(Place<Trainer>("TrainingTerminal").Use(Player.local));
            Frames(1);
            var training = Object.FindObjectOfType<TrainingProgressWindow>();
            Assert.Equal(5, training.categoriesRect.GetComponentsInChildren<BranchRow>().Length);
            Assert.Equal("BowMaster", training.skillRows[0].GetComponentInChildren<SkillIcon>().skill.id);
            Assert.Equal("0", training.levelText.text);
            Click("TrainingProgressWindow(Clone)/CloseButton");
            Frames(1);
            Assert.False(Object.FindObjectOfType<TrainingProgressWindow>() || Object.FindObjectOfType<NavigationTerminal>());
        }

        [Fact]
        public void TheCarsAssembleWindowListsThePlayerAndStartsTheRideOnceTheyAreReady()
        {
            HostGame();
            Car car = Place<Car>("CarTerminal", t =>
            {
                (t.Set("m_State", TerminalState.Active).lights, t.SecondJeep, t.destination) = (new Light[0], t.transform, t.transform);
                t.gameObject.AddComponent<Animator>();
            });
            Assert.True(car.Use(Player.local));
            Frames(2);
            var window = Object.FindObjectOfType<AssembleWindow>();
            AssembleWindowPlayer[] slots = window.gridRect.GetComponentsInChildren<AssembleWindowPlayer>();
            Assert.Equal(4, slots.Length);
            Assert.Equal(Profile.netNick, slots[0].myNickname);

            Click("AssembleWindow(Clone)/StartButton");
            Frames(2);
            Assert.True(car.isReady);
            Assert.Equal(TerminalState.Broken, car.State);
            Assert.False(Object.FindObjectOfType<AssembleWindow>());
            Assert.Equal(car.transform, CameraMovement.instance.targetTransform);
        }

        [Fact]
        public void LaurasChatAnswersTheChosenReplyAndTheComplexEntranceWindowTakesThePlayerInside()
        {
            HostGame();
            Laura laura = Place<Laura>("LauraTerminal", t => t.Set("m_State", TerminalState.Active));
            laura.Use(Player.local);
            // One line a second: the start's three and D1's, then D1's two replies.
            Frames(60 * 5);
            var chat = Object.FindObjectOfType<LauraChatWindow>();
            Assert.Equal(2, chat.optionsRect.childCount);
            Click("ChatOption(Clone)");
            Frames(60 * 3);
            Assert.Equal(new[] { "S", "D1" }, chat.chatLog.Take(2));
            Assert.Equal(4, chat.chatLog.Count);
            Click("LauraChatWindow(Clone)/CloseButton");
            Frames(1);
            Assert.False(Object.FindObjectOfType<LauraChatWindow>());
            Assert.Equal(4, GUICanvasSoul.Instance.LauraChatlog.Count);

            Assert.False(Place<LabDoor>("LabDoor").Use(Player.local));
            Frames(1);
            Click("ComplexEntranceWindow(Clone)/EnterButton");
            Frames(2);
            Assert.False(Object.FindObjectOfType<ComplexEntranceWindow>());
            // The complex lies in the second world: its tile loads around the player, who stays there.
            Frames(180);
            Assert.Equal(new Vector3(2320f, 5.5f, 2062f), Player.local.transform.position);
            Assert.Equal((new Index(46, 41), TileState.Loaded), (PlayerTile.index, PlayerTile.state));

            // Walking east off the world's edge, the player is brought back to the start.
            EngineLoop.HoldKey(KeyCode.D, true);
            for (int i = 0; i < 900 && !PlayerTile.index.Equals(WorldData.instance.firstWorldCenter); i++)
                Frames(1);
            EngineLoop.HoldKey(KeyCode.D, false);
            Assert.Equal(WorldData.instance.firstWorldCenter, PlayerTile.index);
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        // Taking the photo (its sound and quest item) is data the game names elsewhere; here the camera opens and closes.
        [Fact]
        public void TheInstantCameraOpensItsWindowWithItsCameraOnAndClosingTurnsItOff()
        {
            HostGame();
            InstantCamera camera = Place<InstantCamera>("Lowpolyroid", t => t.Set("m_State", TerminalState.Active).gameObject.Child("PolyCamera", typeof(Camera)));
            var view = camera.GetComponentInChildren<Camera>();
            Assert.True(camera.Use(Player.local));
            Frames(1);
            Assert.True(view.enabled && Object.FindObjectOfType<TheDoorLOWPOLYROID>().pictureButton.interactable);
            Click("LowpolyroidWindow(Clone)/CloseButton");
            Frames(1);
            Assert.False(view.enabled || Object.FindObjectOfType<TheDoorLOWPOLYROID>() || WorldSync.isPolyOpened);
        }

        // The clone's music cue comes from the cut-scene's timeline (animation events never fire): it is called.
        [Fact]
        public void TheSentinelEndingShowsTheEndingTextAndTheConsolesEndCoversTheCanvasWithTheEndScreen()
        {
            HostGame();
            var clone = new GameObject("PlayerClone", typeof(Light)).AddComponent<OldTerminal.PlayerClone>();
            clone.gunLight = clone.GetComponent<Light>();
            Frames(1);
            clone.PlayMusic();
            Frames(60 * 32);
            Assert.Equal("EndingText(Clone)", GUICanvasSoul.Instance.GameInterface.Rect.GetChild(0).name);

            var console = new GameObject("Console").AddComponent<ConsoleObjectController>();
            console.consoleController = new GameObject("ConsoleController").AddComponent<ConsoleController>();
            console.AddConsoleMessage("end");
            Assert.True(GUICanvasSoul.Instance.transform.Find("EndScreen(Clone)"));
        }
    }
}
