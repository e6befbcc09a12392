/*
 * One row in a recipe list, bound to a receipt and to either a workshop or a workbench window.
 * Initialization fills the icon and title from the receipt id and hides the row's own Image
 * highlight. It also blocks rows whose receipt level is above the building level. Clicks on
 * unblocked rows are forwarded to the owning window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CraftListLine : MonoBehaviour, IPointerClickHandler
{
    public Craft.Receipt receipt { get; private set; }
    public Image receiptIcon;
    public Text nameText;
	public bool blocked;
    private WorkshopWindow workshopWindow;
    private WorkbenchWindow workbenchWindow;
    private Color normal;
    private Color disable;

    public void Initialize(Craft.Receipt receipt, WorkshopWindow window)
    {
        this.receipt = receipt;
        workshopWindow = window;
        select = GetComponent<Image>();
        // The Image color set in the prefab becomes the highlight color; the row then stays fully
        // transparent until Select(true).
        selectColor = select.color;
        deselectColor = new Color(1, 1, 1, 0);
        select.color = deselectColor;
        normal = new Color(1, 1, 1);
        disable = new Color(0.5f, 0.5f, 0.5f);
        receiptIcon.sprite = Item.Icon(receipt.id);
        nameText.text = Item.Title(receipt.id);
		// A receipt above the building's level is greyed out, and clicking it only plays a sound.
		Blocking(receipt.level > window.building.level);
    }

    private Image select;
    private Color selectColor;
    private Color deselectColor;

    public void InitializeWorkbench(Craft.Receipt receipt, WorkbenchWindow window)
    {
        // Only this path sets isWorkbench, which decides which window receives clicks.
        isWorkbench = true;
        this.receipt = receipt;
        workbenchWindow = window;
        select = GetComponent<Image>();
        selectColor = select.color;
        deselectColor = new Color(1, 1, 1, 0);
        select.color = deselectColor;
        normal = new Color(1, 1, 1);
        disable = new Color(0.5f, 0.5f, 0.5f);
        receiptIcon.sprite = Item.Icon(receipt.id);
        nameText.text = Item.Title(receipt.id);
        Blocking(receipt.level > window.buildingLevel);
    }

    /// <summary>
    /// Needs one of the two initialize calls first, because select is assigned there.
    /// </summary>
    public void Select(bool selected)
    {
        select.color = selected ? selectColor : deselectColor;
    }

    private bool isWorkbench;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!blocked)
        {
            BackgroundSound.instance.PlaySound("MouseClick");
            if (!isWorkbench)
                workshopWindow.ClickedLine(receipt);
            else
                workbenchWindow.ClickedLine(receipt);
        }
        else
        {
            BackgroundSound.instance.PlaySound("NoResources");
        }
    }

	public void Blocking(bool blocked)
	{
		this.blocked = blocked;
		nameText.color = blocked ? disable : normal;
		receiptIcon.color = blocked ? disable : normal;
    }
}
