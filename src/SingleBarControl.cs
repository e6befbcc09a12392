/*
 * Drives a progress bar whose width is a fraction of its background's width. It can ease toward
 * that width and pulse its colour while flashing. Update must be called every frame for both
 * effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleBarControl
{
    private const float BAR_SMOOTH_SPEED = 100f;

    public readonly Image Image;
    public readonly RectTransform BarRecr;
    public readonly RectTransform BgRect;
    public readonly Color PrimeColor;

    public bool Flashing { get; private set; }
    private Color FlashingColor;
    
    private float m_TargetSizeX;

    public SingleBarControl( RectTransform barRect, RectTransform bgRect, Color primeColor)
    {
        BarRecr = barRect;
        BgRect = bgRect;
        Image = BarRecr.GetComponent<Image>();
        Image.color = primeColor;
        PrimeColor = primeColor;

        m_TargetSizeX = BgRect.sizeDelta.x;
    }

    public void StartFlashing(Color color)
    {
        FlashingColor = color;
        Flashing = true;
    }

    public void StopFlashing()
    {
        Image.color = PrimeColor;
        Flashing = false;
    }

    public void Update(float progress, float flashingSpeed, bool smooth)
    {
        float fixedProgress = progress * BgRect.sizeDelta.x;
        // Smoothing moves the width at most 100 units per second: with a 200-wide background,
        // progress 0.5 targets 100, and at 0.02 s per frame the width moves 2 units per call.
        m_TargetSizeX = smooth ?  Mathf.MoveTowards(m_TargetSizeX, fixedProgress, Time.deltaTime * BAR_SMOOTH_SPEED) : fixedProgress;
        BarRecr.sizeDelta = new Vector2(m_TargetSizeX, BarRecr.sizeDelta.y);

        if (Flashing)
            Image.color = Color.Lerp(PrimeColor, FlashingColor, Mathf.PingPong(Time.time * flashingSpeed, 1.0f));
    }
}
