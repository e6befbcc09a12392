/*
 * Builds the cable meshes for chains of tiles described in JSON resources. Start reads the order
 * file, where each chain lists its tiles with the edge and ward a cable enters and leaves by, and
 * turns each entry into a Cable struct. For every pair of neighbouring tiles it loads both tiles'
 * point files and uses DecodeJsonToPosition to look up six start and six end positions. Each start
 * and end pair goes to a CableBuilder through two temporary GameObjects, which are destroyed once
 * the mesh exists. Every cable is parented under this object and shifted by offset.
 */
using System;
using UnityEngine;


public partial class CableGenerator : MonoBehaviour
{
    // 連線材質
    public Material material;
    /// <summary>
    /// Passed to every CableBuilder as its Radius; offset is added in world space to both ends of
    /// every cable.
    /// </summary>
    public float cableRadius = 0.03f;
    public Vector3 offset;

    /// <summary>
    /// Connection data for one tile in a chain: Tile is the resource file name under
    /// Data/LEPPointsPosition, and the In and Out fields choose which point set the incoming and
    /// outgoing cables use.
    /// </summary>
    private struct Cable
    {
        private string m_Tile;
        public string Tile
        {
            get
            {
                return m_Tile;
            }

            set
            {
                m_Tile = value;
            }
        }
        public Edge InEdge;
        public Edge OutEdge;
        public Ward InWard;
        public Ward OutWard;
        /// <summary>
        /// The enum member names double as JSON keys in the point files, so renaming a member
        /// changes which key DecodeJsonToPosition reads.
        /// </summary>
        public enum Edge
        {
            None, Up, Down
        }
        public enum Ward
        {
            None, Forward, Backward
        }
    }
    /// <summary>
    /// Its names match the two Type values a point file can declare.
    /// </summary>
    private enum LepType
    {
        Mid, Cross
    }

    // Use this for initialization
    private void Start()
    {
        JSONObject JsonOrder = GetOrders();
        // The order file's Cable array holds one array per chain, and each inner array lists that
        // chain's tiles in cable order.
        int CableTilesNumber = JsonOrder["Cable"].Count;
        int[] CableTilePointCount = new int[CableTilesNumber];
        Cable[][] CableTilesData = new Cable[CableTilesNumber][];

        //Fill cable state data
        for (int i = 0; i < CableTilesNumber; i++)
        {
            CableTilePointCount[i] = JsonOrder["Cable"][i].Count;
            CableTilesData[i] = new Cable[CableTilePointCount[i]];
            for (int j = 0; j < CableTilePointCount[i]; j++)
            {
                // Cable is a struct, so SetStatesData fills a copy and the result has to be
                // written back into the array.
                CableTilesData[i][j] = SetStatesData(JsonOrder, CableTilesData[i][j], i, j);
            }
        }

        //Fill cable position
        // Each pair of neighbouring tiles in a chain gets six cables, so 4 tiles make 3 spans and
        // 18 cables. A one-tile chain makes none.
        for (int i = 0; i < CableTilesNumber; i++)
        {
            for (int j = 0; j < CableTilePointCount[i] - 1; j++)
            {
                // Point files are loaded per pair, so a tile in the middle of a chain is read once
                // as the sender and once as the receiver.
                JSONObject fromPositions = GetPositions(CableTilesData[i][j].Tile);
                JSONObject toPositions = GetPositions(CableTilesData[i][j + 1].Tile);
                for (int k = 0; k < 6; k++)
                {
                    // The start uses the out side of tile j and the end uses the in side of tile
                    // j+1, both at index k, so point k of one tile joins point k of the next.
                    Vector3 Pos1 = DecodeJsonToPosition(fromPositions, CableTilesData[i][j].OutEdge, CableTilesData[i][j].OutWard, k);
                    Vector3 Pos2 = DecodeJsonToPosition(toPositions, CableTilesData[i][j + 1].InEdge, CableTilesData[i][j + 1].InWard, k);
                    GameObject pointA = new GameObject();
                    GameObject pointB = new GameObject();
                    // Parenting keeps the helpers under this object, and the world positions set
                    // next are not changed by the parent's transform.
                    pointA.transform.parent = gameObject.transform;
                    pointB.transform.parent = gameObject.transform;
                    pointA.transform.position = new Vector3(
                        Pos1.x,
                        Pos1.y,
                        Pos1.z);
                    pointB.transform.position = new Vector3(
                       Pos2.x,
                       Pos2.y,
                       Pos2.z);
                    pointA.transform.position += offset;
                    pointB.transform.position += offset;
                    CableBuilder cb = new CableBuilder(gameObject, pointA.transform, pointB.transform, material);
                    cb.Radius = cableRadius;
                    // CreateCable reads the helpers' positions at once, so destroying them next
                    // leaves the finished cable in place.
                    cb.CreateCable();
                    Destroy(pointA);
                    Destroy(pointB);
                }
            }
        }
    }

    /// <summary>
    /// Parses Data/LEPPointsPosition/Order; on a parse exception it logs an error and returns null.
    /// </summary>
    private JSONObject GetOrders()
    {
        JSONObject returnJson = null;
        string OrderFilePath = "Data/LEPPointsPosition/Order";
        string jsonString = Resources.Load<TextAsset>(OrderFilePath).text;
        try
        {
            returnJson = new JSONObject(jsonString, -2, false, false);
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot parse Order.json");
        }
        return returnJson;
    }

    /// <summary>
    /// The load and the parse are wrapped separately, so a failure in either is logged and the
    /// result stays null unless a JSONObject was actually made.
    /// </summary>
    private JSONObject GetPositions(string p_FileName)
    {
        JSONObject returnJson = null;
        string jsonString = null;


        try
        {
            jsonString = Resources.Load<TextAsset>("Data/LEPPointsPosition/" + p_FileName).text;
        }
        catch (Exception e)
        {
            Debug.LogError("LEP Parse Error: Cannot parse " + p_FileName);
        }
        try
        {
            returnJson = new JSONObject(jsonString, -2, false, false);
        }
        catch (Exception e)
        {
            Debug.LogError("LEP Parse Error: Cannot parse " + p_FileName);
        }
        return returnJson;
    }

    private Vector3 DecodeJsonToPosition(JSONObject p_Json, Cable.Edge p_Edge, Cable.Ward p_Ward, int p_Index)
    {
        Vector3 position = new Vector3(0, 0, 0);
        // ToString returns the JSON string with its surrounding quotes, and Substring drops the
        // first and last characters, so the quoted Mid becomes the bare word Mid.
        string PositionType = p_Json["Type"].ToString();
        PositionType = PositionType.Substring(1, PositionType.Length - 2);
        string x = null, y = null, z = null;
        // Mid files group points by ward (Forward or Backward) and then index; Cross files put the
        // edge (Up or Down) before the ward.
        if (PositionType == "Mid")
        {
            x = p_Json[p_Ward.ToString()][p_Index]["Position"]["x"].ToString();
            y = p_Json[p_Ward.ToString()][p_Index]["Position"]["y"].ToString();
            z = p_Json[p_Ward.ToString()][p_Index]["Position"]["z"].ToString();
        }
        // If Type is neither value, x, y and z stay null and Convert.ToSingle turns each null into
        // 0, which yields the origin.
        if (PositionType == "Cross")
        {
            x = p_Json[p_Edge.ToString()][p_Ward.ToString()][p_Index]["Position"]["x"].ToString();
            y = p_Json[p_Edge.ToString()][p_Ward.ToString()][p_Index]["Position"]["y"].ToString();
            z = p_Json[p_Edge.ToString()][p_Ward.ToString()][p_Index]["Position"]["z"].ToString();
        }
        // The invariant culture makes a value such as 1.5 parse with a decimal point no matter
        // which locale the system uses.
        var invariant = System.Globalization.CultureInfo.InvariantCulture;
        position = new Vector3(Convert.ToSingle(x, invariant), Convert.ToSingle(y, invariant), Convert.ToSingle(z, invariant));
        return position;
    }

    /// <summary>
    /// Reads the same entry as DecodeJsonToPosition but from its Rotation object, treats x, y and z
    /// as Euler angles in degrees and parses them with the current culture.
    /// </summary>
    private Quaternion DecodeJsonToRotation(JSONObject p_Json, Cable.Edge p_Edge, Cable.Ward p_Ward, int p_Index)
    {
        Quaternion rotation = new Quaternion(0, 0, 0, 0);
        string PositionType = p_Json["Type"].ToString();
        PositionType = PositionType.Substring(1, PositionType.Length - 2);
        string x = null, y = null, z = null;
        if (PositionType == "Mid")
        {
            x = p_Json[p_Ward.ToString()][p_Index]["Rotation"]["x"].ToString();
            y = p_Json[p_Ward.ToString()][p_Index]["Rotation"]["y"].ToString();
            z = p_Json[p_Ward.ToString()][p_Index]["Rotation"]["z"].ToString();
        }
        if (PositionType == "Cross")
        {
            x = p_Json[p_Edge.ToString()][p_Ward.ToString()][p_Index]["Rotation"]["x"].ToString();
            y = p_Json[p_Edge.ToString()][p_Ward.ToString()][p_Index]["Rotation"]["y"].ToString();
            z = p_Json[p_Edge.ToString()][p_Ward.ToString()][p_Index]["Rotation"]["z"].ToString();
        }
        rotation = Quaternion.Euler(Convert.ToSingle(x), Convert.ToSingle(y), Convert.ToSingle(z));
        return rotation;
    }

    /// <summary>
    /// Fills one Cable from entry j of chain i, stripping the quotes from each string as
    /// DecodeJsonToPosition does. A value outside the listed cases leaves that field as it came in,
    /// which for the default struct passed from Start is None.
    /// </summary>
    private Cable SetStatesData(JSONObject p_JsonOrder, Cable p_Cable, int i, int j)
    {
        p_Cable.Tile = p_JsonOrder["Cable"][i][j]["Tile"].ToString();
        p_Cable.Tile = p_Cable.Tile.Substring(1, p_Cable.Tile.Length - 2);
        string temp = p_JsonOrder["Cable"][i][j]["InEdge"].ToString();
        temp = temp.Substring(1, temp.Length - 2);
        switch (temp)
        {
            case "Up":
                p_Cable.InEdge = Cable.Edge.Up;
                break;
            case "Down":
                p_Cable.InEdge = Cable.Edge.Down;
                break;
            case "None":
                p_Cable.InEdge = Cable.Edge.None;
                break;
            default:
                break;
        }
        temp = p_JsonOrder["Cable"][i][j]["OutEdge"].ToString();
        temp = temp.Substring(1, temp.Length - 2);
        switch (temp)
        {
            case "Up":
                p_Cable.OutEdge = Cable.Edge.Up;
                break;
            case "Down":
                p_Cable.OutEdge = Cable.Edge.Down;
                break;
            case "None":
                p_Cable.OutEdge = Cable.Edge.None;
                break;
            default:
                break;
        }
        temp = p_JsonOrder["Cable"][i][j]["InWard"].ToString();
        temp = temp.Substring(1, temp.Length - 2);
        switch (temp)
        {
            case "Forward":
                p_Cable.InWard = Cable.Ward.Forward;
                break;
            case "Backward":
                p_Cable.InWard = Cable.Ward.Backward;
                break;
            case "None":
                p_Cable.InWard = Cable.Ward.None;
                break;
            default:
                break;
        }
        temp = p_JsonOrder["Cable"][i][j]["OutWard"].ToString();
        temp = temp.Substring(1, temp.Length - 2);
        switch (temp)
        {
            case "Forward":
                p_Cable.OutWard = Cable.Ward.Forward;
                break;
            case "Backward":
                p_Cable.OutWard = Cable.Ward.Backward;
                break;
            case "None":
                p_Cable.OutWard = Cable.Ward.None;
                break;
            default:
                break;
        }
        return p_Cable;
    }
}
