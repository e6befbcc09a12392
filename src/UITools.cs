using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds plain uGUI elements from code. The rect gives the anchored position and the size.
/// </summary>
public static class UITools
{
	public static Image CreateImage(Transform parent, Rect rect)
	{
		var image = Create(parent, rect, "Image").gameObject.AddComponent<Image>();
		return image;
	}

	public static Text CreateLabel(Transform parent, Rect rect, string text, int fontSize)
	{
		var label = Create(parent, rect, "Label").gameObject.AddComponent<Text>();
		label.text = text;
		label.fontSize = fontSize;
		return label;
	}

	private static RectTransform Create(Transform parent, Rect rect, string name)
	{
		var rectTransform = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
		if (parent != null)
			rectTransform.SetParent(parent, false);
		rectTransform.anchoredPosition = rect.position;
		rectTransform.sizeDelta = rect.size;
		return rectTransform;
	}
}
