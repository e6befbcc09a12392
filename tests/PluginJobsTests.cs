using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using Xunit;
using Kind = SteamAchievements.AchievementEnum;

namespace Tests
{
    public class PluginJobsTests : GameTest
    {
        public PluginJobsTests()
        {
            SteamAchievements.ResetCountersAndTriggers();
            QuestSystem.ShutDown();
            Singleton<QuestParse>.ShutDown();
        }

        // Steam keeps its achievements for the whole test run, as it would across sessions: each test unlocks its own ones.
        static Achievement StartAchievements(Kind kind)
        {
            AchievementData.Instance = Resources.Load<AchievementData>("Data/AchievementData");
            new GameObject("SteamAchievements").AddComponent<SteamAchievements>();
            Frames(2);
            return AchievementData.Instance.GetAchievementsByType(kind).Single();
        }

        [Fact]
        public void AnAchievementUnlocksWhenItsCountIsReached()
        {
            Achievement wood = StartAchievements(Kind.WOOD);
            SteamAchievements.TotalWood += wood.Count - 1;
            Assert.False(wood.Achieved);

            SteamAchievements.TotalWood += 1;
            Frames(1);
            Assert.True(wood.Achieved);
            Assert.True(SteamUserStats.GetAchievement(wood.ID, out bool stored) && stored);
            Assert.True(Log.Has(LogType.Log, "Achievement '" + wood.ID + "' unlocked!"));
        }

        [Fact]
        public void AllEndingsUnlockOnTheNextPollOnceTheFourAreAchieved()
        {
            Achievement all = StartAchievements(Kind.ENDINGALL);
            SteamAchievements.Ending1 = SteamAchievements.Ending2 = SteamAchievements.Ending3 = true;
            Frames(70);
            Assert.False(all.Achieved);

            SteamAchievements.Ending4 = true;
            Frames(70);
            Assert.True(all.Achieved);
        }

        [Fact]
        public void TheDoctorNeedsBothMedicinesInEitherOrder()
        {
            Achievement doctor = StartAchievements(Kind.DOCTOR);
            SteamAchievements.AnnaMedicine2 = true;
            Assert.False(doctor.Achieved);
            SteamAchievements.AnnaMedicine1 = true;
            Assert.True(doctor.Achieved);
        }

        [Fact]
        public void TheServerBrowserListsALobbyHostedInThisProcess()
        {
            new GameObject("SteamManager").AddComponent<SteamManager>();
            var manager = new GameObject("MultiplayerManager").AddComponent<MultiplayerManager>();
            manager.CreateGame("Camp", "", null, 1, true);
            Frames(2);
            // The matchmaker is a remote server that fails here; the lobby opens on its success answer, given by hand.
            manager.OnMatchCreate(true, "", new MatchInfo());
            Frames(2);

            MultiplayerServerBrowser browser = ServerBrowser();
            browser.CheckForServers();
            Frames(70);
            MultiplayerServerBrowserLine line = browser.GetComponentsInChildren<MultiplayerServerBrowserLine>().Single(l => l.serverName == "Camp");
            Assert.Equal(Application.version, line.serverVersion);
            Assert.Equal(manager.natHelper.guid, line.ConnInfo.Guid);
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        // The server browser tab of the multiplayer screen with its row prefab (the host builds no multiplayer screen).
        static MultiplayerServerBrowser ServerBrowser()
        {
            GameObject row = EngineLoop.NewPrefab("ServerListLine");
            row.AddComponent<RectTransform>();
            var line = row.AddComponent<MultiplayerServerBrowserLine>();
            foreach (string text in new[] { "serverNameText", "modeText", "pingText", "playersText" })
                Set(line, text, Child<Text>(row, text));
            foreach (string image in new[] { "passwordIcon", "pingIcon" })
                Set(line, image, Child<Image>(row, image));

            var screen = new GameObject("MultiplayerScreen", typeof(RectTransform)).AddComponent<MultiplayerScreen>();
            screen.SB_RegionMenuNameText = Child<Text>(screen.gameObject, "RegionName");
            GameObject go = new GameObject("ServerBrowser", typeof(RectTransform));
            go.SetActive(false);
            go.transform.SetParent(screen.transform, false);
            var browser = go.AddComponent<MultiplayerServerBrowser>();
            Set(browser, "scrollbar", Child<Scrollbar>(go, "Scrollbar"));
            Set(browser, "listRect", Child<RectTransform>(go, "List"));
            Set(browser, "searchInput", Child<InputField>(go, "Search"));
            Set(browser, "serverListLine", row);
            browser.serverRefreshLayoutRect = Child<RectTransform>(go, "Refresh");
            browser.searchRect = Child<RectTransform>(go, "SearchBox");
            browser.regionRect = Child<RectTransform>(go, "Region");
            go.SetActive(true);
            return browser;
        }

        static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
