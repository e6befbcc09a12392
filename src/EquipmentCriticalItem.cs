/*
 * Shows an item's icon with a durability bar scaled to its remaining health, and keeps an optional
 * popup's durability label current.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentCriticalItem : MonoBehaviour
{
	[SerializeField]
	private Image itemImage;

	[SerializeField]
	private RectTransform barRect;

	public Item item;
	
	public PopUpUIWindow popup;

	public void SetItem(Item _item)
	{
		this.item = _item;
		this.itemImage.sprite = Item.Icon(this.item.id);
		this.UpdateBar();
	}

	public void UpdateBar()
	{
		// Bar width is the health fraction of the icon's preferred width, so health 30 of 60 with
		// a 64-pixel icon gives 32; the height is kept.
		this.barRect.sizeDelta = new Vector2((float)this.item.health / this.item.healthMax * this.itemImage.preferredWidth, this.barRect.sizeDelta.y);
		
		if (popup != null)
		{
			popup.nameText.text = LocalizationSystem.GetInstance().GetText("Interface:durability").ToUpper() + ": " + Mathf.CeilToInt(item.health) + "/" + item.healthMax;
		}
	}
}
