/*
 * Debug frame counter: Update counts frames, and once per second a coroutine shows that count (red
 * below 30, yellow below 50, green otherwise), stores it in the static currentFps and resets it to
 * zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FPSShow : MonoBehaviour {

    private Text fpsText;
    private int fpsCounter = 0;
    public static int currentFps = 0;

	void Start ()
    {
        // Outside the editor and debug builds the component is disabled, so Update stops counting,
        // while the coroutine keeps running and blanks the text every second.
        this.enabled = Application.isEditor || Debug.isDebugBuild;
        fpsText = GetComponent<Text>();
        StartCoroutine(FPSRefresher());
    }

    IEnumerator FPSRefresher()
    {
        while (true)
        {
            if (!this.enabled)
                fpsText.text = string.Empty;

            else
            {
                if(fpsCounter < 30)
                {
                    fpsText.color = Color.red;
                }
                else if (fpsCounter < 50)
                {
                fpsText.color = Color.yellow;
                }
                    else
                { fpsText.color = Color.green;
                }
                currentFps = fpsCounter;
                fpsText.text = fpsCounter.ToString();
                fpsCounter = 0;
            }

            yield return new WaitForSeconds(1);
        }
    }

    void Update()
    {
        fpsCounter++;
    }
}
