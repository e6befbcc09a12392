/*
 * A ScriptableObject asset that lists id-to-clip pairs. It is loaded from the Resources path
 * Data/Audios on the first read of instance, unless a value was assigned before; assigning
 * replaces the cached asset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Audios", menuName = "Data/Audios", order = 3)]
public class AudioAssets : ScriptableObject
{
    private static AudioAssets _instance;

    public static AudioAssets instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = Resources.Load<AudioAssets>("Data/Audios");
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    public List<AudioItem> clips;
}

[System.Serializable]
public class AudioItem
{
    public string id;
    public AudioClip clip;
}
