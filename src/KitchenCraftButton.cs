/*
 * Craft button in the kitchen window that tints its outline and text from orange shades by pointer
 * state. A craft is triggered only when a press both starts and ends over the button while
 * crafting is allowed. Releasing over a disabled button plays a refusal sound instead. CanCraft
 * switches the label and the enabled state from outside.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KitchenCraftButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	public Image craftButtonOutline;
	public Text craftButtonText;
	public bool canCraft;
	private AutoKitchen kitchenWindow;
	private Color basicColor;
	private Color hoverColor;
	private Color pressedColor;
	private Color disabledColor;
	private bool pressed;
	private bool pointerIn;

	private void Awake()
	{
		kitchenWindow = GetComponentInParent<AutoKitchen>();
		basicColor = Singleton<ColorSystem>.GetInstance().GetColor("orange");
		// Color times float scales alpha too, so with an opaque orange the hover tint is 0.8 alpha
		// and the pressed tint is 0.5.
		hoverColor = Singleton<ColorSystem>.GetInstance().GetColor("orange") * 0.8f;
		pressedColor = Singleton<ColorSystem>.GetInstance().GetColor("orange") * 0.5f;
		disabledColor = Singleton<ColorSystem>.GetInstance().GetColor("red");
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		pointerIn = true;
		// Mid-press, enter and exit leave the pressed tint alone.
		if (canCraft && pressed == false)
		{
			craftButtonOutline.color = hoverColor;
			craftButtonText.color = hoverColor;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		pointerIn = false;
		if (canCraft && pressed == false)
		{
			craftButtonOutline.color = basicColor;
			craftButtonText.color = basicColor;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		pressed = true;
		if (canCraft)
		{
			craftButtonOutline.color = pressedColor;
			craftButtonText.color = pressedColor;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// A release is ignored unless the press began on this button.
		if (pressed == true)
		{
			pressed = false;
			if (canCraft)
			{
				// Releasing outside the button cancels the craft and drops back to the normal
				// tint.
				if (pointerIn)
				{
					BackgroundSound.instance.PlaySound("MouseClick");
					craftButtonOutline.color = hoverColor;
					craftButtonText.color = hoverColor;
					kitchenWindow.CraftButton();
				}
				else
				{
					craftButtonOutline.color = basicColor;
					craftButtonText.color = basicColor;
				}
			}
			else if (pointerIn)
			{
				BackgroundSound.instance.PlaySound("NoResources");
			}
		}
	}

	public void CanCraft(bool _can, int _text)
	{
        // Label 0 and label 1 choose between two texts; any other value keeps the current label.
        switch (_text)
        {
            case 0:
                this.craftButtonText.text = "Dialog:S12HomeSweetHome:AutoKitchenCraft".T().ToUpper();
                break;
            case 1:
                this.craftButtonText.text = "Interface:Craft:Button:Full".T().ToUpper();
                break;
        }
        this.canCraft = _can;
        if (!_can)
		{
			craftButtonOutline.color = disabledColor;
			craftButtonText.color = disabledColor;
		}
		else if (pointerIn == false)
		{
			craftButtonOutline.color = basicColor;
			craftButtonText.color = basicColor;
		}
	}
}
