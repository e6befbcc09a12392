using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CoreSaveTests : GameTest
    {
        public CoreSaveTests()
        {
            CoreTests.ResetCore();
            // Save.path is Documents/TheWildEight/ (HOME on Linux), computed once per run: each test points it at its own folder.
            Save.path = Path.Combine(DataPath, "TheWildEight") + Path.DirectorySeparatorChar;
            Save.Clear();
            Save.lastSave = false;
            Save.emulateSaveFailure = false;
            Profile.SetGameMode(GameMode.Norm);
        }

        /// <summary>A Config.byte as an older (or the current) game version wrote it; cut short after the version when truncate is set.</summary>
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
            Assert.True(Log.Has(LogType.Log, "save NoSpace broken"));
            Assert.True(Log.Has(LogType.Log, "save 2023-01-01-10-00-00 Cut broken"));
            Assert.True(Log.Has(LogType.Log, "save 2024-01-01-10-00-00 Empty broken"));
        }

        [Fact]
        public void LoadOpensTheSavesFilesAndSetsItsGameModeAndDeleteRemovesIt()
        {
            string name = "2021-05-01-10-00-00 Bob";
            WriteConfig(name, 0.96f, mode: (int)GameMode.EZ);
            foreach (string file in new[] { "World.byte", "Player.byte", "Quests.byte" })
                File.WriteAllBytes(Path.Combine(Save.path + name, file), new byte[] { 1, 2 });

            Save.Load(name);
            Assert.Equal(name, Save.current.name);
            Assert.Equal(new byte[] { 1, 2 }, Save.current.world);
            Assert.Equal(1, Save.current.playerReader.ReadByte());
            Assert.Equal(GameMode.EZ, Profile.currentMode);

            Save.Delete();
            Assert.Null(Save.current);
            Assert.Empty(Save.GetSaves());
        }
    }
}
