/*
 * Builds an id-to-sprite map when constructed, from the XML asset Data/SpritesCollection. Each
 * child of its list node carries an id attribute and a path attribute, and the path is loaded
 * through Resources.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class SpritesCollection : Singleton<SpritesCollection>
{
	public Dictionary<string, Sprite> m_Sprites;

	public SpritesCollection()
	{
		Load();
	}

	private void Load()
	{
		m_Sprites = new Dictionary<string, Sprite>();

		TextAsset textAsset = Resources.Load<TextAsset>("Data/SpritesCollection");
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(textAsset.text);

		XmlNode root = doc.SelectSingleNode("list");

		foreach (XmlNode node in root.ChildNodes)
		{
			string id = null;
			Sprite sprite = null;
			foreach (XmlAttribute attribute in node.Attributes)
			{
				switch(attribute.Name)
				{
					case "id":
						id = attribute.Value;
						break;
					case "path":
						sprite = Resources.Load<Sprite>(attribute.Value);
						break;
				}
			}

			// A node without an id throws from Add, and so does a repeated id; a missing path
			// stores null.
			m_Sprites.Add(id, sprite);
		}
	}

	public Sprite GetSprite(string id)
	{
		// An unknown id throws KeyNotFoundException.
		return m_Sprites[id];
	}
}
