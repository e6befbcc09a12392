/*
 * The singleton's constructor reads diary entries from the Data/Diary JSON resource into a
 * dictionary keyed by id, and GetProperties returns an entry by id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Diary
{
	public struct Properies
	{
		public int id { get; set; }
		public string[] texts { get; set; }
	}

	public class System : Singleton<System>
	{
		Dictionary<int, Properies> diariesProperty = new Dictionary<int, Properies>();

		public System()
		{
			Parse();
		}

		private void Parse()
		{
			TextAsset data = Resources.Load<TextAsset>("Data/Diary");
			// Expects a JSON array whose items hold an integer "id" and a "texts" array of
			// strings.
			JSONObject json = new JSONObject(data.text);
			for (int i = 0; i < json.Count; i++)
			{
				Properies property = new Properies();
				List<string> texts = new List<string>();
				JSONObject diary = json[i];
				List<JSONObject> textsStr = diary.GetField("texts").list;
				for (int j = 0; j < textsStr.Count; j++)
					texts.Add(textsStr[j].str);

				property.id = (int)diary.GetField("id").i;
				property.texts = texts.ToArray();
				// A duplicate id makes Add throw, which stops the parse.
				diariesProperty.Add(property.id, property);
			}
		}

		public Properies GetProperties(int id)
		{
			// An unknown id throws KeyNotFoundException from the indexer.
			return diariesProperty[id];
		}
	}
}
