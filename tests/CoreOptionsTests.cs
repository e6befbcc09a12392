using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CoreOptionsTests : GameTest
    {
        public CoreOptionsTests()
        {
            CoreTests.ResetCore();
            FreshEngineValues();
        }

        /// <summary>The engine's values at the start of a process, before the options apply theirs.</summary>
        static void FreshEngineValues()
        {
            AudioListener.volume = 1f;
            BackgroundMusic.Volume = 1f;
            QualitySettings.vSyncCount = 1;
            QualitySettings.SetQualityLevel(2);
            Application.targetFrameRate = -1;
            Screen.SetResolution(1920, 1080, true);
            Cursor.lockState = CursorLockMode.None;
        }

        /// <summary>
        /// Dispose also resets, so a later test class does not start windowed at 1280 with a
        /// confined cursor.
        /// </summary>
        public override void Dispose()
        {
            CoreTests.ResetCore();
            FreshEngineValues();
            base.Dispose();
        }

        static T Video<T>() where T : MultichoiceOption => OptionsMaster.Instance.VideoOptions.OfType<T>().Single();

        [Fact]
        public void EachOptionIsAppliedKeptAndReadBackOnTheNextStart()
        {
            OptionsMaster options = OptionsMaster.Instance;
            // Each step is 0.1: three steps take sound from 1 to 0.7, and one takes music to 0.9.
            for (int i = 0; i < 3; i++) options.SoundVolumeOption.Decrease();
            options.MusicVolumeOption.Decrease();
            options.LocalizationOption.SelectedIndex = 2;
            Video<VSyncOption>().SelectedIndex = 0;
            Video<FPSLockOption>().SelectedIndex = 1;
            Video<ScreenResolutionOption>().SelectedIndex = 0;
            Video<WindowModeOption>().SelectedIndex = 0;
            Video<GraphicsQualityOption>().SelectedIndex = 0;
            Video<AntiAliasingOption>().SelectedIndex = 1;
            // Selecting a value only stages it; Apply is what sets the engine values checked
            // below.
            foreach (Option option in new Option[] { options.SoundVolumeOption, options.MusicVolumeOption, options.LocalizationOption }.Concat(options.VideoOptions))
                option.Apply();

            // Pass 0 checks the applied values. Pass 1 checks the same values read back from the
            // preferences after a restart.
            for (int run = 0; run < 2; run++)
            {
                Assert.Equal(0.7f, AudioListener.volume);
                Assert.Equal(0.9f, BackgroundMusic.Volume);
                Assert.Equal("An", "Simple:On".T());
                Assert.Equal(0, QualitySettings.vSyncCount);
                Assert.Equal(60, Application.targetFrameRate);
                Assert.Equal(1280, Screen.width);
                Assert.False(Screen.fullScreen);
                Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
                Assert.Equal(0, QualitySettings.GetQualityLevel());
                Assert.Equal(1, Video<AntiAliasingOption>().SelectedIndex);

                // The next start: a new process reads the preferences file and the options apply it.
                Host.Boot.Init(DataPath);
                CoreTests.ResetCore();
                FreshEngineValues();
                Assert.Equal(0.7f, OptionsMaster.Instance.SoundVolumeOption.Selected);
            }
        }

        [Fact]
        public void AFreshInstallIsFullScreenAtTheLargestResolutionFullVolumeAndUncapped()
        {
            Assert.NotNull(OptionsMaster.Instance);
            // FreshEngineValues left this at -1, so 0 shows the options applied their own uncapped
            // value on first use.
            Assert.Equal(0, Application.targetFrameRate);
            Assert.Equal("1920x1080", Video<ScreenResolutionOption>().SelectedName);
            Assert.True(Screen.fullScreen);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
        }

        [Fact]
        public void TheWindowKeepsEditsPendingUntilApplyAndResetReloadsTheStoredValues()
        {
            CoreUi.OpenOptions();
            Button apply = GameObject.Find("ApplyButton").GetComponent<Button>();
            Text vSync = CoreUi.Line("Vertical sync").transform.Find("Value").GetComponent<Text>();
            Assert.False(apply.interactable);
            CoreUi.Click(CoreUi.Line("Vertical sync").transform.Find("Next").gameObject);
            Assert.Equal("OFF", vSync.text);
            Assert.True(apply.interactable);
            // The engine keeps the old value until Apply.
            Assert.Equal(1, QualitySettings.vSyncCount);

            EventSystem.HostClick("ResetButton");
            Assert.Equal("ON", vSync.text);
            Assert.False(apply.interactable);
            // Reset drops the stored key instead of writing the default.
            Assert.False(PlayerPrefs.HasKey("vSync"));

            CoreUi.Click(CoreUi.Line("Vertical sync").transform.Find("Next").gameObject);
            EventSystem.HostClick("ApplyButton");
            Assert.Equal(0, QualitySettings.vSyncCount);
            // The fallback of -1 shows the key was written and not defaulted.
            Assert.Equal(0, PlayerPrefs.GetInt("vSync", -1));
        }
    }
}
