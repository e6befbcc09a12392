/*
 * A camera window with a single button. The first press screenshots into finalPhoto, adds a
 * PhotoMemory quest item, starts a white flash, turns the button into OK, and sets the terminal to
 * non-active before performing it; the second press closes the window. SetData must run before the
 * first press, because the terminal is always used. Closing stops the flash, clears
 * WorldSync.isPolyOpened and destroys the window, and OnDestroy unsubscribes and frees the photo
 * texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TheDoorLOWPOLYROID : MonoBehaviour
{
    GUICanvasSoul canvassoul;
    public RawImage screenshotView;
    public RawImage finalPhoto;
    public Image whiteFlash;
    public Text infoText;
    public Text buttonText;
    public Button pictureButton;

    Coroutine whiteFlashCoroutine;
    bool pictureTaken = false;
    Texture2D photoTexture;
    ScreenCapture screenCapture;
    Terminal terminal;

    public string myID = "lowpolyroid";

    public void SetData(ScreenCapture _screenCapture, Terminal _terminal)
    {
        screenCapture = _screenCapture;
        terminal = _terminal;
    }

    void Start()
    {
        canvassoul = GUICanvasSoul.Instance;
        canvassoul.closeWindowEvent += CloseWindow;
    }

    public void TakePicture()
    {
        if (!pictureTaken)
        {
            BackgroundSound.instance.PlaySound("Polaroid", 0f);

            if (screenCapture != null)
            {
                byte[] bytesPng = screenCapture.ScreenShot();

                // LoadImage resizes the texture to the decoded image, so the size given here is
                // replaced.
                Texture2D TexJpg = new Texture2D(1167, 1269);
                TexJpg.LoadImage(bytesPng);
                finalPhoto.texture = TexJpg;
                photoTexture = TexJpg;
            }

            QuestSystem.GetInstance().AddQuestItem(new Item("PhotoMemory", 1));

            screenshotView.enabled = false;
            finalPhoto.enabled = true;
            whiteFlashCoroutine = StartCoroutine(WhiteFlash());
            infoText.enabled = true;
            buttonText.text = "Simple:OK".T().ToUpper();
            pictureTaken = true;

            SteamAchievements.TakePhoto = true;
            terminal.State = TerminalState.NonActive;
            terminal.Perform(true);
        }
        else
            CloseWindowButton();
    }

    private IEnumerator WhiteFlash()
    {
        whiteFlash.color = Color.white;
        while (whiteFlash.color.a > 0)
        {
            // Alpha falls by 0.25 per second, so the flash fades from full white to clear in four
            // seconds.
            whiteFlash.color = new Color(1, 1, 1, Mathf.MoveTowards(whiteFlash.color.a, 0, Time.deltaTime * 0.25f));
            yield return YieldContainer.EndOfFrame;
        }
        // Cleared at the end so CloseWindow does not stop a coroutine that has already finished.
        whiteFlashCoroutine = null;
    }

    public void CloseWindowButton()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0);
        canvassoul.CloseWindow(myID);
    }

    public void CloseWindow(string _id)
    {
        if (_id == myID)
        {
            if (whiteFlashCoroutine != null)
                StopCoroutine(whiteFlashCoroutine);

            WorldSync.isPolyOpened = false;
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        canvassoul.closeWindowEvent -= CloseWindow;
        // The photo texture created in TakePicture belongs to this window and is freed along with
        // it.
        if (photoTexture != null) Destroy(photoTexture);
    }
}
