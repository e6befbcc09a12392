public enum StepForm
{
	Small,
	Water
}
