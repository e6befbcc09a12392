/*
 * Terminal that plays the second ending once activated. Start hides the walk collider, blocks the
 * local player's attacking and throwing, and toggles god mode. Activation runs lightsUp, which
 * opens the door, starts the particles and fades in the camera holder. It keeps the player facing
 * the distortion and pulses the tower lights. It also starts blurChanger, which after its blur
 * ramp restores attack and throw and opens the results window. Activation leaves the terminal in
 * the Error state, and ActivateError is overridden to do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class EndingTwoTerminal : Terminal
{
    public Animator doorAnimator;
    public ParticleSystem Distorion;
    public ParticleSystem Smoke;
    public Collider walkCollider;
    public Light[] towerLights;
    public Transform cameraHolder;
    public Light violetLight;
    public Colorful.GaussianBlur blur;

    private bool cutScenePlayed = false;

    /// <summary>
    /// Seconds between the camera swap and the start of the tower lights and camera animation.
    /// </summary>
    public float lightBegin = 8f;
    public float pickOne = 0.2f;
    public float pickTwo = 0.4f;
    public float guitarBegin = 8f;

    /// <summary>
    /// Intensity change per second while a tower-light pulse rises or falls.
    /// </summary>
    public float pickMltplr = 10;
    private float moveTime = 8f;
    private float moveMltplr = 60f;
    /// <summary>
    /// Seconds over which blurChanger adds 1 to Amount and 16 to Downscaling, for example 0.2 and
    /// 3.2 per second when blurTime is 5.
    /// </summary>
    public float blurTime = 5;


    public override void Start()
    {
        base.Start();
        walkCollider.enabled = false;
        Player.local.control.setCanAttack("Attack", false);
        Player.local.control.canThrow = false;
        Player.local.ToggleGodeMode();
    }

    protected override void ActivateActive()
    {
        if (!cutScenePlayed)
        {
            cutScenePlayed = true;
        }

        base.ActivateActive();
        StartCoroutine(lightsUp());

        m_ShowPopup = false;

        State = TerminalState.Error;

        Perform(true);
    }

    public override void ActivateError()
    {
    }

    private IEnumerator lightsUp()
    {
        SteamAchievements.Ending2 = true;
        BackgroundMusic.Instance.PlayEndingMusic("Ending");
        walkCollider.enabled = true;
        doorAnimator.SetTrigger("Open");
        violetLight.intensity = 4.31f;
        Distorion.Play();
        Smoke.Play();

        yield return YieldContainer.Get(.6f);
        // The camera holder is switched on between the two fades.
        yield return GUICanvasSoul.Instance.Fading(1);
        cameraHolder.gameObject.SetActive(true);
        yield return GUICanvasSoul.Instance.Fading(0);
        Player.local.control.animatorSetTrigger("SpecialEye",false);
        StartCoroutine(standing());
        yield return YieldContainer.Get(lightBegin);

        cameraHolder.GetComponent<Animator>().SetTrigger("Go");
        StartCoroutine(blurChanger());

        foreach (var item in towerLights)
        {
            item.enabled = true;
        }

        var timer = 0f;
        var pickCount = 0;
        var blurAmount = 0f;
        // Each pulse lasts pickTwo seconds, rising for the first half and falling for the second.
        // With 0.4 s and a rate of 10, intensity goes up by about 2 and back down, then one frame
        // passes before the next pulse.
        while (enabled)
        {
            pickCount++;
            timer = 0f;
            while (timer < pickTwo)
            {
                timer += Time.deltaTime;

                if (timer < (pickTwo / 2))
                {
                    foreach (var item in towerLights)
                    {
                        item.intensity += Time.deltaTime * pickMltplr;
                    }
                }
                else
                {
                    foreach (var item in towerLights)
                    {
                        item.intensity -= Time.deltaTime * pickMltplr;
                    }
                }
                yield return null;
            }
            yield return null;
        }
    }

    private IEnumerator standing()
    {
        var eye = Player.local.transform.position;

        while (enabled && Player.local)
        {
            // Taking the distortion's x and z at the player's own height keeps LookAt turning the
            // player about the vertical axis only.
            eye = new Vector3(Distorion.transform.position.x, Player.local.transform.position.y, Distorion.transform.position.z);

            Player.local.transform.LookAt(eye);

            yield return null;
        }
    }

    private IEnumerator cameraMove()
    {
        var timer = 0f;
        var startPos = cameraHolder.position;
        while (timer < moveTime)
        {
            timer += Time.deltaTime;
            cameraHolder.position = Vector3.Lerp(cameraHolder.position, startPos + Vector3.up * 20f, Time.deltaTime / 10);
            yield return null;
        }

        StartCoroutine(blurChanger());
    }

    private IEnumerator blurChanger()
    {
        // The ramp starts 8 seconds after the call. Amount and Downscaling are not clamped here.
        yield return YieldContainer.Get(8);
        var timer = 0f;
        while (timer < blurTime)
        {
            timer += Time.deltaTime;
            blur.Amount += Time.deltaTime / blurTime;
            blur.Downscaling += Time.deltaTime * (16 / blurTime);
            yield return null;
        }

        Player.local.control.setCanAttack("Attack", true);
        Player.local.control.canThrow = true;

        // In a multiplayer session the results window goes through WorldSync; otherwise it is
        // opened locally.
        if (MultiplayerManager.instance)
        {
            WorldSync.CallResultsWindow();
        }
        else
        {
            GUICanvasSoul.Instance.InstResults();
        }
    }
}
