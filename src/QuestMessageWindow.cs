/*
 * Sizes a quest message window around whatever content is set into it. Start caches the rects,
 * hooks CloseWindow to the canvas close event and shrinks the background to padding alone. Each
 * Set call then adds its content height, plus spacing when text is already present, to both
 * background and window, and re-anchors the window. Calling SetText before SetSprite or
 * SetQuestItem lets them place their content below the text, and text or quest-item calls shrink
 * the font until the window fits the height limit.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestMessageWindow : MonoBehaviour {

	private GUICanvasSoul canvassoul;
	/// <summary>
	/// Matched against ids raised by the canvas close event; only this id destroys the window.
	/// </summary>
	[SerializeField]private string myID = "questmessage";
	[SerializeField] Text mainText;
	[SerializeField] Text nameText;
	[SerializeField] Image mainImage;
	[SerializeField] Image questItemImage;
	[SerializeField] GameObject questItemDisplay;

	[SerializeField] RectTransform labelRect;
	[SerializeField] RectTransform bgRect;
	[SerializeField] RectTransform questItemDisplayRect;

	RectTransform thisRect;
	RectTransform mainTextRect;
	RectTransform mainImageRect;

	[SerializeField] float maxWindowWidth;
	[SerializeField] float maxWindowHeight;
	[SerializeField] float paddingLeft;
	[SerializeField] float paddingRight;
	[SerializeField] float paddingTop;
	[SerializeField] float paddingBottom;
	[SerializeField] float spacing;

	/// <summary>
	/// Lets a Set call run Start early so the rects are cached before Unity calls Start; the guard
	/// stops a second subscription and a second height reset.
	/// </summary>
	bool isInit;
	/// <summary>
	/// isText makes later content go below the text; isQuestItem makes FontLowerizer move the quest
	/// item up as the text shrinks.
	/// </summary>
	bool isText, isSprite, isQuestItem;

	void Start(){
		if (!isInit) {
			canvassoul = GUICanvasSoul.Instance;
			canvassoul.closeWindowEvent += CloseWindow;

			mainTextRect = mainText.GetComponent<RectTransform> ();
			mainImageRect = mainImage.GetComponent<RectTransform> ();
			thisRect = GetComponent<RectTransform> ();

			//set height to only the padding
			bgRect.sizeDelta = new Vector2 (bgRect.sizeDelta.x, paddingTop + paddingBottom);
			//add label height
			thisRect.sizeDelta = new Vector2 (thisRect.sizeDelta.x, labelRect.sizeDelta.y + bgRect.sizeDelta.y);
				
			isInit = true;
		}
	}

	private void FontLowerizer(){
		// Each pass drops one font point and removes the height the text lost from background and
		// window, e.g. text going from 120 to 110 takes 10 off both.
		while (thisRect.sizeDelta.y > maxWindowHeight) {
			mainText.fontSize -= 1;

			float newY= mainTextRect.sizeDelta.y; //take height before change 
			//change to new height
			mainTextRect.sizeDelta = new Vector2 (mainTextRect.sizeDelta.x, mainText.preferredHeight); 
			float removeY = newY - mainTextRect.sizeDelta.y;
			bgRect.sizeDelta = new Vector2 (bgRect.sizeDelta.x, bgRect.sizeDelta.y - removeY);
			thisRect.sizeDelta = new Vector2 (thisRect.sizeDelta.x, thisRect.sizeDelta.y - removeY);
			thisRect.anchoredPosition = Vector2.zero;

			// The quest item sits below the text, so it rises by the same amount the text shrank.
			if (isQuestItem)
				questItemDisplayRect.anchoredPosition = new Vector2 (questItemDisplayRect.anchoredPosition.x, 
					questItemDisplayRect.anchoredPosition.y + removeY);
		}
	}

	public void SetText(string _text){
		if (!isInit)
			Start ();
		
		isText = true;
		mainText.gameObject.SetActive (true);

		mainText.text = _text;
		// Fits the text rect to the height the text needs at the current font size, then grows
		// background and window by that height.
		mainTextRect.sizeDelta = new Vector2 (mainTextRect.sizeDelta.x, mainText.preferredHeight);

		bgRect.sizeDelta = new Vector2 (bgRect.sizeDelta.x, bgRect.sizeDelta.y + mainTextRect.sizeDelta.y);
		thisRect.sizeDelta = new Vector2 (thisRect.sizeDelta.x, thisRect.sizeDelta.y + mainTextRect.sizeDelta.y);
		thisRect.anchoredPosition = Vector2.zero;

		FontLowerizer ();
	}
	public void SetQuestItem(Sprite _sprite){
		if (!isInit)
			Start ();
		
		isQuestItem = true;
		questItemDisplay.SetActive (true);
		questItemImage.sprite = _sprite;

		// With no text set, the item keeps its own anchored position and no spacing is added.
		if (isText) {
			
			questItemDisplayRect.anchoredPosition = new Vector2(questItemDisplayRect.anchoredPosition.x, questItemDisplayRect.anchoredPosition.y-mainTextRect.sizeDelta.y
				-spacing);
			bgRect.sizeDelta = new Vector2 (bgRect.sizeDelta.x, bgRect.sizeDelta.y + spacing);
			thisRect.sizeDelta = new Vector2 (thisRect.sizeDelta.x, thisRect.sizeDelta.y + spacing);
		}

		bgRect.sizeDelta = new Vector2 (bgRect.sizeDelta.x, bgRect.sizeDelta.y + questItemDisplayRect.sizeDelta.y);
		thisRect.sizeDelta = new Vector2 (thisRect.sizeDelta.x, thisRect.sizeDelta.y + questItemDisplayRect.sizeDelta.y);
		thisRect.anchoredPosition = Vector2.zero;

		FontLowerizer ();
	}
	public void SetSprite(Sprite _sprite){
		if (!isInit)
			Start ();

		isSprite = true;
		mainImage.gameObject.SetActive (true);

		mainImage.sprite = _sprite;

		// Height left for the image; stays 0 when the text already overflows the window, which
		// caps the image height at zero.
		float maxHeight = 0f;
		if (isText) {

			mainImageRect.anchoredPosition = new Vector2 (mainImageRect.anchoredPosition.x, mainImageRect.anchoredPosition.y-mainTextRect.sizeDelta.y
				-spacing);
			bgRect.sizeDelta = new Vector2 (bgRect.sizeDelta.x, bgRect.sizeDelta.y + spacing);
			thisRect.sizeDelta = new Vector2 (thisRect.sizeDelta.x, thisRect.sizeDelta.y + spacing);

			//first, check if thisRect is still within the max window height
			if (thisRect.sizeDelta.y > maxWindowHeight)  
				mainImageRect.sizeDelta = Vector2.zero; //than image is outside the box. Make it small
			else
				maxHeight = (maxWindowHeight - labelRect.sizeDelta.y - paddingTop) - mainTextRect.sizeDelta.y-spacing - paddingBottom;
		} else {
			maxHeight = (maxWindowHeight -  labelRect.sizeDelta.y- paddingTop) - paddingBottom;

		}

		float maxWidth = maxWindowWidth - paddingLeft - paddingRight;

		//width is too big
		if (mainImage.preferredWidth > maxWidth) {
			//take ratio and make height smaller too.
			float ratio = 1f - (1f / mainImage.preferredWidth) * (mainImage.preferredWidth - maxWidth);
			// In both branches the width comes from the background width minus horizontal padding,
			// and the height is capped at maxHeight.
			mainImageRect.sizeDelta = new Vector2 (bgRect.sizeDelta.x - paddingLeft - paddingRight, 
				(mainImage.preferredHeight * ratio)>maxHeight ? maxHeight : mainImage.preferredHeight*ratio);
		}else //keep width right
			mainImageRect.sizeDelta = new Vector2 (bgRect.sizeDelta.x - paddingLeft - paddingRight, 
				mainImage.preferredHeight > maxHeight ? maxHeight : mainImage.preferredHeight);
		
		bgRect.sizeDelta = new Vector2 (bgRect.sizeDelta.x, bgRect.sizeDelta.y + mainImageRect.sizeDelta.y);
		thisRect.sizeDelta = new Vector2 (thisRect.sizeDelta.x, thisRect.sizeDelta.y + mainImageRect.sizeDelta.y);
		thisRect.anchoredPosition = Vector2.zero;
	}
	public void SetName(string _name){
		// An empty name falls back to the default window title; both go through T() before
		// upper-casing.
		if (_name != string.Empty)
			nameText.text = _name.T ().ToUpper ();
		else
			nameText.text = "Interface:QuestMessageWindow".T ().ToUpper ();
	}

	public void CloseWindowButton(){
		BackgroundSound.instance.PlaySound ("MouseClick", 0f);
		// Closes by id through the canvas instead of destroying this object directly.
		canvassoul.CloseWindow (myID);
	}
	public void CloseWindow(string _id){
		if (_id == myID)
			Destroy (gameObject);
	}

	void OnDestroy(){
		// Removes the handler so the canvas event no longer points at a destroyed window.
		canvassoul.closeWindowEvent -= CloseWindow;
	}
}
