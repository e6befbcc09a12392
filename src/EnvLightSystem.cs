/// <summary>
/// Holds the scene's LightingController, which registers itself here in its Awake.
/// </summary>
public class EnvLightSystem : Singleton<EnvLightSystem>
{
	public LightingController lightingController;
}
