public partial struct BuildData
{
    public ObjectData CreateObjectData()
    {
        ObjectData data = new ObjectData(this.id, this.position, this.eulerAngles, this.owner, this.uid, null, false, float.MinValue, int.MinValue);
        data.param = this.level;
        return data;
    }
}
