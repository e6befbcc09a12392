/*
 * Displays one slot of the lobby player list. SetPlayer fills in the name, ready sprite and
 * connection id and shows the slot, while SetEmpty hides it and marks it free. Pressing kick opens
 * a confirmation window through the parent MultiplayerScreen and hands it Kicking, which asks
 * MultiplayerManager to kick the stored connection id and then empties the slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerPlayerListLine : MonoBehaviour
{
    public Text nicknameText;
    public Text pingText;

    [SerializeField]
    Image kickIcon;
    [SerializeField]
    Image readyIcon;
    [SerializeField]
    Sprite isReadySprite;
    [SerializeField]
    Sprite isNotReadySprite;

    /// <summary>
    /// isTaken is set by SetPlayer and cleared by SetEmpty. isReady changes through SetReadyTo and
    /// SetEmpty.
    /// </summary>
    public bool isTaken;
    public bool isReady;

    int m_ConnectionId;

    public int connectionId
    {
        get
        {
            return m_ConnectionId;
        }
        set
        {
            m_ConnectionId = value;
        }
    }
    public string myNickname = string.Empty;
    public void SetEmpty()
    {
        nicknameText.gameObject.SetActive(false);
        kickIcon.gameObject.SetActive(false);
        readyIcon.gameObject.SetActive(false);
        pingText.gameObject.SetActive(false);

        isTaken = false;
        isReady = false;

        myNickname = string.Empty;
    }

    /// <summary>
    /// Makes the ping label visible, but its text is only written by SetPingTo. The kick icon is
    /// left as it is and appears only through SetKickVisible.
    /// </summary>
    public void SetPlayer(string _name, bool _isready, int _ping, int connId)
    {
        nicknameText.gameObject.SetActive(true);
        nicknameText.text = _name.ToUpper();
        m_ConnectionId = connId;

        readyIcon.gameObject.SetActive(true);
        if (_isready)
        {
            readyIcon.sprite = isReadySprite;
        }
        else
        {
            readyIcon.sprite = isNotReadySprite;
        }

        pingText.gameObject.SetActive(true);

        isTaken = true;
        myNickname = _name;
    }

    public void SetKickVisible()
    {
        kickIcon.gameObject.SetActive(true);
    }

    public void SetReadyTo(bool _var)
    {
        if (_var == false)
        {
            isReady = false;
            readyIcon.sprite = isNotReadySprite;
        }
        else
        {
            isReady = true;
            readyIcon.sprite = isReadySprite;
        }
    }

    public void PressKick()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0f);

        // The window key joins "kicking " and the nickname, which is read when the button is
        // pressed.
        MultiplayerMessageWindow messageWindow = GetComponentInParent<MultiplayerScreen>().InstMessageWindow("kicking " + myNickname);
        messageWindow.SetKickDelegate(() => Kicking());
    }

    private void Kicking()
    {
        MultiplayerManager.instance.Kick(connectionId);
        SetEmpty();
    }

    public void SetPingTo(float _value)
    {
        if(pingText == null)
        {
            return;
        }

        // Caps the display at 999, so 1234.7 shows as 999. Smaller values are truncated rather
        // than rounded, so 87.9 shows as 87.
        if(_value > 999)
        {
            pingText.text = "999 " + LocalizationSystem.GetInstance().GetText("Simple:PingMS").ToUpper();
        }
        else
        {
            pingText.text = ((int)_value).ToString() + " " + LocalizationSystem.GetInstance().GetText("Simple:PingMS").ToUpper();
        }
    }
}
