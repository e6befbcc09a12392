/*
 * Floating text with an optional resource icon that drifts upward and fades over timeToLive
 * seconds, then destroys its own GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUpWorldUI : MonoBehaviour
{
    public Sprite[] resSprites;

    public RectTransform animatedRect;

    public Text myText;
    public Image myIcon;

    CanvasGroup myCanvasGroup;

    float timeToLive = 2f;

    void Awake()
    {
        myCanvasGroup = GetComponent<CanvasGroup>();
    }

    public void SetText(string _text, int _res, float _timeToLive)
    {
        myText.text = _text;
        timeToLive = _timeToLive;
        // -1 means no icon; any other value indexes resSprites.
        if (_res != -1)
        {
            myIcon.sprite = resSprites[_res];
            myIcon.gameObject.SetActive(true);
        }
    }

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(Showing());
	}

    IEnumerator Showing()
    {
        float a = 0;

        while (a < timeToLive)
        {
            // Each frame moves toward a point 10 units higher by the fraction a/(1.75·timeToLive),
            // which rises from 0 to about 0.57. With timeToLive 2 and a = 1, the text moves 10/3.5
            // ≈ 2.9 units and alpha loses about the same share of what remains.
            animatedRect.anchoredPosition = Vector2.Lerp(animatedRect.anchoredPosition, animatedRect.anchoredPosition + Vector2.up * 10f, a/(timeToLive * 1.75f));
            a += Time.deltaTime;

            myCanvasGroup.alpha = Mathf.Lerp(myCanvasGroup.alpha, 0, a/(timeToLive * 1.75f));

            yield return YieldContainer.EndOfFrame;
        }

        Destroy(gameObject);
    }
}
