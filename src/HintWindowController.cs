using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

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

	public TextAlignment curTextAlignment;

	private string parsedText = string.Empty;

	[SerializeField]
	private Sprite[] icons;

	private bool subscribedOnEvents;

	private GameObject TutorialHintHolder => GUICanvasSoul.Instance.GameInterface.TutorialHintsHolder.gameObject;

	private void Start()
	{
		parsedText = myID.T();
		// Each "|enter|" marker starts a new row; text with no marker gives a single row.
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
			// Only the first row gets top padding, so the gap sits above the block rather than
			// between rows.
			if (i == 0)
			{
				horizontalLayoutGroup.padding.top = rowPaddingTop;
			}
			horizontalLayoutGroup.spacing = rowSpacing;
			horizontalLayoutGroup.childAlignment = TextAnchor.MiddleLeft;
			horizontalLayoutGroup.childForceExpandWidth = false;
			// Colour markers are swapped for rich-text tags before splitting on icons, so a
			// coloured span should not contain an icon marker or its tags end up in separate Text
			// objects.
			array[i] = array[i].Replace("|color|", "<color=#" + ColorUtility.ToHtmlStringRGBA(Singleton<ColorSystem>.GetInstance().GetColor("orange")) + ">").Replace("|/color|", "</color>");
			// The capturing group keeps each "|iconN|" marker in the result, so icons stay in
			// place between the text pieces around them.
			string[] array2 = Regex.Split(array[i], "(\\|icon\\d+\\|)");
			foreach (string text in array2)
			{
				if (string.IsNullOrEmpty(text))
				{
					continue;
				}
				if (text.Contains("|icon"))
				{
					GameObject obj2 = new GameObject();
					obj2.name = "Icon";
					RectTransform rectTransform2 = obj2.AddComponent<RectTransform>();
					rectTransform2.SetParent(rectTransform);
					rectTransform2.localScale = Vector3.one;
					Image image = obj2.AddComponent<Image>();
					image.preserveAspect = true;
					int result = 0;
					int.TryParse(Regex.Match(text, "\\d+").ToString(), out result);
					// The captured number is 1-based: "|icon1|" selects icons[0], so icon sprites
					// must be ordered to match the numbers used in the localized text.
					image.sprite = icons[result - 1];
					continue;
				}
				GameObject obj3 = new GameObject();
				obj3.name = "Text";
				RectTransform rectTransform3 = obj3.AddComponent<RectTransform>();
				rectTransform3.SetParent(rectTransform);
				rectTransform3.localScale = Vector3.one;
				Text text2 = obj3.AddComponent<Text>();
				text2.font = myFont;
				text2.fontSize = fontSize;
				switch (curTextAlignment)
				{
				case TextAlignment.LowerCenter:
					text2.alignment = TextAnchor.LowerCenter;
					break;
				case TextAlignment.MiddleCenter:
					text2.alignment = TextAnchor.MiddleCenter;
					break;
				}
				text2.text = text;
				// Upper-casing runs on the whole string, including the colour tag, which Unity's
				// rich text still reads.
				text2.text = text2.text.ToUpper();
			}
		}
	}

	private void OnEnable()
	{
		// The flag stops repeat enables from adding the same handlers again.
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
		// Both enter and exit use this handler, so visibility follows the player's current state
		// rather than the event type.
		TutorialHintHolder.SetActive(!Player.local.InBuilding);
	}
}
