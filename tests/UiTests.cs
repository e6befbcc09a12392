using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

namespace Tests
{
    public class UiTests : GameTest
    {
        readonly ITestOutputHelper output;

        public UiTests(ITestOutputHelper output)
        {
            this.output = output;
            // The game's statics that outlive a scene (as the world and quest tests reset them).
            Player.local = null;
            Player.Players.Clear();
            MultiplayerManager.instance = null;
            Save.Clear();
            Save.path = System.IO.Path.Combine(DataPath, "Saves") + System.IO.Path.DirectorySeparatorChar;
            BackgroundSound.instance = null;
            AudioSystem.ShutDown();
            Singleton<QuestSystem>.ShutDown();
            Singleton<QuestParse>.ShutDown();
            Singleton<WildMap.MapController>.ShutDown();
            TutorialHintSystem.Init();
            typeof(GUICanvasSoul).GetProperty("IsPause").SetValue(null, false);
            foreach (string field in new[] { "ids", "prefabs", "models", "groups" })
                typeof(Prefab).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(TileTemplate).GetField("tiles", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public override void Dispose()
        {
            foreach (var l in Log.Lines) if (l.type != LogType.Log) output.WriteLine(l.type + ": " + (l.type != LogType.Warning ? l.text : l.text.Split((char)10)[0]));
            base.Dispose();
        }

        [Fact]
        public void UiMainMenuOpensOptionsAndCreditsAndQuits()
        {
            SceneManager.LoadScene("MainMenu");
            Frames(2);
            // No save yet: the load line is greyed and takes no click.
            Click("StartGameButton");
            Frames(1);
            Click("LoadGameButton");
            Frames(1);
            Assert.Equal(StartGameWindow.Screen.StartGame, Window<StartGameWindow>().CurrentScreen);
            // A menu line closes the open window before it opens its own; Escape closes it again.
            Click("OptionsButton");
            Frames(1);
            Assert.False(Window<StartGameWindow>().IsOpen);
            Assert.True(Window<OptionsWindow>().IsOpen);
            EngineLoop.PressKey(KeyCode.Escape);
            Frames(2);
            Assert.False(Window<OptionsWindow>().IsOpen);
            Click("CreditsButton");
            Frames(120);
            Assert.Equal("Credits", SceneManager.GetActiveScene().name);
            EngineLoop.PressKey(KeyCode.Escape);
            Frames(120);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Click("QuitButton");
            Assert.True(EngineLoop.QuitRequested);
        }

        /// <summary>Hosts a game as the start-game window does for multiplayer and waits until the player stands in the world.</summary>
        static Player StartGame()
        {
            MultiplayerManager manager = Object.Instantiate(Host.PlayerPrefab.MultiplayerManager);
            manager.roomName = "Ui";
            manager.StartHost();
            manager.LaunchGame();
            for (int i = 0; i < 1200 && !(Player.local && GUICanvasSoul.Instance && GUICanvasSoul.Instance.controlsTutorialIsOver); i++)
                Frames(1);
            Assert.True(Player.local, "no player");
            return Player.local;
        }

        static void Click(string name) => Assert.True(EventSystem.HostClick(name), "no " + name + " to click");

        static T Window<T>() where T : MonoBehaviour => Object.FindObjectsOfType<PrefabHolder<T>>().Single().Instanced;

        [Fact]
        public void UiMainMenuNewGameGoesThroughModeSelectIntoTheWorld()
        {
            SceneManager.LoadScene("MainMenu");
            Frames(2);
            Click("StartGameButton");
            Frames(1);
            Assert.True(Window<StartGameWindow>().IsOpen);
            Click("NewGameButton");
            Frames(1);
            Assert.False(Window<StartGameWindow>().IsOpen);
            Assert.True(Window<ModeSelectWindow>().IsOpen);
            Click("ClassicModeButton");
            Frames(120);
            Assert.Equal(GameMode.Norm, Profile.currentMode);
            Assert.Equal("worldGeneration", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void UiWindowStackClosesInOrderAndPauseSavesAndQuits()
        {
            StartGame();
            GUICanvasSoul soul = GUICanvasSoul.Instance;
            Click("JournalButton");
            Frames(1);
            Assert.NotNull(Object.FindObjectOfType<JournalController>());
            // A window of the same layer takes the place of the open one.
            Click("MapButton");
            Frames(1);
            Assert.Null(Object.FindObjectOfType<JournalController>());
            // The save-error window opens over the map without a layer check: closing the map under it keeps it.
            soul.ShowExceptionWindow("error");
            Frames(1);
            Click("CloseMapButton");
            Frames(1);
            Assert.NotNull(Object.FindObjectOfType<SaveExceptionMessage>());
            Assert.False(soul.IsNoOpenWindows());
            EngineLoop.PressKey(KeyCode.Escape);
            Frames(2);
            Assert.Null(Object.FindObjectOfType<SaveExceptionMessage>());
            Assert.True(soul.IsNoOpenWindows());
            Assert.False(GUICanvasSoul.IsPause);
            EngineLoop.PressKey(KeyCode.Escape);
            Frames(2);
            Assert.True(GUICanvasSoul.IsPause);
            Click("QuitButton");
            Frames(1);
            Click("QuitYesButton");
            Frames(240);
            Assert.Single(Save.GetSaves());
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void UiHudFollowsThePlayer()
        {
            Player player = StartGame();
            GameInterface hud = GUICanvasSoul.Instance.GameInterface;
            ProgressBarChanger health = hud.GetComponentsInChildren<ProgressBarChanger>().Single(b => b.type == StatType.Health);
            float full = health.GetComponent<RectTransform>().sizeDelta.x;
            player.health.value = 50;
            Frames(120);
            Assert.InRange(health.GetComponent<RectTransform>().sizeDelta.x, full * 0.5f, full * 0.52f);
            player.AddEffect("Cold");
            Frames(1);
            Assert.Equal("Cold", hud.GetComponentInChildren<EffectIcon>().Effect.id);
            player.inventory.Add(new Item("Carrot", 5));
            Frames(1);
            InventoryItem first = hud.GetComponentsInChildren<InventoryItem>().First(s => s.SlotID == 0);
            Assert.Equal("Carrot", first.ItemId);
            Assert.Equal("5", first.transform.Find("Amount").GetComponent<UnityEngine.UI.Text>().text);
            Transform arrow = hud.GetComponentInChildren<Compas>().transform.Find("Arrow");
            EngineLoop.PressKey(KeyCode.Q);
            Frames(120);
            Assert.Equal(270f, arrow.rotation.eulerAngles.z, 0);
        }

        [Fact]
        public void UiTutorialStepCompletesOnItsActionAndSkipEndsIt()
        {
            StartGame();
            TutorialHintSystem tutorial = TutorialHintSystem.Instance;
            Frames(1);
            RectTransform hints = GUICanvasSoul.Instance.GameInterface.TutorialHintsHolder;
            Assert.Equal("HowToMoveStep(Clone)", hints.Cast<Transform>().Single().name);
            EngineLoop.HoldKey(KeyCode.W, true);
            Frames(2);
            EngineLoop.HoldKey(KeyCode.W, false);
            Frames(2);
            Assert.True(tutorial.HowToMoveStep.IsComplete);
            Assert.Equal("RotateCameraStep(Clone)", hints.Cast<Transform>().Single().name);
            GUICanvasSoul.Instance.ShowSkipTutorialWindow();
            Frames(1);
            Click("SkipTutorialButton");
            Frames(2);
            Assert.True(tutorial.UseSprintStep.IsComplete);
            Assert.Empty(hints.Cast<Transform>());
        }

        [Fact]
        public void UiDeathMessageOffersResurrection()
        {
            Player player = StartGame();
            player.health.value = 0;
            // The death message comes once the dead player's items are dropped.
            Frames(60);
            Assert.True(player.isDead);
            Assert.NotNull(Object.FindObjectOfType<DeathMessage>());
            Assert.False(EventSystem.HostClick("RestartButton"));
            Frames(60);
            Click("RestartButton");
            Frames(240);
            Assert.False(player.isDead);
            Assert.Null(Object.FindObjectOfType<DeathMessage>());
        }

        [Fact]
        public void UiJournalListsTheActiveQuests()
        {
            StartGame();
            Click("JournalButton");
            Frames(2);
            var lines = Object.FindObjectsOfType<QuestListLine>();
            Assert.NotEmpty(lines);
        }

        /// <summary>Places a building by the player as the builder does; the player uses it as the selector's click would (physics finds nothing here).</summary>
        static Building OpenBuilding(Player player, Building prefab)
        {
            Building building = Object.Instantiate(prefab, player.position + Vector3.forward, Quaternion.identity);
            Frames(1);
            building.Create(player.Character);
            Assert.True(building.GetComponent<BuildingUsable>().Use(player));
            Frames(1);
            return building;
        }

        /// <summary>A drag from one slot onto another, as the input module delivers it.</summary>
        static void Drag(InventoryItem from, InventoryItem to)
        {
            var data = new PointerEventData(EventSystem.current) { pointerEnter = to.gameObject };
            from.OnBeginDrag(data);
            from.OnEndDrag(data);
        }

        [Fact]
        public void UiChestWindowShowsItsStorageAndTakesADraggedItem()
        {
            Player player = StartGame();
            player.inventory.Add(new Item("Carrot", 3));
            Building chest = OpenBuilding(player, Host.BuildingPrefabs.Chest);
            var window = Object.FindObjectOfType<ChestWindow>();
            InventoryItem[] chestSlots = window.GetComponentsInChildren<InventoryItem>();
            Assert.Equal(8, chestSlots.Length);
            InventoryItem quick = GUICanvasSoul.Instance.GameInterface.InventoryUI.slotList[0];
            Drag(quick, chestSlots[2]);
            Frames(1);
            Assert.Null(player.inventory.slots[0]);
            Assert.Equal("Carrot", chest.inventory.slots[2].id);
            Assert.Equal("Carrot", chestSlots[2].ItemId);
            // Closing stores the contents; the chest shows them again when opened next.
            EngineLoop.PressKey(KeyCode.Escape);
            Frames(2);
            Assert.Null(Object.FindObjectOfType<ChestWindow>());
            chest.inventory.PopAll(null);
            Assert.True(chest.GetComponent<BuildingUsable>().Use(player));
            Frames(1);
            Assert.Equal("3", Object.FindObjectOfType<ChestWindow>().GetComponentsInChildren<InventoryItem>()[2].transform.Find("Amount").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void UiSignWindowWritesItsText()
        {
            Player player = StartGame();
            Building sign = OpenBuilding(player, Host.BuildingPrefabs.Sign);
            Assert.True(EventSystem.HostSubmit("Home"));
            Frames(1);
            Click("SignOkButton");
            Frames(1);
            Assert.Equal("Home", SignWindow.texts[sign.uid]);
            Assert.True(GUICanvasSoul.Instance.IsNoOpenWindows());
        }
    }
}
