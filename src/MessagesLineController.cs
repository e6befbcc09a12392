/*
 * One line in the game chat. It fills in a player, system or error message and keeps it fully
 * visible for about four seconds. It then fades it out over another four, removes itself from
 * gameChatController's messageLines list and destroys its object. gameChatController must be
 * assigned before the fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessagesLineController : MonoBehaviour {
    public GameChatController gameChatController;

    [SerializeField]
    private GameObject mainTextObject;
    [SerializeField]
    private GameObject nicknameTextObject;

    private Text mainTextText;
    private Text nicknameTextText;

    public void SetPlayerMessage(string _nickname, string _text)
    {
        mainTextText = mainTextObject.GetComponent<Text>();
        nicknameTextText = nicknameTextObject.GetComponent<Text>();

        // The main text also holds the nickname inside a color tag, while the nickname object gets
        // its own copy; only player lines fade both texts.
        mainTextText.text = "<color=#0000>" + _nickname + ":</color> " + _text;
        nicknameTextText.text = _nickname + ":";

        nicknameTextObject.SetActive(true);

        StartCoroutine(Showing(true));
    }

    public void SetSystemMessage(string _text)
    {
        mainTextText = mainTextObject.GetComponent<Text>();
        // System and error messages only recolor the main text and leave nicknameTextText unset,
        // which is why they pass false so FadeOut never touches it.
        mainTextText.color = Singleton<ColorSystem>.GetInstance().GetColor("lightblue");

        mainTextText.text = _text;

        StartCoroutine(Showing(false));
    }

    public void SetErrorMessage(string _text)
    {
        mainTextText = mainTextObject.GetComponent<Text>();
        mainTextText.color = Singleton<ColorSystem>.GetInstance().GetColor("red");

        mainTextText.text = _text;

        StartCoroutine(Showing(false));
    }

    /// <summary>
    /// Time is summed from deltaTime while yielding at each end of frame, so the wait follows game
    /// time and pauses with it.
    /// </summary>
    private IEnumerator Showing(bool _isPlayer)
    {
        float duration = 4;
        float currentTime = 0;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(FadeOut(_isPlayer));
    }

    private IEnumerator FadeOut(bool _isPlayer)
    {
        float duration = 4;
        float currentTime = 0;

        while (currentTime < duration)
        {
            // Alpha falls linearly from 1 to 0 over four seconds, for example 0.5 at two seconds;
            // the line is destroyed right after the loop, before alpha reaches exactly 0.
            float alpha = Mathf.Lerp(1, 0, currentTime / duration);
            mainTextText.color = new Color(mainTextText.color.r, mainTextText.color.g, mainTextText.color.b, alpha);
            if (_isPlayer)
            {
                nicknameTextText.color = new Color(nicknameTextText.color.r, nicknameTextText.color.g, nicknameTextText.color.b, alpha);
            }

            currentTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        gameChatController.messageLines.Remove(this);
        Destroy(gameObject);
    }
}
