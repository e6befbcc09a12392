/*
 * Owns the map window. At Start it builds a GameMap with one MapTile per world cell and hides
 * their images. It also subscribes to world tile openings and to the canvas close-window event.
 * OpenMapWindow shows the tiles, marks the map open on MapController and centres on the player; on
 * the first opening it also runs MapFocus.Start, then makes the canvas group visible and
 * interactive. CloseWindow undoes the visibility when the event carries this window's ID, and the
 * sizes here are what IconsCreator uses to place icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WildMap
{
    public class MapCreator : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; ContentParameters and IconsCreator read it in their Start methods.
        /// </summary>
        public static MapCreator instance;

        [SerializeField]
        private string myID = "map";
        public List<MapTileIcon> tileIcons;

        private GUICanvasSoul canvassoul;
        private CanvasGroup myCanvasGroup;
        private MapController mapController;

        MapFocus m_mapFocus;
        int m_VerticalTileCount, m_HorizontalTileCount;
        [SerializeField]
        float m_TileWidth = 100, m_TileHeight = 100;
        public int verticalTileCount { get { return m_VerticalTileCount; } }
        public int horizontalTileCount { get { return m_HorizontalTileCount; } }
        [SerializeField]
        GameObject tilesContainer;
        GameMap m_GameMap;
        public GameMap gameMap { get { return m_GameMap; } }
        public Sprite[] MarkerSprites;

        public MapFocus MapFocus { get { return m_mapFocus; } }

        /// <summary>
        /// The tile pitch is the serialized cell size plus the live grid spacing, so it grows when
        /// MapFocus widens spacing while zooming; for example, 100 + 4 = 104.
        /// </summary>
        public float tileWidth { get { return m_TileWidth + tilesContainer.GetComponent<GridLayoutGroup>().spacing.x; } }
        public float tileHeight { get { return m_TileHeight + tilesContainer.GetComponent<GridLayoutGroup>().spacing.y; } }
        /// <summary>
        /// Full map size in pixels; 10 columns at a pitch of 104 give a width of 1040.
        /// </summary>
        public float width { get { return m_HorizontalTileCount * tileWidth; } }
        public float height { get { return m_VerticalTileCount * tileHeight; } }

        public bool IsFirstOpen { get; private set; }

        void Awake()
        {
            instance = this;
            m_mapFocus = GetComponentInChildren<MapFocus>();
        }

        // Use this for initialization
        void Start()
        {
            // Sends every tile opening in the world to MapController.OpenTile.
            World.current.onOpen += new Tile.Delegate(Singleton<MapController>.GetInstance().OpenTile);

            canvassoul = GUICanvasSoul.Instance;
            canvassoul.closeWindowEvent += CloseWindow;
            myCanvasGroup = GetComponent<CanvasGroup>();

            mapController = Singleton<MapController>.GetInstance();

            IsFirstOpen = true;
            CreateMap();
        }

        public void OpenMapWindow()
        {
            gameMap.Show();
            Singleton<MapController>.GetInstance().isMapOpen = true;
            Singleton<MapController>.GetInstance().ClearBuildIcons();
            m_mapFocus.FocusOnPlayer();

            // On the first opening, MapFocus.Start runs after FocusOnPlayer. It sets the zoom to
            // 1.3, re-centres the pivot and focuses on the player again.
            if (IsFirstOpen)
            {
                this.MapFocus.Start();
                IsFirstOpen = false;
            }

            myCanvasGroup.alpha = 1;
            myCanvasGroup.interactable = true;
            myCanvasGroup.blocksRaycasts = true;

            TutorialHintSystem.Instance.OpenMapStep.Complete();
        }

        void CreateMap()
        {
            m_HorizontalTileCount = World.current.Width;
            m_VerticalTileCount = World.current.Height;

            m_GameMap = new GameMap(m_HorizontalTileCount, m_VerticalTileCount);

            // Rows are added from the highest y down and x runs left to right, so the grid's child
            // order puts row 0 last.
            for (int j = m_VerticalTileCount - 1; j >= 0; j--)
            {//y
                for (int i = 0; i < m_HorizontalTileCount; i++)
                {//x
                    // Cells that are already filled are skipped; a fresh GameMap has none.
                    if (m_GameMap[i, j] == null)
                        m_GameMap[i, j] = MapTile.CreateMapTile(new Index(i, j), tilesContainer.transform);
                }
            }

            // Tiles start hidden until GameMap.Show turns them on.
            gameMap.Hide();
        }

        public void CloseWindowButton()
        {
            BackgroundSound.instance.PlaySound("MouseClick");
            canvassoul.CloseWindow(myID);
        }

        /// <summary>
        /// Handler for the canvas-wide close event; it ignores the IDs of other windows.
        /// </summary>
        public void CloseWindow(string id)
        {
            if (id == myID)
            {
                Singleton<MapController>.GetInstance().isMapOpen = false;
                myCanvasGroup.alpha = 0;
                myCanvasGroup.interactable = false;
                myCanvasGroup.blocksRaycasts = false;
            }
        }

        public void OnDestroy()
        {
            canvassoul.closeWindowEvent -= CloseWindow;
        }
    }
}
