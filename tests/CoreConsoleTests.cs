using UnityEngine;
using Xunit;

namespace Tests
{
    // The console opens only where ConsoleController.InstConsole allows it (editor, debug build or cheat signature):
    // these tests stay behind that gate and hand each line to the console's own command handler.
    public class CoreConsoleTests : GameTest
    {
        readonly ConsoleController controller;
        readonly ConsoleObjectController console;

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
            Assert.Contains("* timescale - display or change current time scale", help);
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

        [Fact]
        public void FpsTogglesTheCounter()
        {
            Assert.Contains("Couldn't find fps counter", Run("fps"));
            var fps = new GameObject("FPS").AddComponent<FPSShow>();
            Run("fps");
            Assert.False(fps.enabled);
        }
    }
}
