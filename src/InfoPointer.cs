/*
 * Shows an optional info panel while the pointer hovers this UI element. It also moves the element
 * to the last sibling so it draws above its neighbours, then restores its old place on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InfoPointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private RectTransform m_rectTransform;
    private int prevIndex;
    private GameObject m_InfoPanel;

    public GameObject infoPanel
    {
        get
        {
            return m_InfoPanel;
        }
        set
        {
            m_InfoPanel = value;
        }
    }


    void Awake()
    {
        m_rectTransform = GetComponent<RectTransform>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_InfoPanel != null)
        {
            m_InfoPanel.gameObject.SetActive(true);
        }

        // The sibling index is saved before the move so exit can put the element back; the exit
        // handler relies on an enter having stored it first.
        prevIndex = m_rectTransform.GetSiblingIndex();
        m_rectTransform.SetAsLastSibling();
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        if (m_InfoPanel != null)
        {
            m_InfoPanel.gameObject.SetActive(false);
        }

        m_rectTransform.SetSiblingIndex(prevIndex);
    }
}
