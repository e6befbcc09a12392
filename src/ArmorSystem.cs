/*
 * Loads armor entries from an XML text resource into a dictionary keyed by armor id when the
 * singleton is constructed. It then answers backpack-id and arm-visibility lookups for a given
 * armor id.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ArmorSystem : Singleton<ArmorSystem>
{
    const string dataPath = "Data/ArmorList";
    public const string meshPath = "Prefabs/Backpacks/";

    Dictionary<string, ArmorItem> dict;

    public ArmorSystem()
    {
        Parse();
    }

    void Parse()
    {
        var xmlLevel = Resources.Load<TextAsset>(dataPath);

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;

        // The resolver is cleared before the text is parsed, so external entities and DTDs are not
        // fetched.
        doc.InnerXml = xmlLevel.text;

        XmlNodeList itemList = doc.GetElementsByTagName("Armor");

        dict = new Dictionary<string, ArmorItem>();

        string id = string.Empty;
        string backpackId = string.Empty;
        bool arms = true;

        foreach (var item in itemList)
        {
            XmlNode itemValues = (XmlNode)item;
            // arms defaults to true for each element and becomes false only when the attribute is
            // exactly "0".
            arms = true;

            foreach (var value in itemValues.Attributes)
            {
                XmlAttribute attribute = (XmlAttribute)value;

                switch (attribute.Name)
                {
                    case "id": id = attribute.Value; break;// ИД детальки в игре
                    case "backpack": backpackId = attribute.Value; break;// ИД рюкзака для этой детальки в игре.
                    case "arms": arms = !(attribute.Value == "0"); break;// Отображать ли руки с этой детальки на теле и рюкзаке.
                }
            }

            var m = new ArmorItem() { id = id, backpackId = backpackId, arms = arms };

            // Add throws on a duplicate id, so ids in the resource must be unique.
            dict.Add(id, m);
        }
    }

    public string GetBackpackID(string armorID)
    {
        return dict[armorID].backpackId;
    }


    public bool IsArmOn(string armorId)
    {
        return dict[armorId].arms;
    }

}
