/*
 * Serializable data: a chat text slot with a flag, and an id with its dialog strings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LauraChatPart
{
    public Text chatText;
    public bool isFull;
}

[Serializable]
public class LauraDialogPart
{
    public string id;
    public string[] dialogs;
}
