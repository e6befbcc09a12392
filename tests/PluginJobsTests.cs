using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Host;
using Xunit;
using Kind = SteamAchievements.AchievementEnum;

namespace Tests
{
    public class PluginJobsTests : GameTest
    {
        public PluginJobsTests()
        {
            // xUnit builds a new instance for each test, so these resets run before every test and
            // leave no counters or quest state from an earlier one.
            SteamAchievements.ResetCountersAndTriggers();
            QuestSystem.ShutDown();
            Singleton<QuestParse>.ShutDown();
        }

        // Steam keeps its achievements for the whole test run, as it would across sessions: each test unlocks its own ones.
        static Achievement StartAchievements(Kind kind)
        {
            SceneManager.LoadScene(Boot.FirstScene);
            Frames(2);
            return AchievementData.Instance.GetAchievementsByType(kind).Single();
        }

        [Fact]
        public void AnAchievementUnlocksWhenItsCountIsReached()
        {
            Achievement wood = StartAchievements(Kind.WOOD);
            // This leaves the total exactly one short; with a Count of 50 it adds 49.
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
            // With only three endings set, seventy frames of polling must still leave the
            // achievement locked.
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
            // Setting the second medicine first shows that order doesn't matter; no frame passes,
            // so the unlock must happen on the assignment itself.
            SteamAchievements.AnnaMedicine2 = true;
            Assert.False(doctor.Achieved);
            SteamAchievements.AnnaMedicine1 = true;
            Assert.True(doctor.Achieved);
        }

        [Fact]
        public void ACreatureWalksTheSeekersPathAroundUnwalkableNodes()
        {
            SceneManager.LoadScene(WorldGenerationScene.Name);
            Frames(100);
            // No player here: the grid is centred on the start camp by hand, as the player's ProceduralGridMover would.
            GridGraph grid = AIGrid.Grid();
            grid.center = Tile.GetPosition(World.current.FindTileById("StartCamp").Value);
            // A rescan is needed after moving the centre; without it the nodes would not be at the
            // camp.
            AstarPath.active.Scan();
            Vector3 start = (Vector3)grid.GetNearest(grid.center).node.position;
            Vector3 goal = start + Vector3.right * grid.nodeSize * 6;
            // Three nodes across the way: the walker drops a waypoint once within 1 unit (more than a node), so it cuts across a single one.
            List<GraphNode> wall = new[] { -1, 0, 1 }.Select(z => grid.GetNearest(start + new Vector3(3, 0, z) * grid.nodeSize).node).ToList();
            wall.ForEach(n => n.Walkable = false);

            AIWalker walker = Walker(start);
            walker.StartCoroutine(walker.Finding(goal));
            var passed = new List<Vector3>();
            for (int i = 0; i < 300; i++)
            {
                Frames(1);
                passed.Add(walker.position);
            }

            Assert.False(walker.hasPath);
            Assert.True(Vector3.Distance(walker.position, goal) <= 1f);
            float half = grid.nodeSize / 2;
            // A position within half a node of a wall node on both x and z lies inside that node's
            // cell.
            Assert.DoesNotContain(passed, p => wall.Any(n => Mathf.Abs(p.x - ((Vector3)n.position).x) < half && Mathf.Abs(p.z - ((Vector3)n.position).z) < half));
        }

        // A creature's walking parts: the AIWalker (with its Seeker), the control that moves it and its animator, loaded into the world at a position.
        static AIWalker Walker(Vector3 position)
        {
            var go = new GameObject("Walker");
            // Components added to an inactive object wait for activation to run Awake, so the
            // stats below are in place before the walker starts.
            go.SetActive(false);
            go.transform.position = position;
            go.AddComponent<Animator>();
            go.AddComponent<CreatureControl>();
            var walker = go.AddComponent<AIWalker>();
            walker.stats = new List<Stat> { Value(StatType.Health, 10), Value(StatType.HealthMax, 10), Value(StatType.Speed, 100) };
            go.SetActive(true);
            walker.Load(new ObjectData("Walker", position, Vector3.zero, model: walker, health: 10));
            return walker;
        }

        static Stat Value(StatType type, float value)
        {
            var stat = new Stat(type);
            stat.pure = value;
            return stat;
        }

        [Fact]
        public void TheServerBrowserListsALobbyHostedInThisProcess()
        {
            // From the logo to the main menu, where the server browser is; Steam's manager comes along.
            SceneManager.LoadScene(Boot.FirstScene);
            Frames(120);
            Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().name);
            MainMenuCanvasSoul.Instance.OpenMultiplayerScreen(null);
            MultiplayerManager manager = MultiplayerManager.instance;
            manager.CreateGame("Camp", "", null, 1, true);
            Frames(4);

            MultiplayerServerBrowser browser = Object.FindObjectOfType<MultiplayerServerBrowser>();
            browser.CheckForServers();
            Frames(70);
            // Single fails if the lobby is missing or listed twice.
            MultiplayerServerBrowserLine line = browser.GetComponentsInChildren<MultiplayerServerBrowserLine>().Single(l => l.serverName == "Camp");
            Assert.Equal(Application.version, line.serverVersion);
            Assert.Equal(manager.natHelper.guid, line.ConnInfo.Guid);
            // The test also fails on any logged exception.
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }
    }
}
