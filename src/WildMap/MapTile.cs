/*
 * One cell of the map window. CreateMapTile builds a black, non-raycast UI image sized from
 * MapCreator and named by grid index. InitMapTile later swaps in the world tile's map sprite and
 * rotation, and SetColor tints the image either white or by tile type. InstTileIcon adds an icon
 * to IconsCreator's list when the tile template has one. GetWorldPosition computes the cell
 * position straight from the index. Lookups go through World.current by index, so the world must
 * exist before these methods run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WildMap
{
    public partial class MapTile
    {
        private Image m_Image;
        public Image image
        {
            get
            {
                return m_Image;
            }
            set
            {
                m_Image = value;
            }
        }
        private bool Is_Opened;
        public bool is_Opened
        {
            get
            {
                return Is_Opened;
            }
            set
            {
                Is_Opened = value;
            }
        }
        public GameObject m_GameObject;
        public Index index;


        private Color[] colors;
        private Vector2 startPosition;

        /// <summary>
        /// Tile colors are indexed by the tile template type, one entry per TileType value.
        /// </summary>
        public MapTile(Index index)
        {
            // Offset of the first cell, used only by GetWorldPosition.
            startPosition = new Vector2(50, -50);
			
            // Twelve entries, so SetColor covers type values 0 through 11.
            colors = new Color[]
            {
                Color.yellow, Color.magenta, Color.red, Color.blue, Color.cyan, Color.green, Color.white, Color.grey,
                new Color(1f, 0.5f, 0f), new Color(0.5f, 0f, 1f), new Color(0f, 0.5f, 0.5f), Color.black
            };

            this.index = index;

        }

        public static MapTile CreateMapTile(Index index, Transform p_ParentTransform)
        {
            MapTile l_MapTile = new MapTile(index);

            float l_Width = MapCreator.instance.tileWidth;
            float l_Height = MapCreator.instance.tileHeight;
            l_MapTile.image = UITools.CreateImage(null, new Rect(0, 0, l_Width, l_Height));
            l_MapTile.image.transform.SetParent(p_ParentTransform);
            l_MapTile.image.gameObject.AddComponent<LayoutElement>();
            l_MapTile.image.rectTransform.position = Vector3.one;
            l_MapTile.image.rectTransform.anchoredPosition = Vector2.zero;
            l_MapTile.image.transform.localScale = Vector3.one;
            // Starts opaque black, so the tile reads as dark until InitMapTile sets its sprite and
            // a white tint.
            l_MapTile.image.color = new Color(0, 0, 0, 1);
            l_MapTile.image.name = index.x + " - " + index.y;
            l_MapTile.image.raycastTarget = false;

            return l_MapTile;
        }

        public void InitMapTile()
        {
            Tile l_Tile = World.current[index];
            m_Image.sprite = l_Tile.template.map;
            m_Image.transform.rotation = l_Tile.direction.ToUIRotation();
            m_Image.color = Color.white;
        }

        public void SetColor(bool isColor)
        {
            Tile l_Tile = World.current[index];
            // False keeps the sprite's own colors under a white tint; true tints by type, e.g.
            // type value 2 picks red.
            m_Image.color = !isColor ? Color.white : colors[(int)l_Tile.template.type];
        }

        public void InstTileIcon()
        {
            Tile l_Tile = World.current[index];
            Sprite sp = l_Tile.template.mapIcon;
            if (!sp)
                return;

            InfoIcon l_TileIcon = new InfoIcon(index.x + " - " + index.y, image.transform.localPosition, IconsCreator.instance.iconsContainer.transform, sp);

            // Tiles with a trueId get a title built as "Quest:" + id + "_title" and passed through
            // T; the rest lose their info panel, so hovering shows nothing.
            if (!string.IsNullOrEmpty(World.current[index].template.trueId))
            {
                l_TileIcon.Text.text = ("Quest:" + World.current[index].template.trueId + "_title").T();
            }
            else
            {
                Object.Destroy(l_TileIcon.infoPanel);
            }

            // New icons take the current focus scale so they match icons already on the map.
            l_TileIcon.mapObject.transform.localScale = MapCreator.instance.MapFocus.IconsScale;

            l_TileIcon.IsTileIcon = true;

            IconsCreator.instance.tObjects.Add(l_TileIcon);
        }

        public Vector2 GetWorldPosition()
        {
            float l_Width = MapCreator.instance.tileWidth;
            float l_Height = MapCreator.instance.tileHeight;

            // Rows grow downward, so y subtracts: with 100-unit tiles, index (2,3) gives (250,
            // -350).
            Vector2 l_Position = new Vector2(startPosition.x + index.x * l_Width, startPosition.y - index.y * l_Height);//Calculating position without GridLayout

            return l_Position;
        }
    }
}
