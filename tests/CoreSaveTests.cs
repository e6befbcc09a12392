using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;

namespace Tests
{
    public class CoreSaveTests : GameTest
    {
        public CoreSaveTests()
        {
            CoreTests.ResetCore();
            Save.emulateSaveFailure = false;
            Profile.SetGameMode(GameMode.Norm);
        }

        /// <summary>A Config.byte as a game of that version wrote it (cut after the version if truncate).</summary>
        void WriteConfig(string save, float version, bool truncate = false, int mode = 0)
        {
            Directory.CreateDirectory(Save.path + save);
            using (var w = new BinaryWriter(File.Create(Path.Combine(Save.path + save, "Config.byte"))))
            {
                w.Write(42);
                w.Write(false);
                w.Write("room");
                w.Write(version);
                if (truncate) return;
                w.Write(3);
                w.Write(mode);
                w.Write(7);
                if (version >= 0.4f)
                {
                    w.Write(2);
                    w.Write(true);
                    w.Write(9);
                }
                if (version >= 0.84f) w.Write(false);
            }
        }

        [Fact]
        public void SavesOfEveryFormatAreListedOldestFirstAndBrokenFoldersAreSkipped()
        {
            WriteConfig("2021-05-01-10-00-00 Bob", 0.84f);
            WriteConfig("2020-01-01-10-00-00 Alice", 0.3f);
            WriteConfig("2022-01-01-10-00-00 Carol", 0.96f);
            WriteConfig("NoSpace", 0.85f);
            WriteConfig("2023-01-01-10-00-00 Cut", 0.84f, truncate: true);
            Directory.CreateDirectory(Save.path + "2024-01-01-10-00-00 Empty");

            var saves = Save.GetSaves();
            Assert.Equal(new[] { "Alice", "Bob", "Carol" }, saves.Select(s => s.playerId));
            Assert.Equal(new[] { true, true, false }, saves.Select(s => s.RegenWorldOnLoad));
            Assert.All(saves, s => Assert.True(s.SupportedSaveVersion));
            Assert.Equal(Save.latestFormatVersion, saves[2].deserializedFormatVersion);
            Assert.Equal((0, 0), (saves[0].deathCount, saves[0].totalDays));
            Assert.Equal((2, 9, false), (saves[1].deathCount, saves[1].totalDays, saves[1].friendlyFire));
            Assert.Equal((42, 3, 7), (saves[1].seed, saves[1].startTileIndex, saves[1].daysCount));
        }

        [Fact]
        public void TheLoadGameScreenListsSavesNewestFirstAndDeletesTheChosenOne()
        {
            WriteConfig("2020-01-01-10-00-00 Alice", 0.96f);
            WriteConfig("2021-05-01-10-00-00 Bob", 0.96f);
            WriteConfig("Broken", 0.96f);
            SceneManager.LoadScene("MainMenu");
            Frames(600);
            ConfirmNickname();
            EventSystem.HostClick("StartGameButton");
            Frames(2);
            EventSystem.HostClick("LoadGameButton");
            Frames(2);
            Assert.Equal(new[] { "2021-05-01-10-00-00", "2020-01-01-10-00-00" }, Dates());
            Assert.Equal("7", GameObject.Find("Days").GetComponent<Text>().text);

            // The second line from the top is chosen by its position among the lines of one name.
            Assert.True(EventSystem.HostClick("SaveLine(Clone) 2"));
            Frames(1);
            EventSystem.HostClick("DeleteButton");
            Frames(1);
            EventSystem.HostClick("YesButton");
            Frames(1);
            Assert.Equal(new[] { "2021-05-01-10-00-00" }, Dates());
            Assert.True(Object.FindObjectOfType<LoadGameScreen>().loadButton.interactable);
            Assert.False(Directory.Exists(Save.path + "2020-01-01-10-00-00 Alice"));
            Assert.True(Directory.Exists(Save.path + "Broken"));
        }

        static string[] Dates() => Object.FindObjectsOfType<LoadGameSave>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.myDate).ToArray();

        [Fact]
        public void SaveAndQuitWritesTheSaveWhichTheListLoadsBackAndSavesAgain()
        {
            CoreUi.StartNewGame();
            DayNightControl.Instance.DayCount = 4;
            Player.local.inventory.Add(new Item("Stone", 3));
            for (int round = 0; round < 2; round++)
            {
                EngineLoop.PressKey(KeyCode.Escape);
                Frames(2);
                EventSystem.HostClick("QuitButton");
                Frames(1);
                EventSystem.HostClick("QuitYesButton");
                CoreUi.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu");
                string folder = Directory.GetDirectories(Save.path).Single();
                Assert.EndsWith(" William", folder);
                Assert.Equal(new[] { "Config.byte", "Player.byte", "Quests.byte", "World.byte" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));

                Frames(600);
                ConfirmNickname();
                EventSystem.HostClick("StartGameButton");
                Frames(2);
                EventSystem.HostClick("LoadGameButton");
                Frames(2);
                Assert.Equal("4", GameObject.Find("Days").GetComponent<Text>().text);
                EventSystem.HostClick("LoadButton");
                CoreUi.RunUntil(() => Player.local != null && GUICanvasSoul.Instance.controlsTutorialIsOver);
                Assert.Equal(3, Player.local.inventory.Count("Stone"));
                Assert.Equal(4, DayNightControl.Instance.DayCount);
            }
        }

        [Fact]
        public void ASaveWhoseFileCannotBeReplacedReportsFailureAndNotSuccess()
        {
            CoreUi.StartNewGame();
            Save.CreateSaveFile();
            // A folder in the way of Config.byte: the temp file cannot take its place.
            Directory.CreateDirectory(Path.Combine(Save.pathToSave, "Config.byte"));
            bool saved = false;
            int errors = -1;
            World.current.StartCoroutine(Save.Saving(() => saved = true, e => errors = e.Count, false));
            CoreUi.RunUntil(() => saved || errors >= 0);
            Assert.False(saved);
            Assert.True(errors > 0);
        }

        [Fact]
        public void AFinalSaveRefusedWhileLoadingSucceedsWhenTriedAgain()
        {
            CoreUi.StartNewGame();
            Save.CreateSaveFile();
            Save.current.questsLoaded = false;
            World.current.StartCoroutine(Save.Saving(null, null, true));
            Save.current.questsLoaded = true;
            bool saved = false;
            World.current.StartCoroutine(Save.Saving(() => saved = true, null, true));
            CoreUi.RunUntil(() => saved);
        }
    }
}
