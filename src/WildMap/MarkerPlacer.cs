/*
 * Right-clicking the map places a marker for the local player at the clicked point, both locally
 * and through WorldSync.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace WildMap
{
	public class MarkerPlacer : MonoBehaviour, IPointerClickHandler
	{
		private RectTransform content;


		public void Start()
		{
			content = transform.GetChild(0) as RectTransform;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Right)
			{
				Vector2 localPoint = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(content, eventData.position, content.GetComponentInParent<Camera>(), out localPoint);
				// Shifts the point from pivot-relative to center-relative: with pivot (0,1) and
				// size (800,600), (400,-300) is subtracted.
				localPoint -= Vector2.Scale(new Vector2(0.5f, 0.5f) - content.pivot, content.sizeDelta);

				Singleton<MapController>.GetInstance().PlaceMarker(localPoint, Player.local.uid);
				WorldSync.SendMarkerToEveryone(localPoint, Player.local.uid);
				eventData.Use();
			}
		}
	}
}
