/*
 * Counts down from 30 seconds and shows whole seconds. When time runs out it kills the GUI's
 * player, hides this window and disables itself, so Update stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShuteyeWindow : MonoBehaviour
{
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text description;
	[SerializeField]
	private Text timer;

	private float time = 30f;

	void Awake()
	{
		var l = LocalizationSystem.GetInstance();
		title.text = string.Empty;
		description.text = string.Empty;
		timer.text = time.ToString();
	}

	void Update()
	{
		time -= Time.deltaTime;
		if (time < 0f)
		{
			TimeOut();
			// Clamped so that the last value shown is 0 rather than a negative number.
			time = 0f;
		}
		timer.text = ((int)time).ToString();
	}

	void TimeOut()
	{
		GUICanvasSoul.Instance.player.Die();
		
		GUICanvasSoul.Instance.ShowShuteyeWindow(false);
		enabled = false;
	}

}
