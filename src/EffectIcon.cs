/*
 * Displays one effect as an icon with a duration fill bar. Each frame it tints the icon by the
 * effect's flashing and active state. It subscribes to the effect's onFinish and destroys itself
 * when that fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectIcon : MonoBehaviour
{
    public Effect Effect { get; private set; }

    private Image _icon;
    private Image _duration;

    Color _normalColor = new Color(1, 1, 1, 1);
    Color _disabledColor = new Color(1, 1, 1, 0.5f);
    Color _criticalColor = new Color(1, 0, 0, 1);

    const float FlashingSpeed = 2;

    void Awake()
    {
        _icon = GetComponent<Image>();
        // Requires a child named "Duration" carrying an Image.
        _duration = transform.Find("Duration").GetComponent<Image>();
    }

    /// <summary>
    /// Set Icon data
    /// </summary>
    public void SetEffect(Effect effect)
    {
        Effect = effect;
        _icon.sprite = Resources.Load<Sprite>(effect.icon);
        // The duration bar shows only for effects with a positive duration.
        _duration.gameObject.SetActive(effect.duration > 0);
        effect.onFinish += Finished;
    }

    void Update()
    {
        if (Effect.flashing) {
            // Time.time times 2 ping-pongs between 0 and 1, so the tint goes from white to red in
            // half a second and back in the next half.
            _icon.color = Color.Lerp(_normalColor, _criticalColor, Mathf.PingPong(Time.time * FlashingSpeed, 1));
        }
        else {
            _icon.color = !Effect.active ? _disabledColor : _normalColor;
        }
        _duration.color = !Effect.active ? _disabledColor : _normalColor;
        _duration.fillAmount = Effect.percent;
    }

    void Finished(Effect effect)
    {
        if (effect == null)
            return;

        // Unsubscribes before destroying; OnDestroy does the same for icons removed in other ways.
        effect.onFinish -= Finished;
        // Destruct when effect finished
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (Effect != null)
        {
            Effect.onFinish -= Finished;
        }
    }
}
