/*
 * Selectable skill icon in the shelter skill grid. Init tints it by three states: locked,
 * learnable or not learnable. A highlight object shows on selection or hover and hides again on
 * deselection or pointer exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillIconShelter : UnityEngine.UI.Selectable
{
    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Image _lockIcon;

    [SerializeField]
    private GameObject _highlight;

    [SerializeField]
    private Color _disabledIconColor;

    [SerializeField]
    private Color _lockIconWhiteColor;

    [SerializeField]
    private Color _learnedColor;

    private Color _transparentColor = new Color(0, 0, 0, 0);

    protected override void Awake()
    {
        base.Awake();
        // Overwrites the inspector value with the icon's starting color, which then serves as the
        // disabled tint.
        _disabledIconColor = _icon.color;
    }

    public void Init(Sprite icon, int level, bool canLearn, bool locked)
    {
        _icon.sprite = icon;

        if (locked)
        {
            // A locked skill always looks disabled and shows the lock, whatever its level.
            _icon.color = _disabledIconColor;
            _lockIcon.color = _lockIconWhiteColor;
        }
        else if (canLearn)
        {
            _icon.color = level <= 0 ? Color.white : _learnedColor;
            // The lock stays in place but becomes fully transparent instead of being deactivated.
            _lockIcon.color = _transparentColor;
        }
        else
        {
            // When a skill cannot be learned, an unlearned one (level 0 or less) looks disabled,
            // but a learned one keeps the learned color.
            _icon.color = level <= 0 ? _disabledIconColor : _learnedColor;
            _lockIcon.color = _transparentColor;
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        _highlight.SetActive(true);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        _highlight.SetActive(false);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        _highlight.SetActive(true);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // Leaving with the pointer hides the highlight even if the icon is still selected.
        _highlight.SetActive(false);
    }
}
