/*
 * A Button that recolors its first child Text from the button's color block on each state change.
 * Highlighted uses the normal color, and states not listed leave the text color unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextButton : Button {
	public Text title{get;private set;}
	
	protected override void Awake() {
		title = GetComponentInChildren<Text>();
		base.Awake();
	}

	protected override void DoStateTransition(SelectionState state, bool instant) {
		base.DoStateTransition(state, instant);
		switch(state) {
		case SelectionState.Normal:
			title.color = colors.normalColor;
			break;
		case SelectionState.Highlighted:
			title.color = colors.normalColor;
			break;
		case SelectionState.Pressed:
			title.color = colors.pressedColor;
			break;
		case SelectionState.Disabled:
			title.color = colors.disabledColor;
			break;
		}
	}
}
