/*
 * Death screen that fills its labels with translated text and the day count, plays a sound and
 * reports the death to analytics. After one second it shows the restart button. Restart fades to
 * black, waits buttonDelayTime, resurrects through the multiplayer transport or the local player,
 * then destroys the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeathMessage : MonoBehaviour
{
    public RectTransform labelRect;
    public RectTransform daysCountRect;
    public Text labelText;
    public Text daysCountText;
    public Text restartDescText;
    public Text restartText;

    private CanvasGroup myCanvasGroup;
    [SerializeField] GameObject RestartButtonObject;

    [SerializeField] float buttonDelayTime;
    private bool buttonPressed;

    bool showing = false;

    const float showRestartButtonDelay = 1;

    void Awake()
    {
        // Registers itself on the game interface so other code can reach it; OnDestroy clears the
        // reference again.
        GUICanvasSoul.Instance.GameInterface.DeathMessage = this;
        myCanvasGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        showing = true;
        // DayCount is shown one-based, so a DayCount of 2 displays as day 3.
        int curDay = WeatherController.instance.GetComponent<DayNightControl>().DayCount + 1;

        labelText.text = StringExtention.T("Interface:youdied").ToUpper();
        daysCountText.text = StringExtention.T("Interface:deathdayscount").ToUpper() + " " + curDay.ToString();
        restartDescText.text = StringExtention.T("Interface:restartdesc");
        restartText.text = StringExtention.T("Interface:deathrestart").ToUpper();

        BackgroundSound.instance.PlaySound("Death");

        myCanvasGroup.alpha = 1;

        MainAnalytic.PlayerDied();

        StartCoroutine(ShowRestartButton());
    }

    private IEnumerator ShowRestartButton()
    {
        // The restart button stays hidden until showRestartButtonDelay, one second, has passed.
        yield return new WaitForSeconds(showRestartButtonDelay);
        RestartButtonObject.SetActive(true);
    }


    public void RestartButton()
    {
        // Repeat presses are ignored while the restart coroutine is already waiting, so it cannot
        // start twice.
        if (buttonPressed)
        {
            return;
        }

        GUICanvasSoul.Instance.toBlack();
        buttonPressed = true;
        BackgroundSound.instance.PlaySound("MouseClick");

        StartCoroutine(RestartButtonDelay());
    }

    private IEnumerator RestartButtonDelay()
    {
        yield return new WaitForSeconds(buttonDelayTime);

        // With a multiplayer manager the resurrection is requested through the transport command.
        // Otherwise the local player is resurrected directly. Both paths call Ressurection on the
        // canvas and destroy this screen.
        if (MultiplayerManager.instance)
        {
            MultiplayerManager.instance.localTransport.CallCmd_SetResurrect();
            GUICanvasSoul.Instance.Ressurection();
            Destroy(gameObject);
        }
        else
        {
            GUICanvasSoul.Instance.Ressurection();
            Player.local.Resurrect();
            Destroy(gameObject);
        }
    }

    public void Hide()
    {
        myCanvasGroup.alpha = 0;
        // The chained assignment sets showing, blocksRaycasts and interactable to false in one
        // statement.
        showing = myCanvasGroup.blocksRaycasts = myCanvasGroup.interactable = false;
    }
    public void Show()
    {
        myCanvasGroup.alpha = 1;
        showing = myCanvasGroup.blocksRaycasts = myCanvasGroup.interactable = true;
    }

    void OnDestroy()
    {
        GUICanvasSoul.Instance.GameInterface.DeathMessage = null;
    }
}
