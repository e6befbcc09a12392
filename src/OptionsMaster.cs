/*
 * Owns the shared option objects across scene loads. Awake builds the audio, language and video
 * options, then loads and applies each one so saved settings reach the engine at startup. The tabs
 * read these same instances.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class OptionsMaster : MonoBehaviour
{
    private static OptionsMaster instance;

    // Video
    private List<MultichoiceOption> videoOptions;

    public static OptionsMaster Instance
    {
        get
        {
            // Creates a host object on first access; AddComponent runs Awake, which builds the
            // options and sets instance.
            if (instance == null)
            {
                GameObject go = new GameObject("OptionsMaster (auto-created)");
                instance = go.AddComponent<OptionsMaster>();
            }

            return instance;
        }

        private set
        {
            instance = value;
        }
    }

    public PercentOption SoundVolumeOption { get; private set; }

    public PercentOption MusicVolumeOption { get; private set; }

    public MultichoiceOption LocalizationOption { get; private set; }

    public IEnumerable<MultichoiceOption> VideoOptions
    {
        get
        {
            return videoOptions;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        instance = this;

        // Audio
        SoundVolumeOption = new SoundVolumeOption();
        MusicVolumeOption = new MusicVolumeOption();
        LocalizationOption = new LocalizationOption();

        // Video
        videoOptions = new List<MultichoiceOption>()
        {
            new VSyncOption(),
            new FPSLockOption(),
            new ScreenResolutionOption(),
            new WindowModeOption(),
            new GraphicsQualityOption(),
            new AntiAliasingOption(),
            new AmbientOcclusionOption(),
        };


        // Set up defaults
        List<Option> options = new List<Option>()
        {
            SoundVolumeOption,
            MusicVolumeOption,
            LocalizationOption
        };

        // Order matters here: the resolution is applied with the current fullscreen flag before
        // WindowModeOption changes that flag.
        options.AddRange(videoOptions.Cast<Option>());

        // Load and apply everything
        foreach (Option option in options)
        {
            option.Load();
            // After Load, the saved index equals the selection, so base Apply skips the write.
            // Each subclass Apply still pushes its value to the engine.
            option.Apply();
        }
    }
}
