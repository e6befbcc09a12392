/*
 * Right-clicking a placed map marker deletes the marker of OwnerUid locally, tells WorldSync to
 * remove it, and marks the event as used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace WildMap
{
	public class MarkerButton : MonoBehaviour, IPointerClickHandler
	{
		public uint OwnerUid;


		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Right)
			{
				Singleton<MapController>.GetInstance().DeleteMarker(OwnerUid);
				WorldSync.RemoveMarker(OwnerUid);
				eventData.Use();
			}
		}
	}
}
