/*
 * Singleton table of named colors, read from the Data/ColorList XML resource when the instance is
 * constructed; the static color properties and GetColor look them up by id.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class ColorSystem : Singleton<ColorSystem>
{
    private Dictionary<string, Color> colors;

    public ColorSystem()
    {
        colors = new Dictionary<string, Color>();
        LoadProperties();
    }

    #region properties
    public static Color OrangeColor
    {
        get
        {
            return GetInstance().GetColor("orange");
        }
    }

    public static Color RedColor
    {
        get
        {
            return GetInstance().GetColor("red");
        }
    }

    public static Color WhiteColor
    {
        get
        {
            return GetInstance().GetColor("white");
        }
    }
    #endregion

    private void LoadProperties()
    {
        TextAsset obj = Resources.Load<TextAsset>("Data/ColorList");
        XmlDocument xDoc = new XmlDocument();
        // A null resolver stops the parser from fetching external DTDs or entities that the file
        // references.
        xDoc.XmlResolver = null;
        xDoc.LoadXml(obj.text);

        XmlNodeList tagsId = xDoc.SelectSingleNode("color_list").ChildNodes;
        // Each child of the color_list root becomes one entry built from its id and color_html
        // attributes; any other attribute only produces a warning.
        foreach(XmlNode i in tagsId)
        {
            string id = null;
            Color color = new Color();
            foreach (XmlAttribute attribute in i.Attributes)
            {
                switch (attribute.Name)
                {
                    case "id":
                        id = attribute.Value;
                        break;
                    case "color_html":
                        if(!ColorUtility.TryParseHtmlString(attribute.Value, out color))
                        {
                            Debug.LogError("ColorSystem.Not correct color html");
                        }
                        break;
                    default:
                        Debug.LogWarningFormat("ColorSystem.Unknown attribute name:{0}", attribute.Name);
                        break;
                }
            }
            // Dictionary.Add throws on a duplicate id, or on a null id when a node lacks the id
            // attribute.
            colors.Add(id, color);
        }
    }

    public Color GetColor(string idColor)
    {
        // An id that was not loaded from the file throws KeyNotFoundException.
        return colors[idColor];
    }
}
