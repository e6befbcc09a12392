using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the hint's rows of text and icon elements from a localized string, and shows or hides the
/// tutorial hint holder as the local player enters or leaves buildings.
/// </summary>
public class HintWindowController : MonoBehaviour
{
	public enum TextAlignment
	{
		LowerCenter,
		MiddleCenter
	}

	[SerializeField]
	private string myID = string.Empty;

	[SerializeField]
	private RectTransform bgRect;

	[SerializeField]
	private int rowPaddingLeft;

	[SerializeField]
	private int rowPaddingRight;

	[SerializeField]
	private int rowPaddingTop;

	[SerializeField]
	private int rowSpacing;

	[SerializeField]
	private Font myFont;

	[SerializeField]
	private int fontSize;

	/// <summary>
	/// Only read while Start builds the labels, so changing it afterwards does not affect labels
	/// that already exist.
	/// </summary>
	public TextAlignment curTextAlignment;

	private string parsedText = string.Empty;

	[SerializeField]
	private Sprite[] icons;

	private bool subscribedOnEvents;

	private GameObject TutorialHintHolder => GUICanvasSoul.Instance.GameInterface.TutorialHintsHolder.gameObject;

	private void Start()
	{
		parsedText = myID.T();
		// Each "|enter|" marker starts a new row, so "A|enter|B" produces two rows, each with its
		// own horizontal layout under bgRect.
		string[] array = parsedText.Split(new string[1]
		{
			"|enter|"
		}, System.StringSplitOptions.None);
		for (int i = 0; i < array.Length; i++)
		{
			GameObject obj = new GameObject();
			obj.name = "Row" + (i + 1);
			RectTransform rectTransform = obj.AddComponent<RectTransform>();
			rectTransform.SetParent(bgRect);
			rectTransform.localScale = Vector3.one;
			HorizontalLayoutGroup horizontalLayoutGroup = obj.AddComponent<HorizontalLayoutGroup>();
			horizontalLayoutGroup.padding.left = rowPaddingLeft;
			horizontalLayoutGroup.padding.right = rowPaddingRight;
			// Only the first row gets top padding, which offsets the whole block from the top of
			// the background.
			if (i == 0)
			{
				horizontalLayoutGroup.padding.top = rowPaddingTop;
			}
			horizontalLayoutGroup.spacing = rowSpacing;
			horizontalLayoutGroup.childAlignment = TextAnchor.MiddleLeft;
			horizontalLayoutGroup.childForceExpandWidth = false;
			array[i] = array[i].Replace("|color|", "<color=#" + ColorUtility.ToHtmlStringRGBA(Singleton<ColorSystem>.GetInstance().GetColor("orange")) + ">").Replace("|/color|", "</color>");
			// The capturing group keeps the icon tokens in the result, so "Press |icon2| now"
			// splits into "Press ", "|icon2|" and " now"; a token at either end leaves an empty
			// piece, which is skipped below.
			string[] pieces = Regex.Split(array[i], "(\\|icon\\d+\\|)");
			foreach (string text in pieces)
			{
				if (string.IsNullOrEmpty(text))
				{
					continue;
				}
				if (text.Contains("|icon"))
				{
					GameObject iconObject = new GameObject();
					iconObject.name = "Icon";
					RectTransform iconRect = iconObject.AddComponent<RectTransform>();
					iconRect.SetParent(rectTransform);
					iconRect.localScale = Vector3.one;
					Image image = iconObject.AddComponent<Image>();
					image.preserveAspect = true;
					int result = 0;
					int.TryParse(Regex.Match(text, "\\d+").ToString(), out result);
					// Icon numbers in the text are 1-based, so "|icon2|" shows icons[1].
					image.sprite = icons[result - 1];
					continue;
				}
				GameObject textObject = new GameObject();
				textObject.name = "Text";
				RectTransform textRect = textObject.AddComponent<RectTransform>();
				textRect.SetParent(rectTransform);
				textRect.localScale = Vector3.one;
				Text label = textObject.AddComponent<Text>();
				label.font = myFont;
				label.fontSize = fontSize;
				switch (curTextAlignment)
				{
				case TextAlignment.LowerCenter:
					label.alignment = TextAnchor.LowerCenter;
					break;
				case TextAlignment.MiddleCenter:
					label.alignment = TextAnchor.MiddleCenter;
					break;
				}
				label.text = text;
				label.text = label.text.ToUpper();
			}
		}
	}

	private void OnEnable()
	{
		// OnEnable runs every time the object is enabled, and the flag keeps the handlers from
		// being added more than once.
		if (!subscribedOnEvents)
		{
			Player.local.onEnter += OnInteractionWithBuilding;
			Player.local.onExit += OnInteractionWithBuilding;
			subscribedOnEvents = true;
		}
		if (Player.local.InBuilding)
		{
			TutorialHintHolder.SetActive(value: false);
		}
	}

	public void OnInteractionWithBuilding(Building building)
	{
		// Handles both the enter and exit events and ignores the building argument, so the holder
		// is shown exactly when the player is not in a building.
		TutorialHintHolder.SetActive(!Player.local.InBuilding);
	}
}
