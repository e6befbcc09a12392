/*
 * Shows control hints as copies of a Text template under this window. The window closes when the
 * canvas broadcasts a close for its ID. While open it sets the canvas moveBlocker flag and clears
 * it again on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlHintWindow : MonoBehaviour
{
    private GUICanvasSoul canvassoul;
    public Text hintObject;
    public string myID = "controlhint";
    private bool isBlockMoving = true;

    private void Start()
    {
        canvassoul = GUICanvasSoul.Instance;
        canvassoul.closeWindowEvent += new GUICanvasSoul.CloseWindowMessage(CloseWindow);
        // isBlockMoving is read only once here, so SetBlockMoving changes the blocker only if it
        // is called before Start.
        canvassoul.moveBlocker = isBlockMoving;
        SetHints(true, false);
    }

    public void SetBlockMoving(bool _isBlockMoving)
    {
        isBlockMoving = _isBlockMoving;
    }

    public void SetHints(bool _standup, bool _shoot)
    {
        if (_standup == true)
        {
            Text text = Instantiate(hintObject, Vector3.zero, Quaternion.identity) as Text;
            text.transform.SetParent(this.transform, false);
            text.transform.localScale = Vector3.one;
            text.text = "Dialog:S12HomeSweetHome:StandUp".T();
            // The "[escape]" placeholder is replaced with "ESCAPE" before the whole localized line
            // is uppercased.
            text.text = text.text.Replace("[escape]", "ESCAPE").ToUpper();
        }

        if (_shoot == true)
        {
            Text text = Instantiate(hintObject, Vector3.zero, Quaternion.identity) as Text;
            text.transform.SetParent(this.transform, false);
            text.transform.localScale = Vector3.one;
            text.text = "L.MOUSE - SHOOT";
        }
    }

    public void CloseWindowButton()
    {
        BackgroundSound.instance.PlaySound("MouseClick", 0);
        // Closing goes through the canvas with this window's ID; the subscribed CloseWindow below
        // tears down only when the ID it receives matches.
        canvassoul.CloseWindow(myID);
    }

    public void CloseWindow(string _id)
    {
        if (_id == myID)
        {
            canvassoul.moveBlocker = false;
            Destroy(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        // A new delegate with the same target and method removes the one added in Start.
        canvassoul.closeWindowEvent -= new GUICanvasSoul.CloseWindowMessage(CloseWindow);
    }
}
