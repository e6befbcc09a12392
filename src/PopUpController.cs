/*
 * Shows a popup window while the pointer is over this UI element, and removes it when the pointer
 * leaves, a press happens, or the element is destroyed. On pointer enter, InstPopUpWindow asks the
 * canvas to close any existing popup and subscribes ClosePopUp to the canvas's
 * popUpInstantiationEvent. It then instantiates the canvas's popUpWindow prefab near the mouse and
 * passes it to the Summon method chosen by CurrentPopUpType, which fills texts and sets display
 * flags on the PopUpUIWindow. Item popups also record itemId and subscribe to item-changed (and,
 * for inventory, backpack-click) events so those events can close them. ClosePopUp destroys the
 * window and removes all three subscriptions.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PopUpController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler {

	/// <summary>
	/// Reads the singleton on every access rather than caching it.
	/// </summary>
	GUICanvasSoul canvassoul {
		get { return GUICanvasSoul.Instance; }
	}

	/// <summary>
	/// Chooses which Summon method fills the window; set in the inspector or switched by
	/// SetSkillReq.
	/// </summary>
	[SerializeField] PopUpType CurrentPopUpType = PopUpType.Custom;
	[Header ("If Type Is Custom")]
	public string PopUpCustomTextID = string.Empty;
	public bool TextToUpper;
	public string DescId;
	public bool IsGrowingXPos;
	public bool IsGrowingYPos;
	/// <summary>
	/// Offset added to the canvas-local mouse point, placing the popup 6 units right of and 6 units
	/// below the cursor.
	/// </summary>
	Vector3 PopUpDistance = new Vector3 (6, -6, 0);
	/// <summary>
	/// The live popup instance; ClosePopUp and OnDestroy act only while it is non-null.
	/// </summary>
	GameObject myPopUp;
	Player player;

	void Awake () {
		// Resolved once here so that SummonSkillReq and ShowCost can tint text without a lookup.
		redColor = Singleton<ColorSystem>.GetInstance ().GetColor ("red");
	}

	void Start () {
		// Cached in Start, so the Summon methods that read player depend on Start having run
		// before the first pointer event.
		player = canvassoul.player;
	}

	/// <summary>
	/// Removing a handler that was never added is a no-op for C# events, so one close path serves
	/// every popup type, including those that subscribed only to popUpInstantiationEvent.
	/// </summary>
	public void ClosePopUp () {
		if (myPopUp != null) {
			Destroy (myPopUp);
			// Utility scripts event.
			canvassoul.popUpInstantiationEvent -= ClosePopUp;
			canvassoul.popUpItemChangedEvent -= ClosePopUpIfItemChanged;
			canvassoul.backpackClickEvent -= ClosePopUpBackpackClicked;
		}
	}

	/// <summary>
	/// Set by the inventory, equipment and weapon-slot popups; it stays null otherwise, so
	/// item-changed events are ignored until one of them has run.
	/// </summary>
	string itemId;

	public void ClosePopUpIfItemChanged (string _itemid) {

		// Closes only when the changed item's id equals the id this popup displays; changes to
		// other items leave it open.
		if (itemId != null && _itemid == itemId) {
			ClosePopUp ();
		}

	}

	public void ClosePopUpBackpackClicked () {
		ClosePopUp ();
	}


	#region IPointerEnterHandler
	public void OnPointerEnter (PointerEventData eventData) {
		InstPopUpWindow ();
	}
	#endregion

	#region IPointerExitHandler
	public void OnPointerExit (PointerEventData eventData) {
		ClosePopUp ();
	}
	#endregion

	#region IPointerDownHandler
	public void OnPointerDown (PointerEventData eventData) {
		// Closing on press keeps the popup from lingering over the element while it is being
		// clicked or dragged.
		ClosePopUp ();
	}
	#endregion

	/// <summary>
	/// Lets other code switch this element between the skill description and the red "requires
	/// upgrade" message; the choice takes effect on the next hover.
	/// </summary>
	public void SetSkillReq (bool _yes) {

		if (_yes) {
			
			CurrentPopUpType = PopUpType.SkillReq;

		} else {
		
			CurrentPopUpType = PopUpType.Skill;
		}
	}

	Vector3 PopUpWindowPosition () {

		Vector2 wannabe;
		// Converts the screen-space mouse position into the canvas rect's local space, using the
		// canvas's worldCamera.
		RectTransformUtility.ScreenPointToLocalPointInRectangle (canvassoul.transform as RectTransform, Input.mousePosition, canvassoul.GetComponent<Canvas> ().worldCamera, out wannabe);
		// Drops z to 0 and applies the offset, e.g. a local point (100, 50) yields (106, 44, 0).
		return new Vector3 (wannabe.x, wannabe.y, 0) + PopUpDistance;
	}

	/// <summary>
	/// Instantiate the main window structure and call the method that add and color the text.
	/// </summary>
	void InstPopUpWindow () {

		canvassoul.CloseExistingPopUp ();

		// hold a reference of this pop up to destroy it if exist one.
		canvassoul.popUpInstantiationEvent += ClosePopUp;

		// Spawned at the origin and then reparented; the next lines overwrite its local position
		// and scale.
		var popup = Instantiate (canvassoul.popUpWindow, Vector3.zero, Quaternion.identity);
		myPopUp = popup.gameObject;
		// SetParent keeps the world transform by default, so localScale is reset to one afterwards
		// to undo the parent's scaling.
		popup.gameObject.transform.SetParent (canvassoul.GameInterface.Rect);
		// All pop up should be inside the canvas, the positioning is set to the canvas rect.
		popup.gameObject.transform.localPosition = PopUpWindowPosition ();
		popup.gameObject.transform.localScale = Vector3.one;

		// There is a case for each value of PopUpType, so every popup gets a filler.
		switch (CurrentPopUpType) {
		case PopUpType.Custom:
			SummonCustom (popup);
			break;
		case PopUpType.LifeStat:
			SummonLifeStat (popup);
			break;
		case PopUpType.Effect:
			SummonEffect (popup);
			break;
		case PopUpType.Inventory:
			SummonInventory (popup);
			break;
		case PopUpType.QuestItem:
			SummonQuestItem (popup);
			break;
		case PopUpType.BrokenItem:
			SummonBrokenItem (popup);
			break;
		case PopUpType.Equipment:
			SummonEquipment (popup);
			break;
		case PopUpType.Build:
			SummonBuild (popup);
			break;
		case PopUpType.Craft:
			SummonCraft (popup);
			break;
		case PopUpType.Skill:
			SummonSkill (popup);
			break;
		case PopUpType.SkillReq:
			SummonSkillReq (popup);
			break;
		case PopUpType.BuildingUpgradeButton:
			SummonUpgrade (popup);
			break;
		case PopUpType.BuildingLevel:
			SummonBuilding (popup);
			break;
		case PopUpType.BuildingSleep:
			SummonSleep (popup);
			break;
		case PopUpType.Experience:
			SummonExperience (popup);
			break;
		case PopUpType.KitchenSpice:
			SummonKitchenSpice (popup);
			break;
		case PopUpType.WeaponSlot:
			SummonWeaponSlot (popup);
			break;
		}

	}

	void SummonCustom (PopUpUIWindow popup) {
		// The title is uppercased only when TextToUpper is set, while the description below is
		// always uppercased.
		popup.nameText.text = TextToUpper ? PopUpCustomTextID.T ().ToUpper () : PopUpCustomTextID.T ();
		// The description section is enabled only when DescId is non-empty.
		if (!string.IsNullOrEmpty (DescId)) {
			popup.additionalinfo = true;
			popup.descText.text = DescId.T ().ToUpper ();
		}
		if (IsGrowingXPos) {
			popup.growingXpos = true;
		}
		if (IsGrowingYPos) {
			popup.growingYpos = true;
		}
	}

	void SummonLifeStat (PopUpUIWindow popup) {
		// Needs a StatListener on this object or a child; the label uses the same "<type>:
		// <value>" layout that PopUpStatListener.Changed rewrites.
		StatListener statlistener = GetComponentInChildren<StatListener> ();
		StatType type = statlistener.type;

		popup.SetLabelFontRegular ();
		popup.growingYpos = true;
		popup.LifeStatListening (type);
		popup.nameText.text = type.ToString ().T ().ToUpper () + ":  " + statlistener.GetString ();

	}

	void SummonEffect (PopUpUIWindow popup) {
		EffectIcon effecticon = GetComponent<EffectIcon> ();
		popup.SetLabelFontRegular ();
		popup.growingYpos = true;

		// Prefers the item title when the effect id is also an item id, otherwise falls back to
		// the effect's own title.
		if (Item.Exist (effecticon.Effect.id)) {
			popup.nameText.text = Item.Title (effecticon.Effect.id);
		} else {
			popup.nameText.text = effecticon.Effect.title;
		}
	}

	void SummonInventory (PopUpUIWindow popup) {

		// Utility scripts event.
		canvassoul.popUpItemChangedEvent += ClosePopUpIfItemChanged;
		canvassoul.backpackClickEvent += ClosePopUpBackpackClicked;

		KeyBindManager keys = KeyBindManager.Instance;
		InventoryItem inventory = GetComponent<InventoryItem> ();
		// get the item id for logic comparing.
		itemId = inventory.ItemId;
		ItemType type = Item.ModelPrefab (itemId).type;

		popup.growingYpos = true;

		popup.nameText.text = Item.Title (itemId);

		popup.additionalinfo = true;
		popup.descText.text = Item.Desc (itemId);

		// These six types count as equippable; Helm and Tool stop at the "equippable" line, while
		// the rest look up the live Item for durability and damage.
		if (type == ItemType.Helm || type == ItemType.Armor || type == ItemType.Weapon || type == ItemType.Boots || type == ItemType.Tool || type == ItemType.Arrow) {
			popup.equipText.text = "Interface:equippable".T ().ToUpper ();
			popup.isequip = true;

			switch (type) {
			case ItemType.Helm:
				break;
			case ItemType.Tool:
				break;
			default:
				// The live Item comes from the player's inventory under a PlayerInventoryUI, or
				// from the container's inventory under a BuildingInventoryUI; with neither, item
				// stays null and no stats are shown.
				Item item = null;

				// Get from the player inventory.
				if (GetComponentInParent<PlayerInventoryUI> () != null) {
					item = player.inventory.slots [inventory.SlotID];
				}
				// Get From containers.
				else if (GetComponentInParent<BuildingInventoryUI> () != null) {
					item = GetComponentInParent<BuildingInventoryUI> ().GetInventory ().slots [inventory.SlotID];
				}
				if (item != null) {
					if (type != ItemType.Arrow) {
						// Health is rounded up, e.g. health 12.3 with healthMax 20 shows "13/20";
						// arrows skip durability.
						popup.durabilityText.text = "Interface:durability".T ().ToUpper () + ": " + Mathf.CeilToInt ((float)item.health) + "/" + item.healthMax;
						popup.isdurability = true;
					}
					// Damage is shown for weapons other than Bow and for arrows other than
					// RevolverAmmo. Revolver shows only RevolverAmmo's minimum, with no player
					// bonus. Others show a range of player minimum plus item minimum to player
					// maximum plus item maximum, e.g. player 2/4 with item 3/5 gives "5-9".
					if ((type == ItemType.Weapon && item.id != "Bow") || (type == ItemType.Arrow && item.id != "RevolverAmmo")) {
						if (item.id == "Revolver") {
							popup.damageText.text = "Interface:damage".T ().ToUpper () + ": " + Weapon.Info ("RevolverAmmo").min;
						} else {
							popup.damageText.text = "Interface:damage".T ().ToUpper () + ": " + (player.Get (StatType.DamageMin).value + (Weapon.Info (inventory.ItemId).min)) + "-" + (player.Get (StatType.DamageMax).value + (Weapon.Info (inventory.ItemId).max));
						}
						popup.isdamage = true;
					}
				}

				break;
			}

		} else if (type == ItemType.Consumable) {

			popup.usableText.text = "Interface:FToUse".T ();
			popup.isUsable = true;

			// Consumables marked fireuse also get the "cookable" line.
			if (Item.ModelPrefab (inventory.ItemId).fireuse) {
				popup.cookText.text = "Interface:cookable".T ().ToUpper ();
				popup.iscook = true;
			}

		} else if (type == ItemType.Buildable) {

			popup.placeableText.text = "Interface:FToPlace".T ();
			popup.isPlaceable = true;
		} else if (type == ItemType.Chargable) {

			// Chargeable items reuse the durability text for their charge, but enable it through
			// ischargable rather than isdurability.
			popup.usableText.text = "Interface:FToUse".T ();
			popup.isUsable = true;

			Item item = null;

			// Get from the player inventory.
			if (GetComponentInParent<PlayerInventoryUI> () != null) {
				item = player.inventory.slots [inventory.SlotID];
			}
			// Get From containers.
			else if (GetComponentInParent<BuildingInventoryUI> () != null) {
				item = GetComponentInParent<BuildingInventoryUI> ().GetInventory ().slots [inventory.SlotID];
			}
			if (item != null) {
				popup.durabilityText.text = "Interface:durability".T ().ToUpper () + ": " + Mathf.CeilToInt ((float)item.health) + "/" + item.healthMax;
				popup.ischargable = true;
			}

		}

		// Runs for every item type, so it also uppercases whatever usableText already holds when
		// no branch above set it.
		popup.usableText.text = popup.usableText.text.ToUpper ();

	}

	void SummonQuestItem (PopUpUIWindow popup) {
		QuestItem questItem = GetComponent<QuestItem> ();
		Item item = questItem.item;
		popup.nameText.text = Item.Title (item.id);
		popup.additionalinfo = true;
		popup.descText.text = Item.Desc (item.id);
	}

	/// <summary>
	/// Shows only the rounded-up durability of the critical item, and hands the window to
	/// EquipmentCriticalItem through its popup field.
	/// </summary>
	void SummonBrokenItem (PopUpUIWindow popup) {
		popup.SetLabelFontRegular ();
		popup.growingXpos = true;
		EquipmentCriticalItem critItem = GetComponent<EquipmentCriticalItem> ();
		popup.nameText.text = "Interface:durability".T ().ToUpper () + ": " + Mathf.CeilToInt ((float)critItem.item.health) + "/" + critItem.item.healthMax;
		critItem.popup = popup;
	}

	/// <summary>
	/// Same layout as the inventory weapon case, but the Item comes straight from WeaponItem, there
	/// is no arrow branch, and there is no backpack-click subscription.
	/// </summary>
	void SummonWeaponSlot (PopUpUIWindow popup) {

		// Utility scripts event.
		canvassoul.popUpItemChangedEvent += ClosePopUpIfItemChanged;

		WeaponItem weaponItem = GetComponent<WeaponItem> ();
		// get the item id for logic comparing.
		itemId = weaponItem.Item.id;
		ItemModel itemmodel = Item.ModelPrefab (itemId);

		popup.nameText.text = Item.Title (itemId);
		popup.additionalinfo = true;
		popup.descText.text = Item.Desc (itemId);
		popup.isequip = true;
		popup.equipText.text = "Interface:equippable".T ().ToUpper ();
		popup.growingYpos = true;
		Item item = weaponItem.Item;
		ItemType type = weaponItem.Item.type;
		popup.durabilityText.text = "Interface:durability".T ().ToUpper () + ": " + Mathf.CeilToInt ((float)item.health) + "/" + item.healthMax;
		popup.isdurability = true;
		if (type == ItemType.Weapon && item.id != "Bow") {
			if (item.id == "Revolver") {
				popup.damageText.text = "Interface:damage".T ().ToUpper () + ": " + Weapon.Info ("RevolverAmmo").min;
			} else {
				popup.damageText.text = "Interface:damage".T ().ToUpper () + ": " + (player.Get (StatType.DamageMin).value + (Weapon.Info (item.id).min)) + "-" + (player.Get (StatType.DamageMax).value + (Weapon.Info (item.id).max));
			}
			popup.isdamage = true;
		}

	}
		
	/// <summary>
	/// Reads the equipped Item for this slot type from the player's equipment; helms show only
	/// name, description and "equippable".
	/// </summary>
	void SummonEquipment (PopUpUIWindow popup) {

		// Utility scripts event.
		canvassoul.popUpItemChangedEvent += ClosePopUpIfItemChanged;

		EquipmentItem equipmentItem = GetComponent<EquipmentItem> ();
		// get the item id for logic comparing.
		itemId = equipmentItem.ItemID;
		ItemModel itemmodel = Item.ModelPrefab (itemId);

		popup.nameText.text = Item.Title (itemId);
		popup.additionalinfo = true;
		popup.descText.text = Item.Desc (itemId);

		ItemType type = itemmodel.type;

		popup.equipText.text = "Interface:equippable".T ().ToUpper ();
		popup.isequip = true;

		if (type != ItemType.Helm) {
			Item item = null;

			item = player.equipment.GetItem (type);
			if (item != null) {
				if (type != ItemType.Arrow) {
					popup.durabilityText.text = "Interface:durability".T ().ToUpper () + ": " + Mathf.CeilToInt ((float)item.health) + "/" + item.healthMax;
					popup.isdurability = true;
				}
				if ((type == ItemType.Weapon && item.id != "Bow") || (type == ItemType.Arrow && item.id != "RevolverAmmo")) {
					if (item.id == "Revolver") {
						popup.damageText.text = "Interface:damage".T ().ToUpper () + ": " + Weapon.Info ("RevolverAmmo").min;
					} else {
						popup.damageText.text = "Interface:damage".T ().ToUpper () + ": " + (player.Get (StatType.DamageMin).value + (Weapon.Info (itemId).min)) + "-" + (player.Get (StatType.DamageMax).value + (Weapon.Info (itemId).max));
					}
					popup.isdamage = true;
				}
			}

		}

	}

	void SummonBuild (PopUpUIWindow popup) {

		// Three outcomes: unpackable or costless buildings show only name and description,
		// buildable ones show their cost, and the rest show "already built".
		Building building = GetComponent<BuildButton> ().prefab;

		popup.growingXpos = true;
		popup.growingYpos = true;
		popup.nameText.text = ("Building:" + building.id).T ().ToUpper ();
		popup.additionalinfo = true;
		popup.descText.text = ("Building:" + building.id + "_Desc").T ().ToUpper ();

		PlayerBuildings playerbuildings = Player.local.buildings;

		bool hascosts = building.costs.Length > 0;
		bool caninteract = playerbuildings.CanUnpack (building.id);

		if (caninteract || !hascosts) {
			
		} else if (playerbuildings.CanBuild (building.id)) {
			// Only the first entry of costs is displayed.
			ShowCost (popup, building.costs [0]);
		} else {
			popup.builtText.text = "Interface:alreadybuilt".T ().ToUpper ();
			popup.isBuilt = true;
		}

	}

	void SummonCraft (PopUpUIWindow popup) {
		ReceiptItem item = GetComponent<ReceiptItem> ();
		ItemModel itemmodel = Item.ModelPrefab (item.id);
		popup.nameText.text = Item.Title (itemmodel.id);
		popup.additionalinfo = true;
		popup.descText.text = Item.Desc (itemmodel.id);
		ItemType type = itemmodel.type;

		if (type == ItemType.Helm || type == ItemType.Armor || type == ItemType.Weapon || type == ItemType.Boots) {
			popup.equipText.text = "Interface:equippable".T ().ToUpper ();
			popup.isequip = true;
		} else if (Item.ModelPrefab (item.id).fireuse && type == ItemType.Consumable) {
			popup.cookText.text = "Interface:cookable".T ().ToUpper ();
			popup.iscook = true;
		}

	}

	void SummonSkill (PopUpUIWindow popup) {
		SkillIcon icon = GetComponent<SkillIcon> ();
		popup.nameText.text = ("Skill:" + icon.skill.id).T ().ToUpper ();
		popup.additionalinfo = true;
		popup.descText.text = ("Skill:" + icon.skill.id + "_Desc").T ().ToUpper ();
		// The requirement line appears when the row's experience points are 0 and the skill is
		// either unlearned or below its maximum level; a fully levelled skill never shows it.
		if (player.learned.ContainsKey (icon.skill)) {
			int level = player.learned [icon.skill];
			if (level < icon.skill.levels && icon.row.experience.points == 0) {
				popup.isUpgradeReqs = true;
				popup.upgradeReqsText.text = "Interface:Requires".T ().ToUpper ();
			}
		} else {
			if (icon.row.experience.points == 0) {
				popup.isUpgradeReqs = true;
				popup.upgradeReqsText.text = "Interface:Requires".T ().ToUpper ();
			}
		}
	}

	Color redColor = Color.white;

	void SummonSkillReq (PopUpUIWindow popup) {
		popup.nameText.text = "Interface:Building:RequiresUpgrade".T ().ToUpper ();
		popup.nameText.color = redColor;
	}

	void SummonUpgrade (PopUpUIWindow popup) {

		// Requires a BuildingWindow among the parents; at maximum level the popup shows only a
		// name and returns before any cost is displayed.
		Building building = GetComponentInParent<BuildingWindow> ().building;

		if (!building.hasUpgrade) {
			popup.nameText.text = "Interface:Building:MaxLevel".T ().ToUpper ();
			return;
		}
		// Keys the next level, e.g. level 2 produces the id followed by 3; SummonBuilding uses the
		// current level instead.
		string stringId = "Upgrade:" + building.id + (building.level + 1);

		popup.nameText.text = stringId.T ().ToUpper ();
		popup.additionalinfo = true;
		popup.descText.text = (stringId + "_Desc").T ().ToUpper ();

		ShowCost (popup, building.upgradeCost);

		// if needs skills or more experience, show a text about requirement
		bool needSkill = !building.CanUpgrade ();
		if (needSkill) {
			popup.upgradeReqsText.text = "Interface:Building:UpgradeRequirements".T ().ToUpper ();
			popup.isUpgradeReqs = true;
		}

	}

	void SummonBuilding (PopUpUIWindow popup) {

		Building building = GetComponentInParent<BuildingWindow> ().building;

		string stringId = "Upgrade:" + building.id + building.level;

		popup.nameText.text = stringId.T ().ToUpper ();
		popup.additionalinfo = true;
		popup.descText.text = (stringId + "_Desc").T ().ToUpper ();

	}

	void SummonSleep (PopUpUIWindow popup) {

		popup.nameText.text = "Interface:Building:Sleep".T ().ToUpper ();
		popup.additionalinfo = true;
		popup.descText.text = "Interface:Building:Sleep:Desc".T ().ToUpper ();

		// The sleep cost is read from the WakeWindow on the game interface.
		ShowCost (popup, GUICanvasSoul.Instance.GameInterface.WakeWindow.sleepCost);

	}

	/// <summary>
	/// For each of the four resources, writes the required amount and turns it red when the player
	/// holds fewer, e.g. a wood cost of 10 with 7 wood held shows a red "10". Colours are only ever
	/// set to red, which relies on each call receiving a freshly instantiated window.
	/// </summary>
	void ShowCost (PopUpUIWindow popup, Cost cost) {

		popup.resources = true;

		popup.resWoodText.text = cost [ResourceType.Wood].ToString ();
		if (cost [ResourceType.Wood] > player.inventory.Count ("Wood")) {
			popup.resWoodText.color = redColor;
		}

		popup.resStoneText.text = cost [ResourceType.Stone].ToString ();
		if (cost [ResourceType.Stone] > player.inventory.Count ("Stone")) {
			popup.resStoneText.color = redColor;
		}

		popup.resLeatherText.text = cost [ResourceType.Leather].ToString ();
		if (cost [ResourceType.Leather] > player.inventory.Count ("Leather")) {
			popup.resLeatherText.color = redColor;
		}

		popup.resIronText.text = cost [ResourceType.Iron].ToString ();
		if (cost [ResourceType.Iron] > player.inventory.Count ("Iron")) {
			popup.resIronText.color = redColor;
		}

	}

	void SummonExperience (PopUpUIWindow popup) {

		BranchRow row = GetComponentInParent<BranchRow> ();

		string stringId = "Experience:" + row.experience.type.ToString ();

		// The current value is formatted with "0." and the next value with "f0", so both show no
		// decimals, e.g. 12.6 and 50 give "13 / 50".
		popup.nameText.text = stringId.T ().ToUpper () + ": " + row.experience.value.ToString ("0.") + " / " + row.experience.next.ToString ("f0");
		popup.additionalinfo = true;
		popup.descText.text = (stringId + ":Desc").T ().ToUpper ();
	}

	void SummonKitchenSpice (PopUpUIWindow popup) {
		// This local shadows the itemId field, so kitchen spice popups leave the field unchanged
		// and are never closed by item-changed events.
		string itemId = GetComponent<KitchenSpice> ().id;
		ItemModel itemModel = Item.ModelPrefab (itemId);
		popup.nameText.text = Item.Title (itemModel.id);
		popup.additionalinfo = true;
		popup.descText.text = Item.Desc (itemModel.id);
	}

	void OnDestroy () {
		// Destroys the open window together with its owner, so a popup cannot outlive the element
		// that spawned it.
		if (myPopUp != null) {
			Destroy (myPopUp);
		}
	}

	[SerializeField]
	enum PopUpType {
		Custom = 0,
		LifeStat = 1,
		Effect = 2,
		Inventory = 3,
		Equipment = 4,
		Build = 5,
		Craft = 6,
		Skill = 7,
		BuildingUpgradeButton = 8,
		BuildingLevel = 9,
		BrokenItem = 10,
		QuestItem = 11,
		BuildingSleep = 12,
		Experience = 13,
		SkillReq = 14,
		KitchenSpice = 15,
		WeaponSlot = 16,
	}
}
