/*
 * Drives the toolbar icon that opens the equipment window. Start enables or greys it depending on
 * whether the controls tutorial is over. Pointer enter and exit track whether the cursor is over
 * the icon, and press and release use that to tint the icon and pick a click sound.
 * InstantiateEquipment creates the window under the game interface and passes it this icon's
 * rotate speed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipmentIcon : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	public CanvasGroup myCanvasGroup;
	public string myWindowID;
	public GameObject equipmentWindow;
	public Image myIcon;
	public Text myKey;
	public Button myButton;
	public float rotateSpeed;
	/// <summary>
	/// Gates the pressed tint, the click sound and opening the window.
	/// </summary>
	private bool active;
	private bool pointerIn;
	private bool pressed;
	/// <summary>
	/// Light grey tint shown while an enabled icon is held down.
	/// </summary>
	private Color pressedColor = new Color(0.9f, 0.9f, 0.9f);

	private void Start()
	{
		if (GUICanvasSoul.Instance.controlsTutorialIsOver)
		{
			this.SetActive(true);
		}
		else
		{
			this.SetActive(false);
		}
	}

	public void SetActive(bool _isActive)
	{
		if (_isActive)
		{
			this.active = true;
			this.myIcon.color = Color.white;
			this.myButton.interactable = true;
		}
		else
		{
			this.active = false;
			// Disabled look is a mid-grey tint with the button made non-interactable.
			this.myIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			this.myButton.interactable = false;
		}
	}

	public void SetInvisible(bool _isInvisible)
	{
		this.SetActive(!_isInvisible);
		this.myCanvasGroup.alpha = ((!_isInvisible) ? 1 : 0);
	}

	public void InstantiateEquipment()
	{
		// The window is created only when the icon is enabled and GUICanvasSoul allows a window
		// with this id.
		if (this.active && GUICanvasSoul.Instance.CanOpenWindow(this.myWindowID, 1))
		{
			GameObject gameObject = Instantiate(this.equipmentWindow, Vector3.zero, Quaternion.identity) as GameObject;
			// worldPositionStays is false, so the window keeps its prefab layout under the
			// interface rect instead of its world placement.
			gameObject.transform.SetParent(GUICanvasSoul.Instance.GameInterface.Rect, false);
			gameObject.transform.localScale = Vector3.one;
			gameObject.GetComponent<EquipmentWindow>().RotateSpeed = this.rotateSpeed;
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		this.pointerIn = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		this.pointerIn = false;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		this.pressed = true;
		if (this.active)
		{
			this.myIcon.color = this.pressedColor;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// A release counts only after a press on this icon, and the sound plays only if the
		// pointer is still over it.
		if (this.pressed)
		{
			this.pressed = false;
			if (this.active)
			{
				this.myIcon.color = Color.white;
				if (this.pointerIn)
				{
					BackgroundSound.instance.PlaySound("MouseClick", 0f);
				}
			}
			else if (this.pointerIn)
			{
				// A release on a disabled icon plays the no-resources sound as feedback.
				BackgroundSound.instance.PlaySound("NoResources", 0f);
			}
		}
	}
}
