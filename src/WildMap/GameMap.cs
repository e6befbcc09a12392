/*
 * Holds the map's tile grid as a list of columns indexed [x][y], created full of nulls for
 * MapCreator to fill. The indexer logs an error instead of throwing on a bad index: reads return
 * null and writes are dropped. Hide and Show switch every tile's image off or on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WildMap
{
    public class GameMap
    {
        List<List<MapTile>> m_MapTiles;

        int horizontalCount;
        public int HorizontalCount { get { return horizontalCount; } }
        int verticalCount;
        public int VerticalCount { get { return verticalCount; } }

        public GameMap(int horizontalCount, int verticalCount)
        {
            this.horizontalCount = horizontalCount;
            this.verticalCount = verticalCount;

            m_MapTiles = new List<List<MapTile>>();
            // The outer list is x (horizontalCount columns) and the inner list is y, so in this[i,
            // j], i is x.
            for (int i = 0; i < horizontalCount; i++)
            {
                m_MapTiles.Add(new List<MapTile>());
                for (int j = 0; j < verticalCount; j++)
                {
                    m_MapTiles[i].Add(null);
                }
            }
        }

        public MapTile this[int i, int j]
        {
            get
            {
                // Any exception, including ArgumentOutOfRangeException for a bad i or j, is caught
                // and logged.
                try
                {
                    return m_MapTiles[i][j];
                }
                catch
                {
                    Debug.LogError("GameMap Index Error");
                    return null;
                }
            }

            set
            {
                try
                {
                    m_MapTiles[i][j] = value;
                }
                catch
                {
                    Debug.LogError("GameMap Index Error");
                }
            }
        }

        /// <summary>
        /// Requires every cell to hold a tile.
        /// </summary>
        public void Hide()
        {
            foreach (var tileSetLine in m_MapTiles)
            {
                foreach (var tile in tileSetLine)
                {
                    tile.image.enabled = false;
                }
            }
        }

        /// <summary>
        /// Images are turned on only while the interface map's IsFirstOpen flag is set; otherwise
        /// nothing happens.
        /// </summary>
        public void Show()
        {
            if (GUICanvasSoul.Instance.GameInterface.Map.IsFirstOpen)
            {
                foreach (var tileSetLine in m_MapTiles)
                {
                    foreach (var tile in tileSetLine)
                    {
                        tile.image.enabled = true;
                    }
                }
            }
        }
    }
}
