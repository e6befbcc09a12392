/// <summary>
/// Three threading choices numbered 0 to 2; UnityThread is the default.
/// </summary>
public enum GraphUpdateThreading
{
	UnityThread,
	SeparateThread,
	SeparateAndUnityInit
}
