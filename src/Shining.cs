/*
 * Gives a renderer's materials a pulsing rim glow and can put the original look back. The first
 * enable swaps every material not named in `ignore` to the rim-light shader and records each
 * material's color and shader. Each enable starts a coroutine that keeps changing `_RimPower` on
 * the swapped materials. `SetDefault` stops that coroutine and restores the recorded colors and
 * shaders by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shining : MonoBehaviour
{
    /// <summary>
    /// Material base names to leave unchanged; each is matched against the instanced name with "
    /// (Instance)" appended.
    /// </summary>
    public string[] ignore = {"TerminalRed"};
    Renderer rend;
    /// <summary>
    /// Only the materials that got the rim shader; `Shine` animates these.
    /// </summary>
    List<Material> materials;
    Shader rimLight;
    Coroutine shineRoutine;

    /// <summary>
    /// Rim color written to `_RimColor` on each swapped material.
    /// </summary>
    public Color color = new Color(0.90588236069679260f, 0.650980412960052490f, 0.24705882370471954f, 0);
    public float frequency = 1f;
    public float brightness = 6.5f;

    /// <summary>
    /// Both arrays are indexed like `rend.materials`, which `SetDefault` relies on.
    /// </summary>
    Shader[] defaultShaders;
    Color[] defaultColors;

    private void SetRimShader()
    {
        // Runs once per component: `OnEnable` calls it only while `rend` is still null.
        materials = new List<Material>();
        rend = GetComponent<Renderer>();
        defaultColors = new Color[rend.materials.Length];
        defaultShaders = new Shader[rend.materials.Length];
        rimLight = Resources.Load<Shader>("Shader/RimLightShader");
        for (int i = 0; i < rend.materials.Length; i++)
        {
            // Defaults are saved before any shader swap, so they hold the renderer's starting
            // state.
            defaultColors[i] = rend.materials[i].color;
            defaultShaders[i] = rend.materials[i].shader;
        }
        foreach (Material mat in rend.materials)
        {
            bool shouldPass = false;
            for (int i = 0; i < ignore.Length; i++)
            {
                string material = ignore[i] + " (Instance)";
                if (mat.name == material)
                    shouldPass = true;
            }
            if (!shouldPass)
            {
                mat.shader = rimLight;
                mat.SetColor("_RimColor", color);
                // 2000 is Unity's Geometry render queue.
                mat.renderQueue = 2000;
                materials.Add(mat);
            }
        }
    }

    private void OnEnable()
    {
        if (rend == null)
            SetRimShader();
        shineRoutine = StartCoroutine(Shine());
    }

    private void OnDisable()
    {
        if (shineRoutine != null)
            StopCoroutine(shineRoutine);
    }

    /// <summary>
    /// Each step updates one material and then waits a fixed step, so with N materials each one is
    /// refreshed once every N fixed steps.
    /// </summary>
    IEnumerator Shine()
    {
        // Stops at once when every material was ignored.
        if (materials.Count == 0)
            yield break;
        while (true)
        {
            foreach (Material mat in materials)
            {
                // Sine in [-1, 1] gives brightness ± (10 − brightness); with 6.5 that is 3 to 10,
                // one cycle every 2π/frequency seconds.
                float rimPower = (Mathf.Sin(Time.time * frequency) * (10 - brightness)) + brightness;
                mat.SetFloat("_RimPower", rimPower);
                yield return YieldContainer.FixedUpdate;
            }
        }
    }

    public void SetDefault()
    {
        if (shineRoutine != null)
            StopCoroutine(shineRoutine);
        // Restores every material slot, ignored ones included, from the arrays taken in
        // `SetRimShader`.
        for (int i = 0; i < rend.materials.Length; i++)
        {
            rend.materials[i].color = defaultColors[i];
            rend.materials[i].shader = defaultShaders[i];
        }
    }
}
