/*
 * Shows a modal message for a failed save. Start registers the window with the canvas under the id
 * "SaveException" and stops the player moving. Cancel reacts only to that id: it unsubscribes,
 * restores selection, attack, rotation and movement, sets Time.timeScale back to 1 and destroys
 * the object. The close button goes through the canvas, so Cancel runs via the event.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveExceptionMessage : MonoBehaviour
{
    [SerializeField]
    Text _titleText;

    [SerializeField]
    Text _text;

    const float MaxScale = 1f;

    void Start()
    {
        GUICanvasSoul.Instance.closeWindowEvent += Cancel;
        GUICanvasSoul.Instance.windowWithInputOpen = true;
        GUICanvasSoul.Instance.OpenWindow("SaveException", 1);
        Player.local.control.setCanMove("SaveException", false);
    }

    public void Init(string title)
    {
        _titleText.text = title;
    }

    void Cancel(string id)
    {
        if(id != "SaveException") return;
        GUICanvasSoul.Instance.closeWindowEvent -= Cancel;
        GUICanvasSoul.Instance.windowWithInputOpen = false;
        Selector.instance.enabled = true;
        Player.local.control.SetBlockAttackAndRotation(false);
        Player.local.control.setCanMove("SaveException", true);
        // Sets game time to normal speed no matter what it was before.
        Time.timeScale = 1;
        Destroy(gameObject);
    }

    public void OnCloseButton()
    {
        GUICanvasSoul.Instance.CloseWindow("SaveException");
    }
}
