/*
 * Turns a UI arrow image about its Z axis through a write-only rotation property, and hides or
 * shows the compass through its canvas group's alpha and input flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class Compas : MonoBehaviour
{
	public float rotation
	{
		set
		{
			Vector3 eulerAngles = m_ArrowImg.transform.rotation.eulerAngles;
			eulerAngles.z = value;
			m_ArrowImg.transform.rotation = Quaternion.Euler(eulerAngles);
		}
	}

	public CanvasGroup myCanvasGroup;

	[SerializeField]
	private Image m_ArrowImg;

	public void SetInvisible(bool _isInvisible)
	{
		bool flag = !_isInvisible;
		myCanvasGroup.blocksRaycasts = flag;
		myCanvasGroup.interactable = flag;
		myCanvasGroup.alpha = ((!_isInvisible) ? 1 : 0);
	}
}
