/*
 * Shows a timed warning text when the local player's warmth or satiety drops below 50% or 25%.
 * Handlers on both stats track which band each stat is in and its previous value. As a result,
 * each warning fires once per fall into a band and rearms only after the stat rises back above 50.
 * A new warning cancels the one on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CriticalStateManager : MonoBehaviour
{
    private Text myText;

    private string coldText;
    private string hungerText;

    private Color colorOrange;
    private Color colorRed;

    private int hungerState = 0; // 0 - free, 1 - 50%, 2 - 25%, 3 - 0%
    private int coldState = 0;

    /// <summary>
    /// Previous values start at zero, so the first change never triggers a warning.
    /// </summary>
    private float hungerPrev;
    private float coldPrev;

    private void Start()
    {
        myText = GetComponent<Text>();

        coldText = LocalizationSystem.GetInstance().GetText("Warm").ToUpper();
        hungerText = LocalizationSystem.GetInstance().GetText("Satiety").ToUpper();

        colorOrange = ColorSystem.GetInstance().GetColor("orange");
        colorRed = ColorSystem.GetInstance().GetColor("red");

        GUICanvasSoul.Instance.player.warm.onChange += this.ColdStatChange;
        GUICanvasSoul.Instance.player.satiety.onChange += this.HungerStatChange;
    }

    private void ColdStatChange(Stat _cold)
    {
        if (_cold.value > 50f)
            coldState = 0;
        else if (_cold.value <= 50 && _cold.value > 25)
        {
            // Warns only when the value is falling and entering this band: going from 60 to 48
            // shows "< 50%" once, and later drops to 40 stay silent.
            if (coldState != 1 && coldPrev > _cold.value)
            {
                coldState = 1;
                CriticalCold(50);
            }

        }
        else if (_cold.value <= 25 && _cold.value > 0)
        {
            if (coldState != 2 && coldPrev > _cold.value)
            {
                coldState = 2;
                CriticalCold(25);
            }

        }
        else if (_cold.value <= 0)
            coldState = 3;

        coldPrev = _cold.value;
    }

    private void HungerStatChange(Stat _hunger)
    {
        if (_hunger.value > 50f)
            hungerState = 0;
        else if (_hunger.value <= 50 && _hunger.value > 25)
        {
            if (hungerState != 1 && hungerPrev > _hunger.value)
            {
                hungerState = 1;
                CriticalHunger(50);
            }

        }
        else if (_hunger.value <= 25 && _hunger.value > 0)
        {
            if (hungerState != 2 && hungerPrev > _hunger.value)
            {
                hungerState = 2;
                CriticalHunger(25);
            }

        }
        else if (_hunger.value <= 0)
            hungerState = 3;

        hungerPrev = _hunger.value;
    }

    public void CriticalCold(int _percent)
    {
        // Stopping every coroutine cancels the hide timer of any warning already shown, so the new
        // text stays for the full 4 s.
        StopAllCoroutines();
        StartCoroutine(ShowingCriticalState(0, _percent));
    }

    public void CriticalHunger(int _percent)
    {
        StopAllCoroutines();
        StartCoroutine(ShowingCriticalState(1, _percent));
    }

    private IEnumerator ShowingCriticalState(int _type, int _percent)
    {
        // Only the 25 warning, or anything lower, is red; the 50 warning is orange.
        if (_percent > 25)
            myText.color = colorOrange;
        else
            myText.color = colorRed;

        if (_type == 0)
            myText.text = coldText + " < " + _percent.ToString() + "%";
        else
            myText.text = hungerText + " < " + _percent.ToString() + "%";

        myText.enabled = true;

        yield return YieldContainer.Get(4f);

        myText.enabled = false;
    }

    private void OnDestroy()
    {
        GUICanvasSoul.Instance.player.warm.onChange -= this.ColdStatChange;
        GUICanvasSoul.Instance.player.satiety.onChange -= this.HungerStatChange;
    }
}
