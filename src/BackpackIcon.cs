/*
 * Shows or hides a backpack inventory grid when its icon is clicked. Opening widens a drop zone
 * rectangle so it covers the whole grid, and closing shrinks it back to the icon's own size. The
 * open flag keeps the two paths from running twice in a row, and the cached grid components from
 * Start must exist before the first click.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackpackIcon : MonoBehaviour
{
	public RectTransform backpackInventory;
	public RectTransform backpackZoneRect;
	public Text myKey;
	public int backpackSlotsCount;
	private RectTransform backpackInventoryRect;
	private GridLayoutGroup backpackInventoryLayout;
	private bool isOpen;

	private void Start()
	{
		backpackInventoryRect = backpackInventory.GetComponent<RectTransform>();
		backpackInventoryLayout = backpackInventory.GetComponent<GridLayoutGroup>();
	}

	public void ClickBackpack()
	{
		BackgroundSound.instance.PlaySound("MouseClick");
		if (isOpen == false)
		{
			// The width spans every cell plus the gaps between them: for example, 5 slots of 64
			// with spacing 4 gives 64*5 + 4*4 = 336. The height reaches from the zone's origin to
			// the far edge of the grid.
			backpackZoneRect.sizeDelta = new Vector2(backpackInventoryLayout.cellSize.x * (float)backpackSlotsCount + backpackInventoryLayout.spacing.x * (float)(backpackSlotsCount - 1), backpackInventoryRect.anchoredPosition.y + backpackInventoryRect.sizeDelta.y);
			backpackInventoryRect.gameObject.SetActive(true);
			isOpen = true;
		}
		else
		{
			// A second click on an open backpack closes it.
			CloseBackpack();
		}
	}

	public void CloseBackpack()
	{
		if (isOpen == true)
		{
			// Shrinks the zone back to this icon's own rectangle, so drops no longer reach the
			// hidden grid.
			backpackZoneRect.sizeDelta = GetComponent<RectTransform>().sizeDelta;
			backpackInventoryRect.gameObject.SetActive(false);
			isOpen = false;
		}
	}
}
