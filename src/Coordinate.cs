/*
 * Caches the RectTransform and first child Text of one coordinate label, so the coordinates panel
 * can resize and relabel it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coordinate : MonoBehaviour
{
    RectTransform m_rectTransform;
    Text m_text;

    public RectTransform CoordRectTransform { get { return m_rectTransform; } }
    public Text CoordText { get { return m_text; } }

    // Use this for initialization
    void Awake()
    {
        m_rectTransform = GetComponent<RectTransform>();
        m_text = GetComponentInChildren<Text>();
    }
}
