using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using D = TaskDependency.DependencyType;

namespace Tests
{
    public class QuestTests : GameTest
    {
        public QuestTests()
        {
            Save.Clear();
            Singleton<QuestSystem>.ShutDown();
            Singleton<QuestParse>.ShutDown();
            Singleton<LocalizationSystem>.ShutDown();
        }

        static QuestSystem Quests => QuestSystem.GetInstance();

        static Task TaskOf(string quest, string task) => Quests.GetQuestById(quest).GetTaskById(task);

        // Until the Host's HUD builder lands in main: the quest panel with its quest-object prefab, wired as the HUD has it.
        static QuestPanelUI Panel()
        {
            new GameObject("BackgroundSound").AddComponent<BackgroundSound>();
            GameObject item = EngineLoop.NewPrefab("QuestObject");
            item.AddComponent<RectTransform>();
            var controller = item.AddComponent<QuestObjectController>();
            Set(controller, "questBody", Child(item, "Body"));
            Set(controller, "questNameText", Child(item, "Name").AddComponent<Text>());
            Set(controller, "questObjectiveText", Child(item, "Objective").AddComponent<Text>());
            var hud = new GameObject("QuestPanel");
            hud.SetActive(false);
            var panel = hud.AddComponent<QuestPanelUI>();
            panel.questObject = item;
            panel.questObjectAnchor = new GameObject("QuestAnchor").AddComponent<RectTransform>();
            var icon = new GameObject("JournalIcon");
            icon.SetActive(false);
            panel.JournalIcon = icon.AddComponent<JournalIcon>();
            panel.JournalIcon.notifIcon = new GameObject("Notification");
            panel.JournalIcon.letterObject = new GameObject("Letter");
            panel.JournalIcon.notifText = new GameObject("Count").AddComponent<Text>();
            hud.SetActive(true);
            return panel;
        }

        [Fact]
        public void ThePanelShowsThePriorityTaskAndCountsNewTasksOfOtherQuestsOnTheJournalIcon()
        {
            QuestPanelUI panel = Panel();
            Clock(100f);
            Frames(1);
            Assert.Equal(new[] { "FIRST STEPS", "QUEST:TUTORIAL:PICKUPSTONES_INFO" }, Shown(panel));

            // A new quest takes the panel; a later task of the tutorial only counts on the journal icon.
            Quests.NotifyEvent(D.MouseAction, "S14AskForNewQuest");
            Frames(1);
            Assert.Equal("QUEST:FETCH_TITLE", Shown(panel)[0]);
            Quests.NotifyEvent(D.PickUp, "Stone");
            Quests.NotifyEvent(D.PickUp, "Stone");
            Frames(1);
            Assert.Equal("1", panel.JournalIcon.notifText.text);
            Assert.Equal("QUEST:FETCH_TITLE", Shown(panel)[0]);

            // Completing the tutorial shows its banner for 3 seconds, then the quest it started.
            Quests.NotifyEvent(D.Reached, "HomeTutorial");
            Frames(1);
            Assert.Equal(new[] { "FIRST STEPS", "QUEST COMPLETED" }, Shown(panel));
            Frames(170);
            Assert.Equal("QUEST COMPLETED", Shown(panel)[1]);
            Frames(15);
            Assert.Equal(new[] { "QUEST:IRIS816FLIGHT_TITLE", "QUEST:IRIS816FLIGHT:TRYTOFIND_INFO" }, Shown(panel));
            NoErrors();
        }

        static string[] Shown(QuestPanelUI panel) =>
            panel.questObjectAnchor.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

        [Fact]
        public void APeriodicQuestResetsAfterItsDaysAndItsTimeLimitedTaskClosesWhenItsDayRunsOut()
        {
            Panel();
            var clock = Clock();
            // What QuestGiverTerminal.Use raises on an active giver.
            Quests.NotifyEvent(D.MouseAction, "S14AskForNewQuest");
            Quest fetch = Quests.GetQuestById("Fetch");
            Task task = TaskOf("Fetch", "FetchItems");
            Assert.Equal(Task.State.Active, task.state);
            Assert.Equal("Wood", task.CompleteDependency.Value);

            Frames(65);
            Assert.Equal(1, clock.DayCount);
            // The time limit completes the task, and with it the quest; no reward is given.
            Assert.Equal(Task.State.Complete, task.state);
            Assert.Equal(Quest.State.Complete, fetch.state);
            Assert.Empty(Object.FindObjectsOfType<ItemModel>());

            Frames(60);
            Assert.Equal(2, clock.DayCount);
            Assert.Equal(Quest.State.None, fetch.state);
            Assert.Equal(Task.State.None, task.state);
            Assert.Equal(0, ((QuestSys.IPeriodicQuest)fetch).CurrentDaysPassed);

            Quests.NotifyEvent(D.MouseAction, "S14AskForNewQuest");
            Assert.Equal(Task.State.Active, task.state);
            Frames(2);
            NoErrors();
        }

        [Fact]
        public void QuestAndTaskStatesSurviveASaveAndLoad()
        {
            Panel();
            var clock = Clock(4f);
            Frames(1);
            foreach (var (type, value) in new[] { (D.PickUp, "Stone"), (D.PickUp, "Stone"), (D.Reached, "HomeTutorial"), (D.PickUp, "Generator") })
                Quests.NotifyEvent(type, value);
            Frames(70);
            Quests.NotifyEvent(D.MouseAction, "S14AskForNewQuest"); // the fetch task starts at 0:01 of the day
            WriteSave("Quests.byte", w => Quests.Serialize(w, e => throw e));

            // A load: a new game scene whose clock the world file sets, a fresh quest system, and the panel reads
            // the save's Quests file as it wakes.
            Object.Destroy(clock.gameObject);
            Object.Destroy(Object.FindObjectOfType<QuestPanelUI>().gameObject);
            Frames(1);
            Singleton<QuestSystem>.ShutDown();
            Save.Load(SaveName);
            Clock(4f).time = 3.5f;
            QuestPanelUI panel = Panel();
            Assert.True(Quests.IsQuestCompleted("Tutorial"));
            Assert.True(Quests.IsTaskCompleted("IRIS816Flight", "TryToFind"));
            Assert.Equal(Task.State.Active, TaskOf("IRIS816Flight", "UseGenerator").state);
            Assert.Equal(Task.State.Active, TaskOf("Fetch", "FetchItems").state);
            Assert.Equal("Wood", TaskOf("Fetch", "FetchItems").CompleteDependency.Value);
            // The loaded completions are not announced again: the panel shows the main quest's task.
            Frames(1);
            Assert.Equal(new[] { "QUEST:IRIS816FLIGHT_TITLE", "QUEST:IRIS816FLIGHT:USEGENERATOR_INFO" }, Shown(panel));

            // The quest goes on, and the time-limited task still closes at the time of day it began.
            Quests.NotifyEvent(D.Use, "Generator");
            Assert.Equal(Task.State.Active, TaskOf("IRIS816Flight", "ActivateTheHydraRadioStation").state);
            Frames(80);
            Assert.Equal(Task.State.Active, TaskOf("Fetch", "FetchItems").state);
            Frames(20);
            Assert.Equal(Task.State.Complete, TaskOf("Fetch", "FetchItems").state);
            NoErrors();
        }

        [Fact]
        public void AQuestOfTheSaveThatTheListNoLongerHasIsSkippedAndTheRestStillLoads()
        {
            WriteSave("Quests.byte", w =>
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
            Save.Load(SaveName);
            Clock();
            Panel();
            Assert.True(Log.Has(LogType.Error, "Quest id Removed not found!"));
            Assert.Equal(Task.State.Active, TaskOf("Tutorial", "PickUpStones").state);
            Assert.Equal(1, TaskOf("Tutorial", "PickUpStones").CompleteDependency.TimesCompleted);
            Assert.True(Save.current.questsLoaded);
        }

        const string SaveName = "2026-01-01-00-00-00 tester";

        // The save folder as Save.Saving leaves it: the config (as Save.WriteConfig writes it) and the given file.
        void WriteSave(string file, System.Action<BinaryWriter> write)
        {
            Save.path = DataPath + Path.DirectorySeparatorChar;
            string folder = Path.Combine(DataPath, SaveName);
            Directory.CreateDirectory(folder);
            using (var w = new BinaryWriter(File.Create(Path.Combine(folder, "Config.byte"))))
            {
                w.Write(1); w.Write(false); w.Write(""); w.Write(0.96f);
                w.Write(0); w.Write(0); w.Write(0); w.Write(0); w.Write(false); w.Write(0); w.Write(true);
            }
            foreach (string other in new[] { "World.byte", "Player.byte" })
                File.WriteAllBytes(Path.Combine(folder, other), new byte[0]);
            using (var w = new BinaryWriter(File.Create(Path.Combine(folder, file))))
                write(w);
        }

        static DayNightControl Clock(float dayLength = 1f)
        {
            var clock = new GameObject("DayNight").AddComponent<DayNightControl>();
            clock.dayCycleLength = dayLength;
            clock.InBunker = true; // holds the phase: no day/night ambient to play here
            return clock;
        }

        void NoErrors()
        {
            string errors = string.Join("\n", Log.Lines.Where(l => l.type == LogType.Exception || l.type == LogType.Error).Select(l => l.text));
            Assert.True(errors == "", errors);
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        [Fact]
        public void GameEventsCompleteTheTasksInOrderAndActivateTheNextQuest()
        {
            Panel();
            Frames(2);
            Assert.Equal(Quest.State.Active, Quests.GetQuestById("Tutorial").state);
            Assert.Equal(Task.State.Active, TaskOf("Tutorial", "PickUpStones").state);

            // Reaching home before the stones are in counts for nothing.
            Quests.NotifyEvent(D.Reached, "HomeTutorial");
            Quests.NotifyEvent(D.PickUp, "Stone");
            Assert.Equal(Task.State.Active, TaskOf("Tutorial", "PickUpStones").state);
            Assert.Equal(Task.State.None, TaskOf("Tutorial", "FindHome").state);
            Quests.NotifyEvent(D.PickUp, "Stone");
            Assert.Equal(Task.State.Complete, TaskOf("Tutorial", "PickUpStones").state);
            Assert.Equal(Task.State.Active, TaskOf("Tutorial", "FindHome").state);

            Quests.NotifyEvent(D.Reached, "HomeTutorial");
            Assert.True(Quests.IsQuestCompleted("Tutorial"));
            Assert.Equal(Task.State.Active, TaskOf("IRIS816Flight", "TryToFind").state);
            Assert.Same(Quests.GetQuestById("IRIS816Flight"), Quests.GetActivePriorityQuest());

            Quests.NotifyEvent(D.PickUp, "Generator");
            Quests.NotifyEvent(D.Use, "Generator");
            Assert.Equal(Task.State.Active, TaskOf("IRIS816Flight", "ActivateTheHydraRadioStation").state);

            var terminal = new GameObject("Terminal").AddComponent<QuestTriggerBehaviour>();
            terminal.m_TaskToCompleteID = new[] { "HydraRadioStationIsActivated" };
            terminal.m_DependencyTypes = new[] { D.QuestEvent };
            terminal.Perform();
            Assert.True(Quests.IsQuestCompleted("IRIS816Flight"));
            Assert.Equal(new[] { "S11TheDoor", "Fetch" }, Quests.nonActiveQuests.Select(q => q.id));
            Frames(2);
            NoErrors();
        }
    }
}
