/*
 * Craft button shared by the workshop, workbench and kitchen windows; the isWorkbench and
 * isKitchen flags pick which one. Pointer events recolor the label and outline. A release inside
 * the button while crafting is allowed starts a coroutine that grows a cooldown bar to the width
 * of its background. When the bar is full, the coroutine calls CraftButton on the owning window
 * and resets the bar. The window reports availability through CanCraft, which sets the label and
 * the enabled or disabled colors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CraftButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private Image craftButtonOutline;
    [SerializeField]
    private Text craftButtonText;
    [SerializeField]
    private bool canCraft;

    public bool isWorkbench;
    public bool isKitchen;

    private WorkshopWindow workshopWindow;
    private WorkbenchWindow workbenchWindow;
    private AutoKitchen kitchenWindow;
    private GUICanvasSoul canvasSoul;
    private Color basicColor;
    private Color hoverColor;
    private Color pressedColor;
    private Color disabledColor;
    public bool pressed;
    public bool pointerIn;
    public bool crafting;
    [SerializeField]
    private RectTransform bgRect;
    [SerializeField]
    private RectTransform cooldownRect;
    private RectTransform thisTransform;

    private void Awake()
    {
        // The flags must be set before Awake, because the owning window is looked up only here;
        // isWorkbench wins if both flags are set.
        if (isWorkbench)
            workbenchWindow = GetComponentInParent<WorkbenchWindow>();
        else if (isKitchen)
            kitchenWindow = GetComponentInParent<AutoKitchen>();
        else
            workshopWindow = GetComponentInParent<WorkshopWindow>();

        basicColor = ColorSystem.GetInstance().GetColor("orange");
        // Multiplying a Color by a float scales alpha too, so hover is 80% and pressed is 50% of
        // orange in every channel, opacity included.
        hoverColor = ColorSystem.GetInstance().GetColor("orange") * 0.8f;
        pressedColor = ColorSystem.GetInstance().GetColor("orange") * 0.5f;
        disabledColor = ColorSystem.GetInstance().GetColor("red");
    }

    private void Start()
    {
        canvasSoul = GetComponentInParent<GUICanvasSoul>();
        thisTransform = GetComponent<RectTransform>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerIn = true;

        if (canCraft && !pressed)
        {
            craftButtonText.color = hoverColor;
            craftButtonOutline.color = hoverColor;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerIn = false;

        if (canCraft && !pressed)
        {
            craftButtonText.color = basicColor;
            craftButtonOutline.color = basicColor;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;

        if (canCraft && !crafting)
        {
            craftButtonText.color = pressedColor;
            craftButtonOutline.color = pressedColor;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release counts only after a press on this button, and it crafts only when the pointer
        // is still over the button; releasing outside just restores the base color.
        if (pressed)
        {
            pressed = false;

            if (canCraft && !crafting)
            {
                if (pointerIn)
                {
                    BackgroundSound.instance.PlaySound("MouseClick");

                    if (isKitchen)
                    {
                        // The kitchen checks for room first; if there is none, the chat gets a
                        // full-inventory message and no animation starts.
                        if (!kitchenWindow.CanCraft())
                        {
                            ("Message:fullinventory").T().ToChat();
                            return;
                        }

                        BackgroundSound.instance.PlaySound("KitchenCook");
                    }
                    else
                    {
                        BackgroundSound.instance.PlaySound("Craft");
                    }

                    craftButtonText.color = hoverColor;
                    craftButtonOutline.color = hoverColor;
                    // The coroutine sets crafting, which blocks further crafts until it finishes.
                    StartCoroutine("CraftAnimation");
                }
                else
                {
                    craftButtonText.color = basicColor;
                    craftButtonOutline.color = basicColor;
                }
            }
            else
            {
                if (pointerIn)
                    BackgroundSound.instance.PlaySound("NoResources");
            }
        }
    }

    private IEnumerator CraftAnimation()
    {
        crafting = true;
        Vector2 cooldownSize = cooldownRect.sizeDelta;
        float craftTime = 0f;

        if (isKitchen)
        {
            if (kitchenWindow.currentRecipe.id.Contains("Roasted"))
            {
                string burnedId = kitchenWindow.currentRecipe.id.Replace("Roasted", string.Empty);
                // Roasted recipes take half the burn duration of the id with "Roasted" removed: a
                // duration of 10 gives 5 s, or 72 units per second; salads take 2 s.
                craftTime = BurningSystem.instance.burneds[burnedId].duration / 2f;
            }
            else if (kitchenWindow.currentRecipe.id.Contains("Salad"))
                craftTime = 2f;
        }

        // The bar grows from its current width until it matches the background, so the duration
        // depends on both widths. Workshop and workbench bars grow 360 units per second, so a
        // 360-wide background filled from zero takes 1 s. Kitchen speed is 360 divided by
        // craftTime, or by 8 when craftTime is zero.
        while (cooldownRect.sizeDelta.x < bgRect.sizeDelta.x)
        {
            Vector2 currentCooldownSize = cooldownRect.sizeDelta;

            if (isKitchen)
            {
                if (craftTime != 0f)
                    currentCooldownSize.x += Time.deltaTime * (360f / craftTime);
                else
                    currentCooldownSize.x += Time.deltaTime * (360f / 8f);
            }
            else
                currentCooldownSize.x += Time.deltaTime * 360f;

            cooldownRect.sizeDelta = currentCooldownSize;
            yield return YieldContainer.EndOfFrame;
        }

        if (isWorkbench)
            workbenchWindow.CraftButton();
        else if (isKitchen)
            kitchenWindow.CraftButton();
        else
            workshopWindow.CraftButton();

        // The bar returns to the width it had at the start, so the next craft begins from the same
        // point.
        cooldownRect.sizeDelta = cooldownSize;
        crafting = false;
    }

    public void CanCraft(bool can, int _text = 0)
    {

        // A value of 0 shows the kitchen or craft label and 1 shows the Full label; any other
        // value leaves the text unchanged.
        switch (_text)
        {
            case 0:
                if (isKitchen)
                    craftButtonText.text = "Dialog:S12HomeSweetHome:AutoKitchenCraft".T().ToUpper();
                else
                    craftButtonText.text = "Interface:Craft:Button:Craft".T().ToUpper();
                break;
            case 1:
                craftButtonText.text = "Interface:Craft:Button:Full".T().ToUpper();
                break;
        }

        canCraft = can;
        if (can == false)
        {
            craftButtonText.color = disabledColor;
            craftButtonOutline.color = disabledColor;
        }
        else
        {
            // When the button is enabled with the pointer inside, the current tint is kept, so a
            // hover color is not overwritten.
            if (pointerIn == false)
            {
                craftButtonText.color = basicColor;
                craftButtonOutline.color = basicColor;
            }
        }
    }
}
