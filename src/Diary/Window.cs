/*
 * On Awake, creates a title label and a description label under its own transform, each with a
 * zero rectangle, passing 46 and 30 respectively.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Diary
{
	public class Window : MonoBehaviour
	{
		private Text textDescription;
		private Text textTitle;

		void Awake()
		{
			var panelTr = transform;
			textTitle = UITools.CreateLabel(panelTr, new Rect(0, 0, 0, 0), "title", 46);
			textDescription = UITools.CreateLabel(panelTr, new Rect(0, 0, 0, 0), "descr", 30);
		}

		public void SetText(string text)
		{

		}
	}
}
