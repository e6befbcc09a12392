/*
 * Holds two inspector-set map focus values, a resize step and a maximum spacing, and exposes them
 * read-only to other code.
 */
using UnityEngine;

public class MapFocusParameters : MonoBehaviour
{
    [SerializeField]
    private float m_resizeValue = 0.25f; // filled in the inspector

    [SerializeField]
    private float m_maxSpacing = 5.25f; // filled in the inspector

    public float ResizeValue
    {
        get
        {
            return m_resizeValue;
        }
    }
    public float MaxSpacing
    {
        get
        {
            return m_maxSpacing;
        }
    }
}
