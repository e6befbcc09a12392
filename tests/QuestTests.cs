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
            Set(controller, "questBody", new GameObject("Body"));
            Set(controller, "questNameText", new GameObject("Name").AddComponent<Text>());
            Set(controller, "questObjectiveText", new GameObject("Objective").AddComponent<Text>());
            foreach (Transform child in new[] { "Body", "Name", "Objective" }.Select(n => GameObject.Find(n).transform))
                child.SetParent(item.transform);
            var panel = new GameObject("QuestPanel").AddComponent<QuestPanelUI>();
            panel.questObject = item;
            panel.questObjectAnchor = new GameObject("QuestAnchor").AddComponent<RectTransform>();
            return panel;
        }

        void NoErrors()
        {
            string errors = string.Join("\n", Log.Lines.Where(l => l.type == LogType.Exception || l.type == LogType.Error).Select(l => l.text));
            Assert.True(errors == "", errors);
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
            Assert.Equal(new[] { "Fetch" }, Quests.nonActiveQuests.Select(q => q.id));
            Frames(2);
            NoErrors();
        }
    }
}
