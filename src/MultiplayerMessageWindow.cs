/*
 * Shows a modal popup over the multiplayer screen and drives what happens when it is dismissed.
 * Each Set method fills in the text, icon and button layout and records curType. Start blocks the
 * screen underneath, and the button handlers run an action chosen by curType and any
 * caller-supplied delegate, then call CloseWindow, which restores input and destroys the window.
 * Coroutines spin the icon, wait until all four region pings have arrived, or replace a stale
 * connecting message with a timeout window after 90 seconds. mpScreen must be assigned before
 * Start runs, because Start uses it without a null check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerMessageWindow : MonoBehaviour
{
    [HideInInspector]
    public MultiplayerScreen mpScreen;

    /// <summary>
    /// Decides what LeftButtonAction and OnCancel do. VersionIncorrect leaves it as None, so its OK
    /// button only runs leftButtonD and closes the window.
    /// </summary>
    public MultiplayerMessageWindowType curType;
    public delegate void KickDelegate();
    public delegate void ButtonPress();

    public enum MultiplayerMessageWindowType
    {
        None = 0,
        ConnectionLost = 1,
        Connecting = 2,
        Timeout = 3,
        Kicking = 4,
        Kicked = 5,
        Invited = 6,
        EnterPassword = 7,
        WrongPassword = 8,
        CreatingServer = 9,
        ConnectionError = 10
    }

    [SerializeField]
    Text mainText;
    [SerializeField]
    Text leftButtonText;
    [SerializeField]
    Text rightButtonText;

    [SerializeField]
    RectTransform mainTextRect;
    [SerializeField]
    RectTransform leftButtonRect;

    [SerializeField]
    GameObject mainIconObject;
    [SerializeField]
    GameObject passwordInputObject;
    [SerializeField]
    GameObject leftButtonObject;
    [SerializeField]
    GameObject rightButtonObject;
    [SerializeField]
    Image mainIcon;
    [SerializeField]
    Sprite iconConnecting;
    [SerializeField]
    Sprite iconPassword;
    [SerializeField]
    Sprite iconKick;

    [SerializeField]
    Button leftButton;

    /// <summary>
    /// Optional callbacks set by whoever opens the window. Each runs after the type-specific action
    /// and before CloseWindow, and OnCancel also runs leftButtonD.
    /// </summary>
    public ButtonPress leftButtonD = null;
    public ButtonPress rightButtonD = null;

    /// <summary>
    /// Set through SetKickDelegate. LeftButtonAction calls it with no null check when curType is
    /// Kicking.
    /// </summary>
    KickDelegate m_KickDelegate;

    /// <summary>
    /// Holds the last committed password text. Escape puts it back into the field, and the OK
    /// button passes it to Join.
    /// </summary>
    string passwordTemp = string.Empty;

    /// <summary>
    /// Disables the parent screen's raycasts and interaction and marks the main menu unavailable
    /// while the window exists. CloseWindow reverses all three settings.
    /// </summary>
    private void Start()
    {
        mpScreen.isMessage = true;

        mpScreen.thisCanvasGroup.blocksRaycasts = false;
        mpScreen.thisCanvasGroup.interactable = false;

        MainMenuCanvasSoul.Instance.Available = false;
    }

    public void VersionIncorrect()
    {
        curType = MultiplayerMessageWindowType.None;

        mainText.text = "MainMenu:Multiplayer:Message:VersionIncorrect".T().ToUpper();

        rightButtonObject.SetActive(false);
        // Centers the lone OK button horizontally once the right button is hidden, keeping its y
        // position. For example, an x of -120 becomes 0.
        leftButtonRect.anchoredPosition = new Vector2(0, leftButtonRect.anchoredPosition.y);
        leftButtonText.text = "Simple:OK".T().ToUpper();
    }

    public void SetConnectionLost()
    {
        curType = MultiplayerMessageWindowType.ConnectionLost;

        mainText.text = "MainMenu:Multiplayer:Message:ConnectionLost".T().ToUpper();

        rightButtonObject.SetActive(false);
        leftButtonRect.anchoredPosition = new Vector2(0, leftButtonRect.anchoredPosition.y);
        leftButtonText.text = "Simple:OK".T().ToUpper();
    }

    public void SetConnecting()
    {
        curType = MultiplayerMessageWindowType.Connecting;

        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();

        // Shrinks the window to 85% of its current height, so 200 becomes 170. The scale
        // multiplies the current size, so a second call would shrink the window again.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y * 0.85f);

        mainText.text = "MainMenu:Multiplayer:Message:Connecting".T().ToUpper();
        mainIconObject.SetActive(true);
        mainIcon.sprite = iconConnecting;

        StartCoroutine(IconRotator());

        leftButtonObject.SetActive(false);
        rightButtonObject.SetActive(false);
    }
    /// <summary>
    /// Rotates the icon clockwise at 240 degrees per second, scaled by frame time so the speed does
    /// not depend on frame rate. The loop stops once the window is inactive, and destroying the
    /// window also ends the coroutine.
    /// </summary>
    IEnumerator IconRotator()
    {
        RectTransform iconRect = mainIconObject.GetComponent<RectTransform>();
        do
        {
            iconRect.Rotate(0, 0, -240 * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        while (gameObject.activeInHierarchy);
    }

    public void StartWaitPing()
    {
        StartCoroutine(WaitPing());
    }
    private IEnumerator WaitPing()
    {
        Debug.Log("Mutiplayer message window WaitPing");
        MultiplayerManager mm = MultiplayerManager.instance;
        // Polls every frame until the US, EU, AP and AU ping flags are all set. There is no
        // timeout, so the window stays open until all four arrive.
        while (!(mm.isUsPing && mm.isEuPing && mm.isApPing && mm.isAuPing))
        {
            yield return null;
        }
        Debug.Log("Mutiplayer message window WaitPing done");
        mpScreen.CloseMessageWindow();
        MainMenuCanvasSoul.Instance.OpenMultiplayerScreen(null);
        if (mpScreen.ServerBrowser.isActiveAndEnabled)
        {
            mpScreen.ServerBrowser.CheckForServers();
        }
    }
    public void CreateSafeConnectinMessage()
    {
        StartCoroutine(SafeConnectingMessage());
    }
    /// <summary>
    /// Adds up frame time until 90 seconds have passed. If the window is closed sooner, Destroy
    /// stops this coroutine, so the timeout window only appears while this message is still open.
    /// </summary>
    IEnumerator SafeConnectingMessage()
    {
        float time = 0;

        while (time < 90f)
        {
            time += Time.deltaTime;
            yield return YieldContainer.EndOfFrame;
        }

        CloseWindow();

        // Opens a replacement timeout window whose OK button refreshes the server browser with
        // false.
        MultiplayerMessageWindow timeout = mpScreen.InstMessageWindow("timeout");
        timeout.leftButtonD = () =>
            {
                mpScreen.ServerBrowser.PressRefresh(false);
            };
    }

    public void SetTimeout()
    {
        curType = MultiplayerMessageWindowType.Timeout;

        mainText.text = "MainMenu:Multiplayer:Message:Timeout".T().ToUpper();

        rightButtonObject.SetActive(false);
        leftButtonRect.anchoredPosition = new Vector2(0, leftButtonRect.anchoredPosition.y);
        leftButtonText.text = "Simple:OK".T().ToUpper();
    }

    public void SetKickDelegate(KickDelegate kickDelegate)
    {
        m_KickDelegate = kickDelegate;
    }

    public void SetKicking(string _nickname)
    {
        curType = MultiplayerMessageWindowType.Kicking;

        // Builds the question from the localized prefix, a space, the upper-cased nickname and a
        // question mark.
        mainText.text = "MainMenu:Multiplayer:Message:Kicking".T().ToUpper() + " " + _nickname.ToUpper() + "?";

        leftButtonText.text = "Simple:Yes".T().ToUpper();
        rightButtonText.text = "Simple:No".T().ToUpper();
    }

    public void SetKicked()
    {
        curType = MultiplayerMessageWindowType.Kicked;

        mainText.text = "MainMenu:Multiplayer:Message:Kicked".T().ToUpper();

        rightButtonObject.SetActive(false);
        leftButtonRect.anchoredPosition = new Vector2(0, leftButtonRect.anchoredPosition.y);
        leftButtonText.text = "Simple:OK".T().ToUpper();
    }

    public void SetInvited()
    {
        curType = MultiplayerMessageWindowType.Invited;

        mainText.text = "MainMenu:Multiplayer:Message:Invited".T().ToUpper();
        // Sets the text box height to the text's preferred height so a long invitation is not
        // clipped.
        mainTextRect.sizeDelta = new Vector2(mainTextRect.sizeDelta.x, mainText.preferredHeight);

        leftButtonText.text = "MainMenu:Multiplayer:Message:Accept".T().ToUpper();
        rightButtonText.text = "MainMenu:Multiplayer:Message:Refuse".T().ToUpper();
    }

    public void SetEnterPassword()
    {
        curType = MultiplayerMessageWindowType.EnterPassword;

        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();

        // Enlarges the window to 1.3 times its height to make room for the icon and password
        // field, so 200 becomes 260.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y * 1.3f);

        mainText.text = "MainMenu:Multiplayer:Message:EnterPassword".T().ToUpper();
        mainIconObject.SetActive(true);
        mainIcon.sprite = iconPassword;

        passwordInputObject.SetActive(true);

        leftButtonText.text = "Simple:OK".T().ToUpper();

        // OK stays disabled until InputPassword receives non-empty text.
        leftButton.interactable = false;

        rightButtonText.text = "Simple:Cancel".T().ToUpper();

        // Focuses the field so the user can type right away without clicking it.
        passwordInputObject.GetComponent<InputField>().ActivateInputField();
    }
    public void OnSelect()
    {
        mpScreen.SelectInput();
    }
    public void OnDeselect()
    {
        mpScreen.DeselectInput();
    }
    /// <summary>
    /// Enables OK for any non-empty text, including whitespace only, and disables it again when the
    /// text is cleared.
    /// </summary>
    public void InputPassword(string _password)
    {
        if (_password != string.Empty)
        {
            leftButton.interactable = true;
        }
        else
        {
            leftButton.interactable = false;
        }
    }

    /// <summary>
    /// Reads which key is held at the moment editing ends. Escape restores the field to
    /// passwordTemp and discards the edit, Enter commits the text and clears focus, and any other
    /// ending, such as clicking away, commits without clearing focus.
    /// </summary>
    public void InputPasswordEnd(string _password)
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            passwordInputObject.GetComponent<InputField>().text = passwordTemp;

            StartCoroutine(InputDeselectDelay());
        }
        else if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
        {
            StartCoroutine(InputDeselectDelay());
            passwordTemp = _password;
        }
        else
        {
            passwordTemp = _password;
        }
    }
    /// <summary>
    /// Waits until the end of the frame before clearing the current selection, rather than clearing
    /// it inside the end-edit callback.
    /// </summary>
    private IEnumerator InputDeselectDelay()
    {
        yield return new WaitForEndOfFrame();

        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }

    public void SetWrongPassword()
    {
        curType = MultiplayerMessageWindowType.WrongPassword;

        mainText.text = "MainMenu:Multiplayer:Message:WrongPassword".T().ToUpper();

        rightButtonObject.SetActive(false);
        leftButtonRect.anchoredPosition = new Vector2(0, leftButtonRect.anchoredPosition.y);
        leftButtonText.text = "Simple:OK".T().ToUpper();
    }

    public void SetCreatingServer()
    {
        curType = MultiplayerMessageWindowType.CreatingServer;

        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();

        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y * 0.85f);

        mainText.text = "MainMenu:Multiplayer:Message:CreatingServer".T().ToUpper();
        mainIconObject.SetActive(true);
        mainIcon.sprite = iconConnecting;

        StartCoroutine(IconRotator());

        leftButtonObject.SetActive(false);
        rightButtonObject.SetActive(false);
    }

    public void SetConnectionError()
    {
        curType = MultiplayerMessageWindowType.ConnectionError;

        mainText.text = "Interface:ConnectionError".T().ToUpper();

        rightButtonObject.SetActive(false);
        leftButtonRect.anchoredPosition = new Vector2(0, leftButtonRect.anchoredPosition.y);
        leftButtonText.text = "Simple:OK".T().ToUpper();
    }

    /// <summary>
    /// Runs in this order: re-enable the menu, play the click sound, perform the curType action,
    /// run leftButtonD, then close.
    /// </summary>
    public void LeftButtonAction()
    {
        MainMenuCanvasSoul.Instance.Available = true;
        BackgroundSound.instance.PlaySound("MouseClick", 0f);

        switch (curType)
        {
            case MultiplayerMessageWindowType.ConnectionLost:
                MainMenuCanvasSoul.Instance.OpenMultiplayerScreen("serverbrowser");
                break;
            case MultiplayerMessageWindowType.Kicking:
                MainMenuCanvasSoul.Instance.OpenMultiplayerScreen("lobby host");
                // The kick window must have received SetKickDelegate before OK is pressed.
                m_KickDelegate();
                break;
            case MultiplayerMessageWindowType.Kicked:
                MainMenuCanvasSoul.Instance.OpenMultiplayerScreen("serverbrowser");
                break;
            case MultiplayerMessageWindowType.EnterPassword:
                // Joins with passwordTemp, not the live field text. passwordTemp changes only in
                // InputPasswordEnd.
                mpScreen.Join(mpScreen.m_MatchSettings.connInfo, passwordTemp);
                break;
        }
        if (leftButtonD != null)
        {
            leftButtonD();
        }

        CloseWindow();
    }

    public void RightButtonAction()
    {
        MainMenuCanvasSoul.Instance.Available = true;
        BackgroundSound.instance.PlaySound("MouseClick", 0f);

        if (rightButtonD != null)
        {
            rightButtonD();
        }

        CloseWindow();
    }

    /// <summary>
    /// Returns false and leaves the window open for Connecting and CreatingServer, which have no
    /// buttons. Otherwise it runs leftButtonD and closes, but skips the curType action and the
    /// click sound.
    /// </summary>
    public bool OnCancel()
    {
        switch (curType)
        {
            case MultiplayerMessageWindowType.CreatingServer:
                return false;
            case MultiplayerMessageWindowType.Connecting:
                return false;
        }
        MainMenuCanvasSoul.Instance.Available = true;
        if (leftButtonD != null)
        {
            leftButtonD();
        }

        CloseWindow();
        return true;
    }

    public void CloseWindow()
    {
        // Uses Unity's object truthiness, so the screen is skipped if it has already been
        // destroyed.
        if (mpScreen)
        {
            mpScreen.thisCanvasGroup.blocksRaycasts = true;
            mpScreen.thisCanvasGroup.interactable = true;
            mpScreen.isMessage = false;
        }
        MainMenuCanvasSoul.Instance.Available = true;

        Destroy(gameObject);
    }
}
