/*
 * Per-type singleton base that reads a text asset from Resources and parses it into shared JSON
 * data.
 */
using UnityEngine;

public class BaseDataSystem<T> : Singleton<T> where T : new()
{
    public JSONObject data { get; private set; }

    protected virtual void Parse(string path)
    {
        var text = Resources.Load<TextAsset>(path).text;
        data = new JSONObject(text, -2, false, false);
    }
}
