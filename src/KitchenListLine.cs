/*
 * One recipe row in the kitchen list that shows the recipe's icon and title. On a click it reports
 * its recipe to the owning kitchen window, which highlights the row through Select.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KitchenListLine : MonoBehaviour, IPointerClickHandler
{
	private AutoKitchen kitchenWindow;

	public Image recipeIcon;
	public Text nameText;
	public Image selection;
	private Color selectColor;
	private Color deselectColor;

	public KitchenRecipe myRecipe
	{
		get;
		private set;
	}

	public void Initialize(KitchenRecipe _recipe, AutoKitchen _window)
	{
		myRecipe = _recipe;
		kitchenWindow = _window;
		// The highlight color set in the inspector becomes the selected color. The row then starts
		// unselected, shown as transparent white.
		selectColor = selection.color;
		deselectColor = new Color(1f, 1f, 1f, 0f);

		selection.color = deselectColor;
		recipeIcon.sprite = Item.Icon(myRecipe.id);
		nameText.text = Item.Title(myRecipe.id);
	}

	public void Select(bool _selected)
	{
		selection.color = (_selected == false) ? deselectColor : selectColor;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		BackgroundSound.instance.PlaySound("MouseClick");
		kitchenWindow.ClickedLine(myRecipe);
	}
}
