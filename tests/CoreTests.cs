using System.Globalization;
using System.Linq;
using System.Reflection;
using Craft;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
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
            SpritesCollection.ShutDown();
            Diary.System.ShutDown();
            Singleton<WildMap.MapController>.ShutDown();
            Garden.instance.Unload();
            Player.Players.Clear();
            Save.Clear();
            Save.lastSave = false;
            // Save.path is Documents/TheWildEight/ (HOME on Linux), computed once per run: point it at this test's data.
            Save.path = System.IO.Path.Combine(Application.persistentDataPath, "TheWildEight") + System.IO.Path.DirectorySeparatorChar;
        }

        public override void Dispose()
        {
            ResetCore();
            base.Dispose();
        }

        /// <summary>Starts the engine again on the same persistent data, as the next run of the game does.</summary>
        void Restart()
        {
            Host.Boot.Init(DataPath);
            Debug.unityLogger.logHandler = Log;
            ResetCore();
        }

        [Fact]
        public void SystemLoaderPublishesTheSystemAssetsAndLoadsTheGameData()
        {
            SceneManager.LoadScene(Host.Boot.FirstScene);
            Frames(1);
            Assert.Same(Resources.Load<PrefabStorage>("Data/PrefabStorage"), PrefabStorage.instance);
            Assert.Equal("Shelter", SkillSystem.instance.trees[0].id);
            Assert.Same(Resources.Load<WorldData>("Data/WorldData"), WorldData.instance);
            Assert.Same(Resources.Load<RespawnData>("Data/RespawnData"), RespawnData.Instance);
            Assert.Same(Resources.Load<AchievementData>("Data/AchievementData"), AchievementData.Instance);
            Assert.True(AudioSystem.IsInstance() && ColorSystem.IsInstance() && CraftSystem.IsInstance());
            Assert.True(Effect.Has("Starvation"));
            Assert.False(Singleton<InitializeScene>.IsInstance());
        }

        // The data is written with a dot: on a machine whose culture has a decimal comma Starvation still takes 0.01 a tick.
        [Fact]
        public void EffectDataReadsTheSameUnderADecimalCommaCulture()
        {
            CultureInfo before = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                Effect.Load();
                Assert.Equal(-0.01f, ((StatEffect)Effect.CreateEffect("Starvation").behaviours[0]).delta);
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
            }
        }

        [Fact]
        public void TheGameSceneLoadsItsSystemsFromResources()
        {
            SceneManager.LoadScene(Host.WorldGenerationScene.Name);
            Frames(1);
            Assert.True(Singleton<InitializeScene>.IsInstance());
            Assert.True(Weapon.Has("StoneAxe"));
            Assert.True(MindSystem.thinks.ContainsKey("BuildShelter"));
            Assert.True(QuestSystem.IsInstance() && SpritesCollection.IsInstance() && Diary.System.IsInstance());
        }

        [Fact]
        public void TextAnswersInTheLanguageChosenInTheOptionsAndSwitchingRaisesTheEvent()
        {
            Assert.Equal("On", "Simple:On".T());
            CoreUi.OpenOptions();
            EventSystem.HostClick("NextTabButton");
            Frames(1);
            int raised = 0;
            LocalizationSystem.GetInstance().LanguageChangedEvent += () => raised++;
            CoreUi.Click(CoreUi.Line("Language").transform.Find("Next").gameObject);
            Assert.Equal(0, raised);
            EventSystem.HostClick("ApplyButton");
            Assert.Equal(1, raised);
            Assert.Equal("Activé", "Simple:On".T());
            Assert.NotNull(CoreUi.Line("Langue"));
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
            CoreUi.OpenOptions();
            EventSystem.HostClick("NextTabButton");
            EventSystem.HostClick("NextTabButton");
            Frames(1);
            CoreUi.Click(CoreUi.Line("Map"));
            Frames(2);
            EngineLoop.PressKey(KeyCode.K);
            Frames(3);
            Assert.Equal("K", CoreUi.Line("Map").transform.Find("KeyCode").GetComponent<Text>().text);

            Restart();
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

    /// <summary>The main menu's options window, reached as a player does.</summary>
    static class CoreUi
    {
        public static void OpenOptions()
        {
            SceneManager.LoadScene("MainMenu");
            Frames(600);
            GameTest.ConfirmNickname();
            Assert.True(EventSystem.HostClick("OptionsButton"));
            Frames(2);
        }

        /// <summary>A new classic game from the main menu, run until the player stands and takes input.</summary>
        public static void StartNewGame()
        {
            SceneManager.LoadScene("MainMenu");
            Frames(600);
            GameTest.ConfirmNickname();
            EventSystem.HostClick("StartGameButton");
            Frames(2);
            EventSystem.HostClick("NewGameButton");
            Frames(2);
            EventSystem.HostClick("ClassicModeButton");
            RunUntil(() => Player.local != null && GUICanvasSoul.Instance.controlsTutorialIsOver);
        }

        public static void RunUntil(System.Func<bool> done)
        {
            for (int i = 0; i < 2000 && !done(); i++) EngineLoop.Frame();
            Assert.True(done());
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) EngineLoop.Frame();
        }

        public static void Click(GameObject go) => ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

        /// <summary>The options row whose name shows this text.</summary>
        public static GameObject Line(string name) =>
            UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.name == "Name" && t.text == name && t.gameObject.activeInHierarchy).transform.parent.gameObject;
    }
}
