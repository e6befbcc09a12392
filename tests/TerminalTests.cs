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
            // Prefab keeps its lookups for the whole run, as prefabs live as long as the game; each test's engine builds new ones.
            foreach (string field in new[] { "ids", "prefabs", "models", "groups" })
                typeof(Prefab).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        /// <summary>New game from the main menu, classic mode, until the local player is in the ready world.</summary>
        static void HostGame()
        {
            SceneManager.LoadScene(Host.MainMenuScene.Names[0]);
            Frames(2);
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

        class Ticket : Hub.StationTerminal { public override bool CanBeUsedBy(Player sender) => true; }

        /// <summary>Two stations on loaded tiles (the first where the player stands), the cart with its pass trigger, the line's post.</summary>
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

            var cartGo = new GameObject("Cart");
            cartGo.SetActive(false);
            var cart = (Usable)cartGo.AddComponent(Wire.GameType("Cart"));
            cart.Set("parentTransform", cartGo.transform).Set("cartDoors", cartGo.AddComponent<Animator>())
                .Set("passHolder", cartGo.Child("PassHolder").transform).Set("doorSound", cartGo.AddComponent<Sound>())
                .Set("wagonSound", cartGo.Child("Wagon", typeof(Sound)).GetComponent<Sound>())
                .Set("doorCollider", cartGo.AddComponent<BoxCollider>()).Set("KillerCollider", cartGo.Child("Killer", typeof(BoxCollider)).GetComponent<BoxCollider>());
            cart.Set("current", Destinations.Nowhere).Set("destination", Destinations.Nowhere);
            GameObject passTrigger = cartGo.Child("PassTrigger", typeof(BoxCollider), Wire.GameType("PassTrigger"));
            cartGo.SetActive(true);
            new GameObject("Transit").AddComponent(Wire.GameType("Transit"));
            Place<Ticket>("StationTerminal", t =>
            {
                t.Set("m_State", TerminalState.Active).currentLocation = Destinations.Hub;
                t.vokzalMesh = t.gameObject.AddComponent<MeshRenderer>();
                t.vokzalMesh.materials = new Material[4];
            });

            Assert.True(Object.FindObjectOfType<Ticket>().Use(Player.local));
            Frames(2);
            Assert.False(Object.FindObjectOfType<TransitWindow>().destinationButtons[(int)Destinations.Bridge1].interactable);
            Assert.True(EventSystem.HostClick("HarringtonButton"));
            Frames(200);
            Assert.Equal(here, cartGo.transform.position);
            Assert.True(cartGo.GetComponent<Animator>().GetBool("Open"));

            // The pass trigger's collider meets the player's (Physics finds nothing: its handler is called as the engine would).
            passTrigger.SendMessage("OnTriggerEnter", Player.local.GetComponent<Collider>());
            Assert.True(cart.Use(Player.local));
            Frames(400);
            Assert.Equal(Destinations.Harrington, Get(cart, "current"));
            Assert.Equal(there, cartGo.transform.position);
            Assert.True(Vector3.Distance(there, Player.local.transform.position) < 1f);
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
    }
}
