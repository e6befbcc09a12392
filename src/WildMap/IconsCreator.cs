/*
 * Builds and tracks the icons drawn over the map. All of them are parented to one container and
 * listed in m_TObjects. At Start it creates a hidden icon for each PlayerCharacter value except
 * None, named after that value. The death-place icon is created on the first death and only moved
 * on later ones. GetMapPosition turns a world position into container coordinates for the death
 * icon and for MapFocus, and GetTObjectByName and DestroyTObject find icons and remove them.
 */
using System.Collections.Generic;
using UnityEngine;
using WorldGeneration;

namespace WildMap
{
    public partial class IconsCreator : MonoBehaviour
    {
        /// <summary>
        /// Serves both as the death icon's GameObject name and as the lookup key. DestroyTObject
        /// skips any icon with this name.
        /// </summary>
        const string kDeathPlaceId = "DeathPlace";

        [SerializeField]
        GameObject m_IconsContainer;

        List<TObject> m_TObjects = new List<TObject>();
        Vector3 m_deathPosition;
        InfoIcon m_deathPlaceIcon;

        /// <summary>
        /// Set in Awake; other map classes reach this component through it.
        /// </summary>
        public static IconsCreator instance { get; private set; }
        public GameObject iconsContainer { get { return m_IconsContainer; } }
        public List<TObject> tObjects { get { return m_TObjects; } }
        public Vector3 DeathPosition { get { return m_deathPosition; } }
        public InfoIcon DeathPlaceIcon { get { return m_deathPlaceIcon; } }

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            CreateCharacterIcons();
        }

        public void CreateCharacterIcons()
        {
            var playerSprite = Singleton<MapSpritesData>.GetInstance().playerSprite;

            foreach (PlayerCharacter item in System.Enum.GetValues(typeof(PlayerCharacter)))
            {
                if (item == PlayerCharacter.None)
                    continue;

                // The icon is placed at the origin and hidden. Its scale is MapFocus.IconsScale,
                // which stays 0.5 until the map is first zoomed.
                var playerIcon = new PlayerIcon(item.ToString(), Vector3.zero, m_IconsContainer.transform, playerSprite);
                playerIcon.mapObject.transform.localScale = MapCreator.instance.MapFocus.IconsScale;
                playerIcon.mapObject.SetActive(false);
                m_TObjects.Add(playerIcon);
            }
        }

        /// <summary>
        /// The existing icon is found by child name under the container, so at most one is created;
        /// on later deaths it is only moved.
        /// </summary>
        public void CreatePlayerDeathIcon(Vector3 deathPosition)
        {
            m_deathPosition = deathPosition;

            var deathIcon = m_IconsContainer.transform.Find(kDeathPlaceId);

            if (deathIcon == null)
            {
                // Death sprite
                var deathPlaceSprite = Singleton<MapSpritesData>.GetInstance().DeathPlaceSprite;
                m_deathPlaceIcon = new PlayerIcon(kDeathPlaceId, GetMapPosition(m_deathPosition), m_IconsContainer.transform, deathPlaceSprite);
                m_deathPlaceIcon.Text.text = "Interface:Map:DeathPlace".T();

                m_deathPlaceIcon.mapObject.transform.localScale = MapCreator.instance.MapFocus.IconsScale;
                m_TObjects.Add(m_deathPlaceIcon);
            }
            else
            {
                deathIcon.localPosition = GetMapPosition(m_deathPosition);
            }
        }

        /// <summary>
        /// Needs m_deathPlaceIcon to have been set by CreatePlayerDeathIcon; MapFocus checks it for
        /// null before calling.
        /// </summary>
        public void UpdateDeathIconPosition()
        {
            m_deathPlaceIcon.mapObject.transform.localPosition = GetMapPosition(m_deathPosition);
        }

        /// <summary>
        /// Scales world x and z to the map's pixel size, then subtracts half of it so the map
        /// centre is zero. For example, with a world width of 10 units (Width × Tile.size) and a
        /// map width of 1000, x = 2.5 gives 250 - 500 = -250.
        /// </summary>
        public Vector2 GetMapPosition(Vector3 position)
        {
            var worldSizeX = World.current.Width * Tile.size;
            var worldSizeY = World.current.Height * Tile.size;

            var width =  MapCreator.instance.width;
            var height = MapCreator.instance.height;

            Vector2 mapPosition = new Vector2((position.x / worldSizeX) * width, (position.z / worldSizeY) * height);

            mapPosition.x -= (width * 0.5f);
            mapPosition.y -= (height * 0.5f);

            return mapPosition;
        }

        /// <summary>
        /// Linear search by GameObject name. Returns the first match, or null if none.
        /// </summary>
        public TObject GetTObjectByName(string name)
        {
            for (int i = 0; i < m_TObjects.Count; i++)
            {
                var obj = m_TObjects[i].mapObject;
                if (obj.name == name)
                    return m_TObjects[i];
            }

            return null;
        }

        public void DestroyTObject(TObject _tobject)
        {
            for (int i = 0; i < tObjects.Count; i++)
            {
                if (tObjects[i] == _tobject
                    && tObjects[i].mapObject.name != IconsCreator.kDeathPlaceId)
                {
                    Destroy(tObjects[i].mapObject);
                    tObjects.Remove(tObjects[i]);
                }
            }
        }
    }
}
