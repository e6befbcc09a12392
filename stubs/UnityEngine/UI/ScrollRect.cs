// Stand-in for UnityEngine.UI.ScrollRect: holds its rects and scroll positions; scrolling the content is layout and not done.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IScrollHandler
    {
        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        public float horizontalNormalizedPosition { get; set; }

        public float verticalNormalizedPosition { get; set; }

        public virtual void OnScroll(PointerEventData data)
        {
        }
    }
}
