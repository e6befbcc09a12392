using System;

/// <summary>
/// Serialised entry that carries only an id.
/// </summary>
[Serializable]
public class ObjectTemplate
{
    public string id;
}
