using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loading screen (prefab Resources "Prefabs/UI/LoadingCanvas"). It survives the scene change it
/// starts, shows the load progress, calls loadDelegate once the scene is loaded and then removes
/// itself.
/// </summary>
public class LoadingController : MonoBehaviour
{
    public delegate void LoadDelegate();

    public LoadDelegate loadDelegate;

    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Image progressBar;

    private float fadeSpeed = 2f;

    /// <summary>
    /// With fadeIn the screen fades in before the load starts; otherwise it shows at once.
    /// </summary>
    public void SetLoadingScene(string scene, bool fadeIn = true)
    {
        DontDestroyOnLoad(gameObject);
        StartCoroutine(Loading(scene, fadeIn));
    }

    private IEnumerator Loading(string scene, bool fadeIn)
    {
        // Real time, so a paused game (time scale 0) still fades.
        canvasGroup.alpha = fadeIn ? 0f : 1f;
        while (canvasGroup.alpha < 1f)
        {
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, 1f, Time.unscaledDeltaTime * fadeSpeed);
            yield return null;
        }

        AsyncOperation operation = SceneManager.LoadSceneAsync(scene);
        while (!operation.isDone)
        {
            progressBar.fillAmount = operation.progress;
            yield return null;
        }
        progressBar.fillAmount = 1f;

        if (loadDelegate != null)
        {
            loadDelegate();
        }
        Destroy(gameObject);
    }
}
