/*
 * Keeps at most one critical-state UI entry per equipment slot (weapon, armor, boots), parented
 * under this object. ShowItem maps the item's type to a slot index, then either creates an entry
 * from the prefab on first use or refreshes the bar when the same item is already shown.
 * RemoveItem destroys a slot's entry only when it holds that item, and ClearCriticalItems empties
 * every slot. Awake must run first so SetActive has the cached CanvasGroup.
 */
using UnityEngine;
public class EquipmentCriticalController : MonoBehaviour
{
    [SerializeField] EquipmentCriticalItem criticalItemPrefab;
    CanvasGroup _canvasGroup;
    /// <summary>
    /// Index 0 is weapon, 1 armor, 2 boots; a null entry means that slot shows nothing.
    /// </summary>
    EquipmentCriticalItem[] criticalItems = new EquipmentCriticalItem[3];
    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
      
    }
    public void SetActive(bool active)
    {

        _canvasGroup.SetActive(active);
       
        

    }
    public void ShowItem(Item _item)
    {
        int _index = 0;

        // Any other item type logs and returns before the array is read, so only indexes 0 to 2
        // are ever used.
        switch(_item.type)
        {
            case ItemType.Weapon:
                _index = 0;
                break;
            case ItemType.Armor:
                _index = 1;
                break;
            case ItemType.Boots:
                _index = 2;
                break;
            default:
                Debug.Log("Equipment Critical Controller - Not Allowed Item Type! Breaking...");
                return;
        }

        if(criticalItems[_index] == null)
        {
            // if its null we need an instance to work on it
           EquipmentCriticalItem criticalInstance =  Instantiate(criticalItemPrefab);
            criticalInstance.transform.SetParent(transform);
            // SetParent keeps world scale by default, so localScale is reset to one to make the
            // entry follow this object's scale.
            criticalInstance.transform.localScale = Vector3.one;
            criticalInstance.SetItem(_item);
            criticalItems[_index] = criticalInstance;

        }
        else if(criticalItems[_index].item == _item)
        {
            // if the item is the correct item we need to update it and change its values
            criticalItems[_index].UpdateBar();

        }
        else
        {
            // Reached when the slot already holds a different item; that entry is kept and the new
            // item is not shown.
            Debug.Log("Equipment Critical Controller - Error#1");
        }

        

       
       
    }
    public void RemoveItem(Item _item)
    {

        int _index = 0;

        switch(_item.type)
        {
            case ItemType.Weapon:
                _index = 0;
                break;
            case ItemType.Armor:
                _index = 1;
                break;
            case ItemType.Boots:
                _index = 2;
                break;
            default:
                Debug.Log("Equipment Critical Controller - Not Allowed Item Type! Breaking...");
                return;
        }
        // Removing from an empty slot does nothing.
        if (criticalItems[_index] == null)
        {
            return;
        }
        else if (criticalItems[_index].item == _item)
        {
            // destroy it and clear from array
            Destroy(criticalItems[_index].gameObject);
            criticalItems[_index] = null;

        }
        else
        {
            // A different item in the slot is left in place.
            Debug.Log("Equipment Critical Controller - Error#3");
        }


       

        
    }

    public void ClearCriticalItems()
    {
        for(int i = 0; i < criticalItems.Length; i++)
        {
            if(criticalItems[i] != null)
            {
                Destroy(criticalItems[i].gameObject);
                // Destroy takes effect at the end of the frame, but nulling the reference now lets
                // ShowItem create a fresh entry right away.
                criticalItems[i] = null;
            }
        }
    }

}
