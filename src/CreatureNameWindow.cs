/*
 * Shows a window for renaming a domesticated creature. Create stores the creature info in a static
 * field, instantiates the window prefab under the canvas, hooks Close to the canvas close event
 * and stops the player moving. OnEnable fills the input from that stored info. OnButton sends the
 * rename and then asks the canvas to close the window, which reaches Close through the event;
 * Close unsubscribes, destroys the window and restores movement.
 */
using UnityEngine;       
using UnityEngine.UI;   

public class CreatureNameWindow : MonoBehaviour
{

    [SerializeField]
    Text _characterCount;

    [SerializeField]
    InputField _inputField;

    static CreatureNameWindow _current;
    static DomesticateCreatureInfo _info;

    public static void Create(DomesticateCreatureInfo creatureInfo)
    {
        // This must be set before Instantiate, because an active prefab runs OnEnable during
        // instantiation and OnEnable reads _info.
        _info = creatureInfo;

        GameObject window = Instantiate(GUICanvasSoul.Instance.creatureNameWindowObject, Vector3.zero, Quaternion.identity);
        _current = window.GetComponent<CreatureNameWindow>();

        RectTransform rectTransform = window.GetComponent<RectTransform>();
        rectTransform.SetParent(GUICanvasSoul.Instance.transform);
        rectTransform.SetAsFirstSibling();
        rectTransform.localPosition = new Vector3(0f, 0f, 0f);
        rectTransform.localScale = new Vector3(1f, 1f,  1f);

        // Close is static, so it can be unsubscribed later without holding a reference to this
        // window.
        GUICanvasSoul.Instance.closeWindowEvent += Close;
        GUICanvasSoul.Instance.windowWithInputOpen = true;
        GUICanvasSoul.Instance.OpenWindow("CreatureName", 1);
        Player.local.control.setCanMove("Building", false);
    }

    void OnEnable()
    {
        _inputField.text = _info.Name;
    }

    static void Close(string id)
    {
        GUICanvasSoul.Instance.closeWindowEvent -= Close;
        GUICanvasSoul.Instance.windowWithInputOpen = false;
        Selector.instance.enabled = true;
        Destroy(_current.gameObject);
        Player.local.control.SetBlockAttackAndRotation(false);
        Player.local.control.setCanMove("Building", true);
    }

    public void OnEdit()
    {
        // Shows how many characters remain, for example a limit of 20 with "Rex" typed shows 17.
        _characterCount.text = (_inputField.characterLimit - _inputField.text.Length).ToString();
    }

    public void OnButton()
    {
        DomesticateCreaturesManager.GetInstance().Rename(_info.uid, _inputField.text);
        GUICanvasSoul.Instance.CloseWindow("CreatureName");
    }

    public void OnCloseButton()
    {
        GUICanvasSoul.Instance.CloseWindow("CreatureName");
    }
}
