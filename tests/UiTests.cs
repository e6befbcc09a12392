using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The windows and the HUD: the main menu, the in-game window stack and pause, the HUD, building windows, tutorial, death and results, journal.</summary>
    public class UiTests : GameTest
    {
        readonly ITestOutputHelper output;

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test.
        /// </summary>
        public UiTests(ITestOutputHelper output)
        {
            this.output = output;
            // The game's statics that outlive a scene (as the world and quest tests reset them).
            Player.local = null;
            Player.Players.Clear();
            MultiplayerManager.instance = null;
            Save.Clear();
            // Saves go under the test's data path, which keeps its trailing separator.
            Save.path = System.IO.Path.Combine(DataPath, "Saves") + System.IO.Path.DirectorySeparatorChar;
            BackgroundSound.instance = null;
            AudioSystem.ShutDown();
            Singleton<QuestSystem>.ShutDown();
            Singleton<QuestParse>.ShutDown();
            Singleton<WildMap.MapController>.ShutDown();
            TutorialHintSystem.Init();
            // IsPause is static and is set here through reflection; a test that ends while paused
            // would otherwise leave the next test paused.
            typeof(GUICanvasSoul).GetProperty("IsPause").SetValue(null, false);
            WorldSync.resultWindowOpened = false;
            // These private statics are found by field name through reflection, so a renamed field
            // makes GetField return null and the reset throw.
            foreach (string field in new[] { "ids", "prefabs", "models", "groups" })
                typeof(Prefab).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(TileTemplate).GetField("tiles", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public override void Dispose()
        {
            // Warnings, errors and exceptions from the game log go into the test output so that a
            // failure shows them; plain log lines are left out.
            foreach (var l in Log.Lines.Where(l => l.type != LogType.Log)) output.WriteLine(l.type + ": " + l.text);
            base.Dispose();
        }

        /// <summary>A single-player game as the mode-select window starts it; returns once the player stands and the HUD is shown.</summary>
        static Player StartGame()
        {
            SceneManager.LoadScene("MainMenu");
            // LoadScene takes effect on a later frame, so frames pass before the menu's objects
            // exist.
            Frames(2);
            Object.Instantiate(Host.PlayerPrefab.MultiplayerManager).CreateSingleGame();
            // Waits up to 1200 frames, and the assert below turns a timeout into a failure instead
            // of a hang. The instance is checked before its flag is read.
            for (int i = 0; i < 1200 && !(Player.local && GUICanvasSoul.Instance && GUICanvasSoul.Instance.controlsTutorialIsOver); i++)
                Frames(1);
            Assert.True(Player.local && GUICanvasSoul.Instance.controlsTutorialIsOver);
            return Player.local;
        }

        static void Click(string name) => Assert.True(EventSystem.HostClick(name), "no " + name + " to click");

        static void Escape()
        {
            EngineLoop.PressKey(KeyCode.Escape);
            // Two frames let the key be read and the window react to it.
            Frames(2);
        }

        /// <summary>
        /// Single throws unless exactly one holder of T exists.
        /// </summary>
        static T Window<T>() where T : MonoBehaviour => Object.FindObjectsOfType<PrefabHolder<T>>().Single().Instanced;

        static string TextOf(Component c, string child) => c.transform.Find(child).GetComponent<Text>().text;

        [Fact]
        public void UiMainMenuLinesOpenTheirWindowsCreditsAndQuit()
        {
            SceneManager.LoadScene("MainMenu");
            Frames(2);
            ConfirmNickname();
            Click("StartGameButton");
            Frames(1);
            Assert.True(Window<StartGameWindow>().IsOpen);
            // No save yet: the load line is greyed and takes no click.
            Click("LoadGameButton");
            Frames(1);
            Assert.Equal(StartGameWindow.Screen.StartGame, Window<StartGameWindow>().CurrentScreen);
            Click("NewGameButton");
            Frames(1);
            Assert.False(Window<StartGameWindow>().IsOpen);
            Assert.True(Window<ModeSelectWindow>().IsOpen);
            Escape();
            Assert.False(Window<ModeSelectWindow>().IsOpen);
            Click("OptionsButton");
            Frames(1);
            Assert.True(Window<OptionsWindow>().IsOpen);
            // Another line closes the open window before it opens its own.
            Click("StartGameButton");
            Frames(1);
            Assert.False(Window<OptionsWindow>().IsOpen);
            Escape();
            Assert.False(Window<StartGameWindow>().IsOpen);
            Click("CreditsButton");
            // The switch to Credits takes more than a couple of frames, and 120 leaves room for
            // it, as on the way back.
            Frames(120);
            Assert.Equal("Credits", SceneManager.GetActiveScene().name);
            Escape();
            Frames(120);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            // The menu is loaded anew after the credits, so the nickname is confirmed again before
            // Quit.
            ConfirmNickname();
            Click("QuitButton");
            // The quit request is checked with no frame passing.
            Assert.True(EngineLoop.QuitRequested);
        }

        // Save and quit from the pause menu is covered by NetTests.QuittingEndsTheSinglePlayerHostAndItsSaveLoadsIntoANewHostedGame.
        [Fact]
        public void UiWindowsStackCloseInOrderAndEscapeOpensThePause()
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
            // The save-error window opens over the map without a layer check; closing the map under it keeps it.
            soul.ShowExceptionWindow("error");
            Frames(1);
            Click("CloseMapButton");
            Frames(1);
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
            Assert.NotNull(Object.FindObjectOfType<SaveExceptionMessage>());
            Escape();
            Assert.Null(Object.FindObjectOfType<SaveExceptionMessage>());
            Assert.True(soul.IsNoOpenWindows());
            Assert.False(GUICanvasSoul.IsPause);
            // With nothing open Escape pauses (time stands in single player); it then backs out of the quit question, then resumes.
            Escape();
            Assert.True(GUICanvasSoul.IsPause);
            // Pausing stops time by setting timeScale to 0.
            Assert.Equal(0f, Time.timeScale);
            Click("QuitButton");
            Frames(1);
            Assert.NotNull(GameObject.Find("QuitYesButton"));
            Escape();
            Assert.Null(GameObject.Find("QuitYesButton"));
            Assert.True(GUICanvasSoul.IsPause);
            Escape();
            Assert.False(GUICanvasSoul.IsPause);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void UiHudFollowsThePlayer()
        {
            Player player = StartGame();
            GameInterface hud = GUICanvasSoul.Instance.GameInterface;
            var health = hud.GetComponentsInChildren<ProgressBarChanger>().Single(b => b.type == StatType.Health).GetComponent<RectTransform>();
            float full = health.sizeDelta.x;
            player.health.value = 50;
            Frames(120);
            // 50 health gives half the full width, and the range up to 0.52 leaves slack for a bar
            // not yet settled. With a bar 200 wide, 100 to 104 passes.
            Assert.InRange(health.sizeDelta.x, full * 0.5f, full * 0.52f);
            player.AddEffect("Cold");
            Frames(1);
            Assert.Equal("Cold", hud.GetComponentInChildren<EffectIcon>().Effect.id);
            player.inventory.Add(new Item("Carrot", 5));
            Frames(1);
            InventoryItem first = hud.InventoryUI.slotList[0];
            Assert.Equal("Carrot", first.ItemId);
            Assert.Equal("5", TextOf(first, "Amount"));
            Assert.Equal("J", hud.WindowIconsController.GetJournalIcon.myKey.text);
            Transform arrow = hud.Compas.transform.Find("Arrow");
            EngineLoop.PressKey(KeyCode.Q);
            Frames(120);
            // eulerAngles reads within 0 to 360, so a quarter turn to -90 reads as 270; precision
            // 0 compares to whole degrees.
            Assert.Equal(270f, arrow.rotation.eulerAngles.z, 0);
        }

        /// <summary>Places a building by the player as the builder does; the player uses it as the selector's click would (physics finds nothing here).</summary>
        static Building OpenBuilding(Player player, Building prefab)
        {
            Building building = Object.Instantiate(prefab, player.position + Vector3.forward, Quaternion.identity);
            // Awake runs inside Instantiate but Start only on a later frame, so a frame passes
            // before Create.
            Frames(1);
            building.Create(player.Character);
            // Use returns false when the player cannot use the building, and the test fails here.
            Assert.True(building.GetComponent<BuildingUsable>().Use(player));
            Frames(1);
            return building;
        }

        /// <summary>A drag from one slot onto another, through the slot's handlers as the input module calls them.</summary>
        static void Drag<T>(T from, Component to) where T : IBeginDragHandler, IEndDragHandler
        {
            // The end handler gets its drop target only from pointerEnter, so no drag events
            // between begin and end are sent.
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
            InventoryItem[] chestSlots = Object.FindObjectOfType<ChestWindow>().GetComponentsInChildren<InventoryItem>();
            Assert.Equal(8, chestSlots.Length);
            Drag(GUICanvasSoul.Instance.GameInterface.InventoryUI.slotList[0], chestSlots[2]);
            Frames(1);
            Assert.Null(player.inventory.slots[0]);
            Assert.Equal("Carrot", chest.inventory.slots[2].id);
            Assert.Equal("Carrot", chestSlots[2].ItemId);
            // Closing stores the contents; the chest shows them again when opened next.
            Escape();
            Assert.Null(Object.FindObjectOfType<ChestWindow>());
            // The live chest is emptied here, yet the reopened window still shows 3, so the window
            // shows what closing stored rather than the chest's current inventory.
            chest.inventory.PopAll(null);
            Assert.True(chest.GetComponent<BuildingUsable>().Use(player));
            Frames(1);
            Assert.Equal("3", TextOf(Object.FindObjectOfType<ChestWindow>().GetComponentsInChildren<InventoryItem>()[2], "Amount"));
        }

        [Fact]
        public void UiSignWindowWritesItsText()
        {
            Player player = StartGame();
            Building sign = OpenBuilding(player, Host.BuildingPrefabs.Sign);
            Assert.True(EventSystem.HostSubmit("Home"));
            Frames(1);
            // 116 is the count shown once the four characters of "Home" are entered.
            Assert.Equal("116", Object.FindObjectOfType<SignWindow>().characterCount.text);
            Click("SignOkButton");
            Frames(1);
            Assert.Equal("Home", SignWindow.texts[sign.uid]);
            Assert.True(GUICanvasSoul.Instance.IsNoOpenWindows());
        }

        [Fact]
        public void UiWorkshopWindowListsTheRecipesOfATabAndCraftsTheChosenOne()
        {
            Player player = StartGame();
            player.inventory.Add(new Item("Wood", 1));
            OpenBuilding(player, Host.BuildingPrefabs.Workshop);
            Frames(2);
            // The first tab's first recipe is chosen, with its ingredient counted against the inventory.
            var window = Object.FindObjectOfType<WorkshopWindow>();
            Assert.Equal("Stick", window.currentRecipe.id);
            // One Wood is held of the one needed, and crafting spends it for 2 Sticks.
            Assert.Equal("1 / 1", window.recipeIcons[0].count.text);
            Click("CraftButton");
            Frames(60);
            Assert.Equal(0, player.inventory.Count("Wood"));
            Assert.Equal(2, player.inventory.Count("Stick"));
            Assert.True(TutorialHintSystem.Instance.CraftStickStep.IsComplete);
            Click("WeaponsTab");
            Frames(3);
            Assert.Equal("StoneAxe", window.currentRecipe.id);
            // The axe's first ingredient counts the 2 fresh Sticks against the 2 needed; the
            // second has none of its 3.
            Assert.Equal("2 / 2", window.recipeIcons[0].count.text);
            Assert.Equal("0 / 3", window.recipeIcons[1].count.text);
        }

        [Fact]
        public void UiShelterWindowShowsItsStorageAndSkillRowsAndSleepsUntilWoken()
        {
            Player player = StartGame();
            // The null entry keeps the second slot empty.
            player.shelterInventory.AddRange(new Item[] { new Item("Carrot", 4), null });
            OpenBuilding(player, Host.BuildingPrefabs.Shelter);
            var window = Object.FindObjectOfType<ShelterWindow>();
            Assert.Equal("4", TextOf(window.inventoryUI.slotList[0], "Amount"));
            Assert.Equal(5, window.GetComponentsInChildren<BranchRow>().Length);
            // Sleeping hides the shelter and runs the day faster (single player) until WakeButton.
            float time = DayNightControl.Instance.time;
            Click("SleepButton");
            Frames(60);
            Assert.True(GUICanvasSoul.Instance.isSleeping);
            Assert.Equal(0f, window.myCanvasGroup.alpha);
            // 60 frames of sleep move the day clock by about 10, and the range 9 to 11 allows for
            // spread in frame time.
            Assert.InRange(DayNightControl.Instance.time - time, 9f, 11f);
            Click("WakeButton");
            Frames(1);
            Assert.False(GUICanvasSoul.Instance.isSleeping);
            Assert.Equal(1f, window.myCanvasGroup.alpha);
        }

        [Fact]
        public void UiShelterSkillWithAPointIsLearnedByItsButton()
        {
            Player player = StartGame();
            Experience mobility = player.experiences[ExperienceType.Mobility];
            mobility.points = 1;
            OpenBuilding(player, Host.BuildingPrefabs.Shelter);
            // Only the skill of the row with a point takes the click.
            Click("Unlearned");
            Frames(70);
            Assert.True(player.HasSkill("Sprint"));
            // Learning spends the single point.
            Assert.Equal(0, (int)mobility.points);
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        [Fact]
        public void UiEquipmentWindowShowsTheWornPieceWhichADragTakesOffIntoTheBagWhereItsPopUpShows()
        {
            Player player = StartGame();
            player.equipment.EquipItem(new Item("LeatherHelmet"));
            EngineLoop.PressKey(KeyCode.C);
            Frames(2);
            var window = Object.FindObjectOfType<EquipmentWindow>();
            // equipmentSlots is indexed by the SlotType value, so its order must follow that enum.
            EquipmentItem helm = window.equipmentSlots[(int)EquipmentItem.SlotType.Helm].GetComponentInChildren<EquipmentItem>();
            Assert.Equal("LeatherHelmet", helm.ItemID);
            // Hovering a slot never filled shows no pop-up.
            var hover = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(window.equipmentSlots[(int)EquipmentItem.SlotType.Boots].transform.Find("Item").gameObject, hover, ExecuteEvents.pointerEnterHandler);
            Assert.Null(Object.FindObjectOfType<PopUpUIWindow>());
            InventoryItem slot = GUICanvasSoul.Instance.GameInterface.InventoryUI.slotList[2];
            Drag(helm, slot);
            Frames(1);
            Assert.Equal("LeatherHelmet", player.inventory.slots[2].id);
            Assert.Null(player.equipment.GetItem(ItemType.Helm));
            Assert.True(helm.empty);
            ExecuteEvents.Execute(slot.gameObject, hover, ExecuteEvents.pointerEnterHandler);
            Assert.Equal(Item.Title("LeatherHelmet"), Object.FindObjectOfType<PopUpUIWindow>().nameText.text);
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        [Fact]
        public void UiWeaponSlotShowsTheWeaponEquippedWithFAndItsPopUpAndClearsWhenTheSwapEmptiesTheHand()
        {
            Player player = StartGame();
            // The new game's player wakes lying down and takes no weapon until standing.
            for (int i = 0; i < 600 && !player.control.standed; i++)
                Frames(1);
            player.inventory.Add(new Item("StoneAxe"));
            EngineLoop.PressKey(KeyCode.Alpha1);
            Frames(2);
            EngineLoop.PressKey(KeyCode.F);
            Frames(2);
            Assert.Equal("StoneAxe", player.equipment.EquipedWeapon.id);
            Image icon = GUICanvasSoul.Instance.GameInterface.GetComponentInChildren<WeaponItem>().transform.Find("Icon").GetComponent<Image>();
            Assert.True(icon.enabled);
            Assert.NotNull(icon.sprite);
            Assert.Same(Item.Icon("StoneAxe"), icon.sprite);
            Host.Program.Hand("hover WeaponSlot");
            PopUpUIWindow popUp = Object.FindObjectOfType<PopUpUIWindow>();
            Assert.Equal(Item.Title("StoneAxe"), popUp.nameText.text);
            Assert.Equal("Interface:equippable".T().ToUpper(), popUp.equipText.text);
            // X puts the other weapon slot, still empty, in hand; the slot shows no weapon and takes no hover.
            EngineLoop.PressKey(KeyCode.X);
            Frames(2);
            Assert.Null(player.equipment.EquipedWeapon);
            Assert.Null(Object.FindObjectOfType<PopUpUIWindow>());
            Assert.False(icon.enabled);
            Assert.Null(icon.sprite);
            Assert.False(EventSystem.HostHover("WeaponSlot"));
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        [Fact]
        public void UiTutorialStepCompletesOnItsActionAndSkipEndsIt()
        {
            StartGame();
            TutorialHintSystem tutorial = TutorialHintSystem.Instance;
            Frames(1);
            RectTransform hints = GUICanvasSoul.Instance.GameInterface.TutorialHintsHolder;
            // Single fails if more than one hint is shown at once.
            Assert.Equal("HowToMoveStep(Clone)", hints.Cast<Transform>().Single().name);
            Assert.Equal("Hint:HowToMoveStep".T().ToUpper(), hints.GetComponentInChildren<Text>().text);
            EngineLoop.HoldKey(KeyCode.W, true);
            Frames(2);
            EngineLoop.HoldKey(KeyCode.W, false);
            Frames(2);
            Assert.True(tutorial.HowToMoveStep.IsComplete);
            Assert.Equal("RotateCameraStep(Clone)", hints.Cast<Transform>().Single().name);
            // The stand-up animation's event opens the skip window when saves exist (the plain Animator fires none).
            GUICanvasSoul.Instance.ShowSkipTutorialWindow();
            Frames(1);
            Click("SkipTutorialButton");
            Frames(2);
            // Skipping completes the steps through the last one and clears the hints.
            Assert.True(tutorial.UseSprintStep.IsComplete);
            Assert.Empty(hints.Cast<Transform>());
        }

        // The restart's resurrection is covered by NetTests.RestartAfterDeathResurrectsThePlayerThroughCommandAndRpc.
        [Fact]
        public void UiDeathMessageOffersRestartAndResultsShowThePlayersDaysDeathsAndSkills()
        {
            Player player = StartGame();
            player.AddSkill("Sprint");
            player.health.value = 0;
            // The death message comes once the dead player's items are dropped; its restart a second later.
            Frames(60);
            DeathMessage death = Object.FindObjectOfType<DeathMessage>();
            Assert.EndsWith(" 1", death.daysCountText.text);
            // The click fails while restart is not yet offered and succeeds after another 60
            // frames.
            Assert.False(EventSystem.HostClick("RestartButton"));
            Frames(60);
            Assert.True(EventSystem.HostClick("RestartButton"));

            // An ending opens the results over it (endings start them through the world sync), with another
            // player's result as the world sync brings it: rows rank by fewer days, escaped players apart.
            GUICanvasSoul.Instance.playersResultInfo.Add(new ResultsPlayerInfo { character = "Cole", name = "Cole", daysCount = 3, endReached = true });
            WorldSync.CallResultsWindow();
            Frames(2);
            var results = Object.FindObjectOfType<ResultsWindow>();
            ResultsPlayer row = results.leftBehindPlayersBay.GetComponentInChildren<ResultsPlayer>();
            // Rank runs across both bays by fewer days: this player, with 0 days, is 1.; the
            // escaped player, with 3, is 2.
            Assert.Equal("1.", row.rankText.text);
            Assert.Equal("0", row.daysText.text);
            // There is one death, from the zero health above, and one skill, Sprint.
            Assert.Equal("1", row.deathsText.text);
            Assert.Equal("1", row.skillsText.text);
            Assert.Equal("2.", results.escapedPlayersBay.GetComponentInChildren<ResultsPlayer>().rankText.text);
            Assert.Equal(0f, death.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void UiJournalListsTheQuestsAndThePriorityQuestsObjectives()
        {
            StartGame();
            Click("JournalButton");
            Frames(2);
            Assert.Equal("Quest:Tutorial_title".T().ToUpper(), Object.FindObjectsOfType<QuestListLine>().Select(l => TextOf(l, "Name")).First());
            Assert.NotEmpty(Object.FindObjectsOfType<ObjectiveListLine>());
            Click("CloseJournalButton");
            Frames(1);
            Assert.Null(Object.FindObjectOfType<JournalController>());
        }
    }
}
