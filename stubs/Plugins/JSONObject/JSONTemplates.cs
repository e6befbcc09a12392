// Stand-in for JSONTemplates (Defective Studios): JSONObject builders for Unity types.
using UnityEngine;

public static class JSONTemplates
{
    public static JSONObject FromVector3(Vector3 v)
    {
        JSONObject vdata = JSONObject.obj;
        if (v.x != 0)
        {
            vdata.AddField("x", v.x);
        }
        if (v.y != 0)
        {
            vdata.AddField("y", v.y);
        }
        if (v.z != 0)
        {
            vdata.AddField("z", v.z);
        }
        return vdata;
    }
}
