/// <summary>
/// Two shadowmap modes; Dynamic is 0, the default.
/// </summary>
public enum LightShaftsShadowmapMode
{
	Dynamic,
	Static
}
