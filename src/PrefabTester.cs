/*
 * Spawns a copy of the prefab under the game interface rect each time the pointer is pressed on
 * this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class PrefabTester : MonoBehaviour, IPointerDownHandler
{
    Vector3 position;

    public PrefabTester() { position = Vector3.zero; }

    [SerializeField]
    GameObject prefab;

    public void OnPointerDown(PointerEventData eventData)
    {
        GameObject newObj = Instantiate(prefab, position, Quaternion.identity);
        // Passing true keeps the world position while reparenting; scale and local position are
        // then reset, so the copy sits at the stored position inside the rect.
        newObj.transform.SetParent(GUICanvasSoul.Instance.GameInterface.Rect, true);
        newObj.transform.localScale = Vector3.one;
        newObj.transform.localPosition = position;
    }
}
