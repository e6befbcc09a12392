using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One reply button in Laura's chat; clicking hands its dialog part id back to the window.
/// </summary>
public class LauraChatOption : MonoBehaviour, IPointerClickHandler
{
	public Text optionText;

	private string id;

	public void SetData(string _id, string _locid)
	{
		id = _id;
		optionText.text = _locid.T();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		GetComponentInParent<LauraChatWindow>().OptionClicked(id);
	}
}
