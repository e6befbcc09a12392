/*
 * In-game chat: it keeps a rich-text log, a short list of on-screen message lines, and the input
 * field. Typed text passes through GameChatOnInput (400-character cap) and GameChatInputEnd (sent
 * on Enter), then reaches GameChatMessagePlayer. That method runs slash commands locally, or else
 * logs the message, forwards it to the network and shows it above the local player. Messages from
 * other players arrive through MultiplayerManager's onChatMessage hook, which is set in Start and
 * cleared in OnDestroy. Opening and closing the window also locks and unlocks the local player's
 * movement and attacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameChatController : MonoBehaviour {

	GUICanvasSoul canvasSoul;

	[SerializeField] GameObject chatWindowObject;
	[SerializeField] GameObject sayTextObject;
	[SerializeField] GameObject inputTextObject;
	[SerializeField] GameObject chatTextObject;
	[SerializeField] GameObject messagesListObject;
	[SerializeField] GameObject messagesMaskObject;
	[SerializeField] InputField chatInputField;
	[SerializeField] MessagesLineController messagesLineObject;

	Text sayTextText;
	Text inputTextText;
	Text chatTextText;
	RectTransform sayTextRect;
	RectTransform inputTextRect;
	RectTransform chatTextRect;
	RectTransform messagesListRect;
	RectTransform messagesMaskRect;
	RectTransform gameChatRect;

	bool pointerIn = false;
	bool tooManyCharactersActive = false;
	bool unstuckCooldown = false;

	[HideInInspector] public List<MessagesLineController> messageLines;
    private CanvasGroup _canvasGroup;

    void Start () {

		canvasSoul = GetComponentInParent<GUICanvasSoul>();

		inputTextText = inputTextObject.GetComponent<Text>();
		inputTextRect = inputTextObject.GetComponent<RectTransform>();

		sayTextText = sayTextObject.GetComponent<Text>();
		sayTextRect = sayTextObject.GetComponent<RectTransform>();

		chatTextText = chatTextObject.GetComponent<Text>();
		chatTextRect = chatTextObject.GetComponent<RectTransform>();

		messagesListRect = messagesListObject.GetComponent<RectTransform>();
		messagesMaskRect = messagesMaskObject.GetComponent<RectTransform>();

		gameChatRect = gameObject.GetComponent<RectTransform>();
        _canvasGroup = GetComponent<CanvasGroup>();
        sayTextText.text = LocalizationSystem.GetInstance().GetText("Interface:chatsay") + ":";

		// Сдвиг строки ввода.
		float widthOffset;
		// The localized label is shrunk to its text width, and the freed width goes to the input
		// field minus a 5-unit gap. Example: a label 100 wide with text 60 wide makes the input 35
		// wider.
		widthOffset = (sayTextRect.sizeDelta.x - sayTextText.preferredWidth);
		sayTextRect.sizeDelta = new Vector2(sayTextText.preferredWidth, sayTextRect.sizeDelta.y);
		inputTextRect.sizeDelta = new Vector2(inputTextRect.sizeDelta.x + widthOffset - 5f, inputTextRect.sizeDelta.y);

		if (MultiplayerManager.instance != null)
		{
			// This is plain assignment, so this controller replaces any earlier onChatMessage
			// handler.
			MultiplayerManager.instance.onChatMessage = OuternalChatMessage;
		}
	}

    public void SetActive(bool active)
    {
        _canvasGroup.SetActive(active);
    }

    void OnDestroy()
	{
		if (MultiplayerManager.instance)
		{
			MultiplayerManager.instance.onChatMessage = null;
		}
	}

	private void OuternalChatMessage(int senderNetId, string textMessage)
	{
		// Looks up the sender by connection id in the lobby list; an unknown id is shown under the
		// name "player".
		PlayerInfo senderInfo = MultiplayerManager.instance.playersLobbyList.Find(x => x.connId == senderNetId);

		GameChatMessage(senderInfo == null ? "player" : senderInfo.playerName, textMessage);
	}

	// Как клиент, открыть/закрыть чат.
	public void Toggle(bool isOpened)
	{
		chatWindowObject.SetActive(isOpened);
		canvasSoul.gameChatOpen = isOpened;

		// Opening sets the message mask height to 0 and focuses the input a frame later; closing
		// sets the mask height to the chat rect's height minus the mask's y offset and resets the
		// log position.
		if (isOpened)
        {
			messagesMaskRect.sizeDelta = new Vector2(messagesMaskRect.sizeDelta.x, 0);

			StartCoroutine(ChatActitvateWaiter());

			// The window state has already changed when there is no local player; only the
			// movement and attack lock is skipped.
			if (Player.local == null)
				return;
			// Blocks movement under the "chat" key and blocks attacks and rotation, so typing does
			// not control the character.
			Player.local.control.setCanMove("chat", false);
            Player.local.control.SetBlockAttackAndRotation(true);
        }
        else
        {
			messagesMaskRect.sizeDelta = new Vector2(messagesMaskRect.sizeDelta.x, gameChatRect.sizeDelta.y - messagesMaskRect.anchoredPosition.y);

            chatTextRect.anchoredPosition = Vector2.zero;

			if (Player.local == null)
				return;
			Player.local.control.setCanMove("chat", true);
            Player.local.control.SetBlockAttackAndRotation(false);
        }
	}

	// Нужно дождаться завершения фрейма, чтоб ткнуть фокус в поле ввода.
	IEnumerator ChatActitvateWaiter()
	{
		yield return YieldContainer.EndOfFrame;
		chatInputField.ActivateInputField(); // Шоб сразу можно было начать печатать.
	}

	void Update()
    {
		// Закрыть чат при клике мыши.
		if (canvasSoul.gameChatOpen)
		{
			// A click outside the window, tracked by the pointer enter and exit handlers, closes
			// the chat; releasing the button puts focus back on the input.
			if (Input.GetMouseButtonDown(0))
			{
				if (!pointerIn)
					canvasSoul.ToggleGameChat();
			}

			// Закрыть чат клавишей Escape.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				canvasSoul.ToggleGameChat();
			}

			if (Input.GetMouseButtonUp(0))
			{
				chatInputField.ActivateInputField();
			}
		}
	}

	// Указатель в окно чата.
	public void OnPointerEnter()
	{
		pointerIn = true;
	}

	// Указатель вышел из окна чата.
	public void OnPointerExit()
	{
		pointerIn = false;
	}

	/// <summary>
	/// Shows the too-many-characters error at most once per second while the input keeps
	/// overflowing.
	/// </summary>
	IEnumerator TooManyCharactersCooldown()
    {
		tooManyCharactersActive = true;
		GameChatErrorMessage("Message:TooManyCharacters".T());

		yield return YieldContainer.Get(1f);

		tooManyCharactersActive = false;
	}

	// Чат начинает ввод.
	public void GameChatOnInput(string _text)
    {
		// Ограничение числа символов > 400.
		if (_text.Length > 400)
        {
			// Cuts the field back to its first 400 characters; the error is started only when no
			// cooldown is running.
			chatInputField.text = _text.Substring(0, 400);
			if(!tooManyCharactersActive)
			StartCoroutine(TooManyCharactersCooldown());
        }
	}

	// Чат закончил ввод, попытка отправки сообщения.
	public void GameChatInputEnd(string _text)
	{
		// Если нажат Enter.
		if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
		{
			// Убирание пробелов и переносов по бокам
			_text = _text.Trim();
			// The field is cleared on every Enter, even when the trimmed text turns out to be
			// empty.
			chatInputField.text = string.Empty;

			if (_text != string.Empty)
			{
				// Text that starts with '/' is a command and is never sent to the server; it still
				// goes to GameChatMessagePlayer, which runs it locally.
				if (MultiplayerManager.instance && _text[0] != '/')
				{
					ChatMessage cm = new ChatMessage();
					cm.senderConnId = MultiplayerManager.instance.InfoConnId;
					cm.textMessage = _text;

					MultiplayerManager.instance.LocalConnection.Send((short)CustomMsgType.ChatMessageServer, cm);
				}
				GameChatMessagePlayer(Profile.netNick, _text);
			}
		}
	}

	/// <summary>
	/// Trims the log, then creates a line under the list; once the list reaches 8 lines the oldest
	/// one is destroyed, so at most 7 remain.
	/// </summary>
	private MessagesLineController CreateMessage()
	{
		// Лимит характеров, строка за строкой его уменьшает.
		while (chatTextText.text.Length > 5000)
		{ // пока длина текста превышает нужное значение
			int deleteIndex = chatTextText.text.IndexOf("\n"); // находим символ конца строки чтобы удалить ее

			chatTextText.text = chatTextText.text.Substring(deleteIndex + 1); // не забудем удалить первый перенос строки
		}

		MessagesLineController thisMessage = Instantiate(messagesLineObject, messagesListObject.transform.position, Quaternion.identity);
		thisMessage.gameChatController = this;
		thisMessage.transform.SetParent(messagesListObject.transform, false);
		thisMessage.transform.localScale = Vector3.one;

		messageLines.Add(thisMessage);
		if (messageLines.Count >= 8)
		{
			Destroy(messageLines[0].gameObject);
			messageLines.Remove(messageLines[0]);
		}

		return thisMessage;
	}

	/// <summary>
	/// Opens the 15-second window during which /unstuck is refused.
	/// </summary>
	IEnumerator UnstuckCooldown()
    {
		unstuckCooldown = true;
		yield return YieldContainer.Get(15f);
		unstuckCooldown = false;
	}

	// Чат получил сообщение.
	public void GameChatMessagePlayer(string _nickname, string _text, bool isLocal = true)
    {
		// Commands are split on spaces, and only /unstuck is recognized. Each direction, full or
		// one-letter, lifts the local player 0.5 up and moves it 0.5 along a world axis (north
		// forward, east right, south back, west left), then starts the cooldown. A missing or
		// unknown direction only prints the usage text and starts no cooldown.
		if (_text[0] == '/')
		{
			string[] textarray = _text.Split(' ');

			if (textarray[0] == "/unstuck")
			{
				if (textarray.Length == 1)
				{
					"/unstuck: wrong parameter. Use \"north\", \"east\", \"south\", \"west\" or just \"n\", \"e\", \"s\", \"w\"".ToChat();
					return;
				}

				if (unstuckCooldown)
                {
					"/unstuck: wait for a 15 seconds cooldown".ToChat();
					return;
				}

				switch (textarray[1])
                {
					case "north":
						"/unstuck north > Please send a screenshot of the place where you have stuck to support@studio.example".ToChat();
						Player.local.transform.position += Vector3.up * 0.5f;
						Player.local.transform.position += Vector3.forward * 0.5f;
						StartCoroutine(UnstuckCooldown());
						break;
					case "n":
                        "/unstuck n > Please send a screenshot of the place where you have stuck to support@studio.example".ToChat();
                        Player.local.transform.position += Vector3.up * 0.5f;
                        Player.local.transform.position += Vector3.forward * 0.5f;
                        StartCoroutine(UnstuckCooldown());
                        break;
					case "east":
						"/unstuck east > Please send a screenshot of the place where you have stuck to support@studio.example".ToChat();
						Player.local.transform.position += Vector3.up * 0.5f;
						Player.local.transform.position += Vector3.right * 0.5f;
						StartCoroutine(UnstuckCooldown());
						break;
					case "e":
						"/unstuck e > Please send a screenshot of the place where you have stuck to support@studio.example".ToChat();
						Player.local.transform.position += Vector3.up * 0.5f;
						Player.local.transform.position += Vector3.right * 0.5f;
						StartCoroutine(UnstuckCooldown());
						break;
					case "south":
						"/unstuck south > Please send a screenshot of the place where you have stuck to support@studio.example".ToChat();
						Player.local.transform.position += Vector3.up * 0.5f;
						Player.local.transform.position += Vector3.back * 0.5f;
						StartCoroutine(UnstuckCooldown());
						break;
					case "s":
						"/unstuck s > Please send a screenshot of the place where you have stuck to support@studio.example".ToChat();
						Player.local.transform.position += Vector3.up * 0.5f;
						Player.local.transform.position += Vector3.back * 0.5f;
						StartCoroutine(UnstuckCooldown());
						break;
					case "west":
						"/unstuck west > Please send a screenshot of the place where you have stuck to support@studio.example".ToChat();
						Player.local.transform.position += Vector3.up * 0.5f;
						Player.local.transform.position += Vector3.left * 0.5f;
						StartCoroutine(UnstuckCooldown());
						break;
					case "w":
						"/unstuck w > Please send a screenshot of the place where you have stuck to support@studio.example".ToChat();
						Player.local.transform.position += Vector3.up * 0.5f;
						Player.local.transform.position += Vector3.left * 0.5f;
						StartCoroutine(UnstuckCooldown());
						break;
					default:
						"/unstuck: wrong parameter. Use \"north\", \"east\", \"south\", \"west\" or just \"n\", \"e\", \"s\", \"w\"".ToChat();
						break;
                }
			}
			else
				(_text + ": no such command").ToChat();

			return;
		}

		// Отправка.

		GameChatMessage(_nickname, _text);

		// The full text goes to the log; only the copy sent over the network and shown in the
		// speech bubble is cut to 150 characters plus "...".
		const int MAXLEN = 150;
		if(_text.Length > MAXLEN)
        {
			_text = _text.Substring(0, MAXLEN) + "...";
        }

		// Only with isLocal true is the message forwarded through CallCmd_Chat; with false it is
		// only shown.
		if (isLocal && MultiplayerManager.instance)
        {
			MultiplayerManager.instance.localTransport.CallCmd_Chat(MultiplayerManager.instance.localTransport.netId, _text);
        }

		LocalChatWindow(_text);
	}

	// Чат получил сообщение.
	public void GameChatMessage(string _nickname, string _text)
	{
		// A newline is added only when the log already has text, so the first entry has no blank
		// line above it. The nickname is wrapped in an orange rich-text tag built from
		// ColorUtility's RGBA hex.
		if (chatTextText.text != string.Empty)
			chatTextText.text += "\n";

		chatTextText.text += "<color=#" + ColorUtility.ToHtmlStringRGBA(ColorSystem.GetInstance().GetColor("orange")) + ">" + _nickname + ":</color> " + _text;

		// Mesages lines manager
		MessagesLineController thisMessage = CreateMessage();
		thisMessage.SetPlayerMessage(_nickname, _text);
	}

    public static void LocalChatWindow(string _text)
    {
		// Shows the text for 5 seconds above the local player, so Player.local must be set.
		GUICanvasSoul.Instance.InstMindObjectChat(Player.local.gameObject, _text, 5f);
	}

	public static void MultiplayerChatWindow(Player _logic, string _text)
	{
		GUICanvasSoul.Instance.InstMindObjectChat(_logic.gameObject, _text, 5f);
	}

	// Чат получил сообщение системы.
	public void GameChatSystemMessage(string _text)
	{
        // Returns early while the log Text is not yet cached by Start, so system messages sent
        // before then are dropped.
        if (chatTextText == null)
            return;

        if (chatTextText.text != string.Empty)
			chatTextText.text += "\n";
		chatTextText.text += "<color=#" + ColorUtility.ToHtmlStringRGBA(ColorSystem.GetInstance().GetColor("lightblue")) + ">" + _text + "</color>";
		
		MessagesLineController thisMessage = CreateMessage();
		thisMessage.SetSystemMessage(_text);
	}

	// Чат получил сообщение ошибки.
	public void GameChatErrorMessage(string _text)
	{
        if (chatTextText == null)
            return;

		if (chatTextText.text != string.Empty)
			chatTextText.text += "\n";
		chatTextText.text += "<color=#" + ColorUtility.ToHtmlStringRGBA(ColorSystem.GetInstance().GetColor("red")) + ">" + _text + "</color>";

		MessagesLineController thisMessage = CreateMessage();
		thisMessage.SetErrorMessage(_text);
	}
}
