/*
 * Reveals map tiles within the serialized radius around this object's tile on the first Perform
 * call only; m_Flag makes every later call do nothing.
 */
using UnityEngine;

namespace GaltaVik
{
    public class OpenMap : UsableBehaviors
    {
        private bool m_Flag = false;

        [SerializeField]
        private int m_Radius = 4;

        public override void Perform(ObjectModel p_Sender)
        {
            if (m_Flag == false)
            {
                WildMap.MapController.GetInstance().OpenTilesByRadius(Tile.GetIndex(transform.position), m_Radius);
                m_Flag = true;
            }
        }
    }
}
