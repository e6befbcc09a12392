using System;
using System.Reflection;
using Craft;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CoreTests : GameTest
    {
        public CoreTests()
        {
            ResetCore();
        }

        /// <summary>Drops the core singletons so the next use builds them from what is on disk, as a new start does.</summary>
        internal static void ResetCore()
        {
            InitializeGame.ShutDown();
            Singleton<InitializeScene>.ShutDown();
            LocalizationSystem.ShutDown();
            typeof(KeyBindManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            AudioSystem.ShutDown();
            ColorSystem.ShutDown();
            CraftSystem.ShutDown();
            Effect.Unload();
            Weapon.Unload();
            MindSystem.Unload();
            QuestSystem.ShutDown();
        }

        /// <summary>Starts the engine again on the same persistent data, as the next run of the game does.</summary>
        void Restart()
        {
            Host.Boot.Init(DataPath);
            Debug.unityLogger.logHandler = Log;
            ResetCore();
        }

        [Fact]
        public void TextAnswersInTheChosenLanguageAndSwitchingRaisesTheEvent()
        {
            Assert.Equal("On", "Simple:On".T());
            int raised = 0;
            LocalizationSystem.GetInstance().LanguageChangedEvent += () => raised++;
            LocalizationSystem.GetInstance().ChangeLanguage(1);
            Assert.Equal(1, raised);
            Assert.Equal("Activé", "Simple:On".T());
            Assert.Equal("Vidéo", "Options:Head:Video".T());
        }

        [Fact]
        public void AnEmptyCellFallsBackToEnglishAndAnUnknownKeyToItself()
        {
            LocalizationSystem.GetInstance().ChangeLanguage(3);
            Assert.Equal("On", "Simple:On".T());
            Assert.Equal("No:Such:Key", "No:Such:Key".T());
        }

        [Fact]
        public void KeyHintsInTextFollowTheBindings()
        {
            KeyBindManager.Instance.SetKeyCode(InputAction.Map, KeyCode.K);
            Assert.Equal("K", "[map]".T());
        }

        [Fact]
        public void AKeyReboundInTheControlsTabDrivesTheActionAndSurvivesARestart()
        {
            var option = new KeyOption(InputAction.Map);
            option.Selected = KeyCode.K;
            option.Dispose();

            Restart();
            Assert.Equal(KeyCode.K, new KeyOption(InputAction.Map).Selected);
            var input = new GameObject("Input").AddComponent<PlayerKeyboardInput>();
            int maps = 0;
            input.OnMap += () => maps++;
            EngineLoop.PressKey(KeyCode.M);
            Frames(2);
            Assert.Equal(0, maps);
            EngineLoop.PressKey(KeyCode.K);
            Frames(2);
            Assert.Equal(1, maps);
        }

        [Fact]
        public void BindingAKeyAnotherActionUsesSwapsTheirKeys()
        {
            KeyBindManager.Instance.SetKeyCode(InputAction.Map, KeyCode.J);
            Assert.Equal(KeyCode.J, KeyBindManager.Instance.GetDefaultKeyCode(InputAction.Map));
            Assert.Equal(KeyCode.M, KeyBindManager.Instance.GetDefaultKeyCode(InputAction.Journal));
        }
    }
}
