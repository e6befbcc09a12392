/*
 * Base for one settings row bound to an Option. Init stores the option and, while the row is
 * enabled, it listens to the option's value changes and to language changes and redraws on each;
 * disabling drops the listeners. Left and right moves change the value instead of navigating.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class OptionLine : Selectable {
    [SerializeField]
    private Text nameText = null;
    /// <summary>
    /// Guards against adding the handlers twice when both Init and OnEnable call Subscribe.
    /// </summary>
    private bool subscribed;

    protected Option Option { get; private set; }

    protected void Init(Option option) {
        Option = option;

        // Only subscribe if we're started and event is not attached yet
        if (isActiveAndEnabled)
            Subscribe();
    }

    private void Subscribe() {
        // A row enabled before Init has no option yet; Init subscribes it.
        if (subscribed || Option == null)
            return;

        subscribed = true;

        if (Option != null)
            Option.OnValueChange += UpdateAppearance;

        if (LocalizationSystem.GetInstance() != null)
            LocalizationSystem.GetInstance().LanguageChangedEvent += UpdateAppearance;

        // Redraws at once so the row shows the current value and language as soon as it is bound.
        UpdateAppearance();
    }

    private void Unsubscribe() {
        if (!subscribed)
            return;

        subscribed = false;

        if (Option != null)
            Option.OnValueChange -= UpdateAppearance;

        if (LocalizationSystem.GetInstance() != null)
            LocalizationSystem.GetInstance().LanguageChangedEvent -= UpdateAppearance;
    }

    protected override void OnEnable() {
        Subscribe();

        base.OnEnable();

    }
    protected override void OnDisable() {
        base.OnDisable();
        // A disabled row stops receiving events and redraws when re-enabled, since Subscribe runs
        // again.
        Unsubscribe();
    }

    protected virtual void UpdateAppearance() {
        nameText.text = Option.Name;
    }

    public void NextOption() {
        BackgroundSound.instance.PlaySoundIgnoringListener("MouseClick");
        Option.Increase();
    }

    public void PreviousOption() {
        BackgroundSound.instance.PlaySoundIgnoringListener("MouseClick");
        Option.Decrease();
    }

    public override void OnMove(AxisEventData eventData) {
        // Left and right are consumed as value changes; any other direction uses normal
        // navigation.
        switch (eventData.moveDir) {
            case MoveDirection.Left: PreviousOption(); break;
            case MoveDirection.Right: NextOption(); break;
            default: base.OnMove(eventData); return;
        }
    }

    /// <summary>
    /// Returning null on both sides stops navigation from leaving the row horizontally.
    /// </summary>
    public override Selectable FindSelectableOnLeft() {
        return null;
    }

    public override Selectable FindSelectableOnRight() {
        return null;
    }
}
