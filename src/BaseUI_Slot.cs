/*
 * Base slot with a serialized item type. Its virtual defaults hand the given stack back unchanged,
 * report slot id -1 and an empty item id until a subclass overrides them.
 */
using UnityEngine;

public class BaseUI_Slot : MonoBehaviour
{
	[SerializeField]
	private ItemType currentItemType = ItemType.None;

	public ItemType CurrentItemType
	{
		get
		{
			return currentItemType;
		}
		set
		{
			currentItemType = value;
		}
	}

	public virtual System.Collections.Stack SetItem(System.Collections.Stack itemObjectStack)
	{
		return itemObjectStack;
	}

	public virtual int GetSlotId()
	{
		return -1;
	}

	public virtual string GetItemId()
	{
		return string.Empty;
	}
}
