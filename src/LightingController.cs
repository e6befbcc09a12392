/*
 * Switches the scene's lighting, fog, post-processing, ambient sound and music between the open
 * world and special modes: bunker, summer, player selection and space. Start caches the camera's
 * bloom, lookup, vintage, noise and fog effects, along with the bloom and lookup baseline values.
 * On and Off are the shared enter and exit steps for bunker and summer: On saves the scene fog
 * color and density into RS_FogColor and RS_FogDensity, and Off writes them back. SpaceOn writes
 * the same two fields, so whichever saving call ran last decides what the next exit restores.
 * Start must run before the bunker, summer or space methods, because they use the cached
 * components.
 */
using UnityEngine;
using Colorful;
using UnityStandardAssets.ImageEffects;

public class LightingController : MonoBehaviour
{
    public GameObject m_MoonContainer;
    public GameObject m_RimLightContainer;
    public GameObject m_SunContainer;
    public DayNightControl m_DayNightControl;

    public Color AmbientPlayerSelection;
    public Color FogPlayerSelection;

    [Header("Selector ambient settings")]
    public Color ambientSky;
    public Color ambientGround;
    public Color ambientEquator;

    [Header("Bunker ambient settings")]
    public Color ambientSkyBunker;
    public Color ambientGroundBunker;
    public Color ambientEquatorBunker;

    [Header("Summer ambient settings")]
    public Color ambientSkySummer;
    public Color ambientGroundSummer;
    public Color ambientEquatorSummer;

    /// <summary>
    /// Fog color and density saved by On or SpaceOn and restored by Off or SpaceOff.
    /// </summary>
    private Color  RS_FogColor;
    private float  RS_FogDensity;

    /// <summary>
    /// Bloom settings as found in Start; Off writes them back after BloomAndLookup has changed
    /// them.
    /// </summary>
    private float                  bloomThreshold;
    private float                  bloomIntensity;
    private float                  bloomBlurSize;
    private int                    bloomBlurIterations;
    private BloomOptimized         bloom;
    private GlobalFog              fog;

    private DynamicLookup          lookup;
    private VintageFast            vintage;
    /// <summary>
    /// Lookup baseline values from Start, restored by Off alongside the bloom values.
    /// </summary>
    private Color                  black;
    private float                  amount;

    private Noise                  noise;

    private void Awake()
    {
        EnvLightSystem.GetInstance().lightingController = this;
    }

    void Start()
    {
        CameraMovement camera = CameraMovement.instance;
        bloom = camera.GetComponent<BloomOptimized>();
        noise = camera.GetComponent<Noise>();
        // If more than one VintageFast uses the Earlybird filter, the last one in the array is
        // kept; the others are never toggled here.
        VintageFast[] vintages = camera.GetComponents<VintageFast>();
        foreach (VintageFast vintageFast in vintages)
        {
            if (vintageFast.Filter == Vintage.InstragramFilter.Earlybird)
            {
                vintage = vintageFast;
            }
        }
        // Copied before any mode changes the bloom, so Off can return to the camera's starting
        // setup.
        bloomBlurIterations  = bloom.blurIterations;
        bloomBlurSize        = bloom.blurSize;
        bloomIntensity       = bloom.intensity;
        bloomThreshold       = bloom.threshold;
        lookup = camera.GetComponent<DynamicLookup>();
        black = lookup.Black;
        amount = lookup.Amount;
        fog = camera.GetComponent<GlobalFog>();
    }

    /// <summary>
    /// With isHub set, music is stopped instead of switched to the bunker track; lighting is the
    /// same either way.
    /// </summary>
    public void BunkerOn(bool isHub = false)
    {
        On();
        SetAmbientColor(ambientSkyBunker, ambientEquatorBunker, ambientGroundBunker);
        // Bunker and summer use identical bloom and lookup values; only the ambient colors differ.
        BloomAndLookup(0.01f, 0.3f, 5.5f, 4, new Color(0.2235294f, 0.02352941f, 0.2431373f), 0.762f);
        // Looked up lazily in case the inspector reference was left empty.
        if (m_DayNightControl == null)
            m_DayNightControl = FindObjectOfType<DayNightControl>();

        m_DayNightControl.SetBunkerPhase();
        if (!isHub) BackgroundMusic.Instance.PlayBunkerMusic(0);
        else BackgroundMusic.Instance.StopMusic(false);
        m_DayNightControl.InBunker = true;
    }

    public void BunkerOff()
    {
        Off();
        if (m_DayNightControl == null)
            m_DayNightControl = FindObjectOfType<DayNightControl>();

        m_DayNightControl.InBunker = false;
        BackgroundMusic.Instance.PlayMusic(0);
    }

    /// <summary>
    /// On turns all three light containers off, so the LightEnable call after it is what leaves
    /// only the sun active in summer.
    /// </summary>
    public void SummerOn()
    {
        vintage.enabled = true;
        noise.enabled = true;
        On();
        LightEnable(false, true, false);
        SetAmbientColor(ambientSkySummer, ambientEquatorSummer, ambientGroundSummer);
        BloomAndLookup(0.01f, 0.3f, 5.5f, 4, new Color(0.2235294f, 0.02352941f, 0.2431373f), 0.762f);
        if (m_DayNightControl == null)
            m_DayNightControl = FindObjectOfType<DayNightControl>();

        m_DayNightControl.SetSummerPhase();
        BackgroundMusic.Instance.PlaySummerMusic();
        m_DayNightControl.InSummer = true;
    }

    public void SummerOff()
    {
        vintage.enabled = false;
        noise.enabled = false;
        Off();
        if (m_DayNightControl == null)
            m_DayNightControl = FindObjectOfType<DayNightControl>();

        m_DayNightControl.InSummer = false;
        BackgroundMusic.Instance.PlayMusic(0);
    }

    /// <summary>
    /// Does not call On, so the saved fog fields are untouched; the exit path sets fixed reflection
    /// and fog density constants rather than restoring earlier values.
    /// </summary>
    public void PlayerselectModeOn()
    {
        m_DayNightControl.SetBunkerPhase();
        LightEnable(false, false, false);
        // Removes the skybox; PlayerselectModeOff does not set it back itself.
        RenderSettings.skybox = null;
        SetAmbientColor(ambientSky, ambientEquator, ambientGround);
        RenderSettings.reflectionIntensity = 0.695f;
        RenderSettings.fogColor = FogPlayerSelection;
        RenderSettings.fogDensity = 0.03f;
    }

    public void PlayerselectModeOff()
    {
        LightEnable(true, true, true);
        m_DayNightControl.SetPhaseByTime();
        RenderSettings.reflectionIntensity = 0.492f;
        RenderSettings.fogDensity          = 0.025f;
    }

    public void SpaceOn()
    {
        fog.enabled = false;
        RenderSettings.fog = false;
        // Saved after scene fog is disabled but before color and density are overwritten, so the
        // pre-space values are kept.
        RS_FogColor = RenderSettings.fogColor;
        RS_FogDensity = RenderSettings.fogDensity;
        RenderSettings.fogColor = new Color(0, 0, 0);
        RenderSettings.fogDensity = 0f;
        // Space mode widens the far clip to 3000; SpaceOff sets a fixed 80 rather than the
        // previous value.
        Camera.main.farClipPlane = 3000f;
    }

    public void SpaceOff()
    {
        fog.enabled = true;
        RenderSettings.fog = true;
        RenderSettings.fogColor = RS_FogColor;
        RenderSettings.fogDensity = RS_FogDensity;
        Camera.main.farClipPlane = 80f;
    }

    void On()
    {
        LightEnable(false, false, false);
        // Must run before the fog is overwritten below, or Off would restore the bunker fog
        // values.
        RS_FogColor = RenderSettings.fogColor;
        RS_FogDensity = RenderSettings.fogDensity;

        BackgroundSound.instance.StopAmbient("day", true, 1.5f);
        BackgroundSound.instance.StopAmbient("night", true, 1.5f);
        BackgroundSound.instance.StopAmbient("WinterStorm", true, 1.5f);

        fog.enabled = false;
        RenderSettings.fog        = false;
        RenderSettings.fogColor   = new Color(0,0,0);
        // Scene fog is off at this point, so this mode and the 0.12 density only take effect if
        // fog is turned back on before Off.
        RenderSettings.fogMode    = FogMode.Exponential;
        RenderSettings.fogDensity = 0.12f;
 
        WeatherController.instance.ParticleEnable(false);
    }

    void SetAmbientColor(Color sky, Color equator, Color ground)
    {
        RenderSettings.ambientSkyColor    = sky;
        RenderSettings.ambientEquatorColor= equator;
        RenderSettings.ambientGroundColor = ground;
    }

    /// <summary>
    /// Undoes On and BloomAndLookup, then restarts the ambient loop that matches the current day
    /// phase.
    /// </summary>
    void Off()
    {
        LightEnable(true, true, true);
        fog.enabled = true;
        RenderSettings.fog        = true;
        RenderSettings.fogColor   = RS_FogColor;
        // Always ExponentialSquared, regardless of the mode that was in place before On.
        RenderSettings.fogMode    = FogMode.ExponentialSquared;
        RenderSettings.fogDensity = RS_FogDensity;
        if (m_DayNightControl != null)
            m_DayNightControl.SetPhaseByTime();

        bloom.threshold        = bloomThreshold; 
        bloom.intensity        = bloomIntensity; 
        bloom.blurSize         = bloomBlurSize;  
        bloom.blurIterations   = bloomBlurIterations;

        lookup.Black           = black;
        lookup.Amount          = amount;


        // Only Night selects the night loop; Dawn and every other phase fall back to the day loop.
        switch (m_DayNightControl.currentPhase)
        {
            case DayNightControl.DayPhase.Day:
                BackgroundSound.instance.PlayAmbient("day", true, 1.5f, false);
                break;
            case DayNightControl.DayPhase.Night:
                BackgroundSound.instance.PlayAmbient("night", true, 1.5f, false);
                break;
            case DayNightControl.DayPhase.Dawn:
                BackgroundSound.instance.PlayAmbient("day", true, 1.5f, false);
                break;
            default:
                BackgroundSound.instance.PlayAmbient("day", true, 1.5f, false);
                break;
        }
        // The storm loop that On stopped is restarted only when the weather is currently a
        // blizzard.
        if (WeatherController.instance.CurrentWeather == WeatherController.WeatherState.Blizzard)
        {
            BackgroundSound.instance.PlayAmbient("WinterStorm", true, 1.5f, false); //필드에서 나왔으니 윈터스톰 다시 시작
        }
        WeatherController.instance.ParticleEnable(true);
    }

    /// <summary>
    /// Sets mode-specific bloom and lookup values; Off restores the baselines cached in Start.
    /// </summary>
    private void BloomAndLookup(float threshold, float intensity, float blurSize, int blurIterations, Color black, float amount)
    {
        bloom.threshold = threshold;
        bloom.intensity = intensity;
        bloom.blurSize = blurSize;
        bloom.blurIterations = blurIterations;
        lookup.Black = black;
        lookup.Amount = amount;
    }

    /// <summary>
    /// A container left unassigned is skipped, so a scene without a rim light, for example, still
    /// works.
    /// </summary>
    void LightEnable(bool moon, bool sun, bool rimLight)
    {
        if (m_MoonContainer    != null) m_MoonContainer   . SetActive(moon);
        if (m_SunContainer     != null) m_SunContainer    . SetActive(sun);
        if (m_RimLightContainer!= null) m_RimLightContainer.SetActive(rimLight);
    }
}
