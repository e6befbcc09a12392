/*
 * Fades a canvas group in, then silences every AudioSource in the scene and plays background track
 * 0 until Escape is held. After that it stops the music, unloads the InitializeScene databases,
 * shuts that singleton down and switches to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AlphaChanger : MonoBehaviour
{
    [SerializeField]
    private Image blackImage, logoImage;
    CanvasGroup group;
    // Use this for initialization
    void Start()
    {
        group = GetComponent<CanvasGroup>();
        StartCoroutine(ChangeAlpha());
    }

    IEnumerator ChangeAlpha()
    {
        Color tmpC = Color.white;
        while (true)
        {
            // Each frame moves alpha deltaTime*1.2 of the way to 1, so 0 becomes 0.0192 on a 0.016
            // s frame; the steps shrink as it nears 1, so the check below snaps it to 1 once it
            // passes 0.9.
            group.alpha = Mathf.Lerp(group.alpha, 1, Time.deltaTime * 1.2f);
            if (group.alpha > 0.9f)
            {
                group.alpha = 1;
                break;
            }
            yield return new WaitForEndOfFrame();
        }


        AudioSource[] allSources = FindObjectsOfType<AudioSource>();
        foreach (AudioSource c in allSources)
        {
            c.enabled = false;
        }
        BackgroundMusic.Instance.SetSourceEnable(true);
        BackgroundMusic.Instance.PlayMusic(0);
        while (true)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                BackgroundMusic.Instance.StopMusic(false);
                break;
            }
            yield return YieldContainer.EndOfFrame;
        }

        Singleton<InitializeScene>.GetInstance().UnloadAllDataBases();
        Singleton<InitializeScene>.ShutDown();
        GUICanvasSoul.Instance.ChangeScene(Scenes.MainMenu, 0f);
    }


}
