/*
 * Shows a percent option, whose value is a fraction, multiplied by 100 on the slider and label:
 * 0.25 shows as 25%, and moving the slider to 40 stores 0.4.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PercentOptionLine : OptionLine {
    [SerializeField] private Slider optionSlider = null;
    [SerializeField] private Text text = null;

    private PercentOption Option => base.Option as PercentOption;

    public void Init(PercentOption option) {
        base.Init(option);

        optionSlider.onValueChanged.AddListener(SetValue);

        UpdateAppearance();
    }

    protected override void UpdateAppearance() {
        base.UpdateAppearance();

        float percent = Option.Selected * 100f;

        optionSlider.value = percent;
        text.text = percent + "%";
    }

    public void SetValue(float value) {
        Option.Selected = value / 100f;
    }
}
