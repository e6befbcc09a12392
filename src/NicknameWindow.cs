/*
 * Asks for a network nickname: while it exists the main menu canvas is marked unavailable, the
 * confirm button unlocks at three or more characters, and confirming stores the name in
 * Profile.netNick, makes the canvas available again and destroys the window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NicknameWindow : MonoBehaviour
{
    private MainMenuCanvasSoul canvasSoul;

    [SerializeField]
    private InputField nicknameInput;

    [SerializeField]
    private Button mainButton;

    private string nickname = string.Empty;

    private void Start()
    {
        canvasSoul = GetComponentInParent<MainMenuCanvasSoul>();
        canvasSoul.Available = false;
        mainButton.interactable = false;
        nicknameInput.ActivateInputField();    
    }

    public void InputNickname(string _nickname)
    {
        // Length counts every character, spaces included: "ab" keeps the button disabled, "abc"
        // enables it.
        if (_nickname.Length >= 3)
        {
            mainButton.interactable = true;
        }
        else mainButton.interactable = false;
    }

    public void InputNicknameEnd(string _nickname)
    {
        // Held keys tell why editing ended: Escape restores the last stored nickname, Enter stores
        // and confirms if the button is enabled, and any other ending stores the text without
        // confirming.
        if (Input.GetKey(KeyCode.Escape))
        {
            nicknameInput.text = nickname;
            StartCoroutine(InputDeselectDelay());
        }
        else if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter)) //Enter
        {
            nickname = _nickname;
            if (mainButton.interactable)
                ButtonPress();
        }
        else nickname = _nickname;
    }

    private IEnumerator InputDeselectDelay()
    {
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void ButtonPress()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0);
        Debug.Log(nickname);
        Profile.netNick = nickname;
        canvasSoul.Available = true;
        Destroy(gameObject);   
    }
}
