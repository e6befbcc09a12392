using UnityEngine;

/// <summary>
/// Terminal behaviour that completes a tutorial step when the object is used, e.g. grabbing the
/// shelter or picking up the map. It is disabled once its step is done, and the cursor then no
/// longer offers the object.
/// </summary>
public class CompleteTutorialStep : UsableBehaviors
{
    [SerializeField]
    private string m_StepId;

    private TutorialHintSystem.Step Step
    {
        get { return TutorialHintSystem.Instance.GetStep(m_StepId); }
    }

    private void Start()
    {
        enabled = !Step.IsComplete;
    }

    public override void Perform(ObjectModel p_Sender)
    {
        Complete();
    }

    public override void Perform()
    {
        Complete();
    }

    private void Complete()
    {
        if (enabled)
        {
            Step.Complete();
            enabled = false;
        }
    }
}
