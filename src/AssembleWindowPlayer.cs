/*
 * One slot of the gathering window: it stores a nickname, a network id and a ready flag, and swaps
 * the character and ready sprites to match. An empty nickname marks the slot as free, which
 * AssembleWindow relies on when it adds players.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssembleWindowPlayer : MonoBehaviour 
{
	public Image playerIcon;
	public Sprite[] characterSprites;
	public Image readyIcon;
	public Sprite notReadySprite;
	public Sprite readySprite;
	/// <summary>
	/// An empty string means a free slot; AssembleWindow scans for it.
	/// </summary>
	public string myNickname = string.Empty;
	public uint uId;
	public bool isReady;

	public void SetPlayer(string _nickname, string _character, bool _isReady)
	{
		myNickname = _nickname;
		// The known character names map to sprite indices 1 to 8, and anything else, including the
		// empty name of a free slot, uses index 0, so characterSprites needs at least nine
		// entries.
		switch (_character)
		{
		case "William": { playerIcon.sprite = characterSprites[1]; break;}
		case "Cole": { playerIcon.sprite = characterSprites[2]; break;}
		case "Vivian": { playerIcon.sprite = characterSprites[3]; break;}
		case "Oliver": { playerIcon.sprite = characterSprites[4]; break;}
		case "Anna": { playerIcon.sprite = characterSprites[5]; break;}
		case "Chang": { playerIcon.sprite = characterSprites[6]; break;}
		case "Robin": { playerIcon.sprite = characterSprites[7]; break;}
		case "Jeffrey": { playerIcon.sprite = characterSprites[8]; break;}
		default: { playerIcon.sprite = characterSprites[0]; break;}
		}

		// Routed through SetReadyTo so the flag and its icon stay in step.
		SetReadyTo(_isReady);
	}

	public void SetReadyTo(bool _isReady)
	{
		isReady = _isReady;
		if (_isReady)
		{
			readyIcon.sprite = readySprite;
		}
		else
		{
			readyIcon.sprite = notReadySprite;
		}
	}

	public void SetEmpty()
	{
		// Clears the nickname, falls back to the default icon and sets the slot to not ready.
		SetPlayer (string.Empty, string.Empty, false);
	}
}
