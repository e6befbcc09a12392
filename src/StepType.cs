/// <summary>
/// Ground under the feet: picks the step sound and particles in FootSteps.
/// </summary>
public enum StepType
{
	Snow,
	Concrete,
	Metal,
	Water,
	Earth
}
