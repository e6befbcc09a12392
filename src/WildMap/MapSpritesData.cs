/*
 * Shared store of the sprites and font that draw the map window. The constructor loads them from
 * Resources once, and the getters hand out the cached references. Building icons sit in a
 * dictionary keyed by building id, and buildIconsSprite returns null for unknown ids, so callers
 * must handle a missing icon. Resources.Load returns null for a missing asset rather than
 * throwing, so such an asset just leaves its field or entry null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WildMap
{
    public class MapSpritesData : Singleton<MapSpritesData>
    {
        private const string m_BuildIconsPathFile = "Textures/Interface/MapWindow/Icons/";
        private Sprite m_QuestIconSprite;
        private Sprite m_PlayerSprite;
        private Sprite m_PlayeDirectionSprite;
        private Sprite m_DeathSprite;
        private Sprite m_DeathPlaceSprite;
        private Font m_Font;

        private Dictionary<string, Sprite> m_BuildIconsSprites = new Dictionary<string, Sprite>();

        /// <summary>
        /// Loading runs in the constructor, so every instance has its assets ready as soon as it is
        /// built.
        /// </summary>
        public MapSpritesData()
        {
            load();
        }

        /// <summary>
        /// ContainsKey is checked before indexing, so an unknown id yields null instead of a
        /// KeyNotFoundException.
        /// </summary>
        public Sprite buildIconsSprite(string id)
        {
            if (!m_BuildIconsSprites.ContainsKey(id))
                return null;

            return m_BuildIconsSprites[id];
        }

        public Sprite questIconSprite
        {
            get
            {
                return m_QuestIconSprite;
            }
        }

        public Sprite playerSprite
        {
            get
            {
                return m_PlayerSprite;
            }
        }

        public Sprite playerFovSprite
        {
            get
            {
                return m_PlayeDirectionSprite;
            }
        }

        public Sprite deathSprite
        {
            get
            {
                return m_DeathSprite;
            }
        }

        public Sprite DeathPlaceSprite
        {
            get
            {
                return m_DeathPlaceSprite;
            }
        }

        public Font font
        {
            get
            {
                return m_Font;
            }
        }

        /// <summary>
        /// The dictionary is filled with Add, so a second call throws on the first duplicate key
        /// and lands in the catch. In that case the font and single sprites are reloaded while the
        /// dictionary keeps its entries.
        /// </summary>
        public void load()
        {
            try
            {
                m_Font = Resources.Load<Font>("Fonts/msyh");
                m_PlayerSprite = Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Player");
                m_PlayeDirectionSprite = Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Player_Look");
                m_DeathSprite = Resources.Load<Sprite>("Textures/Interface/death_icon");
                m_DeathPlaceSprite = Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_DeathPlace");
                m_QuestIconSprite = Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Quest");
                m_BuildIconsSprites.Add("airplane_icon", Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Airplane_Icon"));
                m_BuildIconsSprites.Add("Campfire", Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Campfire"));
                m_BuildIconsSprites.Add("Shelter", Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Shelter"));
                m_BuildIconsSprites.Add("tailofplane_icon", Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/TailofPlane_Icon"));
                m_BuildIconsSprites.Add("Workshop", Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Workshop"));
                m_BuildIconsSprites.Add("Resourcery", Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Resourcery"));
                m_BuildIconsSprites.Add("Chest", Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Chest"));
                // Sleigh reuses the chest sprite; several ids may map to the same icon.
                m_BuildIconsSprites.Add("Sleigh", Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Chest"));
                m_BuildIconsSprites.Add("Sign", Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Sign"));
                m_BuildIconsSprites.Add("Furnace", Resources.Load<Sprite>("Textures/Interface/MapWindow/Icons/Map_icon_Furnace"));
            }
            catch
            {
                Debug.LogError("Cant load sprites");
            }
        }
    }
}
