/*
 * Runs the crafting window: it lists one craft type's recipes under level headers, shows the
 * selected recipe's ingredients and description, and crafts from the local player's inventory.
 * Start reads the workshop level, subscribes two handlers to inventory changes and launches the
 * list-building coroutine, which spreads instantiation over frames. UpdateStateCoroutine waits for
 * listLoaded before blocking lines above the workshop level, so it may start before the list
 * finishes. Each launch stops the previous coroutine of its kind, and OnDestroy removes the
 * subscriptions made in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class WorkbenchWindow : MonoBehaviour {
	private GUICanvasSoul canvassoul;

	public GameObject listLineObject;
	public Text listLineLevel;

	public CraftListType[] receiptTypes;
	public Craft.CraftType type;
	/// <summary>
	/// Recipes per craft type from the craft system; the header grouping below relies on each list
	/// being in ascending level order.
	/// </summary>
	private Dictionary<Craft.CraftType, List<Craft.Receipt>> receipts;

	private Dictionary<Craft.Receipt, CraftListLine> receiptLines = new Dictionary<Craft.Receipt, CraftListLine>();

	private Dictionary<int, Text> receiptLevels = new Dictionary<int, Text>();

	public Craft.Receipt currentRecipe;
	public Text basicDescription;
	public bool isEnoughIngredients;

	public ReceiptItem[] recipeIcons = new ReceiptItem[3];

	private Color normal;
	private Color disable;

	public Text levelText;

	public RectTransform craftListRect;
	public RectTransform slideMaskRect;

	public GameObject[] plusPrefabs = new GameObject[2];
	public CraftButton myCraftButton;

	Coroutine filling = null;
	Coroutine updating = null;


	public Scrollbar listScrollbar;

	bool listLoaded = false;

	public int buildingLevel = 0;

	public string myID = "workbench";

	void Start () {
		
		canvassoul = GUICanvasSoul.Instance;
		canvassoul.closeWindowEvent += CloseWindow;
		canvassoul.moveBlocker = true;

        BuildingInfo workshop = Player.local.buildings.GetWorkshop();
        if (workshop != null) {
			buildingLevel = workshop.level;
		}

		disable = new Color(0.5f, 0.5f, 0.5f);
		normal = ColorSystem.GetInstance().GetColor("orange");
		receipts = Craft.CraftSystem.GetInstance().GetReceipts();

		Player.local.inventory.onChange += LaunchUpdateStateCoroutine;
		Player.local.inventory.onChange += RefreshCraftButton;

		UpdateLeftUI();
		LaunchSetListCoroutine(type);
		LaunchUpdateStateCoroutine();
	}
	
	public void LaunchSetListCoroutine(Craft.CraftType _type) {
		// Stopping an unfinished fill keeps two runs from adding lines to the same list; the new
		// run destroys whatever lines the old one created.
		if(filling != null) StopCoroutine(filling);
		filling = StartCoroutine(SetListCoroutine(_type));
	}

	IEnumerator SetListCoroutine(Craft.CraftType _type) {
		listLoaded = false;
		type = _type;
		for (int i = 0; i < receiptTypes.Length; i++) {
			if(receiptTypes[i].typeID == _type) {
				receiptTypes[i].ShowType();
			} else {
				receiptTypes[i].CloseType();
			}
		}
		
		if(receiptLines.Count > 0) {
			ClickedLine(null);
			foreach (var item in receiptLines.Values) {
				Destroy(item.gameObject);
			}
			receiptLines.Clear();

			foreach (var item in receiptLevels.Values) {
				Destroy(item.gameObject);
			}
			receiptLevels.Clear();
		}

		craftListRect.sizeDelta = new Vector2(craftListRect.sizeDelta.x, 0);

		listScrollbar.value = 1;
		listScrollbar.GetComponent<CanvasGroup>().alpha = 0;

		bool clicked = false;

		for (int i = 0; i < receipts[type].Count; i++) {
			// A header is added before the first recipe and wherever the level rises, e.g. levels
			// 1, 1, 2, 3 give headers for 1, 2 and 3.
			if (i == 0 || (receipts[type][i-1].level < receipts[type][i].level)) {
				int levelNumber = receipts[type][i].level;
					
					Text line = Instantiate(listLineLevel) as Text;
					line.text = "Interface:Building:Level".T().ToUpper()+ " - "+ levelNumber;
					line.color =  buildingLevel >= levelNumber ? normal : disable;
					line.transform.SetParent(craftListRect, false);
					receiptLevels.Add(levelNumber, line);
			}
			
			Craft.Receipt receipt = receipts[type][i];
			GameObject lineInstance = Instantiate(listLineObject) as GameObject;
			lineInstance.transform.SetParent(craftListRect, false);

			CraftListLine script = lineInstance.GetComponent<CraftListLine>();

			receiptLines.Add(receipt, script);

			script.InitializeWorkbench(receipt, this);
			
			// The first recipe is auto-selected only if its line is not blocked; otherwise the
			// selection is cleared after the loop.
			if(i == 0 && !receiptLines[receipts[type][0]].blocked) {
				ClickedLine(receipts[type][0]);
				clicked = true;
			}
			// Adding one line per frame spreads the list's creation over several frames.
			yield return YieldContainer.EndOfFrame;
		}

		if(!clicked) ClickedLine(null);

		if(craftListRect.sizeDelta.y > slideMaskRect.sizeDelta.y) {
			yield return YieldContainer.EndOfFrame;
			listScrollbar.GetComponent<CanvasGroup>().alpha = 1;
		}
		listLoaded = true;
		filling = null;
	}

	private void UpdateLeftUI() {
		levelText.text = buildingLevel.ToString();
	}
	
	public void LaunchUpdateStateCoroutine(int _slot = 0) {
		if(updating != null) StopCoroutine(updating);
		updating = StartCoroutine(UpdateStateCoroutine());
	}

	IEnumerator UpdateStateCoroutine() {

		// If the list is already loaded, the level label is refreshed; otherwise this waits frame
		// by frame until SetListCoroutine sets listLoaded.
		if(listLoaded) UpdateLeftUI();
		while(!listLoaded) yield return YieldContainer.EndOfFrame;

		if(receiptLevels.ContainsKey(buildingLevel))receiptLevels[buildingLevel].color = normal;

		foreach (CraftListLine line in receiptLines.Values) {
			// A line is blocked when its recipe level exceeds the workshop level, e.g. workshop
			// level 2 blocks level 3 recipes but not level 2 ones.
			line.Blocking(line.receipt.level > buildingLevel);
		}
		updating = null;
	}

	public void ClearDescription() {
		basicDescription.text = null;
	}

	public void FillDescription(string _receiptID) {
		basicDescription.text = Item.Desc(_receiptID);

		ItemModel model = Item.ModelPrefab(_receiptID);

		// Only armor, weapons and boots get a durability line. Weapons also show damage as the
		// player's min and max damage stats plus the weapon's own range, e.g. stats 2-4 with
		// weapon 3-5 give 5-9.
		if(model.type == ItemType.Armor || model.type == ItemType.Weapon || model.type== ItemType.Boots){
			basicDescription.text += "\n\n" + "Interface:durability".T().ToUpper() + ": " + Mathf.CeilToInt(model.health.value) + "/" + model.healthMax.value;
			if(model.type == ItemType.Weapon)
				basicDescription.text += "\n" + "Interface:damage".T().ToUpper() + ": " + (Player.local.Get(StatType.DamageMin).value + Weapon.Info(_receiptID).min) + "-" + (Player.local.Get(StatType.DamageMax).value + Weapon.Info(_receiptID).max);
		}

	}

	public void ClickedLine(Craft.Receipt receipt) {

		if(myCraftButton.crafting) return;

		if (currentRecipe != null && receiptLines.ContainsKey(currentRecipe)) {
			receiptLines[currentRecipe].Select(false);
		}

		currentRecipe = receipt;

		SetIngredients(null);
		ClearDescription();

		if (currentRecipe != null) {
			receiptLines[receipt].Select(true);
			
			// The ingredients come from the craft system's stored recipe for this id, not from the
			// object passed in.
			SetIngredients(Craft.CraftSystem.GetInstance().GetReceipt(receipt.id).ingredients);
			
			FillDescription(receipt.id);
		}
	}

	/// <summary>
	/// Null hides every icon and disables crafting; otherwise the ingredients fill recipeIcons by
	/// index, so a recipe can have no more ingredients than recipeIcons has entries.
	/// </summary>
	public void SetIngredients(List<Craft.Ingredient> _ingredients) {

		isEnoughIngredients = false;

		foreach (ReceiptItem icon in recipeIcons) {
			icon.gameObject.SetActive(false);
		}

		foreach (GameObject item in plusPrefabs) {
			item.SetActive(false);
		}

		bool status = true;

		if(_ingredients!= null){

			for (int i = 0; i < _ingredients.Count; i++) {
				
				Item item = new Item(_ingredients[i].id, 1);
				item.count = _ingredients[i].count;

				recipeIcons[i].gameObject.SetActive(true);
				// status ends true only if every Init call returned true.
				status &= recipeIcons[i].Init(item, Player.local.inventory);
			}

			if (_ingredients.Count > 1) {
				plusPrefabs[0].SetActive(true);
			}


			if (_ingredients.Count > 2) {
				plusPrefabs[1].SetActive(true);
			}

			isEnoughIngredients = status;

			// Crafting also needs a partly filled stack of the result or an empty slot; the second
			// CanCraft argument is 1 when neither exists and 0 otherwise.
			if(Player.local.inventory.GetIncompleteSlot(currentRecipe.id) >= 0 || Player.local.inventory.GetEmpty() >= 0) {
				myCraftButton.CanCraft(status, 0);
			} else {
				myCraftButton.CanCraft(false, 1);
			}

		} else {
			myCraftButton.CanCraft(false, 0);
		}

	}

	public void RefreshCraftButton(int slot = 0) {
		if(currentRecipe != null) {
			SetIngredients(currentRecipe.ingredients);
		}
	}

	
	public void CraftButton() {
		if(isEnoughIngredients && currentRecipe!= null){
			
			if(Player.local.inventory.GetIncompleteSlot(currentRecipe.id) >= 0 || Player.local.inventory.GetEmpty() >= 0) {
				Craft.Receipt curRecipe = Craft.CraftSystem.GetInstance().GetReceipt(currentRecipe.id);
				Item item;

				// For one player id, two recipe ids produce a character-specific item id instead.
				if(Player.local.id == "Anna") {
					if(currentRecipe.id == "HealingSalve") {
						item = new Item("HealingSalveAnna", 1);
					} else if(currentRecipe.id == "Bandage") {
						item = new Item("BandageAnna", 1);
					} else {
						item = new Item(currentRecipe.id, 1);
					}
				} else {
					item = new Item(currentRecipe.id, 1);
				}
				

				// Durability is a percentage set by the ItemDurability stat, e.g. healthMax 50 and
				// a stat of 80 give round(40) = 40; the stack size comes from the recipe.
				item.health = Mathf.Round(item.healthMax * Player.local.Get(StatType.ItemDurability).value / 100f);
				item.count = curRecipe.count;
				List<Craft.Ingredient> ingredients = curRecipe.ingredients;
				for (int i = 0; i < ingredients.Count; i++) {
					Player.local.inventory.Remove(ingredients[i].id, ingredients[i].count);
				}
				
				Player.local.inventory.Add(item);
				QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.Craft,currentRecipe.id);

			} else {
				"Message:fullinventory".T().ToChat();
				UnityEngine.Debug.Log("CRAFT ERROR: net mesta dlya etoy veschi");
			}

		}

	}

	public void CloseWindowButton() {
		BackgroundSound.instance.PlaySound("MouseClick");
		canvassoul.CloseWindow(myID);
	}

	public void CloseWindow(string _id) {
		if (_id == myID) {
			canvassoul.moveBlocker = false;
			Destroy(gameObject);
		}
	}

	void OnDestroy() {
		canvassoul.closeWindowEvent -= CloseWindow;
		Player.local.inventory.onChange -= LaunchUpdateStateCoroutine;
		Player.local.inventory.onChange -= RefreshCraftButton;
	}
}
