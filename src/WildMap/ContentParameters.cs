/*
 * Once at Start, sizes the map content to the world tile counts times MapCreator's tile width plus
 * spacing; for example, 10 columns at 100 + 4 give 1040.
 */
using UnityEngine;

namespace WildMap
{
    public class ContentParameters : MonoBehaviour
    {
        RectTransform m_RectTransform;

        // Use this for initialization
        void Start()
        {
            m_RectTransform = GetComponent<RectTransform>();
            SetSize();
        }

        void SetSize()
        {
            var cellSize = MapCreator.instance.tileWidth;
            m_RectTransform.sizeDelta = new Vector2(cellSize * World.current.Width, cellSize * World.current.Height);
        }
    }
}
