/*
 * Toggleable spice slot in the kitchen window. Each color array is indexed as 0 background, 1
 * outline, 2 item and 3 empty marker. Normal and disabled colors need all four entries, and hover
 * and pressed need only the first two. A press released over an available slot flips its active
 * state. SetAvailable greys out and deactivates slots that cannot be used.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KitchenSpice : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	private AutoKitchen kitchenWindow;
	public string id;
	public Image bg;
	public Image outline;
	public Image item;
	public Image empty;
	public Color[] normalColors;
	public Color[] hoverColors;
	public Color[] pressedColors;
	public Color[] disabledColors;
	private bool available;
	private bool pressed;
	private bool pointerIn;
	public bool isActive;

	private void Awake()
	{
		kitchenWindow = GetComponentInParent<AutoKitchen>();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		pointerIn = true;
		if (available && pressed == false)
		{
			bg.color = hoverColors[0];
			outline.color = hoverColors[1];
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		pointerIn = false;
		if (available && pressed == false)
		{
			bg.color = normalColors[0];
			outline.color = normalColors[1];
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		pressed = true;
		if (available)
		{
			bg.color = pressedColors[0];
			outline.color = pressedColors[1];
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Every release refreshes the window's craft button with label 0, even one whose press
		// started elsewhere.
		kitchenWindow.RefreshCraftButton(0);
		if (pressed == true)
		{
			pressed = false;
			if (available)
			{
				if (pointerIn)
				{
					BackgroundSound.instance.PlaySound("MouseClick");
					bg.color = hoverColors[0];
					outline.color = hoverColors[1];
					// isActive is flipped here and then set again inside SetActivated.
					isActive = !isActive;
					SetActivated(isActive);
				}
				else
				{
					bg.color = normalColors[0];
					outline.color = normalColors[1];
				}
			}
			else if (pointerIn)
			{
				BackgroundSound.instance.PlaySound("NoResources");
			}
		}
	}

	public void SetAvailable(bool _isavailable)
	{
		// Resets the look only on an unavailable-to-available change. Marking an already available
		// slot available again keeps its active state.
		if (_isavailable && available != _isavailable)
		{
			bg.color = normalColors[0];
			outline.color = normalColors[1];
			empty.color = normalColors[3];
			SetActivated(false);
		}
		else if (!_isavailable)
		{
			bg.color = disabledColors[0];
			outline.color = disabledColors[1];
			// An unavailable slot hides the spice image and is forced inactive.
			item.enabled = false;
			empty.color = disabledColors[3];
			isActive = false;
		}
		available = _isavailable;
	}

	private void SetActivated(bool _isactivated)
	{
		item.enabled = true;
		// An inactive spice still shows its image, only tinted with the disabled color.
		item.color = ((_isactivated == false) ? disabledColors[2] : normalColors[2]);
		isActive = _isactivated;
	}
}
