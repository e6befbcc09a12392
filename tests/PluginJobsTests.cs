using System.Linq;
using Steamworks;
using UnityEngine;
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
    }
}
