/*
 * Edits a building's sign text in a window and keeps every sign text in a static map keyed by
 * building uid; the map is saved, loaded and updated from WorldSync. ClearAll creates the map and
 * must run before Serialize, Show or SetSign.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections.Generic;

public class SignWindow : BuildingWindow {

	public Text characterCount;
	private InputField inputField;

	public static Dictionary<uint, string> texts;

	public static void Serialize(BinaryWriter writer) {
		// Writes the count, then uid and length-prefixed string pairs, in the order that
		// Deserialize reads them.
		writer.Write(texts.Count);
		foreach (KeyValuePair<uint, string> kvp in texts) {
			writer.Write(kvp.Key);
			writer.Write(kvp.Value);
		}
	}

	public static void Deserialize(BinaryReader reader) {
		Debug.Log("Deserializing sign window");
		ClearAll();
		int count = reader.ReadInt32();
		Debug.Log("Sign count: "+count);
		for (int i = 0; i < count; i++) {
			uint uid = reader.ReadUInt32();
			texts[uid] = reader.ReadString();
			Debug.Log("Text[" + uid + "]: " + texts[uid]);
		}
		Debug.Log("Sing window deserialized");
	}

	private void Awake() {
		inputField = GetComponentInChildren<InputField>();
	}

	public override void Show(Building building) {
		base.Show(building);
		GUICanvasSoul.Instance.windowWithInputOpen = true;
		// When no text is stored for the building, the field keeps whatever text it last held.
		if (texts.ContainsKey (building.uid)) {
			inputField.text = texts [building.uid];
		}
		inputField.ActivateInputField();
		inputField.Select();
		// Moving the caret to the end waits one frame, so it runs after the field has been
		// activated.
		StartCoroutine(MoveTextEnd());
	}

	private IEnumerator MoveTextEnd() {
		yield return 0;
		inputField.MoveTextEnd(false);
	}

	public override void Close(string id) {
		// Closes only for the building window id; other ids are ignored.
		if (id == BuildingWindow.ID) {
			GUICanvasSoul.Instance.windowWithInputOpen = false;
			base.Close(id);
		}
	}

	public void OnEdit() {
		characterCount.text = (inputField.characterLimit - inputField.text.Length).ToString();
		string[] textLines = inputField.text.Split('\n');
		int maxTextLines = 4;
		// Once there are more than four lines, the last character is dropped, so a newline that
		// starts a fifth line is removed at once.
		if (textLines.Length > maxTextLines) {
			inputField.text = inputField.text.Remove (inputField.text.Length - 1);
		}
	}

	public void OnButton() {
		// Stores the text locally and also sends it through WorldSync.
		texts [building.uid] = inputField.text;
		WorldSync.SetSign(building.uid, inputField.text);
		Close(BuildingWindow.ID);
	}

	public static void SetSign(uint uid, string text) {
		// Updates the map only, without sending anything.
		texts [uid] = text;
	}

	public static void ClearAll() {
		texts = new Dictionary<uint,string>();
	}

}
