/*
 * Exposes a string-keyed JSONObject map, read-only from outside, through the shared singleton
 * instance.
 */
using System.Collections.Generic;

public class SceneObjectSystem : Singleton<SceneObjectSystem>
{
    public Dictionary<string, JSONObject> data
    {
        get;
        private set;
    }
}
