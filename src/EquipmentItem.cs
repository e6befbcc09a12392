/*
 * Lets the player drag an equipped item out of its equipment-window slot into another UI slot.
 * Start caches components and subscribes to the canvas drag-check event, and the setters call
 * Start on demand because they can run before it. During a drag the item is lifted to the
 * grandparent transform with raycasts off, so the drop target under the pointer is visible to
 * OnEndDrag. DragNormalize always puts the item back into its own slot, and the drop then moves
 * the item out of PlayerEquipment into the target slot. Anything the target slot hands back is
 * equipped again and shown here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class EquipmentItem : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Values index emptySprites and equipmentSlots on EquipmentWindow, so their order must match
	/// those arrays.
	/// </summary>
	public enum SlotType
	{
		Helm,
		Body,
		Arrow,
		PrimaryWeapon,
		Boots,
		Tools
	}

	[SerializeField]
	private ItemType currentItemType;

	public Image thisImage;
	public Text amount;
	private string itemID = string.Empty;
	private EquipmentWindow equipmentWindow;
	private Transform thisTransform;
	private CanvasGroup canvasGroup;
	public EquipmentItem.SlotType slotID;
	/// <summary>
	/// True when the slot shows only its placeholder sprite, and pointer and drag handlers ignore
	/// the item while it is set.
	/// </summary>
	public bool empty = true;
	private PlayerEquipment playerEquipment;
	private bool isInit;
	private bool iDrag;
	private Vector2 offset;

	public ItemType CurrentItemType
	{
		get
		{
			return this.currentItemType;
		}
		set
		{
			this.currentItemType = value;
		}
	}

	public string ItemID
	{
		get
		{
			return this.itemID;
		}
	}

	private void Start()
	{
		// Guards against double subscription when a setter has already run Start.
		if (isInit)
			return;
		// Lets the canvas force an in-progress drag to end; OnDestroy removes this handler.
		GUICanvasSoul.Instance.dragToPDownCheckEvent += this.SafeEndDrag;
		this.thisTransform = base.transform;
		this.canvasGroup = base.GetComponent<CanvasGroup>();
		this.equipmentWindow = base.GetComponentInParent<EquipmentWindow>();
		playerEquipment = (PlayerEquipment)GUICanvasSoul.Instance.player.equipment;
		isInit = true;
	}

	public void SetItem(string id)
	{
		// Setters can be called before Start has run, so they initialise on demand.
		if (!isInit)
		{
			Start();
		}
		this.itemID = id;
		this.thisImage.sprite = Item.Icon(id);
		this.empty = false;
		// The popup is enabled only for a real item, and SetEmpty disables it again.
		base.GetComponent<PopUpController>().enabled = true;
	}

	public void SetAmount(int _count)
	{
		if (!isInit)
		{
			Start();
		}
		if (this.amount != null)
		{
			this.amount.text = _count.ToString();
		}
	}

	public void SetEmpty()
	{
		if (!isInit)
		{
			Start();
		}
		this.empty = true;
		base.GetComponent<PopUpController>().enabled = false;
		// Placeholder sprite is chosen by slot, so a helm slot shows the helm placeholder.
		this.thisImage.sprite = this.equipmentWindow.emptySprites[(int)this.slotID];
		if (this.amount != null && this.amount.text != string.Empty)
		{
			this.amount.text = string.Empty;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!this.empty)
		{
			// Grab offset keeps the item from jumping so the pointer sits under the cursor during
			// the drag.
			this.offset = eventData.position - new Vector2(this.thisTransform.position.x, this.thisTransform.position.y);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!this.empty)
		{
			this.iDrag = true;
			GUICanvasSoul.Instance.InDrag = true;
			// Attacks stay blocked under the "Drag" key until DragNormalize lifts the block.
			Player.local.control.setCanAttack("Drag", false);
			// Reparenting to the grandparent moves the item out of its slot so it can move freely
			// over the window.
			this.thisTransform.SetParent(this.thisTransform.parent.parent);
			this.thisTransform.position = eventData.position - this.offset;
			// With raycasts off, the pointer hits whatever lies under the dragged item rather than
			// the item itself.
			this.canvasGroup.blocksRaycasts = false;
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!this.empty)
		{
			this.thisTransform.position = eventData.position - this.offset;
		}
	}

	private void SafeEndDrag()
	{
		// Runs only for an item that is actually being dragged, so other items ignore the event.
		if (this.iDrag)
		{
			this.DragNormalize();
		}
	}

	private void DragNormalize()
	{
		this.iDrag = false;
		GUICanvasSoul.Instance.InDrag = false;
		Player.local.control.setCanAttack("Drag", true);
		this.canvasGroup.blocksRaycasts = true;
		// Snaps the item back into its own slot; the drop logic below changes only its content.
		this.thisTransform.position = this.equipmentWindow.equipmentSlots[(int)this.slotID].transform.position;
		this.thisTransform.SetParent(this.equipmentWindow.equipmentSlots[(int)this.slotID].transform);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		this.DragNormalize();
		if (eventData.pointerEnter == null)
		{
			Debug.Log("Equipment to ?");
		}
		else
		{
			BaseUI_Slot baseUI_Slot = null;
			GameObject gameObject = eventData.pointerEnter.gameObject;
			// A drop may land on a slot or on a child of one, such as its icon, so both cases
			// resolve the parent slot.
			if (gameObject.tag == "UI_Slot")
			{
				baseUI_Slot = gameObject.GetComponent<BaseUI_Slot>();
				if (baseUI_Slot != base.GetComponentInParent<EquipmentSlot>())
				{
					this.equipmentWindow.HighlightCurrentType(false, this.slotID, false);
				}
			}
			else if (gameObject.transform.parent.gameObject.tag == "UI_Slot")
			{
				baseUI_Slot = gameObject.transform.parent.gameObject.GetComponent<BaseUI_Slot>();
				if (baseUI_Slot != base.GetComponentInParent<EquipmentSlot>())
				{
					this.equipmentWindow.HighlightCurrentType(false, this.slotID, false);
				}
			}
			else if (gameObject.tag == "UI_SecWeapon")
			{
				// Dropping on the secondary-weapon target swaps weapons instead of moving the
				// item.
				this.equipmentWindow.SwapButton();
				this.equipmentWindow.HighlightCurrentType(false, this.slotID, false);
				return;
			}
			else
			{
				return;
			}
			// The target must accept any type or exactly this item's type.
			if (baseUI_Slot.CurrentItemType == ItemType.None || baseUI_Slot.CurrentItemType == this.currentItemType)
			{
				// Skips a drop onto a slot whose child item has this same slotID, such as the
				// item's own slot.
				if (!(gameObject.GetComponentInChildren<EquipmentItem>() != null) || !(gameObject.GetComponentInChildren<EquipmentItem>().slotID == this.slotID))
				{
					Stack itemStack = new Stack();
					itemStack.Push(playerEquipment.Pop(this.currentItemType));
					// The slot receives the item as a stack and returns any items it gives back,
					// for example an item it held before.
					itemStack = baseUI_Slot.SetItem(itemStack);
					if (itemStack.Count > 0)
					{
						Item item = itemStack.Pop() as Item;
						playerEquipment.EquipItem(item);
						SetItem(item.id);
					}
					else
					{
						SetEmpty();
					}
				}
			}
		}
	}

	private void OnDestroy()
	{
		GUICanvasSoul.Instance.dragToPDownCheckEvent -= this.SafeEndDrag;
	}
}
