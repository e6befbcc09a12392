/*
 * Runs a building's crafting window. Opening it caches colours and the recipe table, subscribes to
 * inventory changes, and builds a recipe list under level headers over several frames. A second
 * coroutine waits for that list, then recolours headers and blocks recipes above the building's
 * level. Selecting a row shows its ingredients and description and decides whether crafting is
 * allowed. Crafting swaps ingredients for the result. Upgrading fills a progress bar for about a
 * second before paying and raising the level. Close removes the handlers that Open added.
 */
using Craft;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorkshopWindow : BuildingWindow
{
	public GameObject listLineObject;

	public GameObject[] plusPrefabs = new GameObject[2];

	public Text listLineLevel;

	public CraftListType[] receiptTypes;

	public CraftType type;

	public Receipt currentRecipe;

	public ReceiptItem[] recipeIcons = new ReceiptItem[3];

	/// <summary>
	/// One spawned row per recipe, and one header per distinct level, keyed by level number.
	/// </summary>
	private Dictionary<Receipt, CraftListLine> receiptLines = new Dictionary<Receipt, CraftListLine>();

	private Dictionary<int, Text> receiptLevels = new Dictionary<int, Text>();

	public Text basicDescription;

	public bool isEnoughIngredients;

	public Button upgradeButton;

	public Button packupButton;

	public Text levelText;

	public Image buildingPicture;

	public RectTransform craftListRect;

	public RectTransform slideMaskRect;

	public CraftButton myCraftButton;

	public Scrollbar listScrollbar;

	private Dictionary<CraftType, List<Receipt>> receipts;

	public Image upgradeProgress;

	private Color normal;

	private Color disable;

	private bool isUpgrading;

	private bool canUpgrade;

	private Coroutine filling;

	private Coroutine updating;

	private bool listLoaded;

	/// <summary>
	/// True when some ingredient stack would be fully used up, freeing a slot even in a full
	/// inventory.
	/// </summary>
	private bool willSlotAfterCraft;

	protected override void Open()
	{
		base.Open();
		disable = new Color(0.5f, 0.5f, 0.5f);
		normal = Singleton<ColorSystem>.GetInstance().GetColor("orange");
		receipts = Singleton<CraftSystem>.GetInstance().GetReceipts();
		// Both handlers are removed again in Close, and each inventory change restarts the state
		// refresh and rechecks the craft button.
		player.inventory.onChange += LaunchUpdateStateCoroutine;
		player.inventory.onChange += RefreshCraftButton;
		UpdateLeftUI();
		LaunchSetListCoroutine(type);
		LaunchUpdateStateCoroutine();
	}

	/// <summary>
	/// Stopping a running fill first keeps two fills from adding rows to the same dictionaries,
	/// where Add would throw on a duplicate recipe.
	/// </summary>
	public void LaunchSetListCoroutine(CraftType _type)
	{
		if (filling != null)
		{
			StopCoroutine(filling);
		}
		filling = StartCoroutine(SetListCoroutine(_type));
	}

	private IEnumerator SetListCoroutine(CraftType _type)
	{
		listLoaded = false;
		type = _type;
		for (int i = 0; i < receiptTypes.Length; i++)
		{
			if (receiptTypes[i].typeID == _type)
			{
				receiptTypes[i].ShowType();
			}
			else
			{
				receiptTypes[i].CloseType();
			}
		}
		// Clearing the selection first deselects the old row while it still exists and empties the
		// ingredient panel.
		if (receiptLines.Count > 0)
		{
			ClickedLine(null);
			foreach (CraftListLine value in receiptLines.Values)
			{
				UnityEngine.Object.Destroy(value.gameObject);
			}
			receiptLines.Clear();
			foreach (Text value2 in receiptLevels.Values)
			{
				UnityEngine.Object.Destroy(value2.gameObject);
			}
			receiptLevels.Clear();
		}
		craftListRect.sizeDelta = new Vector2(craftListRect.sizeDelta.x, 0f);
		listScrollbar.value = 1f;
		listScrollbar.GetComponent<CanvasGroup>().alpha = 0f;
		bool currentRecipe = false;
		for (int i = 0; i < receipts[type].Count; i++)
		{
			// A header goes before the first recipe and wherever the level rises, so levels 1,1,2
			// give headers 1 and 2. A level repeating after a higher one would make Add throw.
			if (i == 0 || receipts[type][i - 1].level < receipts[type][i].level)
			{
				yield return YieldContainer.EndOfFrame;
				int num = receipts[type][i].level;
				Text text = UnityEngine.Object.Instantiate(listLineLevel);
				text.text = "Interface:Building:Level".T().ToUpper() + " - " + num;
				text.color = ((building.level >= num) ? normal : disable);
				text.transform.SetParent(craftListRect, false);
				receiptLevels.Add(num, text);
			}
			Receipt receipt = receipts[type][i];
			GameObject gameObject = UnityEngine.Object.Instantiate(listLineObject);
			gameObject.transform.SetParent(craftListRect, false);
			CraftListLine component = gameObject.GetComponent<CraftListLine>();
			receiptLines.Add(receipt, component);
			component.Initialize(receipt, this);
			// Only the first recipe is auto-selected, and only if its row is not blocked.
			// Otherwise the selection is cleared below.
			if (i == 0 && !receiptLines[receipts[type][0]].blocked)
			{
				ClickedLine(receipts[type][0]);
				currentRecipe = true;
			}
		}
		if (!currentRecipe)
		{
			ClickedLine(null);
		}
		// The scrollbar becomes visible only when the list is taller than its mask.
		if (craftListRect.sizeDelta.y > slideMaskRect.sizeDelta.y)
		{
			yield return YieldContainer.EndOfFrame;
			listScrollbar.GetComponent<CanvasGroup>().alpha = 1f;
		}
		// UpdateStateCoroutine waits on this flag before touching rows.
		listLoaded = true;
		filling = null;
	}

	private void UpdateLeftUI()
	{
		buildingPicture.sprite = building.image;
		levelText.text = building.level.ToString();
		// canUpgrade is cached for OnUpgradeClick's sound feedback.
		upgradeButton.interactable = (canUpgrade = (building.isLocal && building.hasUpgrade && building.upgradeCost.CanPay(player.inventory)));
		packupButton.interactable = building.isLocal;
	}

	/// <summary>
	/// The slot argument is unused. It only matches the inventory change signature.
	/// </summary>
	public void LaunchUpdateStateCoroutine(int _slot = 0)
	{
		if (updating != null)
		{
			StopCoroutine(updating);
		}
		updating = StartCoroutine(UpdateStateCoroutine());
	}

	private IEnumerator UpdateStateCoroutine()
	{
		// The left panel is refreshed only if the list was already loaded. Open calls UpdateLeftUI
		// itself beforehand.
		if (listLoaded)
		{
			UpdateLeftUI();
		}
		while (!listLoaded)
		{
			yield return YieldContainer.EndOfFrame;
		}
		// Only the header for exactly the current level turns normal, and rows above the level are
		// blocked. At level 2, level 3 recipes become blocked.
		if (receiptLevels.ContainsKey(building.level))
		{
			receiptLevels[building.level].color = normal;
		}
		foreach (CraftListLine value in receiptLines.Values)
		{
			value.Blocking(value.receipt.level > building.level);
		}
		updating = null;
	}

	public void Packup()
	{
		building.Packup();
		Close(BuildingWindow.ID);
	}

	public void ClearDescription()
	{
		basicDescription.text = null;
	}

	public void FillDescription(string _receiptID)
	{
		basicDescription.text = Item.Desc(_receiptID);
		ItemModel itemModel = Item.ModelPrefab(_receiptID);
		if (itemModel.type == ItemType.Armor || itemModel.type == ItemType.Weapon || itemModel.type == ItemType.Boots)
		{
			// Durability appears only for armour, weapons and boots, with the current value
			// rounded up.
			basicDescription.text = string.Concat(basicDescription.text, "\n\n", "Interface:durability".T().ToUpper(), ": ", Mathf.CeilToInt(itemModel.health.value), "/", itemModel.healthMax.value);
			if (itemModel.type == ItemType.Weapon)
			{
				// The shown damage adds the player's stats to the weapon's base. DamageMin 2 and
				// DamageMax 4 on a 5 to 8 weapon show 7-12.
				basicDescription.text = string.Concat(basicDescription.text, "\n", "Interface:damage".T().ToUpper(), ": ", player.Get(StatType.DamageMin).value + Weapon.Info(_receiptID).min, "-", player.Get(StatType.DamageMax).value + Weapon.Info(_receiptID).max);
			}
		}
	}

	public void OnUpgradeClick()
	{
		if (!canUpgrade)
		{
			BackgroundSound.instance.PlaySound("NoResources", 0f);
		}
	}

	public void Upgrade()
	{
		// isUpgrading keeps a second click from starting an overlapping upgrade.
		if (!isUpgrading)
		{
			StartCoroutine(Upgrading());
		}
	}

	private IEnumerator Upgrading()
	{
		isUpgrading = true;
		BackgroundSound.instance.PlaySound("ResearchComplete");
		upgradeProgress.fillAmount = 0f;
		// Adding deltaTime fills the bar in about one second. If the component is disabled midway,
		// the loop exits and nothing is paid.
		while (base.enabled && upgradeProgress.fillAmount < 1f)
		{
			upgradeProgress.fillAmount += Time.deltaTime;
			yield return null;
		}
		upgradeProgress.fillAmount = 0f;
		if (base.enabled)
		{
			building.upgradeCost.Pay(player.inventory);
			// The old level's effect is finished before the level changes and the new effect added
			// after, then the player's building record copies the level.
			player.FinishEffect(building.effectId, sync: true);
			building.Upgrade(building.level + 1);
			player.AddEffect(building.effectId);
			player.buildings.GetById(building.id).level = building.level;
			LaunchUpdateStateCoroutine();
		}
		isUpgrading = false;
	}

	public void ClickedLine(Receipt receipt)
	{
		// The selection is locked while the craft button reports crafting.
		if (!myCraftButton.crafting)
		{
			if (currentRecipe != null && receiptLines.ContainsKey(currentRecipe))
			{
				receiptLines[currentRecipe].Select(false);
			}
			currentRecipe = receipt;
			SetIngredients(null);
			ClearDescription();
			if (currentRecipe != null)
			{
				receiptLines[receipt].Select(true);
				// Ingredients come from the crafting system's recipe for this ID.
				SetIngredients(Singleton<CraftSystem>.GetInstance().GetReceipt(receipt.id).ingredients);
				FillDescription(receipt.id);
			}
		}
	}

	public void SetIngredients(List<Ingredient> _ingredients)
	{
		willSlotAfterCraft = false;
		isEnoughIngredients = false;
		foreach (ReceiptItem receiptItem in recipeIcons)
		{
			receiptItem.gameObject.SetActive(value: false);
		}
		foreach (GameObject gameObject in plusPrefabs)
		{
			gameObject.SetActive(value: false);
		}
		bool enoughIngredients = true;
		if (_ingredients != null)
		{
			// Each entry records whether an ingredient stack would be fully used, which frees its
			// slot for the crafted item even when the inventory is full.
			bool[] stacksUsedUp = new bool[_ingredients.Count];
			// Each ingredient uses the icon at the same index. Init reports whether the inventory
			// holds enough, and &= makes any shortfall fail the whole recipe.
			for (int k = 0; k < _ingredients.Count; k++)
			{
				Item item = new Item(_ingredients[k].id);
				item.count = _ingredients[k].count;
				recipeIcons[k].gameObject.SetActive(value: true);
				enoughIngredients &= recipeIcons[k].Init(item, player.inventory);
				stacksUsedUp[k] = recipeIcons[k].CountIsEqual(item);
			}
			// Plus signs sit between icons, so two ingredients show one sign and three show two.
			if (_ingredients.Count > 1)
			{
				plusPrefabs[0].SetActive(value: true);
			}
			if (_ingredients.Count > 2)
			{
				plusPrefabs[1].SetActive(value: true);
			}
			isEnoughIngredients = enoughIngredients;
			foreach (bool usedUp in stacksUsedUp)
			{
				if (usedUp)
				{
					willSlotAfterCraft = true;
				}
			}
			// Crafting needs a partial stack or an empty slot. Failing that, an ingredient stack
			// that will be used up can free one. Otherwise the button is disabled with a second
			// argument of 1.
			if (player.inventory.GetIncompleteSlot(currentRecipe.id) >= 0 || player.inventory.GetEmpty() >= 0)
			{
				myCraftButton.CanCraft(enoughIngredients);
			}
			else if (willSlotAfterCraft && enoughIngredients)
			{
				myCraftButton.CanCraft(can: true);
			}
			else
			{
				myCraftButton.CanCraft(false, 1);
			}
		}
		else
		{
			myCraftButton.CanCraft(can: false);
		}
	}

	public void RefreshCraftButton(int slot = 0)
	{
		if (currentRecipe != null)
		{
			SetIngredients(currentRecipe.ingredients);
		}
	}

	public void CraftButton()
	{
		if (isEnoughIngredients && currentRecipe != null)
		{
			// The slot test is repeated at click time, since the inventory may have changed since
			// the button state was set.
			if (player.inventory.GetIncompleteSlot(currentRecipe.id) >= 0 || player.inventory.GetEmpty() >= 0 || willSlotAfterCraft)
			{
				Receipt receipt = Singleton<CraftSystem>.GetInstance().GetReceipt(currentRecipe.id);
				Item item = null;
				// One player ID gets variant items for two recipes, and achievement flags are set
				// only when that player is the local one.
				if (player.id == "Anna")
				{
					if (currentRecipe.id == "HealingSalve")
					{
						item = new Item("HealingSalveAnna");
						if (Player.local.Equals(player))
						{
							SteamAchievements.AnnaMedicine1 = true;
						}
					}
					else if (currentRecipe.id == "Bandage")
					{
						item = new Item("BandageAnna");
						if (Player.local.Equals(player))
						{
							SteamAchievements.AnnaMedicine2 = true;
						}
					}
					else
					{
						item = new Item(currentRecipe.id);
					}
				}
				else
				{
					item = new Item(currentRecipe.id);
				}
				// Durability scales with the player's stat as a percentage. healthMax 100 and a
				// stat of 80 give health 80.
				item.health = Mathf.Round(item.healthMax * player.Get(StatType.ItemDurability).value / 100f);
				item.count = receipt.count;
				List<Ingredient> ingredients = receipt.ingredients;
				// Ingredients are removed before the result is added, so a used-up stack's slot is
				// free to receive it.
				for (int i = 0; i < ingredients.Count; i++)
				{
					player.inventory.Remove(ingredients[i].id, ingredients[i].count);
				}
				player.inventory.Add(item);
				Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.Craft, currentRecipe.id);
				if (item.id.Equals("StoneAxe"))
				{
					TutorialHintSystem.Instance.CraftStoneAxeStep.Complete();
				}
				if (item.id.Equals("Stick"))
				{
					TutorialHintSystem.Instance.CraftStickStep.Complete();
				}
			}
			else
			{
				"Message:fullinventory".T().ToChat();
				Debug.Log("CRAFT ERROR: net mesta dlya etoy veschi");
			}
		}
	}

	public override void Close(string id)
	{
		// Close requests for other IDs are ignored, leaving the handlers attached.
		if (BuildingWindow.ID == id)
		{
			player.inventory.onChange -= LaunchUpdateStateCoroutine;
			player.inventory.onChange -= RefreshCraftButton;
			base.Close(id);
		}
	}
}
