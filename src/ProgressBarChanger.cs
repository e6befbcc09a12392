/*
 * Stat bar that scales a rect's width to stat / max: Changed stores the target fraction, and
 * Update eases the shown fraction toward it.
 */
using UnityEngine;

public class ProgressBarChanger : StatListener
{
    public ProgressBarChanger () { sizeDelta = Vector2.zero; }

    public RectTransform slideTransform;

    public float percent;
    public float currentPercent;

    public bool isPlayer;

    float maxWidth;
    float minWidth;
    Vector2 sizeDelta;

	protected override void Changed(Stat stat)
	{
		percent = stat.value / statMax.value;
	}

	protected override void Start ()
	{
        if (isPlayer)
        {
            actor = GUICanvasSoul.Instance.player;
        }

        if (slideTransform == null)
        {
            slideTransform = GetComponent<RectTransform>();
        }
		sizeDelta = slideTransform.sizeDelta;
        // The rect's width at Start is taken as the full-bar width, before any Update shrinks it.
        maxWidth = sizeDelta.x;
        
        base.Start();

        currentPercent = stat.value / statMax.value;
	}

    void Update()
    {
        // Each step is four times the remaining gap per second, an exponential approach: a gap of
        // 0.5 at 0.02 s per frame moves 0.04.
        currentPercent = Mathf.MoveTowards(currentPercent, percent, Mathf.Abs(percent - currentPercent) * Time.deltaTime * 4);
        sizeDelta.x = maxWidth * currentPercent;
        slideTransform.sizeDelta = sizeDelta;
    }
}
