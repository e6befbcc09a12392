// Stand-in for UnityEngine.RectTransform and RectTransformUtility: anchors, pivot and size as plain values with a simple rect.
namespace UnityEngine
{
    /// <summary>
    /// The anchorMin, anchorMax and pivot setters leave hasChanged alone, while sizeDelta and
    /// anchoredPosition set it.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_Anchored;

        internal RectTransform()
        {
        }

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (!(o is RectTransform r)) return;
            m_AnchorMin = r.m_AnchorMin;
            m_AnchorMax = r.m_AnchorMax;
            m_Pivot = r.m_Pivot;
            m_SizeDelta = r.m_SizeDelta;
            m_Anchored = r.m_Anchored;
        }

        internal override Vector3 LocalPos
        {
            get
            {
                Vector2 r = AnchorReference();
                return new Vector3(r.x + m_Anchored.x, r.y + m_Anchored.y, m_LocalPosition.z);
            }
            set
            {
                Vector2 r = AnchorReference();
                m_Anchored = new Vector2(value.x - r.x, value.y - r.y);
                m_LocalPosition = new Vector3(0f, 0f, value.z);
            }
        }

        public Vector2 anchoredPosition
        {
            get => m_Anchored;
            set
            {
                m_Anchored = value;
                hasChanged = true;
            }
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set
            {
                m_SizeDelta = value;
                hasChanged = true;
            }
        }

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set => m_AnchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set => m_AnchorMax = value;
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set => m_Pivot = value;
        }

        public Rect rect
        {
            get
            {
                Vector2 p = ParentSize();
                float w = p.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = p.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get => new Vector2(m_Anchored.x - m_SizeDelta.x * m_Pivot.x, m_Anchored.y - m_SizeDelta.y * m_Pivot.y);
            set
            {
                Vector2 o = offsetMin;
                float dx = value.x - o.x, dy = value.y - o.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x - dx, m_SizeDelta.y - dy);
                m_Anchored = new Vector2(m_Anchored.x + dx * (1f - m_Pivot.x), m_Anchored.y + dy * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(m_Anchored.x + m_SizeDelta.x * (1f - m_Pivot.x), m_Anchored.y + m_SizeDelta.y * (1f - m_Pivot.y));
            set
            {
                Vector2 o = offsetMax;
                float dx = value.x - o.x, dy = value.y - o.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x + dx, m_SizeDelta.y + dy);
                m_Anchored = new Vector2(m_Anchored.x + dx * m_Pivot.x, m_Anchored.y + dy * m_Pivot.y);
            }
        }

        Vector2 ParentSize()
        {
            if (!(m_Parent is RectTransform p)) return new Vector2(0f, 0f);
            Rect r = p.rect;
            return new Vector2(r.width, r.height);
        }

        Vector2 AnchorReference()
        {
            if (!(m_Parent is RectTransform p)) return new Vector2(0f, 0f);
            Rect r = p.rect;
            return new Vector2(
                r.x + r.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                r.y + r.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored, the screen point is treated as a world point, and the result is
        /// always true. Unity projects through the camera and returns false when the ray misses the
        /// rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out Vector2 p);
            Rect r = rect.rect;
            return p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height;
        }
    }
}
