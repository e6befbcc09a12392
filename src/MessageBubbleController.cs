/*
 * Sets the text of a message bubble's serialized Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBubbleController : MonoBehaviour {

    [SerializeField]
    private Text myText;

    public void SetText(string _text)
    {
        myText.text = _text;
    }
}
