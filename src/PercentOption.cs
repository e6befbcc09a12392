/*
 * Base for settings from 0 to 1, such as volumes. Values step by tenths and are saved as a float
 * under the constructor's key, defaulting to 1 when nothing is saved.
 */
using UnityEngine;

public abstract class PercentOption : Option
{
    private readonly string saveKey;

    private float selected;

    private const float STEP = 0.1f;

    public PercentOption(string saveKey)
    {
        this.saveKey = saveKey;
        // A second Load, because the one in Option's constructor ran while saveKey was still null.
        Load();
    }

    public float Selected
    {
        get
        {
            return selected;
        }
        set
        {
            // Clamping comes first: Increase at 1.0 yields 1.1, which clamps back to 1, equals the
            // old value, and fires no event.
            value = Mathf.Clamp01(value);

            if (value == selected)
            {
                return;
            }

            selected = value;

            UpdateValue();
        }
    }

    // Rounded to tenths, so repeated steps don't gather float error (0.8, not 0.79999995).
    public override void Increase()
    {
        Selected = Mathf.Round((Selected + STEP) * 10f) / 10f;
    }

    public override void Decrease()
    {
        Selected = Mathf.Round((Selected - STEP) * 10f) / 10f;
    }

    private float lastSaved = -1f;
    public abstract float GetNativeValue();

    public override void Apply()
    {
        if (Selected == lastSaved)
        {
            return;
        }

        PlayerPrefs.SetFloat(saveKey, selected);
        PlayerPrefs.Save();
        lastSaved = Selected;
    }

    public override void Load()
    {
        Selected = !PlayerPrefs.HasKey(saveKey) ? 1f : PlayerPrefs.GetFloat(saveKey);
        lastSaved = Selected;
    }
}
