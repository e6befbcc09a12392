/*
 * Shows a multichoice option as a row whose value text is the option's selected name, set after
 * the base row refreshes its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultichoiceOptionLine : OptionLine {
    [SerializeField]
    private Text optionText = null;

    private MultichoiceOption Option => base.Option as MultichoiceOption;

    public void Init(MultichoiceOption option) {
        base.Init(option);
    }

    protected override void UpdateAppearance() {
        base.UpdateAppearance();
        optionText.text = Option.SelectedName;
    }
}
