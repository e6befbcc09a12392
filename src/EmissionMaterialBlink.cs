/*
 * Blinks emissive materials and switches on lights. While the component is enabled, MainFlick
 * alternates mainMat's emission between mainColor and black. Each Perform call starts a Flicker
 * loop that keeps darkening one random entry of Materials and restoring its color from MatColors,
 * and it turns on every light in Lights.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EmissionMaterialBlink : UsableBehaviors
{
    [SerializeField]
    private Material mainMat;

    [SerializeField]
    private Color mainColor;

    private Color lastMainColor;

    [SerializeField]
    private List<Light> Lights;

    /// <summary>
    /// Read by index alongside Materials, so each color must sit at the same position as its
    /// material.
    /// </summary>
    [SerializeField]
    private List<Color> MatColors;

    [SerializeField]
    private List<Material> Materials;

    [SerializeField]
    private float blackTime = 1.0f; // секунды затемнения

    [SerializeField]
    private float periodTime = 1.0f; // секунды между затемнениями

    private Color lastColor;

    private Sound mSound;
    private IEnumerator p_MainFlick;

    Dictionary<string, Color> defColors = new Dictionary<string, Color>();

    void Start()
    {
        // SetColor changes the material asset itself, so every renderer sharing one of these
        // materials goes dark together.
        for (int i = 0; i < Materials.Count; i++)
        {
            Materials[i].SetColor("_EmissionColor", Color.black);
        }
    }

    void OnEnable()
    {
        // A fresh enumerator on each enable restarts the blink from the mainColor phase, and
        // storing it lets OnDisable stop exactly that loop.
        p_MainFlick = MainFlick();
        StartCoroutine(p_MainFlick);
    }

    void OnDisable()
    {
        StopCoroutine(p_MainFlick);
    }

    public override void Perform(ObjectModel sender)
    {
        // Flicker never ends and is not stored, so each Perform call adds another loop running
        // alongside the earlier ones.
        StartCoroutine(Flicker());
        StartLight();
    }

    /// <summary>
    /// Waits a second, hides the first child of the GUI canvas, waits another second, then shows
    /// the end screen.
    /// </summary>
    IEnumerator EpicEnding()
    {
        yield return new WaitForSeconds(1f);
        GUICanvasSoul.Instance.transform.GetChild(0).gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
        GUICanvasSoul.Instance.InstEndScreen();
    }

    void StartLight()
    {
        for (int i = 0; i < Lights.Count; i++)
        {
            // Lights with an Animation play it, and the rest jump straight to intensity 1.
            Animation a = Lights[i].GetComponent<Animation>();
            if (a)
            {
                a.Play();
            }
            else
            {
                Lights[i].intensity = 1;
            }
        }
    }

    IEnumerator Flicker()
    {
        while (true)
        {
            int randomMat = Random.Range(0, Materials.Count);
            Materials[randomMat].SetColor("_EmissionColor", Color.black);

            yield return new WaitForSeconds(blackTime);

            Materials[randomMat].SetColor("_EmissionColor", MatColors[randomMat]);

            yield return new WaitForSeconds(periodTime);
        }
    }
    IEnumerator MainFlick()
    {
        while (true)
        {
            mainMat.SetColor("_EmissionColor", mainColor);

            yield return new WaitForSeconds(periodTime);

            mainMat.SetColor("_EmissionColor", Color.black);

            yield return new WaitForSeconds(blackTime);
        }
    }
}
