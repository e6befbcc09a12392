/*
 * Keeps a list of item slots for a game object, where null marks an empty slot, and stacks
 * incoming items of the same id before using empty slots. Each change to a slot raises onChange
 * with that slot's index. Adds are refused while the ObjectModel cached in Awake is dead, so Add
 * and CanAdd need Awake to have run. Serialize writes the size, then a presence flag and an item
 * for each slot. Deserialize reads the same layout and returns a factory for a coroutine that
 * later reapplies a snapshot of the slots.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;

public class Inventory : MonoBehaviour {

    public delegate void Delegate(int slot);

    public event Delegate onChange;

    public ObjectModel model { get; private set; }
    /// <summary>
    /// Gives the index of the first null slot, or -1 when every slot is filled.
    /// </summary>
    public int EmptySlot{get{return slots.FindIndex(c=>c==null);}}
    public List<Item> slots { get; set; }
    public int size {
        get { return slots.Count; }
        // Creates the list if it is null, pads it with null slots up to the new size, or drops
        // slots from the end; setting 3 on 5 slots removes indices 3 and 4 along with their items.
        set{
            if(slots==null)
            slots=new List<Item>();
            for (int i = slots.Count; i < value; i++){
                slots.Add(null);
            }
            // Trim
            if(slots.Count>value){
                int dif = slots.Count - value;
                slots.RemoveRange(value, dif);    
            }
        }
    }

    void Awake()
    {
        model=GetComponent<ObjectModel>();
    }

    /// <summary>
    /// Returns the first stack with the same id that is below its max, otherwise the first empty
    /// slot, otherwise -1.
    /// </summary>
    public int FindBestSlot(Item item) {
        int best = -1;
        for(int i = 0; i < slots.Count; i++) {
            var current = slots[i];
            if(current == null || current.id != item.id) continue;
            if(current.count < current.max) {
                best = i;
                break;
            }
        }
        return best != -1 ? best : EmptySlot;
    }

    /// <summary>
    /// Quest items are always accepted. Any other item needs a same-id stack with room or an empty
    /// slot; only the presence of space is checked, not whether the whole count fits.
    /// </summary>
    public bool CanAdd(Item item){
        if(model.isDead) return false;
        if(item.type == ItemType.Quest) {
            return true;
        }
        int incompleteIndex=GetIncompleteSlot(item.id);
        if(incompleteIndex<0){
            incompleteIndex=GetEmpty();
            return incompleteIndex>=0;
        }else return slots[incompleteIndex].count<slots[incompleteIndex].max;
        
    }

    /// <summary>
    /// Fills one slot per pass and carries the overflow forward. With count 7, max 5 and an
    /// existing stack of 3, the stack becomes 10, rem becomes 5 and the stack is clamped to 5. The
    /// next pass opens an empty slot that takes 5, so rem is 0. The return value is the amount that
    /// found no slot.
    /// </summary>
    public virtual int Add(Item item){
        if(model.isDead) return item.count;
        int rem=item.count;
        while(rem>0){
            int incompleteIndex=GetIncompleteSlot(item.id);
            if(incompleteIndex<0){
                incompleteIndex=GetEmpty();
                if(incompleteIndex<0){
                    return rem;
                }else{
                    // A new stack starts at zero and copies the incoming item's health, so the
                    // passed Item object itself is not stored here.
                    slots[incompleteIndex]=new Item(item.id,0);
                    slots[incompleteIndex].health=item.health;
                }    
            }
            slots[incompleteIndex].count+=rem;
            rem=slots[incompleteIndex].count-slots[incompleteIndex].max;
            if(rem>0)slots[incompleteIndex].count=slots[incompleteIndex].max;
            else rem=0;
            if(onChange!=null)onChange(incompleteIndex);
        }
        return rem;
    }

    public int GetIncompleteSlot(string itemId){
        for(int i=0;i<slots.Count;i++){
            if(slots[i]!=null && slots[i].id==itemId && slots[i].count<slots[i].max){
                return i;
            }
        }
        return -1;
    }
    public int GetEmpty() {
        for(int i = 0; i < slots.Count; i++) {
            if(slots[i] == null) {
                return i;
            }
        }
        return -1;
    }

    public virtual bool Put(Item item,int slot){
        if(slot>size-1&&!CanAdd(item)){
            Player.local.Drop(item);
            return false;
        }
        if(slots[slot]!=null){
            if(slots[slot].id!=item.id || slots[slot].count+item.count>item.max){
                return false;
            }    
        } 
        // An empty slot receives the passed Item object itself; an occupied slot only has its
        // count increased.
        if(slots[slot]==null)slots[slot]=item;
            else slots[slot].count+=item.count;
        if(onChange!=null)onChange(slot);
        return true;
    }
    public Item Pop(string itemId, int count = 1) { return Pop(slots.FindIndex(x => x != null && x.id == itemId), count); }
    /// <summary>
    /// When count covers the whole stack, the stored object is returned and the slot is cleared.
    /// Otherwise a new Item is split off: popping 2 from a stack of 5 returns a new Item of 2 and
    /// leaves 3.
    /// </summary>
    public virtual Item Pop(int slot, int count = 1) {
        if(slots[slot] == null) {
            return null;
        }

        Item item;
        if(slots[slot].count <= count) {
            item = slots[slot];
            slots[slot] = null;
        }
        else {
            item = new Item(slots[slot].id, count);
            slots[slot].count -= count;
        }

        if(onChange != null) onChange(slot);
        return item;
    }
    /// <summary>
    /// Takes from non-full stacks first, then from the last slot holding the id. Removing 7 from a
    /// stack of 5 gives -2, so 2 carries over and the slot is cleared. The return value is whatever
    /// could not be removed.
    /// </summary>
    public virtual int Remove(string itemId,int count=1){
        Debug.Log(string.Format("Remove item {0} slot {1}",itemId,null));
        while(count>0){
            int incompleteIndex=GetIncompleteSlot(itemId);
            if(incompleteIndex<0){
                for(int k=0;k<size;k++){
                    if(slots[k]!=null&&slots[k].id==itemId)incompleteIndex=k;
                }
            }
            if(incompleteIndex<0)break;
            slots[incompleteIndex].count-=count;
            if(slots[incompleteIndex].count<=0){
                count=-slots[incompleteIndex].count;
                slots[incompleteIndex]=null;
            }else count=0;
            if(onChange!=null)onChange(incompleteIndex);
        }
        return count;//Remain    
    }
    public int Count(string itemId){
        int cnt=0;
        for(int i=0;i<size;i++){
            if(slots[i]!=null&&slots[i].id==itemId)cnt+=slots[i].count;
        }
        return cnt;
    }
    public bool Contains(string itemId){
        return slots.Exists(x=>x!=null&&x.id==itemId);
    }

    /// <summary>
    /// Removes every non-null item that passes the filter, or every item when filter is null, and
    /// notifies each cleared slot.
    /// </summary>
    public List<Item> PopAll(Func<Item,bool> filter=null){
        List<Item> ret=new List<Item>();
        for(int i=0;i<slots.Count;i++){
            if(slots[i]!=null){
                if(filter==null||filter(slots[i])){
                    ret.Add(slots[i]);
                    slots[i]=null;
                    if(onChange!=null)onChange(i);    
                }   
            }
        }
        return ret;
    }

    //Serialization
    public void Serialize(BinaryWriter writer){
        // Slot count first, then a bool per slot, followed by the item's own data only when that
        // bool is true; Deserialize reads in exactly this order.
        writer.Write(size);
        foreach(var s in slots){
            writer.Write(s!=null);
            if(s!=null)
                s.Serialize(writer);    
        }
    }
    /// <summary>
    /// Resizing through size keeps the existing entries, so a slot whose flag is false keeps
    /// whatever it held before.
    /// </summary>
    public Func<IEnumerator> Deserialize(BinaryReader reader){
        size=reader.ReadInt32();
        Debug.Log("Inventory size: "+size);
        for(int i=0;i<size;i++){
            if(reader.ReadBoolean()){ 
                slots[i]=new Item(reader);
                if(onChange!=null)onChange(i);
            }else Debug.LogWarning("Item "+i+" is null");
        }  
                  
        // Copies the item references into an array so the returned function can put this exact
        // layout back later, whatever happens to the list in the meantime.
        var tempInv=new Item[slots.Count];
        slots.CopyTo(tempInv);
        
        return ()=>RestoreAdditionalSlots(tempInv);
    }
    /// <summary>
    /// After yielding YieldContainer.Get(1f), resets the size to the snapshot length and reassigns
    /// every slot, firing onChange for each.
    /// </summary>
    IEnumerator RestoreAdditionalSlots(Item[] tempInv){
        yield return YieldContainer.Get(1f);
        size=tempInv.Length;

        for(int i=0;i<tempInv.Length;i++){
            slots[i]=tempInv[i];
            if(onChange!=null)onChange(i);
        }  
        Debug.Log("Player inventory deserialized");
    }

}
