/*
 * One recipe ingredient, read from its id and count attributes. Its required count is scaled by
 * the local player's CraftCost stat, but only for resource items.
 */
using UnityEngine;
using System.Xml;

namespace Craft
{
    public class Ingredient
    {
        public string id;

        bool isResource;

        int _count;

        public Ingredient(XmlNode node)
        {
            this.id = node.Attributes["id"].Value;
            this._count = int.Parse(node.Attributes["count"].Value);
            this.isResource = Item.ModelPrefab(id).type == ItemType.Resource;
        }



        public int count
        {
            get {
                float rate = (Player.local.Get(StatType.CraftCost).value / 100f);
                int result = isResource ? Mathf.RoundToInt(_count * rate) : _count;
                // For example, CraftCost 50 gives a rate of 0.5, so a count of 3 becomes
                // RoundToInt(1.5) = 2. A count of 1 becomes 0, which Max raises back to 1.
                return Mathf.Max(result,1);
            }
        }
    }
}
