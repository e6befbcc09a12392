/*
 * Shows one objective's text and turns its check box on when the objective is completed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveListLine : MonoBehaviour
{
    [SerializeField]
    private Image checkBox;
    [SerializeField]
    private Text objectiveText;

    public void SetObjective(string _text, bool _isCompleted)
    {
        // Completion only switches the box on; an incomplete objective leaves its state unchanged.
        if (_isCompleted)
            checkBox.enabled = true;

        objectiveText.text = _text;
    }

}
