/*
 * Initializes the shared MapController on start. Then, on each physics step while the map is open,
 * it rescales the tutorial icon and refreshes the player icons, building icons and markers.
 */
using UnityEngine;

namespace WildMap
{
    public class PositionIcons : MonoBehaviour
    {
        private MapController m_MapController;

        private void Start()
        {
            m_MapController = Singleton<MapController>.GetInstance();
            m_MapController.Init();
        }

        private void FixedUpdate()
        {
            if (m_MapController.isMapOpen)
            {
                m_MapController.RescaleTutorialIcon();
                m_MapController.UpdatePlayerIcons();
                m_MapController.UpdateBuildingIcons();
                m_MapController.UpdateMarkers();
            }
        }
    }
}
