/*
 * At Awake it registers itself as the static Instance, renames its GameObject, and adds a
 * world-space Canvas with a CanvasScaler and a GraphicRaycaster, so UI under it sits in the 3D
 * scene and receives pointer events.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUICanvas3D : MonoBehaviour
{
	public static GUICanvas3D Instance { get; private set; }

	private Canvas m_Canvas;
	private CanvasScaler m_CanvasScaler;
	private GraphicRaycaster m_GraphicRaycaster;

	private void Awake()
	{
		Instance = this;

		gameObject.name = "GUICanvas3D";

		m_Canvas = gameObject.AddComponent<Canvas>();
		m_Canvas.renderMode = RenderMode.WorldSpace;
		m_Canvas.sortingOrder = 0;

		m_CanvasScaler = gameObject.AddComponent<CanvasScaler>();
		m_CanvasScaler.dynamicPixelsPerUnit = 1f;
		m_CanvasScaler.referencePixelsPerUnit = 0.5f;

		m_GraphicRaycaster = gameObject.AddComponent<GraphicRaycaster>();
	}
}
