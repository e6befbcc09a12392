/*
 * Fills one results-table row: SetData writes rank, character icon, name and four counters into
 * the row's UI elements.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultsPlayer : MonoBehaviour
{
	public Text		rankText;
	public Text		nameText;
	public Text		daysText;
	public Text		deathsText;
	public Text		totalDaysText;
	public Text		skillsText;
	public Image		characterIcon;

	public void SetData(int _rank, Sprite _character, string _name, int _days, int _deaths, int _totalDays, int _skills)
	{
		// The rank gets a trailing period, so 3 shows as "3.".
		rankText.text = _rank + ".";
		characterIcon.sprite = _character;
		nameText.text = _name;
		daysText.text = _days.ToString();
		deathsText.text = _deaths.ToString();
		totalDaysText.text = _totalDays.ToString();
		skillsText.text = _skills.ToString();
	}

}
