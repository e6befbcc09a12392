/*
 * One row of the player list, holding the player's ids, name, days, ping and dead flag and
 * mirroring them into its text and avatar. It also runs the kick prompt: opening shows the confirm
 * buttons, and confirming asks the manager to kick this row's connId.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerListUILine : MonoBehaviour
{
    [SerializeField]
    Text nameText;
    [SerializeField]
    Text daysText;
    [SerializeField]
    Text pingText;
    [SerializeField]
    Image avatar;
    [SerializeField]
    Material grayscale;
    [SerializeField]
    RectTransform daysPingRect;
    [SerializeField]
    GameObject kickButton;
    [SerializeField]
    GameObject kickCheckButtons;


    public int daysCount;
    public bool isDead;
    public bool isKickButtons;

    public uint netId;
    public int connId;

    public string playerName;
    public int ping;

    public void SetPlayer(string _name, Sprite _avatar)
    {
        playerName = _name;
        nameText.text = _name;
        avatar.sprite = _avatar;
    }

    public void SetClientUI(float _offset)
    {
        kickButton.SetActive(false);
        // The offset is the header's hidden kick width, keeping this row's days and ping aligned
        // with the header.
        daysPingRect.anchoredPosition += Vector2.right * _offset;
    }

    public void SetDays(int _days)
    {
        daysCount = _days;
        daysText.text = daysCount.ToString();
    }

    public void SetPing(int _ping)
    {
        ping = _ping;
        pingText.text = ping.ToString();
    }

    /// <summary>
    /// The avatar is drawn with the grayscale material and days drop to 0; Life restores only the
    /// flag and material, so days stay 0 until the next SetDays.
    /// </summary>
    public void Death()
    {
        isDead = true;
        avatar.material = grayscale;
        daysCount = 0;
        daysText.text = daysCount.ToString();
    }

    public void Life()
    {
        isDead = false;
        avatar.material = null;
    }

    public void OpenKickButtons()
    {
        // The guard stops repeated clicks from replaying the sound.
        if (!isKickButtons)
        {
            BackgroundSound.instance.PlaySound("MouseClick", 0f);
            kickCheckButtons.SetActive(true);
            isKickButtons = true;
        }
    }

    public void CloseKickButtons()
    {
        if (isKickButtons)
        {
            kickCheckButtons.SetActive(false);
            isKickButtons = false;
        }
    }

    public void KickConfirmed()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0f);
        CloseKickButtons();
        Debug.Log("KickConfirmed");
        // Uses connId, which LobbyPlayerReplaced keeps current.
        MultiplayerManager.instance.Kick(connId);
    }

    public void KickCanceled()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0f);
        CloseKickButtons();
    }
}
