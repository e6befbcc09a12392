/*
 * Drives the navigation terminal window. Start subscribes to the canvas close event, sets
 * moveBlocker, and sizes and colours the reactor bar from HubDayCounter. SetMapData recolours
 * every room and then makes the map group visible. CloseWindow acts only on this window's own id:
 * it clears moveBlocker and destroys the object, and OnDestroy then removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigationTerminal : MonoBehaviour
{
	GUICanvasSoul canvassoul;

	[Header("Map")]
	public CanvasGroup mapCanvasGroup;

	public Color openColor;
	public Color closedColor;
	public Sprite openIcon;
	public Sprite lockedIcon;
	public Sprite waitIcon;
	public Sprite openDoor;
	public Sprite closedDoor;

	public Image[] Greenhouse;
	public Image[] Transit;
	public Image[] Fitness;
	public Image[] Recreation;
	public Image[] Cafeteria;
	public Image Storage;
	public Image[] Administration;

	[Header("Reactor")]
	public RectTransform fillRect;
	public Image fillImage;
	public RectTransform fullRect;
	public Text daysText;

	public string myID = "navigationterminal";

	// Use this for initialization
	void Start ()
	{
		canvassoul = GUICanvasSoul.Instance;
		canvassoul.closeWindowEvent += CloseWindow;
		canvassoul.moveBlocker = true;

		// With more than one day left the bar is orange, and with exactly one it is red; with zero
		// or fewer neither branch runs and the bar keeps its prefab state.
		if (HubDayCounter.Instance.MaxDay - HubDayCounter.Instance.DayCount > 1)
		{
			// The width is the full width times DayPercent, for example 200 × 0.25 = 50; the
			// height is kept.
			fillRect.sizeDelta = new Vector2(fullRect.sizeDelta.x * HubDayCounter.Instance.DayPercent(), fillRect.sizeDelta.y);
			daysText.text = HubDayCounter.Instance.DaysText();
			fillImage.color = ColorSystem.GetInstance().GetColor("orange");
		}
		else if (HubDayCounter.Instance.MaxDay - HubDayCounter.Instance.DayCount == 1)
		{
			fillRect.sizeDelta = new Vector2(fullRect.sizeDelta.x * HubDayCounter.Instance.DayPercent(), fillRect.sizeDelta.y);
			daysText.text = HubDayCounter.Instance.DaysText();
			fillImage.color = ColorSystem.GetInstance().GetColor("red");
		}
	}

	/// <summary>
	/// Each array holds the room background at index 0, the status icon at index 1 and door images
	/// from index 2 on, so it needs at least two entries. The reference check against Cafeteria
	/// also tints the single Storage image with it.
	/// </summary>
	void SetRoom(Image[] _parts, bool _isOpen)
	{
		if (_isOpen)
		{
			_parts[0].color = openColor;
			_parts[1].sprite = openIcon;
			for (int i = 2; i < _parts.Length; i++)
			{
				_parts[i].sprite = openDoor;
			}
			if (_parts == Cafeteria)
			{
				Storage.color = openColor;
			}
		}
		else
		{
			_parts[0].color = closedColor;
			_parts[1].sprite = lockedIcon;
			for (int i = 2; i < _parts.Length; i++)
			{
				_parts[i].sprite = closedDoor;
			}
			if (_parts == Cafeteria)
			{
				Storage.color = closedColor;
			}
		}
	}

	public void SetMapData(bool _greenhouse, bool _transit, bool _fitness, bool _recreation, bool _cafeteria, bool _administration)
	{
		SetRoom(Greenhouse, _greenhouse);
		SetRoom(Transit, _transit);
		SetRoom(Fitness, _fitness);
		SetRoom(Recreation, _recreation);
		SetRoom(Cafeteria, _cafeteria);
		SetRoom(Administration, _administration);
		// Alpha 1 shows the map group once all six rooms have been set.
		mapCanvasGroup.alpha = 1f;
	}

	public void CloseWindowButton()
	{
		BackgroundSound.instance.PlaySound("MouseClick");
		canvassoul.CloseWindow(myID);
	}

	public void CloseWindow(string _id)
	{
		// The close event reaches every subscriber, so other windows' ids are ignored here.
		if (_id == myID)
		{
			canvassoul.moveBlocker = false;
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		canvassoul.closeWindowEvent -= CloseWindow;
	}
}
