/// <summary>
/// An effect passed to the target of a hit with a chance in percent.
/// </summary>
[System.Serializable]
public class HitEffect
{
    public string id;
    public int chance;
}
