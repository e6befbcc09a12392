/*
 * A ScrollRect that pans and zooms the map content around the mouse. Each scroll step moves the
 * content pivot under the cursor and changes the scale within m_ScaleLimitation. It also
 * counter-scales every map icon, widens or narrows the grid spacing, resizes the content and tells
 * CoordinatesPanel to follow. FocusOnPlayer centres the content on the player using IconsCreator's
 * position conversion. Expects a GridLayoutGroup and MapFocusParameters among its children and a
 * CoordinatesPanel on the same object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WildMap
{
    public partial class MapFocus : ScrollRect
    {
        [SerializeField]
        float m_ScaleSpeed = 0.1f;    // scaling speed
        /// <summary>
        /// A closed range used to clamp the zoom; the default keeps it between 0.2 and 2.
        /// </summary>
        public class Limitation
        {
            public float minimum, maximum;
            public Limitation(float min, float max)
            {
                minimum = min;
                maximum = max;
            }
        }
        public Limitation m_ScaleLimitation = new Limitation(0.2f, 2f);    // scaling Limitation

        GridLayoutGroup m_gridLayoutGroup;
        public GridLayoutGroup GridLayoutGroup { get { return m_gridLayoutGroup; } }

        MapFocusParameters m_mapFocusParameters;
        CoordinatesPanel m_coordinatesPanel;
        float m_baseSpacing;
        /// <summary>
        /// Zero until the first zoom, in which case IconsScale returns 0.5, so icons start at half
        /// size.
        /// </summary>
        Vector3 m_iconsScale;

        public Vector3 IconsScale
        {
            get
            {
                if (m_iconsScale == Vector3.zero)
                {
                    return new Vector3(0.5f, 0.5f, 0.5f);
                }

                return m_iconsScale;
            }
        }

        public float scaleSpeed { get { return m_ScaleSpeed; } }

        void Awake()
        {
            m_gridLayoutGroup = GetComponentInChildren<GridLayoutGroup>();
            m_mapFocusParameters = GetComponentInChildren<MapFocusParameters>();
            m_coordinatesPanel = GetComponent<CoordinatesPanel>();
        }

        public void Start()
        {
            // The starting spacing becomes the lower bound for grid spacing while zooming.
            m_baseSpacing = GridLayoutGroup.spacing.x;
            content.pivot = new Vector2(0.5f, 0.5f);
            content.localScale = new Vector3(1.3f, 1.3f, 1);
            FocusOnPlayer();
        }

        public bool PlayerIconIsVisible()
        {
            var playerIcon = IconsCreator.instance.GetTObjectByName(Profile.netNick);
            var playerImage = playerIcon.mapObject.GetComponentInChildren<Image>().rectTransform;
            return RectTransformUtility.RectangleContainsScreenPoint(this.viewport, playerImage.position);
        }

        /// <summary>
        /// The content is centred when anchoredPosition is zero, so it moves by the negated player
        /// map position times the zoom. For example, a player at (100, -50) with zoom 1.3 gives
        /// (-130, 65). The pivot is reset because OnScroll moves it.
        /// </summary>
        public void FocusOnPlayer()
        {
            var playerPos = GUICanvasSoul.Instance.PlayerObject.transform.position;
            var mapPlayerPos = IconsCreator.instance.GetMapPosition(playerPos);

            var posInContent = -mapPlayerPos;

            content.pivot = new Vector2(0.5f, 0.5f);
            posInContent *= content.localScale.x;
            content.anchoredPosition = posInContent;
        }

        public override void OnScroll(PointerEventData eventData)
        {
            if (eventData.IsScrolling())
            {
                RectTransform rectTransform = content.GetComponent<RectTransform>();
                Camera cam = content.GetComponentInParent<Camera>();

                Vector2 localPoint = Vector2.zero;
                // The cursor is converted to content-local coordinates, which are relative to the
                // pivot, then divided by the content size and added to the old pivot. For example,
                // with pivot 0.5, a cursor 200 right of it in 1000-wide content gives a new pivot
                // of 0.7.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, cam, out localPoint);
                localPoint = new Vector2(localPoint.x / content.sizeDelta.x, localPoint.y / content.sizeDelta.y);
                localPoint += content.pivot;
                content.pivot = localPoint;
                // Putting the content at the cursor keeps the point under the mouse fixed while
                // the scale changes around the new pivot.
                content.position = eventData.position;

                // Scaling by scroll
                content.localScale += m_ScaleSpeed * Vector3.one * eventData.scrollDelta.y;
                // The scale changes by m_ScaleSpeed per wheel unit, is clamped on x and is copied
                // to y. For example, 1.3 + 0.1 = 1.4, and 1.95 + 0.1 is clamped to 2.
                float min = Mathf.Clamp(content.localScale.x, m_ScaleLimitation.minimum, m_ScaleLimitation.maximum);
                content.localScale = new Vector3(min, min, 1);

                SetIconsScale();
                ResizeGridSpacingByScale(eventData.scrollDelta);

                // Keeps the normalized scroll position inside 0..1 after the pivot and size
                // changes.
                horizontalNormalizedPosition = Mathf.Clamp(horizontalNormalizedPosition, 0, 1);
                verticalNormalizedPosition = Mathf.Clamp(verticalNormalizedPosition, 0, 1);
            }
        }

        /// <summary>
        /// Spacing changes only while the zoom is strictly inside the limits, so at 0.2 or 2 it
        /// stays the same. Wheel up subtracts ResizeValue per unit and wheel down adds it. The
        /// result is clamped between the starting spacing and MaxSpacing, and y's clamped value is
        /// used for both axes.
        /// </summary>
        private void ResizeGridSpacingByScale(Vector2 scrollDelta)
        {
            float maxSpacing = m_mapFocusParameters.MaxSpacing;
            float resize = m_mapFocusParameters.ResizeValue;
            var scale = content.localScale;

            if (scale.x > m_ScaleLimitation.minimum)
            {
                if (content.localScale.x < m_ScaleLimitation.maximum)
                {
                    GridLayoutGroup.spacing -= resize * Vector2.one * scrollDelta.y;
                    var minByY = Mathf.Clamp(GridLayoutGroup.spacing.y, m_baseSpacing, maxSpacing);
                    GridLayoutGroup.spacing = new Vector2(minByY, minByY);
                }
            }

            // The content size is rebuilt from cell plus spacing per tile, as in
            // ContentParameters; for example, (100 + 6) × 10 = 1060.
            var cell = GridLayoutGroup.cellSize;
            var tileSize = cell.x + GridLayoutGroup.spacing.x;
            content.sizeDelta = new Vector2(tileSize * World.current.Width, tileSize * World.current.Height);

            m_coordinatesPanel.ResizeCoords(scrollDelta, content.localScale);
        }

        private void SetIconsScale()
        {
            // Icons are scaled by 1 / zoom, for example 0.5 at zoom 2, so they keep the same size
            // on screen.
            m_iconsScale = Vector2.one / content.localScale.y;

            var iconsCreator = IconsCreator.instance;
            var tObjects = iconsCreator.tObjects;
            for (int i = 0; i < tObjects.Count; i++)
            {
                tObjects[i].mapObject.transform.localScale = m_iconsScale;
            }

            foreach (var block in tObjects)
            {
                // Tile icons are moved onto the grid child whose name equals the icon's id.
                var icon = (InfoIcon)block;
                if (icon.IsTileIcon)
                {
                    // Setting a image position to get right position
                    block.mapObject.transform.position = GetTileImagePos(block.id);
                }
            }

            if (iconsCreator.DeathPlaceIcon != null)
            {
                iconsCreator.UpdateDeathIconPosition();
            }

            // Build icons held by MapController are repositioned too.
            Singleton<MapController>.GetInstance().UpdateBuildIconsPositions();
        }

        private Vector3 GetTileImagePos(string name)
        {
            // Without a path, Find searches only the grid's direct children; it returns the tile's
            // world position.
            return GridLayoutGroup.transform.Find(name).position;
        }
    }
}
