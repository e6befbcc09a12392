using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Subtitle line at the bottom of the screen: a speaker name and a text, shown for a while. A new
/// line replaces the one on screen.
/// </summary>
public class SubtitlesController : MonoBehaviour
{
	public Text speakerText;
	public Text subtitlesText;

	private CanvasGroup myCanvasGroup;
	private Coroutine hiding;

	void Awake()
	{
		GUICanvasSoul.Instance.GameInterface.SubtitlesController = this;
		myCanvasGroup = GetComponent<CanvasGroup>();
		myCanvasGroup.alpha = 0;
	}

	/// <summary>
	/// A null or empty speaker shows the text alone.
	/// </summary>
	public void ShowSubtitles(string _speaker, string _text, float _time = 5f)
	{
		speakerText.text = string.IsNullOrEmpty(_speaker) ? string.Empty : _speaker + ":";
		subtitlesText.text = _text;
		myCanvasGroup.alpha = 1;

		if (hiding != null)
		{
			StopCoroutine(hiding);
		}
		hiding = StartCoroutine(Hiding(_time));
	}

	IEnumerator Hiding(float _time)
	{
		yield return YieldContainer.Get(_time);
		myCanvasGroup.alpha = 0;
		speakerText.text = string.Empty;
		subtitlesText.text = string.Empty;
		hiding = null;
	}

	void OnDestroy()
	{
		if (GUICanvasSoul.Instance != null && GUICanvasSoul.Instance.GameInterface.SubtitlesController == this)
		{
			GUICanvasSoul.Instance.GameInterface.SubtitlesController = null;
		}
	}
}
