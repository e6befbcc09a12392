/// <summary>
/// An aura an actor carries from its prefab: effect id, radius and who it affects.
/// </summary>
[System.Serializable]
public class AuraEffect
{
    public string id;
    public float range;
    public AuraTarget target;
}
