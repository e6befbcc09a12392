/*
 * Shows a spinning saving indicator as a modal window with the id "Saving". Start starts the spin,
 * subscribes to the canvas close event and stops the player moving. Cancel acts only on that id:
 * it restores input and movement, sets Time.timeScale to 1 and destroys the object. The close
 * button goes through the canvas, so Cancel runs via the event.
 */
using System.Collections;
using UnityEngine;

public class SavingMessage : MonoBehaviour
{
    [SerializeField]
    RectTransform _iconRect;

    void Start()
    {
        StartCoroutine(IconRotator());
        GUICanvasSoul.Instance.closeWindowEvent += Cancel;
        GUICanvasSoul.Instance.windowWithInputOpen = true;
        GUICanvasSoul.Instance.OpenWindow("Saving", 1);
        Player.local.control.setCanMove("Saving", false);
    }

    IEnumerator IconRotator()
    {   
        do
        {
            _iconRect.Rotate(0, 0, -20);
            // The realtime wait keeps spinning while time is paused. A 0.01 s wait usually ends on
            // the next frame, so at 60 fps the icon turns about 20 degrees a frame.
            yield return new WaitForSecondsRealtime(0.01f);
        } while(gameObject.activeInHierarchy);
    }

    void Cancel(string id)
    {
        // Other windows' close ids pass through this handler too and are ignored.
        if (id != "Saving") return;
        GUICanvasSoul.Instance.closeWindowEvent -= Cancel;
        GUICanvasSoul.Instance.windowWithInputOpen = false;
        Selector.instance.enabled = true;
        Player.local.control.SetBlockAttackAndRotation(false);
        Player.local.control.setCanMove("Saving", true);
        Time.timeScale = 1;
        Destroy(gameObject);
    }

    public void OnCloseButton()
    {
        GUICanvasSoul.Instance.CloseWindow("Saving");
    }
}
