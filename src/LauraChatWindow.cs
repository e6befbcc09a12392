/*
 * Runs a branching chat between Laura and the player in a window. Dialog parts are found by id in
 * dialogList, and their lines are appended as colored rich text into a chain of text blocks. Each
 * shown part's id is pushed onto chatLog. AddingDialogPart reveals one line per second, then
 * NextDialogPart either starts the next part or spawns shuffled option buttons, and OptionClicked
 * removes the buttons and resumes the chain. Start replays a saved log instantly and continues
 * from its last entry, and closing the window stores and syncs the log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LauraChatWindow : MonoBehaviour
{
	/// <summary>
	/// Window id that CloseWindow must receive before this window destroys itself.
	/// </summary>
	public string				myID			= "laurachat";
	private GUICanvasSoul		canvassoul;
	/// <summary>
	/// Text blocks filled in order; a block stops taking text once it passes 1750 characters.
	/// </summary>
	public List<LauraChatPart> chatTexts;
	public RectTransform		chatTextsRect;
	public RectTransform		optionsRect;
	public Scrollbar			scrollbar;
	public Image				caret;
	public LauraChatOption		chatOption;
	public List<LauraDialogPart> dialogList;

	/// <summary>
	/// Ids of every part shown so far, in order; on Start this is the same list object held by
	/// GUICanvasSoul.
	/// </summary>
	public List<string> chatLog;
	List<LauraChatOption> curOptions = new List<LauraChatOption>();
	/// <summary>
	/// Counts wrong choices; the third one sends the chat to an ending branch.
	/// </summary>
	private int badAnswers = 0;
	/// <summary>
	/// Hex RGBA strings without a leading '#', which AddDialog prepends.
	/// </summary>
	private string cOrange;
	private string cPurple;
	private string cLightBlue;

	/// <summary>
	/// Colors are cached here so they are ready before Start replays the log.
	/// </summary>
	void Awake()
	{
		cOrange = ColorUtility.ToHtmlStringRGBA(Singleton<ColorSystem>.GetInstance().GetColor("orange"));
		cPurple = ColorUtility.ToHtmlStringRGBA(Singleton<ColorSystem>.GetInstance().GetColor("purple"));
		cLightBlue = ColorUtility.ToHtmlStringRGBA(Singleton<ColorSystem>.GetInstance().GetColor("lightblue"));
	}

	void Start()
	{
		canvassoul = GUICanvasSoul.Instance;
		canvassoul.closeWindowEvent += CloseWindow;
		canvassoul.moveBlocker = true;
		
		chatLog = canvassoul.LauraChatlog;
		if (chatLog.Count > 0)
		{
			// Iterates over a copy because NextDialogPart starts AddingDialogPart, which appends
			// to chatLog before its first yield and would otherwise change the list during the
			// loop.
			foreach (var _part in chatLog.ToList())
			{
				LauraDialogPart _dialogPart = dialogList.Find(d => d.id == _part);
				if (_dialogPart != null)
				{
					foreach (var _dialog in _dialogPart.dialogs)
					{
						chatTextsRect.hasChanged = false;
						DialogDistributor(_dialogPart, _dialog);
					}
				}
				// Only the last logged part continues the flow, so the chat resumes exactly where
				// it stopped.
				if (_part == chatLog.Last())
				{
					NextDialogPart(_part);
				}
			}
			UpdateChatRect();
		}
		else
		{
			// An empty log starts the chat from part "S".
			NextDialogPart(String.Empty);
		}
		
		StartCoroutine(CaretBlink());
	}

	IEnumerator CaretBlink()
	{
		// Runs until the window is destroyed, toggling the caret every 0.85 seconds.
		while (true)
		{
			caret.enabled = !caret.enabled;
			yield return YieldContainer.Get(0.85f);
		}
	}
	
	/// <summary>
	/// Maps the id that just finished to what follows. An option id (V…) starts a Laura part (D…),
	/// a Laura part offers option buttons, and "E" ends the chat. A null id does nothing.
	/// </summary>
	void NextDialogPart(string _previous)
	{
		List<string> _actualOptions = new List<string>();
		if (_previous != null)
		{
			switch (_previous)
			{
				case "":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "S")));
					break;
				case "S":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D1")));
					break;
				case "E":
					break;
				case "D1":
					_actualOptions.Add("Va");
					_actualOptions.Add("Vb");
					CreateOptions(_actualOptions);
					break;
				case "Va":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D2")));
					break;
				case "Vb":
					// Every badAnswers increment marks a wrong choice. Example: Vb, then Vd, then
					// Vg raises the count to 3, so Vg leads to D8 and then to "E" instead of D7.
					badAnswers++;
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D3")));
					break;
				case "D2":
					_actualOptions.Add("Vj");
					_actualOptions.Add("Vg");
					CreateOptions(_actualOptions);
					break;
				case "D3":
					_actualOptions.Add("Vc");
					_actualOptions.Add("Vd");
					CreateOptions(_actualOptions);
					break;
				case "Vc":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D4")));
					break;
				case "Vd":
					badAnswers++;
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D5")));
					break;
				case "D4":
					_actualOptions.Add("Vj");
					_actualOptions.Add("Vg");
					CreateOptions(_actualOptions);
					break;
				case "D5":
					_actualOptions.Add("Ve");
					_actualOptions.Add("Vf");
					CreateOptions(_actualOptions);
					break;
				case "Ve":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D6")));
					break;
				case "Vf":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "E")));
					break;
				case "D6":
					_actualOptions.Add("Vj");
					_actualOptions.Add("Vg");
					CreateOptions(_actualOptions);
					break;
				case "Vg":
					badAnswers++;
					if (badAnswers < 3)
					{
						StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D7")));
					}
					else
					{
						StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D8")));
					}
					break;
				case "D7":
					_actualOptions.Add("Vh");
					_actualOptions.Add("Vi");
					CreateOptions(_actualOptions);
					break;
				case "D8":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "E")));
					break;
				case "Vh":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D9")));
					break;
				case "Vi":
					badAnswers++;
					if (badAnswers < 3)
					{
						StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D10")));
					}
					else
					{
						StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D11")));
					}
					break;
				case "D9":
					_actualOptions.Add("Vj");
					CreateOptions(_actualOptions);
					break;
				case "D10":
					_actualOptions.Add("Vj");
					CreateOptions(_actualOptions);
					break;
				case "D11":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "E")));
					break;
				case "Vj":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D12")));
					break;
				case "D12":
					_actualOptions.Add("Vn");
					_actualOptions.Add("Vk");
					CreateOptions(_actualOptions);
					break;
				case "Vk":
					badAnswers++;
					if (badAnswers < 3)
					{
						StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D13")));
					}	
					else
					{
						StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D14")));
					}
					break;
				case "D13":
					_actualOptions.Add("Vl");
					_actualOptions.Add("Vm");
					CreateOptions(_actualOptions);
					break;
				case "D14":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "E")));
					break;
				case "Vl":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D15")));
					break;
				case "Vm":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "E")));
					break;
				case "D15":
					_actualOptions.Add("Vn");
					CreateOptions(_actualOptions);
					break;
				case "Vn":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D16")));
					break;
				case "D16":
					_actualOptions.Add("Vo");
					CreateOptions(_actualOptions);
					break;
				case "Vo":
					badAnswers++;
					if (badAnswers < 3)
					{
						StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D17")));
					}
					else
					{
						StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D18")));
					}
					break;
				case "D17":
					_actualOptions.Add("Vp");
					_actualOptions.Add("Vq");
					_actualOptions.Add("Vr");
					_actualOptions.Add("Vs");
					CreateOptions(_actualOptions);
					break;
				case "D18":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "E")));
					break;
				case "Vp":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D19")));
					break;
				case "Vq":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D20")));
					break;
				case "Vr":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D21")));
					break;
				case "Vs":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "D22")));
					break;
				case "D19":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "F")));
					break;
				case "D20":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "L")));
					break;
				case "D21":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "L")));
					break;
				case "D22":
					StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == "L")));
					break;
				case "F":
					// "F" hands the turret to AI control with the local player as sender,
					// activates it and syncs the activation; "L" only switches it to manual
					// control.
					FinalTurretActivator.turret.m_Control = SideQuest1.Turret.Control.AI;
					FinalTurretActivator.turret.m_Sender = Player.local;
					FinalTurretActivator.turret.Activate();
					WorldSync.FinalTurretActivate();
					break;
				case "L":
					FinalTurretActivator.turret.m_Control = SideQuest1.Turret.Control.Manual;
					break;
			}
		}
	}
	
	/// <summary>
	/// The first character of the part id selects the speaker style. S and E/F/L parts are game
	/// text, D parts are Laura and V parts are the player. Any other prefix adds nothing.
	/// </summary>
	void DialogDistributor(LauraDialogPart _dialogPart, String _dialog)
	{
		switch (_dialogPart.id[0].ToString())
		{
			case "S":
				// Compares by text, so within an "S" part only the line equal to its third entry
				// is shown as orange game text; "S" parts need at least three lines.
				if (_dialog == _dialogPart.dialogs[2])
				{
					AddDialog(_dialog, false, false, true);
					break;
				}
				AddDialog(_dialog, false, false);
				break;
			case "D":
				AddDialog(_dialog, true, false);
				break;
			case "V":
				AddDialog(_dialog, false, true);
				break;
			case "E":
			case "F":
			case "L":
				AddDialog(_dialog, false, false, true);
				break;
		}
	}
	
	void AddDialog(string _locid, bool _isLaura, bool _isPlayer, bool _isGame = false)
	{
		string _text = String.Empty;
		// Only the first block is checked, so a separator is added before every line except the
		// very first.
		if (chatTexts[0].chatText.text != String.Empty)
		{
			_text += "\n\n";
		}
		
		if (_isGame)
		{
			// Game text is colored orange as a whole, while Laura and player lines get only a
			// colored name prefix.
			_text += "<color=#" + cOrange + ">";
		}
		else
		{
			if (_isLaura)
			{
				_text += "<color=#" + cPurple + ">" + StringExtention.T("Interface:LauraChat:Laura") + ":</color> ";
			}
			if (_isPlayer)
			{
				_text += "<color=#" + cLightBlue + ">" + Profile.netNick + ":</color> ";
			}
		}
		// _locid is a localization key and is translated here.
		_text += StringExtention.T(_locid);
		if (_isGame)
		{
			_text += "</color>";
		}
		
		// Appends to the first block that is not full and activates it when needed. If every block
		// is full, the line is not added.
		foreach (var _chatPart in chatTexts)
		{
			if (!_chatPart.isFull)
			{
				if (!_chatPart.chatText.gameObject.activeInHierarchy)
				{
					_chatPart.chatText.gameObject.SetActive(true);
				}
				_chatPart.chatText.text = _chatPart.chatText.text + _text;
				if (_chatPart.chatText.text.Length > 1750)
				{
					_chatPart.isFull = true;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Sizes the scroll content to the summed preferred heights of the active blocks, so that it
	/// grows as text is added.
	/// </summary>
	void UpdateChatRect()
	{
		float _sumHeight = 0;
		foreach (var _chatPart in chatTexts)
		{
			if (_chatPart.chatText.gameObject.activeInHierarchy)
			{
				_sumHeight += _chatPart.chatText.preferredHeight;
			}
		}
		
		chatTextsRect.sizeDelta = new Vector2(chatTextsRect.sizeDelta.x, _sumHeight);
		scrollbar.value = 0;
		StartCoroutine(ForcedScrollbarDown());
	}

	/// <summary>
	/// Keeps the scrollbar at 0 for three frames so that layout updates after the resize do not
	/// move it elsewhere.
	/// </summary>
	IEnumerator ForcedScrollbarDown()
	{
		int count = 0;
		while (count < 3)
		{
			count++;
			scrollbar.value = 0;
			yield return null;
		}
	}
	
	IEnumerator AddingDialogPart(LauraDialogPart _dialogPart)
	{
		// The id is logged before any line appears, so a part interrupted by closing is still
		// replayed in full next time.
		chatLog.Add(_dialogPart.id);
		foreach (var _dialog in _dialogPart.dialogs)
		{
			yield return YieldContainer.Get(1);
			chatTextsRect.hasChanged = false;
			DialogDistributor(_dialogPart, _dialog);
			UpdateChatRect();
		}
		// Chains into the next step once all lines are shown.
		NextDialogPart(_dialogPart.id);
	}

	void CreateOptions(List<string> options)
	{
		// Fisher–Yates shuffle in place. Random.Range with ints excludes the maximum, so index i
		// swaps with one in [i, Count); for two options, i=0 picks 0 or 1.
		for (int i = 0; i < options.Count; i++)
		{
			var temp = options[i];
			int randomIndex = Random.Range(i, options.Count);
			options[i] = options[randomIndex];
			options[randomIndex] = temp;
		}
		
		foreach(string option in options)
		{
			LauraDialogPart _dialogPart = dialogList.Find(d => d.id == option);
			// Each button is labeled with the first line of the option's own part.
			CreateOption(option, _dialogPart.dialogs[0]);
		}
	}
	
	public void CreateOption(string _id, string _locid)
	{
		LauraChatOption _option = Instantiate(chatOption, Vector3.zero, Quaternion.identity);
		_option.transform.SetParent(optionsRect);
		// SetParent keeps the world scale, which can change the local scale under the canvas, so
		// the scale is reset.
		_option.transform.localScale = Vector3.one;
		_option.SetData(_id, _locid);
		curOptions.Add(_option);
	}
	
	public void OptionClicked(string _id)
	{
		BackgroundSound.instance.PlaySound("MouseClick");
		
		// All buttons are removed before the chosen part plays, so no other option can be picked.
		foreach (var _option in curOptions)
		{
			Destroy(_option.gameObject);
		}
		curOptions.Clear();
		
		StartCoroutine(AddingDialogPart(dialogList.Find(d => d.id == _id)));
	}
	
	public void CloseWindowButton()
	{
		// Storing the log lets a reopened window replay it, and the log is synced through
		// WorldSync before the window closes.
		GUICanvasSoul.Instance.LauraChatlog = chatLog;
		WorldSync.LauraChatSync(chatLog);
		BackgroundSound.instance.PlaySound("MouseClick");
		
		WorldSync.UniqWindowAction("laurachat");
		
		canvassoul.CloseWindow(myID);
	}
	
	public void CloseWindow(string _id)
	{
		if (_id == myID)
		{
			// Releases the movement block that Start set.
			canvassoul.moveBlocker = false;
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		// Unsubscribes so the singleton's event does not keep calling a destroyed window.
		canvassoul.closeWindowEvent -= CloseWindow;
	}

}
