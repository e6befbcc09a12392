/*
 * A crafting recipe built from one XML element. Its attributes fill id, type, level, experience
 * and count, and each child node becomes an Ingredient.
 */
using System.Collections.Generic;
using System.Xml;

namespace Craft
{
    public class Receipt
    {
        public string id;

        public CraftType type;

        public int level;

        public float experience;

        /// <summary>
        /// Stays 1 when the element has no count attribute. Attributes with other names are
        /// ignored.
        /// </summary>
        public int count = 1;

        public List<Ingredient> ingredients;

        public Receipt(XmlNode node)
        {
            foreach (XmlAttribute attr in node.Attributes)
            {
                switch (attr.Name)
                {
                    case "id": this.id = attr.Value; break;
                    // Enum.Parse throws when the value does not match a CraftType name (matching
                    // is case-sensitive).
                    case "type": this.type = (CraftType)System.Enum.Parse(typeof(CraftType), attr.Value); break;
                    case "level": this.level = System.Xml.XmlConvert.ToInt32(attr.Value); break;
                    case "experience": this.experience = System.Xml.XmlConvert.ToSingle(attr.Value); break;
                    case "count": this.count = System.Xml.XmlConvert.ToInt32(attr.Value); break;
                }
            }

            this.ingredients = new List<Ingredient>();

            // Every child node is treated as an ingredient, in document order.
            foreach (XmlNode nodeChild in node.ChildNodes)
            {
                ingredients.Add(new Ingredient(nodeChild));
            }


        }

    }
}
