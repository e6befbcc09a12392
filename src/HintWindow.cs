/*
 * Holds one tutorial hint. The constructor loads its prefab from Resources by window id. Show
 * instantiates it under the tutorial hint holder, or under the interface rect for the highlight
 * id, then places and anchors it. Hide destroys it and clears the active flag.
 */
using UnityEngine;

public partial class HintWindow
{
	private string m_Id;
	private string m_WindowId;

	private GameObject m_WindowPrefab;
	private GameObject m_Window;

	private bool m_IsActive;
	private Vector2 m_Pos;
	private Vector2 m_Anchor;

	public bool isActive
	{
		get { return m_IsActive; }
	}

	public HintWindow(string p_Id, string p_WindowId, Vector2 p_Pos, Vector2 p_Anchor)
	{
		m_Id = p_Id;
		m_WindowId = p_WindowId;

		m_Pos = p_Pos;
		m_Anchor = p_Anchor;

		// Loaded once here; each Show instantiates a new copy from it.
		m_WindowPrefab = Resources.Load<GameObject>("Prefabs/UI/HintWindows/" + p_WindowId);
	}

	public void Show()
	{
		if (m_WindowId != "HintHighlight")
		{
		    m_Window = Object.Instantiate (m_WindowPrefab, GUICanvasSoul.Instance.GameInterface.TutorialHintsHolder);
		}
		else
		{
		    m_Window = Object.Instantiate (m_WindowPrefab, GUICanvasSoul.Instance.GameInterface.Rect);
		}
	   
		m_Window.transform.localPosition = m_Pos;
		m_Window.transform.localScale = Vector3.one;

		var rect = m_Window.GetComponent<RectTransform>();
		// Equal min and max anchors pin the window to one point of its parent.
		rect.anchorMax = m_Anchor;
		rect.anchorMin = m_Anchor;

		m_IsActive = true;
	}

	public void Hide()
	{
		Object.Destroy(m_Window);
		m_IsActive = false;
	}
}
