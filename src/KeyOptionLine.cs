/*
 * Lets a settings row rebind one key. Submitting or clicking the row plays a click and turns on
 * detection, which shows an orange dash, stops UI navigation events and starts a coroutine. The
 * coroutine waits for all keys to be released, then for any press, stores the first acceptable key
 * held, and waits for release again before ending detection. While detecting, pointer and move
 * events are swallowed, and losing selection cancels the capture.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class KeyOptionLine : OptionLine, ISubmitHandler, IPointerClickHandler {
    private bool _detecting;
    public event Action OnDetectStart = delegate { };
    public event Action OnDetectEnd = delegate { };

    [SerializeField]
    private Text keyCodeText = null;

    private Coroutine detectCoroutine;

    /// <summary>
    /// Assigning the current value returns at once, so each real change stops any running capture
    /// coroutine, starts a new one only when turning on, and fires exactly one start or end event.
    /// </summary>
    private bool Detecting {
        get => _detecting;
        set {
            if (_detecting == value) return;

            _detecting = value;
            UpdateAppearance();

            // Navigation events are off while capturing, so arrow keys pressed to choose a binding
            // are read by the coroutine instead of moving the selection.
            EventSystem.current.sendNavigationEvents = !value;

            if (detectCoroutine != null) {
                StopCoroutine(detectCoroutine);
                detectCoroutine = null;
            }

            if (value)
                detectCoroutine = StartCoroutine(DetectCoroutine());

            if (value)
                OnDetectStart();
            else
                OnDetectEnd();
        }
    }

    private KeyOption Option => base.Option as KeyOption;

    public void Init(KeyOption option) {
        base.Init(option);
    }

    protected override void UpdateAppearance() {
        base.UpdateAppearance();

        if (this == null) {
            Debug.LogError("This is null! ", this);
            return;
        }

        if (keyCodeText == null) {
            Debug.LogError("keyCodeText is null! ", this);
            return;
        }

        keyCodeText.text = Detecting ? "-" : Option.SelectedName;
        keyCodeText.color = Detecting ? ColorSystem.GetInstance().GetColor("orange") : Color.white;
    }

    public void OnSubmit(BaseEventData eventData) {
        eventData.Use();
        DetectKey();
    }

    public void DetectKey() {
        BackgroundSound.instance.PlaySoundIgnoringListener("MouseClick");
        Detecting = true;
    }

    /// <summary>
    /// Deselection ends capture through the setter, which also stops the coroutine and turns
    /// navigation events back on.
    /// </summary>
    public override void OnDeselect(BaseEventData eventData) {
        Detecting = false;
        base.OnDeselect(eventData);
    }

    public override void OnPointerDown(PointerEventData eventData) {
        if (Detecting)
            eventData.Use();
        else
            base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData) {
        if (Detecting)
            eventData.Use();
        else
            base.OnPointerUp(eventData);
    }

    public override void OnMove(AxisEventData eventData) {
        if (Detecting)
            eventData.Use();
        else
            base.OnMove(eventData);
    }

    private IEnumerator DetectCoroutine() {
        // Skip frame to avoid acccepting keycode that makes us open this menu
        while (Input.anyKey)
            yield return new WaitForEndOfFrame();

        while (!Input.anyKey)
            yield return new WaitForEndOfFrame();

        KeyCode newCode = GetAcceptableKeyCode();
        // A key not in the acceptable list yields None, so the binding stays unchanged, but
        // capture still ends after the keys are released.
        if (newCode != KeyCode.None)
            SetKeyCode(newCode);

        // Skip frame to avoid acccepting keycode that makes us close this menu
        while (Input.anyKey)
            yield return new WaitForEndOfFrame();

        Detecting = false;
    }

    private void SetKeyCode(KeyCode code) {
        BackgroundSound.instance.PlaySoundIgnoringListener("MouseClick");
        Option.Selected = code;
    }

    private KeyCode GetAcceptableKeyCode() {
        // The list order decides which key wins when several are held at once.
        foreach (KeyCode code in KeyBindManager.AcceptableKeycodes) {
            if (Input.GetKey(code))
                return code;
        }

        return KeyCode.None;
    }

    /// <summary>
    /// A click while already capturing plays the sound but does not restart capture, because the
    /// setter ignores an unchanged value.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        DetectKey();
    }
}
