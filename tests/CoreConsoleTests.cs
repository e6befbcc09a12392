using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    // The console opens only where ConsoleController.InstConsole allows it (editor, debug build or cheat signature):
    // these tests stay behind that gate and hand each line to the console's own command handler.
    public class CoreConsoleTests : GameTest
    {
        ConsoleController controller;
        ConsoleObjectController console;

        public CoreConsoleTests()
        {
            CoreTests.ResetCore();
            Time.timeScale = 1f;
            Save.emulateSaveFailure = false;
            controller = new GameObject("ConsoleController").AddComponent<ConsoleController>();
            controller.ConsoleLog = string.Empty;
            console = new GameObject("Console").AddComponent<ConsoleObjectController>();
            console.consoleController = controller;
        }

        string Run(string line)
        {
            controller.ConsoleLog = string.Empty;
            console.AddConsoleMessage(line);
            return controller.ConsoleLog;
        }

        [Fact]
        public void HelpListsEveryCommandWithItsDescription()
        {
            string help = Run("help");
            Assert.Contains("* tgm - toggle God mode", help);
            // The typed line, the header and one line per command.
            Assert.Equal(42, help.Split('\n').Length);
        }

        [Fact]
        public void AnUnknownCommandOrABadArgumentPrintsTheConsolesError()
        {
            Assert.Contains("Incorrect command, try \"help\"", Run("Help"));
            Assert.Contains("Exception thrown while trying to perform command", Run("timescale fast"));
            Assert.Contains("Exception thrown while trying to perform command", Run("debug verbose"));
            Assert.Equal(new[] { "Help", "timescale fast", "debug verbose" }, controller.ConsoleCommandHistory);
        }

        [Fact]
        public void TimescaleChangesTheTimeScale()
        {
            Assert.Contains("Time scale: 2", Run("timescale 2"));
            Assert.Equal(2f, Time.timeScale);
            Time.timeScale = 1f;
        }

        [Fact]
        public void TimeMovesTheClockToThePhaseAndStopHaltsIt()
        {
            var clock = new GameObject("DayNight").AddComponent<DayNightControl>();
            Run("time night");
            Frames(1);
            Assert.Equal(DayNightControl.DayPhase.Night, clock.currentPhase);
            Run("time stop");
            Assert.False(clock.enabled);
        }

        [Fact]
        public void DebugMirrorsTheChosenLogLevelAndClosingHandsTheLogBack()
        {
            Run("debug warning");
            Debug.Log("plain line");
            Debug.LogWarning("warned line");
            Assert.Contains("warned line", controller.ConsoleLog);
            Assert.DoesNotContain("plain line", controller.ConsoleLog);
            Assert.True(Log.Has(LogType.Log, "plain line"));
            // A mirrored line longer than the log's 5000 characters is kept whole.
            Debug.LogWarning(new string('x', 6000));
            Assert.Equal(new string('x', 6000), controller.ConsoleLog);

            Object.Destroy(console.gameObject);
            Frames(1);
            Assert.Same(Log, Debug.unityLogger.logHandler);
        }

        [Fact]
        public void SaveFailTogglesFailureEmulationAndASaveNeedsALivingPlayer()
        {
            Assert.Contains("Save failure emulation on", Run("save fail"));
            Assert.True(Save.emulateSaveFailure);
            Assert.Contains("Save failure emulation off", Run("save fail"));
            Assert.Contains("Can't save with a dead player", Run("save"));
            Assert.Contains("Unknown parameter: now", Run("save now"));
        }

        /// <summary>A new game with a console (behind the gate) on the game's console log.</summary>
        Player StartGame()
        {
            CoreUi.StartNewGame();
            controller = GUICanvasSoul.Instance.GameInterface.ConsoleController;
            console = new GameObject("Console").AddComponent<ConsoleObjectController>();
            console.consoleController = controller;
            return Player.local;
        }

        [Fact]
        public void TheKeyOpensTheConsoleOnlyInADebugBuildAndATypedCommandRuns()
        {
            CoreUi.StartNewGame();
            EngineLoop.PressKey(KeyCode.BackQuote);
            Frames(2);
            Assert.Null(Object.FindObjectOfType<ConsoleObjectController>());
            EngineLoop.DebugBuild = true;
            try
            {
                EngineLoop.PressKey(KeyCode.BackQuote);
                Frames(2);
                Assert.NotNull(Object.FindObjectOfType<ConsoleObjectController>());
                Assert.True(EventSystem.HostSubmit("tgm"));
                Frames(2);
                Assert.Contains("God mode on", GUICanvasSoul.Instance.GameInterface.ConsoleController.ConsoleLog);
                // The focused input marks text entry, so Up brings the command back.
                Assert.True(GUICanvasSoul.Instance.textInput);
                EngineLoop.PressKey(KeyCode.UpArrow);
                Frames(1);
                Assert.Equal("tgm", Object.FindObjectOfType<ConsoleObjectController>().GetComponentInChildren<UnityEngine.UI.InputField>().text);
            }
            finally
            {
                EngineLoop.DebugBuild = false;
            }
        }

        [Fact]
        public void ItemStatExperienceAndEffectCommandsChangeThePlayer()
        {
            Player player = StartGame();
            Run("item Stone 5");
            Assert.Equal(5, player.inventory.Count("Stone"));
            float health = player.Get(StatType.HealthMax).value;
            Run("stat HealthMax 10");
            Assert.Equal(health + 10, player.Get(StatType.HealthMax).value);
            Experience xp = player.experiences.Values.First();
            float value = (float)xp.value;
            Run("experience 50");
            Assert.Equal(value + 50, (float)xp.value);
            Run("effect add Cozy");
            Assert.Contains(player.effects, e => e.id == "Cozy");
            Run("effect finish Cozy");
            Assert.DoesNotContain(player.effects, e => e.id == "Cozy");
        }

        [Fact]
        public void SkillMapRespawnKillAndResurrectCommands()
        {
            Player player = StartGame();
            Run("skill Map");
            Assert.Equal(new[] { "Map" }, player.learned.Keys.Select(s => s.id));
            Run("skill clear");
            Assert.Empty(player.learned);
            Run("map");
            Assert.True(player.HasSkill("Map"));
            Assert.Contains("Respawning at tile", Run("respawn 0 0"));
            Run("skill all");
            Assert.Equal(SkillSystem.instance.trees.SelectMany(t => t.branches).Sum(b => b.skills.Count()), player.learned.Count);
            Run("kill me");
            Assert.True(player.isDead);
            Run("resurrect");
            Assert.False(player.isDead);
        }

        [Fact]
        public void TeleportAndTileMoveThePlayerByTiles()
        {
            Player player = StartGame();
            Vector3 start = player.transform.position;
            Run("teleport 1 -2");
            Assert.Equal((start.x + Tile.size, start.z - 2 * Tile.size), (player.transform.position.x, player.transform.position.z));
            Assert.Contains("Tile Hub-1 found at", Run("tile Hub-1"));
            Tile hub = World.current.First(t => t.id == "Hub-1");
            Assert.Equal(Tile.size * (hub.index.x + 1f / 3f), player.transform.position.x, 3);
            Assert.Contains("Tile Nowhere not found", Run("tile Nowhere"));
        }

        [Fact]
        public void SaveWritesTheGameOrShowsTheSaveErrorAndLaterSavesStillRun()
        {
            StartGame();
            Run("save fail");
            Run("save");
            CoreUi.RunUntil(() => Object.FindObjectOfType<SaveExceptionMessage>() != null);
            Run("save fail");
            // A save left marked as the last one would cancel the later ones.
            for (int i = 0; i < 3; i++)
            {
                Run("save");
                CoreUi.RunUntil(() => controller.ConsoleLog.Contains("Save complete."));
            }
            Assert.Equal(4, System.IO.Directory.GetFiles(System.IO.Directory.GetDirectories(Save.path).Single()).Length);
        }
    }
}
