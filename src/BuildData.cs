/*
 * Holds one placed build's saved fields and turns them into an ObjectData.
 */
using UnityEngine;

public partial struct BuildData
{
    public uint uid;
    public string id;
    public Vector3 position;
    public Vector3 eulerAngles;
    public int level;
    public PlayerCharacter owner;

    public ObjectData CreateObjectData()
    {
        ObjectData data = new ObjectData(this.id, this.position, this.eulerAngles, this.owner, this.uid, null, false, float.MinValue, int.MinValue);
        // The level travels in the data's param field instead of through the constructor.
        data.param = this.level;
        return data;
    }
}
