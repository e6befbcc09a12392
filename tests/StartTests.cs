using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The start as a person plays it: boot, main menu, a new game, a played day, save and quit, load.</summary>
    public class StartTests : GameTest
    {
        public StartTests()
        {
            Save.path = Path.Combine(DataPath, "Saves") + Path.DirectorySeparatorChar;
            Save.lastSave = false;
        }

        void Click(string name)
        {
            FramesUntil(() => EventSystem.HostClick(name), 600);
            Frames(30);
        }

        void FramesUntil(System.Func<bool> done, int max)
        {
            for (int i = 0; i < max; i++, EngineLoop.Frame())
            {
                if (done()) return;
            }
            Assert.Fail("not reached in " + max + " frames: " + string.Join(";", Log.Lines.Where(l => l.type != LogType.Log).Select(l => l.text).Take(5)));
        }

        [Fact]
        public void ANewGameIsPlayedSavedAndLoadedWithThePlayerWhereTheyWere()
        {
            Steamworks.SteamFriends.SetRichPresence("SteamAuthTicketResult", null);
            SceneManager.LoadScene(Host.Boot.FirstScene);
            FramesUntil(() => SceneManager.GetActiveScene().name == Scenes.MainMenu, 600);
            // The Steam auth check publishes its session's result.
            Assert.Equal("k_EBeginAuthSessionResultOK", Steamworks.SteamFriends.GetFriendRichPresence(Steamworks.SteamUser.GetSteamID(), "SteamAuthTicketResult"));
            Frames(1500);
            ConfirmNickname();
            Click("StartGameButton");
            Click("NewGameButton");
            Click("ClassicModeButton");
            FramesUntil(() => Player.local != null && Log.Has(LogType.Log, "World is generated"), 600);
            Assert.Equal(Scenes.WorldGeneration, SceneManager.GetActiveScene().name);

            // Once the player may move, walk away from the spawn point with the terminal's lines: on while W is held, stopped on release.
            Frames(300);
            Vector3 spawn = Player.local.transform.position;
            Host.Program.Hand("hold W");
            Frames(120);
            Host.Program.Hand("release W");
            Frames(30);
            Vector3 walked = Player.local.transform.position;
            Frames(30);
            Assert.True(Vector3.Distance(spawn, walked) > 1f, "walked from " + spawn + " to " + walked);
            Assert.Equal(walked, Player.local.transform.position);

            // Escape closes an open hint first, then opens the pause menu.
            for (int i = 0; i < 5 && !EventSystem.HostClick("QuitButton"); i++)
            {
                EngineLoop.PressKey(KeyCode.Escape);
                Frames(30);
            }
            Frames(30);
            Click("QuitYesButton");
            FramesUntil(() => SceneManager.GetActiveScene().name == Scenes.MainMenu, 600);
            string save = Directory.GetDirectories(Save.path).Single();
            Assert.True(File.Exists(Path.Combine(save, "Player.byte")));

            ConfirmNickname();
            Click("StartGameButton");
            Click("LoadGameButton");
            Click("SinglePlayerTab");
            Click("SaveLine(Clone)");
            Click("LoadButton");
            FramesUntil(() => Player.local != null && World.current.state == WorldState.ReadyAndLoaded, 600);
            Frames(10);
            Vector3 loaded = Player.local.transform.position;
            Assert.True(Mathf.Abs(walked.x - loaded.x) < 0.5f && Mathf.Abs(walked.z - loaded.z) < 0.5f,
                "loaded at " + loaded + ", saved at " + walked);

            // A day and a night pass at a coarse frame step, and the player's stats tick: the day's blizzard (its chance
            // made certain, a scene value) takes warmth. It would freeze a player who stands still, so this one wears
            // what keeps out most of the cold.
            Host.Wire.Set(WeatherController.instance, "chance", 1f);
            Player.local.Get(StatType.ColdResistance).value = 90;
            float satiety = Player.local.satiety.value;
            float warm = Player.local.warm.value;
            int day = DayNightControl.Instance.DayCount;
            EngineLoop.FrameDeltaTime = 1f;
            Frames((int)DayNightControl.Instance.dayCycleLength + 10);
            EngineLoop.FrameDeltaTime = 1f / 60;
            Assert.True(DayNightControl.Instance.DayCount > day);
            Assert.True(Player.local.satiety.value < satiety);
            Assert.True(Player.local.warm.value < warm);
        }
    }
}
