/*
 * Draws a sagging rope as a LineRenderer polyline between two offset transform points, recomputed
 * every frame and in edit mode. The line is disabled while either end is unset, and the setters
 * swap the end transforms at runtime.
 */
using UnityEngine;


[ExecuteInEditMode]
public partial class FollowerRope : MonoBehaviour
{
    [SerializeField]
    private Transform m_StartPosition;
    [SerializeField]
    private Transform m_EndPosition;
    [SerializeField]
    private Vector3 m_StartPositionOffset;
    [SerializeField]
    private Vector3 m_EndPositionOffset;
    [SerializeField]
    private LineRenderer m_LineRenderer;
    
    [SerializeField,Range(2,30)]
    private int m_SegmetsCount=5;

    [Range(0.001f,0.1f)]
    [SerializeField]
    private float m_offsetMultipler = 0.01f;

    private float tensionFactor;
    
    private LineRenderer Line
    {
        get { return m_LineRenderer ?? (m_LineRenderer = GetComponent<LineRenderer>()); }
    }

    public Vector3 StartPosition
    { get { return m_StartPosition.TransformPoint(m_StartPositionOffset); } }

    public Vector3 EndPosition
    { get { return m_EndPosition.TransformPoint(m_EndPositionOffset); } }

    void Update()
    {
        // Two or more segments keep the divisor in t nonzero.
        bool enableLine = m_StartPosition != null && m_EndPosition != null && m_SegmetsCount >= 2;
        Line.enabled = enableLine;
        if (!enableLine)
            {return;}

        Line.positionCount = m_SegmetsCount;

        // Squared length plus 0.01, so sag shrinks with the square of the span and a zero-length
        // rope avoids division by zero.
        tensionFactor = (EndPosition - StartPosition).sqrMagnitude + 0.01f;

        for (int i = 0; i < m_SegmetsCount; i++)
        {
            float t = i / (m_SegmetsCount - 1f);

            // Parabolic sag, zero at both ends and deepest mid-rope: with 5 points, i = 2,
            // multiplier 0.01 and span 1, it is 2*2*0.01/1.01 ≈ 0.04.
            float offet = i * ((m_SegmetsCount - 1) - i) * m_offsetMultipler / tensionFactor;

            Vector3 pos = Vector3.Lerp(StartPosition, EndPosition, t);

            pos += Vector3.down * offet;

            // Points never drop below this object's own height.
            if (pos.y < transform.position.y)
            {
                pos.y = transform.position.y;
            }

            Line.SetPosition(i, pos);
        }


        
    }
    public void SetStartTransform(Transform startTransform)
    {
        m_StartPosition = startTransform;
    }
    public void SetEndTransform(Transform endTransform)
    {
        m_EndPosition = endTransform;
    }
}
