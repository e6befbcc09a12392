/*
 * Draws column and row number labels beside the scrollable map and keeps them in step with its
 * zoom and scroll. Start creates one label per world column and row, then sizes them from the map
 * grid's cell size and spacing. On each zoom step the map calls the public ResizeCoords, which
 * changes label font sizes and then rescales widths, heights and spacing, recording the total
 * strip lengths. CalcHorizontal and CalcVertical combine those totals with the scrollbars to slide
 * the strips, so they need ResizeCoords to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using WildMap;

public class CoordinatesPanel : MonoBehaviour
{
    [SerializeField]
    Scrollbar m_horizontalScrollbar, m_verticalScrollbar;
    [SerializeField]
    Coordinate m_horizontalCoordPrefab, m_verticalCoordPrefab;

    VerticalLayoutGroup m_verticalLayoutGroup;
    HorizontalLayoutGroup m_horizontalLayoutGroup;
    MapFocus m_mapFocus;

    /// <summary>
    /// These stay null until Start fills them, and both ResizeCoords overloads loop over them.
    /// </summary>
    Coordinate[] m_horizontalCoordinates, m_verticalCoordinates;

    /// <summary>
    /// Every label's font size is clamped to this range after each zoom step.
    /// </summary>
    [SerializeField]
    int m_minFontSize = 14, m_maxFontSize = 30;

    float m_baseSpacing;
    float m_baseCellSize;
    /// <summary>
    /// The part of each strip that can scroll, divided by the content scale. The Calc methods
    /// recompute it on every call.
    /// </summary>
    float m_xFactor, m_yFactor;
    /// <summary>
    /// Total strip lengths in pixels: label sizes plus spacing. ResizeCoords writes them and the
    /// Calc methods read them.
    /// </summary>
    float m_fullSizeX, m_fullSizeY;

    // Use this for initialization
    void Awake()
    {
        m_mapFocus = GetComponent<MapFocus>();
        m_horizontalLayoutGroup = GetComponentInChildren<HorizontalLayoutGroup>();
        m_verticalLayoutGroup = GetComponentInChildren<VerticalLayoutGroup>();
    }

    void Start()
    {
        for (int i = 0; i < World.current.Width; i++)
        {
            var coordinate = Instantiate(m_horizontalCoordPrefab, m_horizontalLayoutGroup.transform);
            // The label's size then comes only from the sizeDelta that ResizeCoords sets.
            coordinate.transform.localScale = Vector3.one;
            coordinate.CoordText.text = i.ToString();
        }

        // Rows are created from Height-1 down to 0, so row 0 is the bottom label, matching
        // MapCreator, which also adds tiles from the top row down.
        for (int j = World.current.Height - 1;  j >= 0; j--)
        {
            var coordinate = Instantiate(m_verticalCoordPrefab, m_verticalLayoutGroup.transform);
            coordinate.transform.localScale = Vector3.one;
            coordinate.CoordText.text = j.ToString();
        }

        // The spacing seen on screen is the grid spacing times the content zoom; for example,
        // spacing 4 at scale 1.3 gives 5.2.
        m_baseSpacing = m_mapFocus.GridLayoutGroup.spacing.x * m_mapFocus.content.localScale.x;
        m_baseCellSize = m_mapFocus.GridLayoutGroup.cellSize.x;
        m_horizontalLayoutGroup.spacing = m_baseSpacing;
        m_verticalLayoutGroup.spacing = m_baseSpacing;

        // The arrays are collected after all labels exist, so they follow hierarchy order.
        m_horizontalCoordinates = m_horizontalLayoutGroup.GetComponentsInChildren<Coordinate>();
        m_verticalCoordinates = m_verticalLayoutGroup.GetComponentsInChildren<Coordinate>();
        ResizeCoords(m_mapFocus.content.localScale);
    }

    /// <summary>
    /// Sets each column label's width and each row label's height to cellSize times the zoom on
    /// that axis, and sums them. For example, cell 100 at scale 1.3 over 10 columns gives 1300
    /// before spacing.
    /// </summary>
    void ResizeCoords(Vector2 scale)
    {
        m_fullSizeX = 0;
        foreach (var item in m_horizontalCoordinates)
        {
            item.CoordRectTransform.sizeDelta = new Vector2(m_baseCellSize * scale.x, item.CoordRectTransform.sizeDelta.y);
            m_fullSizeX += item.CoordRectTransform.sizeDelta.x;
        }

        m_fullSizeY = 0;
        foreach (var item in m_verticalCoordinates)
        {
            item.CoordRectTransform.sizeDelta = new Vector2(item.CoordRectTransform.sizeDelta.x, m_baseCellSize * scale.y);
            m_fullSizeY += item.CoordRectTransform.sizeDelta.y;
        }

        // Spacing comes from the grid's current spacing, which MapFocus may have widened while
        // zooming, not from m_baseSpacing.
        m_horizontalLayoutGroup.spacing = m_mapFocus.GridLayoutGroup.spacing.x * scale.x;
        m_verticalLayoutGroup.spacing = m_mapFocus.GridLayoutGroup.spacing.y * scale.y;

        // One spacing is added per label, so 10 columns at spacing 5.2 add 52.
        m_fullSizeX += m_horizontalLayoutGroup.spacing * World.current.Width;
        m_fullSizeY += m_verticalLayoutGroup.spacing * World.current.Height;
    }

    /// <summary>
    /// Only the part of the strip beyond the visible fraction can scroll. The divide and multiply
    /// by the content scale cancel, so the offset is value × overflow, negated. For example, full
    /// 1300, size 0.5 and value 0.4 give 650 × 0.4 = 260, so x is -260.
    /// </summary>
    public void CalcHorizontal()
    {
        m_xFactor = m_fullSizeX - (m_fullSizeX * m_horizontalScrollbar.size);
        m_xFactor = m_xFactor / m_mapFocus.content.localScale.x;

        var posX = m_horizontalScrollbar.value * m_xFactor * m_mapFocus.content.localScale.x;
        posX = -posX;
        m_horizontalLayoutGroup.transform.localPosition = new Vector3(posX, 0, 0);
    }    

    /// <summary>
    /// Works like CalcHorizontal, but the value is inverted with |value - 1| and the strip moves up
    /// by posY. For example, an overflow of 400 at value 0.25 gives posY 300.
    /// </summary>
    public void CalcVertical()
    {
        m_yFactor = m_fullSizeY - (m_fullSizeY * m_verticalScrollbar.size);
        m_yFactor /= m_mapFocus.content.localScale.y;

        var value = Mathf.Abs(m_verticalScrollbar.value - 1);
        var posY = value * m_yFactor * m_mapFocus.content.localScale.y;

        m_verticalLayoutGroup.transform.localPosition = new Vector3(0, posY, 0);
    }

    /// <summary>
    /// Wheel up (positive y) enlarges every label font and wheel down shrinks it, by the scroll
    /// amount truncated to an int. A delta of 0.5 therefore changes nothing, and a delta of -1
    /// takes a size of 20 to 19. Afterwards ResizeCoords(scale) resizes the boxes.
    /// </summary>
    public void ResizeCoords(Vector2 scrollDelta, Vector2 scale)
    {
        if (scrollDelta.y < 0)
        {
            foreach (var item in m_horizontalCoordinates)
            {
                item.CoordText.fontSize -= (int)Mathf.Abs(scrollDelta.y);
                if (item.CoordText.fontSize < m_minFontSize)
                    item.CoordText.fontSize = m_minFontSize;
            }

            foreach (var item in m_verticalCoordinates)
            {
                item.CoordText.fontSize -= (int)Mathf.Abs(scrollDelta.y);
                if (item.CoordText.fontSize < m_minFontSize)
                    item.CoordText.fontSize = m_minFontSize;
            }
        }

        if (scrollDelta.y > 0)
        {
            foreach (var item in m_horizontalCoordinates)
            {
                item.CoordText.fontSize += (int)Mathf.Abs(scrollDelta.y);
                if (item.CoordText.fontSize > m_maxFontSize)
                    item.CoordText.fontSize = m_maxFontSize;
            }

            foreach (var item in m_verticalCoordinates)
            {
                item.CoordText.fontSize += (int)Mathf.Abs(scrollDelta.y);
                if (item.CoordText.fontSize > m_maxFontSize)
                    item.CoordText.fontSize = m_maxFontSize;
            }
        }

        ResizeCoords(scale);
    }
}
