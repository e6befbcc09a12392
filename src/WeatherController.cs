/*
 * Runs a blizzard cycle around the player, either in single player or on the multiplayer server.
 * Init (called from Start when no multiplayer session exists) creates the snow and storm particle
 * objects under the scene's FX object. It then starts a once-per-second loop that keeps them over
 * the player. ChangeWeather, given the player and an hour length, rolls against a chance that
 * grows after each miss. A hit runs WeatherActive, which thickens fog, raises wind, densifies snow
 * and applies the blizzard effect for the rolled time, then reverts all of it. Serialize and
 * Deserialize persist chance and lastBlizzardDay, in that order.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public partial class WeatherController : MonoBehaviour
{
    public static WeatherController instance;
    public enum WeatherState : int
    {
        Clear = 0,
        Blizzard,
        /// <summary>
        /// Cooldown after a failed roll: ChangeWeather only rolls from Clear, so Wait must return
        /// the state to Clear before the next roll.
        /// </summary>
        DontTryAgain
    }

    /// <summary>
    /// The empty delegate lets ChangeState raise the event with no null check when nothing has
    /// subscribed.
    /// </summary>
    public event Action<WeatherState> WeatherChanged = delegate { };

    public WeatherState CurrentWeather { get; private set; }

    [SerializeField] float globalFogDefault = 479f;
    [SerializeField] float globalFogStorm = 413f;
    [SerializeField] int weatherDurationMax = 20;
    [SerializeField] int weatherDurationMin = 10;
    /// <summary>
    /// Compared with a uniform roll in [0, 1]. Each miss adds 0.04 while below 0.16, so it climbs
    /// 0.04, 0.08, 0.12, 0.16 and stops there.
    /// </summary>
    [SerializeField] float chance = 0.04f;
    public int ChangeWeatherFrequency = 2;
    /// <summary>
    /// Day count of the last blizzard start, so at most one starts per day. -1 lets day 0 qualify.
    /// </summary>
    int lastBlizzardDay = -1;

    [SerializeField] float multiplier = 1f;

    public enum WeatherType
    {
        Snow = 0,
        WinterStorm,
    }

    /// <summary>
    /// A value type, so the code mutates it through the fields themselves; changes made on a copied
    /// local would not reach snowProps or stormProps.
    /// </summary>
    public struct EfPropery
    {
        public WeatherType type;
        public GameObject gObject;
        public ParticleSystem pSystem;

        public void ChangeState(bool state)
        {
            if (state)
            {
                pSystem.Play();
            }
            else
            {
                pSystem.Stop();
            }
        }

        public void ChangeEmission(float p_rate)
        {
            var emitter = pSystem.emission;
            // The rate curve is a copy, so it is written back below or the new maximum is lost.
            var rate = emitter.rate;
            rate.constantMax = p_rate;
            emitter.rate = rate;
        }
    };

    [SerializeField] EfPropery snowProps;
    [SerializeField] EfPropery stormProps;
    [SerializeField] GameObject winterStorm;
    [SerializeField] GameObject snow;
    [SerializeField] float defaultWindValue;
    [SerializeField] float stormWindValue;

    private const int BlizzardDurationCoefficient = 4;
    private Transform playerTr;
    private Transform snowTr;
    private Transform stormTr;
    private Vector3 stormPos;
    private Vector3 snowPos;

    private Player player;
    private Effect cold;

    private GlobalFog _globalFog;
    private WindZone _windZone;

    private const float defSnowEmissonRate = 800f;
    private const float stormSnowEmissionRate = 2000f;

    private const string blizzardEffectId = "Blizzard";

    private GlobalFog GlobalFog
    {
        get
        {
            // Looked up once on the camera object, then cached.
            return _globalFog ?? (_globalFog = CameraMovement.instance.GetComponent<GlobalFog>());
        }
    }

    private WindZone WindZone
    {
        get
        {
            return _windZone ?? (_windZone = FindObjectOfType<WindZone>());
        }
    }

    /// <summary>
    /// Deserialize reads these back in this exact order: float, then int.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        writer.Write(chance);
        writer.Write(lastBlizzardDay);
    }

    public void Deserialize(BinaryReader reader)
    {
        chance = reader.ReadSingle();
        lastBlizzardDay = reader.ReadInt32();
    }

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // In a multiplayer session nothing is set up here; Init has to be called explicitly.
        if (MultiplayerManager.instance)
        {
            return;
        }

        player = FindObjectOfType<Player>();
        if (player)
        {
            Init(player);
        }
    }

    private void ChangeState(WeatherState state)
    {
        // Repeating the current state raises no WeatherChanged event.
        if (CurrentWeather == state)
        {
            return;
        }

        CurrentWeather = state;
        WeatherChanged(state);
    }

    public void Init(Player _logic)
    {
        player = _logic;
        playerTr = _logic.transform;
        Fill();
        // Fill must run first, because changePos reads the transforms it assigns.
        StartCoroutine(changePos());
    }

    private void Fill()
    {
        var FXObject = GameObject.Find(@"FX");

        snowProps.gObject = Instantiate(snow);
        snowProps.gObject.transform.parent = FXObject.transform;
        snowProps.pSystem = snowProps.gObject.GetComponent<ParticleSystem>();
        snowProps.type = WeatherType.Snow;
        snowTr = snowProps.gObject.transform;

        stormProps.gObject = Instantiate(winterStorm);
        stormProps.gObject.transform.parent = FXObject.transform;
        stormProps.pSystem = stormProps.gObject.GetComponent<ParticleSystem>();
        stormProps.type = WeatherType.WinterStorm;
        stormTr = stormProps.gObject.transform;
    }

    IEnumerator changePos()
    {
        while (true)
        {
            if (playerTr != null)
            {
                // The storm follows the player horizontally but keeps its own height.
                stormPos.Set(playerTr.position.x, stormTr.position.y, playerTr.position.z);
                // Snow hovers 10 units above the player. Below y = -20 it stays at its last
                // position, which starts as the zero vector.
                snowPos =
                    playerTr.position.y > -20
                        ? playerTr.position + Vector3.up * 10
                        : snowPos;
                snowTr.position = snowPos;
                stormTr.position = stormPos;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    void ChangeParticleState(bool state)
    {
        stormProps.ChangeState(state);
        // Snow keeps falling in both states; only its rate switches, 800 when clear and 2000 in a
        // storm.
        snowProps.ChangeEmission(!state ? defSnowEmissonRate : stormSnowEmissionRate);
    }

    public void ChangeWeather(Player player, int inGameHour)
    {
        // Multiplayer clients never roll; only the server or a single-player game does.
        if (MultiplayerManager.instance && !MultiplayerManager.instance.localTransport.isServer)
        {
            return;
        }

        if (CurrentWeather == WeatherState.Clear)
        {
            var pChance = UnityEngine.Random.Range(0f, 1f);
            if (pChance < chance && DayNightControl.Instance.DayCount > lastBlizzardDay)
            {
                lastBlizzardDay = DayNightControl.Instance.DayCount;
                ChangeState(WeatherState.Blizzard);
                // The integer Range excludes its maximum, so rolls are 10–19. The math is integer,
                // e.g. 15 * 60 / 4 = 225, with truncation before the float conversion.
                var val = UnityEngine.Random.Range(weatherDurationMin, weatherDurationMax) * inGameHour / BlizzardDurationCoefficient;
                StartCoroutine(WeatherActive(player, val));
                if (!DayNightControl.Instance.InBunker && !DayNightControl.Instance.InSummer)
                {
                    BackgroundSound.instance.PlayAmbient("WinterStorm", true, 1.5f, false);
                }

                if (MultiplayerManager.instance)
                {
                    var wthrmsg = new WeatherMessage();
                    wthrmsg.duration = val;
                    wthrmsg.inGameHour = inGameHour;
                    MultiplayerManager.instance.ServerSendMessage((short)CustomMsgType.ChangeWeather, wthrmsg);
                    // In a multiplayer session the chance drops back to its base after a hit.
                    chance = 0.04f;
                }
            }
            else
            {
                if (chance < 0.16f)
                {
                    chance += 0.04f;
                }
                // Blocks rolls for weatherDurationMax seconds, 20 by default.
                ChangeState(WeatherState.DontTryAgain);
                StartCoroutine(Wait());
            }
        }
    }

    /// <summary>
    /// Starts a blizzard for a given duration without rolling and without touching chance or
    /// lastBlizzardDay. It applies the effect to the player stored by Init.
    /// </summary>
    public void CommandActiveStorm(int inGameHour, float duration)
    {
        ChangeState(WeatherState.Blizzard);
        StartCoroutine(WeatherActive(player, duration));
        if (!DayNightControl.Instance.InBunker && !DayNightControl.Instance.InSummer)
        {
            BackgroundSound.instance.PlayAmbient("WinterStorm", true, 1.5f, false);
        }
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(weatherDurationMax);
        ChangeState(WeatherState.Clear);
    }

    IEnumerator WindMainChange(float to)
    {
        // Each frame moves 5% of the remaining gap, e.g. from 0 toward 1: 0.05, then 0.0975.
        while (WindZone.windMain != to)
        {
            WindZone.windMain = Mathf.Lerp(WindZone.windMain, to, 0.05f);
            yield return YieldContainer.EndOfFrame;
        }
    }

    IEnumerator GlobalFogChanger(float to)
    {
        // The step scales with frame time and multiplier. Once within 0.1 of the target, the loop
        // ends and the value is set exactly.
        while (Mathf.Abs(GlobalFog.startDistance - to) > 0.1f)
        {
            GlobalFog.startDistance = Mathf.Lerp(GlobalFog.startDistance, to, Time.deltaTime * multiplier);
            yield return YieldContainer.EndOfFrame;
        }
        GlobalFog.startDistance = to;
    }

    IEnumerator WeatherActive(Player player, float duration)
    {
        if (!DayNightControl.Instance.InBunker && !DayNightControl.Instance.InSummer)
        {
            player.AddEffect(blizzardEffectId, true);
        }
        ChangeParticleState(true);
        StartCoroutine(GlobalFogChanger(globalFogStorm));

        // Started by name, so this name-based stop can cancel an earlier wind ramp before the new
        // one begins.
        StopCoroutine("WindMainChange");
        StartCoroutine("WindMainChange", stormWindValue);
        yield return YieldContainer.Get(duration);
        StartCoroutine(GlobalFogChanger(globalFogDefault));

        StopCoroutine("WindMainChange");
        StartCoroutine("WindMainChange", defaultWindValue);

        // Called whether or not the effect was added, since bunker and summer skip only the add.
        player.FinishEffect(blizzardEffectId, true);
        ChangeState(WeatherState.Clear);
        ChangeParticleState(false);
        BackgroundSound.instance.StopAmbient("WinterStorm", true, 2.5f);
    }

    /// <summary>
    /// Shows or hides both particle objects. Only during a blizzard does it also toggle the storm
    /// system and the snow rate.
    /// </summary>
    public void ParticleEnable(bool enable)
    {
        snowProps.gObject.SetActive(enable);
        stormProps.gObject.SetActive(enable);
        if (CurrentWeather == WeatherState.Blizzard)
        {
            ChangeParticleState(enable);
        }
    }
}
