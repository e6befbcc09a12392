/*
 * Drives the shelter window, which holds shared slots, skill branch rows, an upgrade control and a
 * sleep control. Show points the building inventory at the local player's shelter slot list and
 * subscribes to wake, death and inventory events. It builds one branch row per skill row rectangle
 * from the tree whose id matches the building. UpdateState refreshes buttons and the level label
 * on every player inventory change. Close removes the subscriptions added in Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

public class ShelterWindow : BuildingWindow
{
	public BranchRow branchPrefab;
	private GUICanvasSoul canvassoul;
	public CanvasGroup myCanvasGroup;

	private string picturesPath = "Textures/Interface/Buildings/";
	public Image buildingPicture;
	public Button upgradeButton;

	public RectTransform[] skillRows = new RectTransform[5];
	public RectTransform categoriesRect;

	public BuildingInventoryUI inventoryUI;

	public Button sleepButton;
	public Text levelText;

	List<BranchRow> categories;

	bool isUpgrading = false;
	bool canUpgrade = false;

	Image upgradeProgress;

	public override void Show(Building building) {
		canvassoul = GUICanvasSoul.Instance;
		base.Show(building);
		upgradeProgress = upgradeButton.transform.Find("Progress").GetComponent<Image>();

		building.inventory.slots = Player.local.shelterInventory;
		building.inventory.onChange += BuildingInventoryChanged;
		
		canvassoul.GameInterface.WakeWindow.onWake += Wake;
		Player.local.onDie += OnDeath;
		inventoryUI.Init(building.inventory);

		// First throws if no tree has the building's id, and the loop needs the tree to have at
		// least as many branches as skillRows has entries.
		SkillTree tree = SkillSystem.instance.trees.First(t => t.id == building.id);

		categories = new List<BranchRow>();
		for (int i = 0; i < skillRows.Length; i++) {
			BranchRow row = Instantiate(branchPrefab);
			row.transform.SetParent(categoriesRect, false);
			row.Initialize(tree.branches[i], skillRows[i]);
			categories.Add(row);
		}

		player.inventory.onChange += UpdateState;

		UpdateState();
	}

	void BuildingInventoryChanged(int slot) {
		// When the player slot holds an item and the building slot has become empty, the sync is
		// skipped, so the player slot keeps its item; in every other case the building slot's
		// value is written into the player list.
		if(player.shelterInventory[slot]!= null && building.inventory.slots[slot] == null) return;
		player.shelterInventory[slot]= building.inventory.slots[slot];
	}

	public void UpdateState(int slot = 0) {
		buildingPicture.sprite = building.image;

		if(building.hasUpgrade) {
			upgradeButton.gameObject.SetActive(true);
			Cost cost = building.upgradeCost;
			canUpgrade = building.CanUpgrade() && building.upgradeCost.CanPay(player.inventory);
			upgradeButton.interactable = canUpgrade;
		}else upgradeButton.interactable = canUpgrade = false;

		foreach (BranchRow row in categories) {
			row.UpdateState(building.level);
		}

		sleepButton.interactable = canvassoul.GameInterface.WakeWindow.sleepCost.CanPay(player.inventory);
		levelText.text = building.level.ToString();
	}

	public void Packup() {
		building.Packup();
		Close(ID);
	}
	
	public void Wake() {
		SetSleeping(false);
	}

	public void OnDeath() {
		Close(ID);
	}

	public void SetSleeping(bool isSleeping) {
		canvassoul.isSleeping = isSleeping;

		if(isSleeping) {
			myCanvasGroup.alpha = 0;
			myCanvasGroup.blocksRaycasts = myCanvasGroup.interactable = false;
			canvassoul.GameInterface.WakeWindow.StartSleep();
		} else {
			if(canvassoul.AreThereWindowsOverShelter()) canvassoul.CloseLastOpenedWindow();
			myCanvasGroup.alpha = 1;
			myCanvasGroup.blocksRaycasts = myCanvasGroup.interactable = true;
		}

		building.Smoke(isSleeping);
		BackgroundSound.instance.PlaySound("MouseClick");
	}

	public void OnUpgradeClick() {
		if(!canUpgrade)	BackgroundSound.instance.PlaySound("NoResources");
	}

	public void Upgrade() {
		if(!isUpgrading)StartCoroutine(Upgrading());
	}

	IEnumerator Upgrading() {
		isUpgrading = true;
		BackgroundSound.instance.PlaySound("ResearchComplete");
		upgradeProgress.fillAmount = 0;
			
		// The bar rises by the frame time, so it fills in about one second; disabling the
		// component ends the loop and skips the upgrade below.
		while(enabled && upgradeProgress.fillAmount < 1) {
			upgradeProgress.fillAmount += Time.deltaTime;
			yield return null;
		}

		upgradeProgress.fillAmount = 0;
		if(enabled) {
			building.upgradeCost.Pay(player.inventory);
			player.FinishEffect(building.effectId, true);
			building.Upgrade(building.level+1, true);

			// Slots grow per level and are capped at 6, e.g. slots 3 and slotsPerLevel 1 at level
			// 3 give 3 + 2*1 = 5, while level 5 would give 7, clamped to 6.
			building.inventory.size = building.slots + (building.level-1)*building.slotsPerLevel;
			if(building.inventory.size >= 6) building.inventory.size = 6;
			// Pads the player's shelter list with empty entries up to the new size; a zero or
			// negative difference adds nothing.
			int addedSize = building.inventory.size - Player.local.shelterInventory.Count;
			for (var i = 0; i < addedSize; ++i) {
				Player.local.shelterInventory.Add(null);
			}
			building.inventory.slots = Player.local.shelterInventory;

			inventoryUI.UpdateSlots();

			player.AddEffect(building.effectId, true);
			player.buildings.GetShelter().level = building.level;
			UpdateState();
		}

		isUpgrading = false;
	}

	public override void Close(string id) {
		if(ID == id) {
			canvassoul.GameInterface.WakeWindow.onWake -= Wake;
			Player.local.onDie -= OnDeath;
			player.inventory.onChange -= UpdateState;
			building.inventory.onChange -= BuildingInventoryChanged;
			
			canvassoul.GameInterface.WakeWindow.EndSleep();

			base.Close(id);
		}
	}
}
