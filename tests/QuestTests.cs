using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
using D = TaskDependency.DependencyType;

namespace Tests
{
    public class QuestTests : GameTest
    {
        readonly ITestOutputHelper output;

        public QuestTests(ITestOutputHelper output)
        {
            this.output = output;
            Reset();
        }

        /// <summary>The game's statics that outlive a scene: the quest system, the prefab lookups, the player, the save.</summary>
        void Reset(bool keepSave = false)
        {
            Save.path = Path.Combine(DataPath, "Saves") + Path.DirectorySeparatorChar;
            if (!keepSave)
                Save.Clear();
            Save.lastSave = false;
            MultiplayerManager.instance = null;
            Player.Players.Clear();
            Player.local = null;
            Singleton<QuestSystem>.ShutDown();
            Singleton<QuestParse>.ShutDown();
            Singleton<WildMap.MapController>.ShutDown();
            Garden.instance.Unload();
            MindSystem.Unload();
            foreach (string field in new[] { "ids", "prefabs", "models", "groups" })
                typeof(Prefab).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(TileTemplate).GetField("tiles", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>A single-player game as the new-game and load paths start it: a MultiplayerManager hosts alone and loads the world.</summary>
        static void StartGame()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(Host.MainMenuScene.Names[0]);
            Frames(2);
            Object.Instantiate(Host.PlayerPrefab.MultiplayerManager).CreateSingleGame();
            for (int i = 0; i < 600 && (World.current == null || World.current.state != WorldState.ReadyAndLoaded || Player.local == null); i++)
                Frames(1);
            Assert.NotNull(Player.local);
            Frames(2);
        }

        /// <summary>Saves through Save.Saving, then loads that save into a fresh engine as the load-game list does.</summary>
        void SaveAndLoad(System.Action<BinaryWriter> quests = null)
        {
            bool saved = false;
            World.current.StartCoroutine(Save.Saving(() => saved = true, errors => errors.ForEach(e => output.WriteLine("SAVE ERROR " + e))));
            for (int i = 0; i < 600 && !saved; i++)
                Frames(1);
            Assert.True(saved);
            if (quests != null)
                using (var w = new BinaryWriter(File.Create(Path.Combine(Save.pathToSave, "Quests.byte"))))
                    quests(w);
            Save.Load(Save.current.name);
            World.seed = Save.current.seed;
            Host.Boot.Init(DataPath);
            Debug.unityLogger.logHandler = Log;
            Reset(keepSave: true);
            StartGame();
        }

        static QuestSystem Quests => QuestSystem.GetInstance();

        static Task TaskOf(string quest, string task) => Quests.GetQuestById(quest).GetTaskById(task);

        /// <summary>Title and objective on the HUD's quest panel.</summary>
        static string[] Shown() => QuestPanelUI.Instance.questObjectAnchor.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

        // Physics finds nothing: the trigger's own handler is called as the player's collider enters.
        static void Reach(string place)
        {
            var trigger = new GameObject(place).AddComponent<QuestTrigger>();
            trigger.m_QuestsID = new[] { place };
            trigger.m_DependecyTypes = new[] { D.Reached };
            trigger.SendMessage("OnTriggerEnter", Player.local.GetComponent<Collider>());
        }

        void NoErrors()
        {
            string errors = string.Join("\n", Log.Lines.Where(l => l.type == LogType.Exception || l.type == LogType.Error).Select(l => l.text));
            Assert.True(errors == "", errors);
        }

        [Fact]
        public void GameEventsCompleteTheTasksInOrderAndActivateTheNextQuest()
        {
            StartGame();
            // The HUD's quest panel raised the start event: the tutorial is on.
            Assert.Equal(Task.State.Active, TaskOf("Tutorial", "PickUpStones").state);

            // Player.Pickup: where a picked-up item ends, after ItemUsable.Use and the host's pickup reply.
            Player.local.Pickup(new Item("Stone"));
            Assert.Equal(Task.State.Active, TaskOf("Tutorial", "PickUpStones").state);
            Player.local.Pickup(new Item("Stone"));
            Assert.Equal(Task.State.Complete, TaskOf("Tutorial", "PickUpStones").state);
            Assert.Equal(Task.State.Active, TaskOf("Tutorial", "FindHome").state);

            Reach("HomeTutorial");
            Assert.True(Quests.IsQuestCompleted("Tutorial"));
            Assert.Equal(Task.State.Active, TaskOf("IRIS816Flight", "TryToFind").state);
            Assert.Same(Quests.GetQuestById("IRIS816Flight"), Quests.GetActivePriorityQuest());

            Player.local.Pickup(new Item("Generator"));
            Assert.True(Quests.CheckQuestItem("Generator"));
            Assert.Equal(Task.State.Active, TaskOf("IRIS816Flight", "ActivateTheHydraRadioStation").state);

            // A terminal's behaviour, as the terminal performs it.
            var terminal = new GameObject("Terminal").AddComponent<QuestTriggerBehaviour>();
            terminal.m_TaskToCompleteID = new[] { "RadioStationIsActivated", "HydraRadioStationIsActivated" };
            terminal.m_DependencyTypes = new[] { D.QuestEvent, D.QuestEvent };
            terminal.Perform();
            Assert.True(Quests.IsQuestCompleted("IRIS816Flight"));
            Assert.Equal(Task.State.Active, TaskOf("TwilightZone", "M3Purpose1").state);
            Frames(2);
            NoErrors();
        }

        static string Chat() => GUICanvasSoul.Instance.GameInterface.GameChat.GetComponentsInChildren<Text>(true).Select(t => t.text).FirstOrDefault(t => t.Contains("<color")) ?? "";

        // A timed task whose event came before it activated completes once: one announcement, one CompleteTask event.
        [Fact]
        public void ATimedOnceTaskWhoseEventCameFirstCompletesOnce()
        {
            StartGame();
            Task task = TaskOf("S2MassGrave", "S2StartTheGenerator");
            task.timer = 0.2f;
            Quests.NotifyEvent(D.QuestEvent, "S2Generator");
            Assert.Equal(Task.State.None, task.state);
            Frames(60);
            Assert.Equal(Task.State.Complete, task.state);
            Assert.Single(Log.Lines, l => l.text.StartsWith("complete without checkin: task: S2StartTheGenerator "));
            NoErrors();
        }

        [Fact]
        public void ThePanelShowsThePriorityTaskTheJournalListsTheQuestsAndANewQuestIsAnnounced()
        {
            StartGame();
            Assert.Equal(new[] { "FIRST STEPS", "QUEST:TUTORIAL:PICKUPSTONES_INFO" }, Shown());

            // What QuestGiverTerminal.Use raises on an active giver: the new quest takes the panel and the chat.
            Quests.NotifyEvent(D.MouseAction, "S14AskForNewQuest");
            Frames(1);
            Assert.Equal("QUEST:FETCH_TITLE", Shown()[0]);
            Assert.Contains("New quest: QUEST:FETCH_TITLE", Chat());
            // A new task of another quest only counts on the journal icon.
            Player.local.Pickup(new Item("Stone"));
            Player.local.Pickup(new Item("Stone"));
            Frames(1);
            JournalIcon icon = GUICanvasSoul.Instance.GameInterface.WindowIconsController.GetJournalIcon;
            Assert.Equal("1", icon.notifText.text);

            Frames(150);
            EngineLoop.PressKey(KeyCode.J);
            Frames(2);
            // The journal lists the active quests, then the secondary ones not started; the priority quest is chosen.
            var journal = Object.FindObjectOfType<JournalController>();
            string[] Texts<T>() where T : Component => journal.GetComponentsInChildren<T>().Select(c => c.GetComponentInChildren<Text>().text).ToArray();
            Assert.Equal(new[] { "FIRST STEPS", "QUEST:FETCH_TITLE", "PRISONERS" }, Texts<QuestListLine>().Take(3));
            Assert.Equal(15, Texts<QuestListLine>().Length);
            Assert.Equal(new[] { "QUEST:FETCH:FETCHITEMS_INFO" }, Texts<ObjectiveListLine>().Where(t => t != ""));
            Assert.Equal("0", icon.notifText.text);
            NoErrors();
        }

        [Fact]
        public void QuestAndTaskStatesSurviveASaveAndLoad()
        {
            StartGame();
            DayNightControl clock = DayNightControl.Instance;
            Player.local.Pickup(new Item("Stone"));
            Player.local.Pickup(new Item("Stone"));
            Reach("HomeTutorial");
            Player.local.Pickup(new Item("Generator"));
            clock.time = 300.5f;
            Quests.NotifyEvent(D.MouseAction, "S14AskForNewQuest"); // the fetch task starts at 0:05 of the day
            clock.time = 700f;
            SaveAndLoad();

            Assert.True(Quests.IsQuestCompleted("Tutorial"));
            Assert.True(Quests.IsTaskCompleted("IRIS816Flight", "TryToFind"));
            Assert.Equal(Task.State.Active, TaskOf("IRIS816Flight", "ActivateTheHydraRadioStation").state);
            Assert.True(Quests.CheckQuestItem("Generator"));
            Assert.Equal(Task.State.Active, TaskOf("Fetch", "FetchItems").state);
            Assert.Equal("Wood", TaskOf("Fetch", "FetchItems").CompleteDependency.Value);
            // The loaded completions are not announced again: the panel shows the main quest's task.
            Assert.Equal(new[] { "QUEST:IRIS816FLIGHT_TITLE", "QUEST:IRIS816FLIGHT:ACTIVATETHEHYDRARADIOSTATION_INFO" }, Shown());
            Assert.DoesNotContain("Quest completed", Chat());

            // The time-limited task still closes the next day at the time it began.
            DayNightControl.Instance.time = 1440f + 298f;
            Frames(60);
            Assert.Equal(Task.State.Active, TaskOf("Fetch", "FetchItems").state);
            Frames(90);
            Assert.Equal(Task.State.Complete, TaskOf("Fetch", "FetchItems").state);
            NoErrors();
        }

        [Fact]
        public void APeriodicQuestResetsAfterItsDaysAndItsTimeLimitedTaskClosesWhenItsDayRunsOut()
        {
            StartGame();
            DayNightControl clock = DayNightControl.Instance;
            int items = Object.FindObjectsOfType<ItemModel>().Length;
            Quests.NotifyEvent(D.MouseAction, "S14AskForNewQuest");
            Quest fetch = Quests.GetQuestById("Fetch");
            Task task = TaskOf("Fetch", "FetchItems");
            Assert.Equal(Task.State.Active, task.state);

            // A day later, at the time it began, the task closes: the code completes it, and the quest, with no reward.
            Frames(1);
            clock.SetDawn();
            Frames(150);
            Assert.Equal(Task.State.Complete, task.state);
            Assert.Equal(Quest.State.Complete, fetch.state);
            Assert.Equal(items, Object.FindObjectsOfType<ItemModel>().Length);

            // The second day ends the period: the quest starts over and can be asked for again, which the walkie-talkie tells.
            Player.local.Pickup(new Item("WalkieTalkie"));
            clock.SetDawn();
            Frames(2);
            SubtitlesController subtitles = GUICanvasSoul.Instance.GameInterface.SubtitlesController;
            Assert.Equal(("Quest:Fetch:Speaker".T() + ":", "Quest:Fetch:FetchReady".T()), (subtitles.speakerText.text, subtitles.subtitlesText.text));
            Assert.Equal(Quest.State.None, fetch.state);
            Assert.Equal(Task.State.None, task.state);
            Quests.NotifyEvent(D.MouseAction, "S14AskForNewQuest");
            Assert.Equal(Task.State.Active, task.state);
            Frames(180); // past the completion banner's 3 s
            Assert.Equal(new[] { "QUEST:FETCH_TITLE", "QUEST:FETCH:FETCHITEMS_INFO" }, Shown());
            NoErrors();
        }

        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        [Fact]
        public void AFetchTerminalsWindowTakesAFullStackOfTheAskedItemsAndItsRewardGiverDropsAReward()
        {
            StartGame();
            Quests.NotifyEvent(D.MouseAction, "S14AskForNewQuest");
            // A fetch terminal on the player's tile (no tile the Host builds holds one), with the Host's fetch window:
            // a one-slot building that takes the items, linked to the reward giver beside it.
            Tile tile = World.current[Tile.GetIndex(Player.local.transform.position)];
            var go = new GameObject("FetchTerminal");
            go.SetActive(false);
            go.transform.SetParent(tile.model.transform, false);
            new GameObject("Model", typeof(MeshRenderer)).transform.SetParent(go.transform, false);
            go.AddComponent<Inventory>();
            var building = go.AddComponent<Building>();
            (building.slots, building.windowPrefab) = (1, Host.TerminalWindows.ItemTakerWindow);
            var taker = go.AddComponent<QuestSys.TaskItemTakerTerminal>();
            foreach (var (field, value) in new[] { ("QuestId", "Fetch"), ("TaskId", "FetchItems"), ("OkMessageKey", "Ok"), ("WrongMessageKey", "Wrong"), ("NotEnoughMessageKey", "NotEnough") })
                Set(taker, field, value);
            go.AddComponent<QuestSys.ItemTakerItemGiverLink>();
            var giver = new GameObject("Giver").AddComponent<QuestSys.QuestRewardGiver>();
            giver.transform.SetParent(go.transform, false);
            Set(giver, "taskId", "FetchItems");
            go.SetActive(true);
            Frames(1);

            // Its use, one step below the line-of-sight ray (Physics finds nothing), opens the window; the player drags
            // items from the bag into its slot and presses OK.
            taker.m_Player = Player.local;
            taker.Perform();
            Frames(1);
            var window = Object.FindObjectOfType<QuestSys.UI.TaskItemTakerWindow>();
            Text Line(string name) => window.transform.Find(name).GetComponent<Text>();
            Assert.EndsWith("Interface:Fetch:Wood".T().ToUpper(), Line("RequiredItem").text);
            Inventory slot = go.GetComponent<Inventory>();
            PlayerInventory bag = Player.local.inventory;
            string Deliver(Item item)
            {
                bag.Add(item);
                InventoryUI.Move(bag, bag.slots.FindIndex(i => i != null && i.id == item.id), slot, 0);
                Assert.True(EventSystem.HostClick("OkButton"));
                return Line("Description").text;
            }
            Assert.Equal(new[] { "Wrong", "NotEnough", "Ok" }.Select(key => key.T()), new[] { Deliver(new Item("Stone", 20)), Deliver(new Item("Wood", 5)), Deliver(new Item("Wood", 20)) });
            Frames(5);
            Assert.False(Object.FindObjectOfType<QuestSys.UI.TaskItemTakerWindow>() || slot.slots[0] != null);
            Assert.Equal(Task.State.Complete, TaskOf("Fetch", "FetchItems").state);
            ItemModel reward = Object.FindObjectsOfType<ItemModel>().Single(m => Vector3.Distance(m.transform.position, giver.transform.position) < 2);
            Assert.Contains(reward.id, new[] { "Stone", "StoneAxe" });
            NoErrors();
        }

        [Fact]
        public void AQuestOfTheSaveThatTheListNoLongerHasIsSkippedAndTheRestStillLoads()
        {
            StartGame();
            // The save's Quests file: an active quest the list lost (its task with every optional field), then the tutorial.
            SaveAndLoad(w =>
            {
                w.Write(2);
                w.Write("Removed"); w.Write(false);
                w.Write(1); w.Write("Gone"); w.Write(true); w.Write((ushort)1); w.Write(7u); w.Write(true); w.Write("Wood"); w.Write((ushort)3);
                w.Write(0);
                w.Write("Tutorial"); w.Write(false);
                w.Write(1); w.Write("PickUpStones"); w.Write(false); w.Write(false); w.Write((ushort)1);
                w.Write(0);
                w.Write(0);
                w.Write(0);
            });
            Assert.True(Log.Has(LogType.Error, "Quest id Removed not found!"));
            Assert.Equal(Task.State.Active, TaskOf("Tutorial", "PickUpStones").state);
            Player.local.Pickup(new Item("Stone"));
            Assert.Equal(Task.State.Complete, TaskOf("Tutorial", "PickUpStones").state);
        }

        [Fact]
        public void ASideQuestsOwnTerminalCompletesItAndTheResultsCountIt()
        {
            StartGame();
            // S10's gate lock on the player's tile (the Host builds no quest tile); Use's line of sight finds nothing, so its Perform runs.
            var go = new GameObject("GateLock");
            go.SetActive(false);
            var gateLock = go.AddComponent<SideQuest10.GateLock>();
            Host.Wire.Set(gateLock, "m_State", TerminalState.Active);
            (gateLock.sparks, gateLock.audio) = (go.AddComponent<ParticleSystem>(), go.AddComponent<AudioSource>());
            (gateLock.doors, gateLock.lights, gateLock.updateArea) = (new Door[0], new Light[0], new BoxCollider[0]);
            go.SetActive(true);
            gateLock.Loaded(Tile.GetIndex(Player.local.transform.position));
            Frames(1);
            gateLock.Perform();
            Assert.True(Quests.IsQuestCompleted("S10Treasures"));
            // What the results window counts.
            Assert.Equal(new[] { "S10Treasures" }, Quests.GetSecondaryCompletedQuests().Select(q => q.id));
            Frames(2);
            NoErrors();
        }

        [Fact]
        public void TheRewardLeansToTheTierOfTheDeliveredItems()
        {
            QuestSys.IReward reward = TaskOf("Fetch", "FetchItems").Reward;
            int Axes(ushort tier) => Enumerable.Range(0, 400).Count(_ => reward.GetRewardItemId(tier) == "StoneAxe");
            // Weights p0=3, p1=1 by distance from the delivered tier: an axe one time in four for wood, three for sticks.
            Assert.InRange(Axes(0), 60, 140);
            Assert.InRange(Axes(1), 260, 340);
        }
    }
}
