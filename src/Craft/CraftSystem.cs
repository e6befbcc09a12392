/*
 * Loads all crafting recipes once, when the singleton is constructed, by parsing the Data/Crafting
 * text resource as XML. Each Receipt element becomes a Receipt that is indexed by id and also
 * appended to a per-CraftType list. A list is created for every enum value beforehand, so every
 * type has an entry even when it has no recipes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System;

namespace Craft
{
    public class CraftSystem : Singleton<CraftSystem>
    {
        private const string pathFile = "Data/Crafting";

        private Dictionary<string, Receipt> receipts = new Dictionary<string, Receipt>();

        private Dictionary<CraftType, List<Receipt>> receiptsByType = new Dictionary<CraftType, List<Receipt>>();
        public CraftSystem()
        {
            foreach (CraftType ctype in Enum.GetValues(typeof(CraftType)))
            {
                receiptsByType.Add(ctype, new List<Receipt>());
            }

            var read = new XmlDocument();

            read.InnerXml = Resources.Load<TextAsset>(pathFile).text;

            XmlNodeList receiptNodes = read.GetElementsByTagName("Receipt");

            foreach (XmlNode receiptNode in receiptNodes)
            {
                var r = new Receipt(receiptNode);

                // When an id is duplicated, the first recipe stays in the id map, but the
                // duplicate is still added to its type list below.
                if (!receipts.ContainsKey(r.id)) receipts.Add(r.id, r);
                else
                {
                    Debug.LogError("Reciept already exists: " + r.id);
                }

                receiptsByType[r.type].Add(r);

            }
        }

        public Receipt GetReceipt(string id)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown id.
            return receipts[id];
        }

        public Dictionary<CraftType, List<Receipt>> GetReceipts()
        {
            // Returns the live dictionary, so changes made by callers affect the stored recipes.
            return receiptsByType;
        }

    }
}
