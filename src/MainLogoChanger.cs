/*
 * Runs the startup screen. It loads the audio assets asynchronously, starts loading the main menu
 * scene with activation held back, and fades a black overlay out over about a second. It then
 * activates the scene once load progress reports 0.9. Start publishes the instance in inst and
 * keeps the object across scene loads, so FadeOut can be used later to go to black, hide the logos
 * and text, fade back and invoke a callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainLogoChanger : MonoBehaviour
{

    [SerializeField]
    private Image obverel, jalnoro, black;

    [SerializeField]
    private Text text;

    /// <summary>
    /// Assigned in textScreenAppear and read by the wait loops in textScreenAppear and
    /// StartFadeLogo; those loops need it to be set first.
    /// </summary>
    AsyncOperation ao;

    private void Awake()
    {

    }

    public static MainLogoChanger inst;

    // Use this for initialization
    void Start()
    {
        inst = this;
        StartCoroutine(textScreenAppear());

        DontDestroyOnLoad(gameObject);
    }

    IEnumerator textScreenAppear()
    {
        ResourceRequest requestAudios = Resources.LoadAsync<AudioAssets>("Data/Audios");
        yield return requestAudios;

        ao = SceneManager.LoadSceneAsync(Scenes.MainMenu);
        // While activation is disallowed, Unity holds progress at 0.9, which is the value the wait
        // loops below watch for.
        ao.allowSceneActivation = false;
        
        // The asset can be read here because the request above has already completed.
        AudioAssets.instance = (AudioAssets)requestAudios.asset;
        float time = 0;
        Color tmpc = Color.black;

        // Alpha falls from 1 as deltaTime accumulates and can end slightly below zero, so it is
        // set to exactly 0 after the loop.
        while(time < 1)
        {
            time += Time.deltaTime;
            tmpc.a = 1 - time;

            black.color = tmpc;
            yield return YieldContainer.EndOfFrame;
        }
        tmpc.a = 0;
        black.color = tmpc;

        while(ao.progress != 0.9f)
        {
            yield return YieldContainer.EndOfFrame;
        }
        ao.allowSceneActivation = true;
        yield return null;
    }

    public delegate void SimpleDelegate();

    public void FadeOut(SimpleDelegate simple)
    {
        StartCoroutine(textScreenDisappear(simple));
    }

    IEnumerator textScreenDisappear(SimpleDelegate simple)
    {
        float time = 0;
        Color tmpc = Color.black;

        // The do-while runs at least once and ends with alpha just above 1, fully black, before
        // the logos and text are hidden.
        do
        {
            time += Time.deltaTime;
            tmpc.a = time;

            black.color = tmpc;
            yield return YieldContainer.EndOfFrame;
        }
        while(time <= 1);

        black.color = tmpc;
        text.gameObject.SetActive(false);
        jalnoro.gameObject.SetActive(false);
        obverel.gameObject.SetActive(false);

        // The fade back starts from the alpha actually reached and stops once it drops below zero,
        // then calls simple, which must not be null.
        time = tmpc.a;
        do
        {
            time -= Time.deltaTime;
            tmpc.a = time;

            black.color = tmpc;
            yield return YieldContainer.EndOfFrame;
        }
        while(time >= 0);

        simple();

    }

    /// <summary>
    /// Fades the given logo in and out. The first pass chains a second pass on obverel, which then
    /// fades to black and activates the loaded scene.
    /// </summary>
    IEnumerator StartFadeLogo(Image image, bool go = false)
    {
        // Alpha starts at 0. After a one-second wait the image fades in over about a second, holds
        // for another second, then fades out.
        float time = 0;
        Color tmpc = Color.white;
        tmpc.a = time;

        yield return YieldContainer.Get(1f);

        while(time < 1)
        {
            time += Time.deltaTime;
            tmpc.a = time;
            image.color = tmpc;
            yield return YieldContainer.EndOfFrame;
        }
        yield return YieldContainer.Get(1f);
        while(time > 0)
        {
            time -= Time.deltaTime;
            tmpc.a = time;
            image.color = tmpc;
            yield return YieldContainer.EndOfFrame;
        }
        // Only the pass started with go set fades to black and activates the scene; the other pass
        // starts one with go set on obverel.
        if(go)
        {
            time = 0;
            tmpc = Color.black;
            while(time < 1)
            {
                time += Time.deltaTime;
                tmpc.a = time;

                black.color = tmpc;
                yield return YieldContainer.EndOfFrame;
            }
            while(ao.progress != 0.9f)
            {
                yield return YieldContainer.EndOfFrame;
            }
            ao.allowSceneActivation = true;
            yield break;
        }
        else
            StartCoroutine(StartFadeLogo(obverel, true));
    }

}
