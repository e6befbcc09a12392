/*
 * Exports the world positions of marker objects under a tile into a JSON file named after the
 * tile. Tile must be set before EncodingToJSON runs. That method looks in the tile's "Environment"
 * child for a "LEPmid" or "RazvilkaLEP" child. ParseMid records the positions of the six Forward
 * and six Backward points. ParseCross finds "LEPcross" and runs ParseMid on its "Up" and "Down"
 * children, leaving out their Type field. Errors are logged with the tile name.
 */
using System.IO;
using UnityEngine;

public class EncodingPointsPosition : Singleton<EncodingPointsPosition>
{
    private GameObject m_Tile;

    private string m_FileName;

    public GameObject Tile { get { return m_Tile; } set { m_Tile = value; } }

    public void EncodingToJSON()
    {
        // The tile name becomes the output file name.
        m_FileName = Tile.name;

        JSONObject jsonTile = new JSONObject();
        GameObject environment = new GameObject();
        bool m_IsFind = false;

        // If several children are named "Environment", the last one found is used.
        for (int i = 0; i < Tile.transform.childCount; i++)
        {
            GameObject container = Tile.transform.GetChild(i).gameObject;
            if (container.name == "Environment")
            {
                environment = container;
            }
        }

        if (environment == null)
        {
            Debug.Log("LEP Error: Can not find Environment in " + Tile.name);
            return;
        }

        // Every matching child overwrites jsonTile, so the last "LEPmid" or "RazvilkaLEP" in
        // hierarchy order decides the output.
        for (int i = 0; i < environment.transform.childCount; i++)
        {
            GameObject container = environment.transform.GetChild(i).gameObject;

            switch (container.name)
            {
                case "LEPmid":
                    jsonTile = ParseMid(container);
                    m_IsFind = true;
                    break;
                case "RazvilkaLEP":
                    jsonTile = ParseCross(container);
                    m_IsFind = true;
                    break;
                default:
                    break;
            }
        }

        // When neither marker child exists, no file is written.
        if (!m_IsFind) return;

        // The relative path resolves against the process working directory, giving
        // Assets/Resources/Data/LEPPointsPosition/<tile name>.json.
        File.WriteAllText("Assets/Resources/Data/LEPPointsPosition/" + m_FileName + ".json", jsonTile.Print(true));

        Debug.Log("LEP Message: json was created " + Tile.name);
    }

    /// <summary>
    /// Pass p_IsMid as false to omit the "Type" field when the result is nested inside a cross.
    /// </summary>
    private JSONObject ParseMid(GameObject p_Container, bool p_IsMid = true)
    {
        GameObject m_Forward = new GameObject();
        GameObject m_Backward = new GameObject();
        // Children other than "Forward" and "Backward" are ignored, and a later duplicate name
        // replaces an earlier one.
        for (int i = 0; i < p_Container.transform.childCount; i++)
        {
            GameObject container = p_Container.transform.GetChild(i).gameObject;

            switch (container.name)
            {
                case "Forward":
                    m_Forward = container;
                    break;
                case "Backward":
                    m_Backward = container;
                    break;
                default:
                    break;
            }
        }

        if (m_Forward == null || m_Backward == null)
        {
            Debug.Log("LEP Error: Can not find Forward or Backward in " + Tile.name);
            return null;
        }

        // Both groups must hold exactly six points: 6 and 6 passes, while 6 and 5 or 5 and 5
        // return null.
        if (m_Forward.transform.childCount != m_Backward.transform.childCount ||
            m_Forward.transform.childCount != 6)
        {
            Debug.Log("LEP Error: Invalid Forward or Invalid Backward in " + Tile.name);
            return null;
        }

        GameObject[] m_ForwardPoint = new GameObject[m_Forward.transform.childCount];
        GameObject[] m_BackwardPoint = new GameObject[m_Backward.transform.childCount];
        // One index fills both arrays, which relies on the equal counts checked above.
        for (int i = 0; i < m_ForwardPoint.Length; i++)
        {
            m_ForwardPoint[i] = m_Forward.transform.GetChild(i).gameObject;

            m_BackwardPoint[i] = m_Backward.transform.GetChild(i).gameObject;
        }

        JSONObject jsonLEPMid = new JSONObject();
        if (p_IsMid)
            jsonLEPMid.AddField("Type", "Mid");
        // The "Forward" field is filled with one object per point, each holding a "Position" built
        // from the point's world position.
        jsonLEPMid.AddField("Forward", JSONObject.nullJO);
        for (int i = 0; i < m_ForwardPoint.Length; i++)
        {
            // A point that fails is logged and skipped, so the array can end with fewer than six
            // entries.
            try
            {
                JSONObject position = new JSONObject();

                position.AddField("Position", JSONTemplates.FromVector3(m_ForwardPoint[i].transform.position));

                jsonLEPMid["Forward"].Add(position);
            }
            catch
            {
                Debug.Log("LEP Error: Can not parse Forward in " + Tile.name);
            }
        }
        jsonLEPMid.AddField("Backward", JSONObject.nullJO);
        for (int i = 0; i < m_BackwardPoint.Length; i++)
        {
            try
            {
                JSONObject position = new JSONObject();

                position.AddField("Position", JSONTemplates.FromVector3(m_BackwardPoint[i].transform.position));

                jsonLEPMid["Backward"].Add(position);
            }
            catch
            {
                Debug.Log("LEP Error: Can not parse Backward in " + Tile.name);
            }
        }

        return jsonLEPMid;
    }

    private JSONObject ParseCross(GameObject p_Container)
    {
        bool m_LEPCrossFind = false;
        GameObject m_LEPCross = new GameObject();
        for (int i = 0; i < p_Container.transform.childCount; i++)
        {
            GameObject container = p_Container.transform.GetChild(i).gameObject;

            // The search stops at the first "LEPcross", unlike the other child searches, which
            // keep the last match.
            if (container.name == "LEPcross")
            {
                m_LEPCross = container;
                m_LEPCrossFind = true;
                break;
            }
        }

        if (!m_LEPCrossFind)
        {
            Debug.Log("LEP Error: Cannot find LEPcross in " + Tile.name);
            return null;
        }

        GameObject m_Up = new GameObject();
        GameObject m_Down = new GameObject();
        for (int i = 0; i < m_LEPCross.transform.childCount; i++)
        {
            GameObject container = m_LEPCross.transform.GetChild(i).gameObject;

            switch (container.name)
            {
                case "Up":
                    m_Up = container;
                    break;
                case "Down":
                    m_Down = container;
                    break;
                default:
                    break;
            }
        }

        if (m_Down == null || m_Up == null)
        {
            Debug.Log("LEP Error: Cannot find Up or Down in " + Tile.name);
            return null;
        }

        JSONObject m_LEPMidUp = new JSONObject();
        JSONObject m_LEPMidDown = new JSONObject();
        // An exception from either half drops the whole cross. A null returned by ParseMid is
        // stored in the field as is.
        try
        {
            m_LEPMidUp = ParseMid(m_Up, false);
            m_LEPMidDown = ParseMid(m_Down, false);
        }
        catch
        {
            Debug.Log("LEP Error: Cannot parse Up or Down in " + Tile.name);
            return null;
        }

        JSONObject m_LEPCrossDouble = new JSONObject();
        // Resulting shape: {"Type":"Cross","Up":{"Forward":[...],"Backward":[...]},"Down":{...}}.
        m_LEPCrossDouble.AddField("Type", "Cross");
        m_LEPCrossDouble.AddField("Up", m_LEPMidUp);
        m_LEPCrossDouble.AddField("Down", m_LEPMidDown);

        return m_LEPCrossDouble;
    }
}
