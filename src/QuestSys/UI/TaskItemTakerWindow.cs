/*
 * Shows a building's own item inventory beside a hand-in prompt, and lets the player submit items
 * to a checker component on the same building. Open binds the inventory UI, fetches the checker
 * and subscribes to inventory changes. On each change the OK button is enabled only if the changed
 * slot holds an item. OnConfirm has the checker validate the contents and then process the
 * accepted items. It closes when the checker is no longer available, or when the window is set to
 * close after a hand-in, and closing moves leftover items back to the player.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
 
namespace QuestSys.UI{
	public class TaskItemTakerWindow: BuildingWindow {
		[SerializeField] private Text RequiredItemDescription;
		[SerializeField] private Text Description;
		[SerializeField] private Button okButton;

		private IBuildingInventoryChecker checker;

		[SerializeField] private bool CloseAfterGiveItem = true;

		protected override void Open() {
			base.Open();

			BuildingInventoryUI inventoryUI = GetComponentInChildren<BuildingInventoryUI>();
			inventoryUI.Init(building.inventory);
			checker = building.GetComponent<IBuildingInventoryChecker>();

			if (RequiredItemDescription != null)
				RequiredItemDescription.text = ("Dialog:Terminal:RequiresItem".T()).ToUpper()+" "+(checker.GetRequiredItemTypeKey().T()).ToUpper();
			SetInfoText(checker.GetDefaultMessageKey());

			building.inventory.onChange += OnItemsChangedSetButtonState;
			// Runs once for slot 0 so the button matches the current contents before any change
			// event fires.
			OnItemsChangedSetButtonState(0);
		}

		public override void Close(string id) {
			if (id == ID) {
				PutLeftItemsBackToPlayerInventory();
				base.Close(id);
			}
		}

		void PutLeftItemsBackToPlayerInventory() {
			List<Item> itemsInSector = building.inventory.PopAll();
			foreach (Item item in itemsInSector) {
				player.inventory.Add(item);
			}
		}

		public void OnConfirm() {
			if (checker != null) {
				string textKey;
				List<ushort> items;
				if (checker.CheckInventory(building.inventory, out textKey, out items))
				{
					checker.ProcessInventory(building.inventory,items);
					if (checker.IsAvailable()) {
						SetInfoText(checker.GetDefaultMessageKey());
						if (CloseAfterGiveItem)
							Close(ID);
					} else
						Close(ID);
				} 
				SetInfoText(textKey);
			}
		}

		public void SetInfoText(string textKey) {
			if (Description != null)  {
				Description.text = textKey.T();
			}
		}

		private void OnItemsChangedSetButtonState(int slot){
			if (okButton == null) return;
			bool buttonActive = !(building.inventory.slots[slot]==null);
			okButton.interactable = buttonActive;
			SetInfoText(checker.GetDefaultMessageKey());
		}
	}
}
