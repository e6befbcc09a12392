/*
 * Stat bar that stays hidden and appears only after a stat change. Changed restarts ShowTimer,
 * which sets show true for showTime seconds and then false. Each assignment to show restarts
 * AlphaChanger, which fades all child Images in or out. When fully faded out, the images' objects
 * are deactivated and the listed scripts are disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarTransparentChanger : ProgressBarChanger
{
    private Image[] images;
	
	public MonoBehaviour[] disablingScripts;

    private bool mShow;

    public bool show
    {
        set
        {
            mShow = value;
            // The stop-and-start pair keeps a single fade running; stopping by name works because
            // the coroutine is also started by name.
            StopCoroutine("AlphaChanger");
            StartCoroutine("AlphaChanger");
        }
        get { return mShow; }
    }

    public float showTime = 1f;
    public float alphaSpeed = 1f;

    protected override void Start()
    {
        images = GetComponentsInChildren<Image>();

        base.Start();

        // Images are gathered before base.Start and hidden right after it, so the bar starts
        // invisible.
        SetActive(false);
    }

	protected override void Changed(Stat stat)
    {
		// Changes that arrive while this object is inactive are ignored entirely, including the
		// target fraction.
		if (gameObject.activeSelf)
		{
			base.Changed(stat);

			StopCoroutine("ShowTimer");
			StartCoroutine("ShowTimer");
		}
    }

	IEnumerator ShowTimer()
	{
		show = true;
		yield return new WaitForSeconds(showTime);
		show = false;
	}

    IEnumerator AlphaChanger()
    {
        if (images.Length > 0)
        {
            if (show)
            {
                SetActive(true);
            }

            float alpha = images[0].color.a;
            do
            {
                // Clamp01 makes exactly 1 or 0 reachable, which ends the loop; with alphaSpeed 1,
                // a full fade takes about one second.
                alpha = Mathf.Clamp01(alpha + (show ? 1 : -1) * alphaSpeed * Time.deltaTime);

                foreach (Image img in images)
                {
                    Color tmpColor = img.color;
                    tmpColor.a = alpha;
                    img.color = tmpColor;
                }

                yield return new WaitForEndOfFrame();
            } while (show ? (alpha != 1) : (alpha != 0));

            if (!show)
            {
                SetActive(false);
            }
        }
    }

    void SetActive(bool active)
    {
        foreach (Image img in images)
        {
            img.gameObject.SetActive(active);
        }

        foreach (MonoBehaviour script in disablingScripts)
        {
            script.enabled = active;
        }
    }
}
