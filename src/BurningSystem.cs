using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Roasting times of the items that can be put on a fire, by raw item id, loaded on first use
/// from Data/Burning. Roasting "Meat" gives "RoastedMeat".
/// </summary>
public class BurningSystem
{
    public class Burned
    {
        public string id;
        public float duration;
    }

    private const string path = "Data/Burning";

    private static BurningSystem _instance;
    public static BurningSystem instance
    {
        get { return _instance ?? (_instance = new BurningSystem()); }
    }

    public Dictionary<string, Burned> burneds = new Dictionary<string, Burned>();

    private BurningSystem()
    {
        var doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.InnerXml = Resources.Load<TextAsset>(path).text;
        foreach (XmlNode node in doc.GetElementsByTagName("Burned"))
        {
            var burned = new Burned();
            burned.id = node.Attributes["id"].Value;
            burned.duration = XmlConvert.ToSingle(node.Attributes["duration"].Value);
            burneds.Add(burned.id, burned);
        }
    }
}
