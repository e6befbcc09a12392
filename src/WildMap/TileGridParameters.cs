/*
 * Sets the attached GridLayoutGroup's constraint count to the current world's width on start, so
 * the tile grid follows the world's dimensions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WildMap
{
    public class TileGridParameters : MonoBehaviour
    {

        private GridLayoutGroup m_GridLayoutGroup;

        private void Start()
        {
            m_GridLayoutGroup = GetComponent<GridLayoutGroup>();
            SetSize();
        }

        private void SetSize()
        {
            m_GridLayoutGroup.constraintCount = World.current.Width;
        }
    }
}
