/*
 * Plays the main-menu intro. Logo sprites fade in and out one by one on an Image. Then a black
 * overlay fades out while the camera FOV eases back to its default and the menu CanvasGroup and
 * two logo SpriteRenderers fade in. Start picks the path: when MainLogoChanger.inst exists, it
 * hides the menu and waits for that object's FadeOut callback (defStart) to start the coroutine;
 * otherwise it only unblocks the overlay and starts sound. The Profile singleton's loaded flag
 * gates the sequence, and showLogoSec sets it at the end so later runs go straight to the final
 * steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuLogo : MonoBehaviour {
    [SerializeField] private MainMenuCanvasSoul canvasSoul;
    [SerializeField] private Sprite[] logoSprite;
    [SerializeField] private Image logoImage;
    [SerializeField] private Image blackImage;
    [SerializeField] private SpriteRenderer logo1;
    [SerializeField] private SpriteRenderer logo2;

    [SerializeField] private float firstWaitTime = 1;

    [SerializeField] private float unfadeTime = 1;
    [SerializeField] private float stayTime = 1;
    [SerializeField] private float fadeTime = 1;
    [SerializeField] private float afterWaitTime = 1;

    [SerializeField] private float fadeBlack = 1;
    [SerializeField] private float cameraFov = 90;
    /// <summary>
    /// Camera FOV read before it is replaced by cameraFov; the black fade eases back to this value.
    /// </summary>
    private float defCameraFOV;

    /// <summary>
    /// Assigned only in Start's changer branch or in StartMore. showLogoSec's black fade writes its
    /// alpha, so one of them must run before the full sequence.
    /// </summary>
    private CanvasGroup mmGroup;

    /// <summary>
    /// Starting alpha of the black overlay, and the value its fade lerps down from.
    /// </summary>
    [SerializeField] private float blackAlphaLimit = 0.6f;

    /// <summary>
    /// The first sprite is set but fully transparent, so no logo shows before the fade-in.
    /// </summary>
    private void Awake() {
        logoImage.sprite = logoSprite[0];
        logoImage.color = new Color(1, 1, 1, 0);
    }

    private void Start() {
        // Unity's implicit bool on an object is true only when it is assigned and not destroyed.
        if (MainLogoChanger.inst) {
            mmGroup = MainMenuCanvasSoul.Instance.GetComponent<CanvasGroup>();
            mmGroup.alpha = 0;
            mmGroup.interactable = false;
            var tmpColor = Color.white;
            tmpColor.a = 0;
            logo1.color = tmpColor;
            logo2.color = tmpColor;
            tmpColor = Color.black;
            tmpColor.a = blackAlphaLimit;
            blackImage.color = tmpColor;
            defCameraFOV = Camera.main.fieldOfView;
            Camera.main.fieldOfView = cameraFov;
            // The sequence begins only when FadeOut invokes defStart.
            MainLogoChanger.inst.FadeOut(defStart);
        }
        else {
            // With no intro to play, the overlay stops catching clicks.
            blackImage.raycastTarget = false; 
            canvasSoul.ActivateSound();
        }
    }

    private void defStart() {
        // The changer object is destroyed before the logo sequence starts.
        Destroy(MainLogoChanger.inst.gameObject);
        Starting();
    }

    /// <summary>
    /// Repeats Start's setup after stopping sound, and clears Profile.loaded so showLogoSec replays
    /// the whole intro rather than skipping it.
    /// </summary>
    [ContextMenu("Starting")]
    private void StartMore() {
        canvasSoul.StopSound();
        mmGroup = MainMenuCanvasSoul.Instance.GetComponent<CanvasGroup>();
        mmGroup.alpha = 0;
        mmGroup.interactable = false;
        var tmpColor = Color.white;
        tmpColor.a = 0;
        logo1.color = tmpColor;
        logo2.color = tmpColor;
        tmpColor = Color.black;
        tmpColor.a = blackAlphaLimit;
        blackImage.color = tmpColor;
        defCameraFOV = Camera.main.fieldOfView;
        Camera.main.fieldOfView = cameraFov;
        
        Singleton<Profile>.GetInstance ().loaded = false;
        Starting();
    }

    private void Starting() {
        StartCoroutine(showLogoSec());
    }

    private IEnumerator showLogoSec() {
        // When loaded is already true, every fade is skipped and only the final unblock, sound and
        // flag steps run.
        if (!Singleton<Profile>.GetInstance().loaded) {
            // Works on a copy of the Image colour (alpha 0 after Awake) and writes it back each
            // frame.
            Color baseColor = logoImage.color;
            float time = 0;
            yield return YieldContainer.Get(firstWaitTime);
            canvasSoul.ActivateSound();
            // For each sprite: fade in over unfadeTime, hold stayTime, fade out over fadeTime,
            // wait afterWaitTime. An empty array goes straight to the black fade.
            for (int i = 0; i < logoSprite.Length; i++) {
                time = 0;
                logoImage.sprite = logoSprite[i];
                // Mathf.Lerp clamps t to 0..1, so alpha becomes exactly 1 once time reaches
                // unfadeTime and the != 1 test ends the loop. With unfadeTime 1 at 50 fps that
                // takes about 50 frames.
                while (baseColor.a != 1) {
                    time += Time.deltaTime;
                    baseColor.a = Mathf.Clamp01(Mathf.Lerp(0, 1, time / unfadeTime));
                    logoImage.color = baseColor;
                    yield return YieldContainer.EndOfFrame;
                }

                yield return YieldContainer.Get(stayTime);
                time = 0;
                // Same scheme in reverse: alpha reaches exactly 0 once time reaches fadeTime.
                while (baseColor.a != 0) {
                    time += Time.deltaTime;
                    baseColor.a = Mathf.Clamp01(Mathf.Lerp(1, 0, time / fadeTime));
                    logoImage.color = baseColor;
                    yield return YieldContainer.EndOfFrame;
                }

                yield return YieldContainer.Get(afterWaitTime);
            }

            time = 0;
            // From here baseColor tracks the black overlay, starting from blackAlphaLimit.
            baseColor = blackImage.color;
            blackImage.raycastTarget = false;
            var tmpLogoColor = Color.white;
            tmpLogoColor.a = 0;
            canvasSoul.ActivateSound();
            // One ratio, time / fadeBlack, drives all four fades. With fadeBlack 1 and time 0.5:
            // FOV is halfway between cameraFov and the default, overlay alpha is 0.3 for a limit
            // of 0.6, and menu and logo alpha are 0.5. The loop ends when overlay alpha hits 0, at
            // which point the others have reached their end values too.
            while (baseColor.a != 0) {
                time += Time.deltaTime;
                Camera.main.fieldOfView = Mathf.Lerp(cameraFov, defCameraFOV, time / fadeBlack);
                baseColor.a = Mathf.Clamp01(Mathf.Lerp(blackAlphaLimit, 0, time / fadeBlack));
                mmGroup.alpha = Mathf.Lerp(0, 1, time / fadeBlack);
                tmpLogoColor.a = Mathf.Lerp(0, 1, time / fadeBlack);
                logo1.color = tmpLogoColor;
                logo2.color = tmpLogoColor;
                blackImage.color = baseColor;
                yield return YieldContainer.EndOfFrame;
            }

            // The menu accepts input only after it has fully faded in.
            mmGroup.interactable = true;
        }

        // These steps run on both branches, so an intro that is skipped still unblocks the overlay
        // and starts sound.
        blackImage.raycastTarget = false;
        canvasSoul.ActivateSound();
        // Marks the intro as done for the rest of the session's Profile, so later calls skip it.
        Singleton<Profile>.GetInstance().loaded = true;
    }

    /// <summary>
    /// Same logo cycle as showLogoSec, but the black fade starts from full opacity and touches no
    /// camera, menu group or logo renderers, and sound starts only at the end.
    /// </summary>
    private IEnumerator showLogo() {
        if (!Singleton<Profile>.GetInstance().loaded) {
            Color baseColor = logoImage.color;
            float time = 0;
            yield return YieldContainer.Get(firstWaitTime);
            for (int i = 0; i < logoSprite.Length; i++) {
                time = 0;
                logoImage.sprite = logoSprite[i];
                while (baseColor.a != 1) {
                    time += Time.deltaTime;
                    baseColor.a = Mathf.Clamp01(Mathf.Lerp(0, 1, time / unfadeTime));
                    logoImage.color = baseColor;
                    yield return YieldContainer.EndOfFrame;
                }

                yield return YieldContainer.Get(stayTime);
                time = 0;
                while (baseColor.a != 0) {
                    time += Time.deltaTime;
                    baseColor.a = Mathf.Clamp01(Mathf.Lerp(1, 0, time / fadeTime));
                    logoImage.color = baseColor;
                    yield return YieldContainer.EndOfFrame;
                }

                yield return YieldContainer.Get(afterWaitTime);
            }

            time = 0;
            // The overlay is forced to opaque black, so blackAlphaLimit plays no part here.
            baseColor = Color.black;
            blackImage.raycastTarget = false;
            while (baseColor.a != 0) {
                time += Time.deltaTime;
                baseColor.a = Mathf.Clamp01(Mathf.Lerp(1, 0, time / fadeBlack));
                blackImage.color = baseColor;
                yield return YieldContainer.EndOfFrame;
            }
        }

        blackImage.raycastTarget = false;
        canvasSoul.ActivateSound();
        Singleton<Profile>.GetInstance().loaded = true;
    }
}
