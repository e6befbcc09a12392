/*
 * Fills this object's Text with the localized string for locID, and runs again on each language
 * change and whenever locID is set. Optional steps then upper-case the text, space out its
 * characters, append addTextAfter, and resize the RectTransform and a background to the text's
 * preferred width.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class SimpleLocalization : MonoBehaviour
{
	private Text myText;
	private RectTransform myRect;

	[FormerlySerializedAs("locID")]
	[SerializeField]
	private string _locID;
	public string locID 
	{
		get { return _locID; }	
		set 
		{
			_locID = value;
			// Setting locID before Start still works, because init fetches the Text and
			// RectTransform itself.
			init();
		}
	}

	[SerializeField]
	private bool toUpper;
	[SerializeField]
	private bool spaceAfterLetters;
	[SerializeField]
	private bool preferredWidth;
	[SerializeField]
	private RectTransform backgroundToFit;
	[SerializeField]
	private float backgroundOffset;

	private bool fitRectDone = false;

	public string addTextAfter = string.Empty;

	// Use this for initialization
	void Start()
	{
		myText = GetComponent<Text>();
		myRect = GetComponent<RectTransform>();

		LocalizationSystem.GetInstance().LanguageChangedEvent += init;

		init();
	}

	void OnDestroy()
	{
		LocalizationSystem.GetInstance().LanguageChangedEvent -= init;
	}

	// Methods
	void init()
	{
		myText = GetComponent<Text>();
		myRect = GetComponent<RectTransform>();

		if (toUpper)
		{
			myText.text = (LocalizationSystem.GetInstance().GetText(locID)).ToUpper();
		}
		else
		{
			myText.text = (LocalizationSystem.GetInstance().GetText(locID));
		}

		if (spaceAfterLetters)
		{
			// Puts a space between characters but not after the last one: "ABC" becomes "A B C".
			string tmpText = string.Empty;
			int letterCounter = 0;
			char letter;
			foreach (char item in myText.text)
			{
				letter = item;
				letterCounter++;
				if (letterCounter != myText.text.Length)
				{
					tmpText = tmpText + letter.ToString() + " ";
				}
				else
				{
					tmpText += letter.ToString();
				}
			}
			myText.text = (tmpText);
		}

		if (addTextAfter != string.Empty)
		{
			myText.text += addTextAfter;
		}

		if (preferredWidth)
		{
			FitRect();
		}

		if (backgroundToFit != null)
		{
			// fitRectDone only skips the FitRect call; the next line sets the same width on every
			// call.
			if (!fitRectDone)
			{
				FitRect();
			}
			myRect.sizeDelta = new Vector2(myText.preferredWidth, myRect.sizeDelta.y);
			// The background width is the text width plus backgroundOffset; for example, 120 + 20
			// = 140.
			backgroundToFit.sizeDelta = new Vector2(myRect.sizeDelta.x + backgroundOffset, backgroundToFit.sizeDelta.y);
		}
	}

	private void FitRect()
	{
		myRect.sizeDelta = new Vector2(myText.preferredWidth, myRect.sizeDelta.y);
		fitRectDone = true;
	}
}
