/*
 * Plays the fourth ending as soon as the component starts. It sets the achievement flag, plays the
 * ending music and toggles the local player's god mode. It then starts three coroutines: a blur
 * ramp that ends by opening the results window, a random roof-light flicker, and a fixed
 * signal-light pattern. A trigger moves the local player who enters it to one of the places. In
 * multiplayer the place comes from the local transport's rank among all transport net ids.
 * Otherwise the first place is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndingFour : MonoBehaviour
{
    public List<Transform> places;
    public Colorful.GaussianBlur blur;
    public Light[] RoofLights;
    public Light[] Signalka;

    public void Start()
    {
        Action();
    }

    public void Action()
    {
        SteamAchievements.Ending4 = true;
        BackgroundMusic.Instance.PlayEndingMusic("Ending");
        StartCoroutine(BlurController());
        StartCoroutine(pikapLightsBlink());
        StartCoroutine(SignalkaBlink());
        Player.local.ToggleGodeMode();
    }

    /// <summary>
    /// First, for 16 seconds Downscaling drops 1 per second, clamped to 1..16, so a start of 16
    /// reaches 1 after about 15 s. Then Amount falls to 0 at 1 per second, followed by an 8 s hold.
    /// Finally Amount climbs at 0.5 per second, taking 2 s from 0 to 1, while Downscaling climbs 8
    /// per second, taking about 1.9 s from 1 to 16.
    /// </summary>
    System.Collections.IEnumerator BlurController()
    {
        var timer = 0f;
        while (timer < 16)
        {
            timer += Time.deltaTime;
            blur.Downscaling = Mathf.Clamp(blur.Downscaling - Time.deltaTime, 1, 16);
            yield return null;
        }

        while (blur.Amount > 0)
        {
            blur.Amount = Mathf.Clamp01(blur.Amount - Time.deltaTime);
            yield return null;
        }

        yield return YieldContainer.Get(8);

        while (blur.Amount < 1)
        {
            blur.Amount = Mathf.Clamp01(blur.Amount + Time.deltaTime / 2);
            blur.Downscaling = Mathf.Clamp(blur.Downscaling + (Time.deltaTime * 8), 1, 16);
            yield return null;
        }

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
    System.Collections.IEnumerator pikapLightsBlink()
    {
        // Needs an Animator on this object and at least one roof light.
        yield return YieldContainer.Get(1.5f);
        GetComponent<Animator>().SetTrigger("Action");
        foreach (var item in RoofLights)
        {
            item.intensity = 0;
        }

        while (enabled)
        {
            // The upper bound of the integer Random.Range is exclusive, and both indices may be
            // equal, lighting only one lamp.
            var index = Random.Range(0, RoofLights.Length);
            var index2 = Random.Range(0, RoofLights.Length);
            RoofLights[index].intensity = 1;
            RoofLights[index2].intensity = 1;
            yield return YieldContainer.Get(.1f);
            RoofLights[index].intensity = 0;
            RoofLights[index2].intensity = 0;
        }

    }
    /// <summary>
    /// Needs at least five lights. Lights 0-2 flash twice, then lights 2-4 flash twice, in 0.1 s
    /// steps, so one cycle lasts 0.8 s and light 2 flashes in both halves.
    /// </summary>
    System.Collections.IEnumerator SignalkaBlink()
    {
        foreach (var item in Signalka)
        {
            item.intensity = 0;
        }


        // Like the roof flicker, this loop ends at the first check after the component is
        // disabled.
        while (enabled)
        {
            Signalka[0].intensity = 1;
            Signalka[1].intensity = 1;
            Signalka[2].intensity = 1;
            yield return YieldContainer.Get(.1f);
            Signalka[0].intensity = 0;
            Signalka[1].intensity = 0;
            Signalka[2].intensity = 0;
            yield return YieldContainer.Get(.1f);
            Signalka[0].intensity = 1;
            Signalka[1].intensity = 1;
            Signalka[2].intensity = 1;
            yield return YieldContainer.Get(.1f);
            Signalka[0].intensity = 0;
            Signalka[1].intensity = 0;
            Signalka[2].intensity = 0;
            yield return YieldContainer.Get(.1f);
            Signalka[2].intensity = 1;
            Signalka[3].intensity = 1;
            Signalka[4].intensity = 1;
            yield return YieldContainer.Get(.1f);
            Signalka[2].intensity = 0;
            Signalka[3].intensity = 0;
            Signalka[4].intensity = 0;
            yield return YieldContainer.Get(.1f);
            Signalka[2].intensity = 1;
            Signalka[3].intensity = 1;
            Signalka[4].intensity = 1;
            yield return YieldContainer.Get(.1f);
            Signalka[2].intensity = 0;
            Signalka[3].intensity = 0;
            Signalka[4].intensity = 0;
            yield return YieldContainer.Get(.1f);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        var player = other.GetComponent<Player>();

        if (player && player == Player.local)
        {
            player.control.animatorSetTrigger("FinishLie", false);
            GetRightTeleportPosition(player);
        }
    }

    private void GetRightTeleportPosition(Player p_Player)
    {
        if (MultiplayerManager.instance)
        {
            List<uint> m_NetIds = new List<uint>();
            foreach (uint m_KeyNetID in MultiplayerManager.instance.allTransports.Keys)
            {
                m_NetIds.Add(m_KeyNetID);
            }

            // Sorting gives every client the same ordering. For example, ids {7,3,12} sort to
            // {3,7,12}, so the client whose id is 7 takes places[1].
            m_NetIds.Sort();

            int m_PositionIndex = m_NetIds.FindIndex(x => x == MultiplayerManager.instance.localTransport.netId.Value);

            // An id that is not found, or a rank beyond the places list, falls back to places[0].
            if (m_PositionIndex < 0 || places.Count <= m_PositionIndex)
            {
                p_Player.transform.position = places[0].position;
                p_Player.transform.rotation = places[0].rotation;
                return;
            }

            p_Player.transform.position = places[m_PositionIndex].position;
            p_Player.transform.rotation = places[m_PositionIndex].rotation;
        }
        else
        {
            p_Player.transform.position = places[0].position;
            p_Player.transform.rotation = places[0].rotation;
        }
    }
}
