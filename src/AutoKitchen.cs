/*
 * Runs a cooking window: it lists GardenSystem's recipes, shows the chosen recipe's ingredients
 * against the local inventory, offers spices, and on craft removes the ingredients and spices and
 * adds the dish. Start builds one line per recipe and selects the first; ClickedLine changes the
 * selection; SetIngredients recomputes the flags isEnoughIngredients, willFreeSlot and
 * spiceContainInInventory that CraftButton and CanCraft read. Every inventory change reruns
 * SetIngredients through an onChange subscription that OnDestroy removes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AutoKitchen : MonoBehaviour
{
	private GUICanvasSoul canvassoul;

	public string myID = "autokitchen";
	public GameObject listLineObject;
	public RectTransform recipesListRect;

	/// <summary>
	/// Three ingredient icons and two plus signs between them, so a recipe can have at most three
	/// items.
	/// </summary>
	public ReceiptItem[] recipeIcons = new ReceiptItem[3];
	public GameObject[] plusPrefabs = new GameObject[2];
	public KitchenSpice[] spices = new KitchenSpice[2];

	/// <summary>
	/// Maps each recipe to its list line so selection highlighting can be switched.
	/// </summary>
	Dictionary < KitchenRecipe , KitchenListLine > recipeLines = new Dictionary< KitchenRecipe , KitchenListLine > ();
	public CraftButton myCraftButton;
	public Text basicDescription;

	public KitchenRecipe currentRecipe;
	List<KitchenRecipe> recipes;
	bool isEnoughIngredients;
	bool willFreeSlot;
	bool spiceContainInInventory;

	void Start ()
	{
		canvassoul = GUICanvasSoul.Instance;
		canvassoul.closeWindowEvent += CloseWindow;
		canvassoul.moveBlocker = true;
		// Any inventory change recomputes the ingredient icons and the craft button.
		Player.local.inventory.onChange += RefreshCraftButton;
		recipes = GardenSystem.instance.recipes;
		for (int i = 0; i < recipes.Count; i++) 
		{
			var newLineObject = Instantiate (listLineObject);
			newLineObject.transform.SetParent (recipesListRect, false);
			var listLine = newLineObject.GetComponent<KitchenListLine> ();
			recipeLines.Add (recipes[i], listLine);
			listLine.Initialize (recipes[i], this);
			// The first recipe is selected as soon as its line exists.
			if(i == 0) ClickedLine(recipes[i]);
		}
	}

	public void ClickedLine(KitchenRecipe _recipe)
	{
		// Clicks are ignored while crafting, so the recipe cannot change mid-craft.
		if(!myCraftButton.crafting)
		{
			if (currentRecipe != null) 
			{
				// The key check covers a previous recipe that has no line.
				if(recipeLines.ContainsKey(currentRecipe))
					recipeLines [currentRecipe].Select (false);
			}
			currentRecipe = _recipe;
			if(currentRecipe != null)
			{
				recipeLines [currentRecipe].Select (true);
				SetIngredients (currentRecipe.items);
				basicDescription.text = Item.Desc(currentRecipe.id);
			}
		}
	}

	void SetIngredients(List<KitchenRecipeItem> _ingredients)
	{
		isEnoughIngredients = false;
		spiceContainInInventory = false;
		foreach (var icon in recipeIcons) 
		{
			icon.gameObject.SetActive(false);
		}
		foreach (var plus in plusPrefabs) 
		{
			plus.SetActive (false);
		}
		// This ends true only if every ingredient is present, since Init results are ANDed.
		bool hasAllIngredients = true;
		if (_ingredients != null) {
			bool[] right = new bool[_ingredients.Count];
			for (int i = 0; i < _ingredients.Count; i++) {
				Item thisItem = new Item (_ingredients [i].itemId, 1);
				// The item carries the required amount so the icon can compare it with the
				// inventory.
				thisItem.count = _ingredients [i].count;
				recipeIcons [i].gameObject.SetActive (true);
				hasAllIngredients &= recipeIcons [i].Init (thisItem, Player.local.inventory);

				// right records CountIsEqual for each ingredient; any true entry sets willFreeSlot
				// below.
				right [i] = recipeIcons [i].CountIsEqual (thisItem);
			}
			// One plus sign for two ingredients, both for three.
			if (_ingredients.Count > 1) {
				plusPrefabs [0].SetActive (true);
			}
			if (_ingredients.Count > 2) {
				plusPrefabs [1].SetActive (true);
			}
			isEnoughIngredients = hasAllIngredients;

			bool oneIsRight = false;
			foreach (var item in right) {
				if (item)
					oneIsRight = true;
			}

			foreach (var spice in spices) 
			{
				// Recipes whose id contains Roasted never take spices.
				if (currentRecipe.id.Contains ("Roasted")) 
				{
					spice.SetAvailable (false);
				} 
				else 
				{
					// A spice is offered only when the ingredients suffice and the spice is held.
					spice.SetAvailable (isEnoughIngredients && Player.local.inventory.Contains (spice.id));
					if (Player.local.inventory.Contains (spice.id)) {
						spiceContainInInventory = true;
						// A held spice whose incomplete stack has exactly one left also sets
						// willFreeSlot.
						int index = Player.local.inventory.GetIncompleteSlot (spice.id);
						if (index >= 0) {
							if (Player.local.inventory.slots [index].count == 1) {
								oneIsRight = true;
							}
						}
					}
				}
			}

			willFreeSlot = oneIsRight;

			// The button follows hasAllIngredients when the dish has somewhere to go: an
			// incomplete stack of the plain recipe id, an empty slot, or any held spice. Otherwise
			// crafting is allowed only if a slot is freed. For example, a full inventory with no
			// partial stack and an ingredient stack matching the required count gives willFreeSlot
			// true, so CanCraft(true).
			if (Player.local.inventory.GetIncompleteSlot(currentRecipe.id) >= 0 || Player.local.inventory.GetEmpty() >= 0 || spiceContainInInventory) {
				myCraftButton.CanCraft(hasAllIngredients);
			}
			else {
				if (willFreeSlot && hasAllIngredients) {
					myCraftButton.CanCraft (true);
				} else {
					myCraftButton.CanCraft (false, 1);
				}
			}
		} else {
			myCraftButton.CanCraft(false);
		}
	}

	/// <summary>
	/// The slot argument is unused; the signature only has to fit onChange.
	/// </summary>
	public void RefreshCraftButton(int slot = 0)
	{
		if (currentRecipe != null) 
		{
			SetIngredients (currentRecipe.items);
		}
	}

	public bool CanCraft()
	{
		int spiceCount = 0;
		bool cond = true;
		foreach (var item in spices) 
		{
			if (item.isActive) 
			{
				spiceCount++;
			}
		}

		// cond turns false when no spice is active, a spice is held and an empty slot exists.
		if (spiceCount == 0 && spiceContainInInventory && Player.local.inventory.GetEmpty () >= 0)
			cond = false;

		// Reads as ((!cond or no incomplete stack of the output id) and no empty slot) ?
		// willFreeSlot : true. The output id is the recipe id with the active spice count
		// appended, for example 2 for two spices, and nothing for zero.
		return (!cond || Player.local.inventory.GetIncompleteSlot (currentRecipe.id + (spiceCount <= 0 ? string.Empty : spiceCount.ToString ())) < 0) && Player.local.inventory.GetEmpty () < 0 ? willFreeSlot : true;
	}

	public void CraftButton()
	{
		if (isEnoughIngredients) 
		{
			if(currentRecipe != null)
			{
				int spiceCount = 0;
				foreach (var item in spices) 
				{
					if (item.isActive) 
					{
						spiceCount++;
						// Each active spice costs one unit and adds to the count suffix on the
						// output id.
						Player.local.inventory.Remove (item.id, 1);
					}
				}

				Item newSoup = new Item(currentRecipe.id + (spiceCount <= 0 ? string.Empty : spiceCount.ToString()),1);
				// Health is the item's maximum scaled by the ItemDurability stat as a percentage,
				// then rounded: a maximum of 100 with a stat of 80 gives 80.
				newSoup.health = Mathf.Round(newSoup.healthMax * Player.local.Get(StatType.ItemDurability).value / 100f);
				newSoup.count = 1;
				foreach (var item in currentRecipe.items) 
				{
					// Ingredients are removed before the dish is added, so a slot they free can
					// take it.
					Player.local.inventory.Remove (item.itemId, item.count);
				}
				Player.local.inventory.Add(newSoup);
				// The quest event uses the plain recipe id, whatever spices were added.
				Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.Craft, currentRecipe.id);
			}
		}
	}

    public void CloseWindowButton()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0);
        canvassoul.CloseWindow (myID);

    }

	public void CloseWindow(string _id)
	{
		if(_id == myID)
		{
			// Releases the movement block set in Start.
			canvassoul.moveBlocker = false;
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		canvassoul.closeWindowEvent -= CloseWindow;
		Player.local.inventory.onChange -= RefreshCraftButton;
	}
}
