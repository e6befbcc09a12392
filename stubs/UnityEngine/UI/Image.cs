// Stand-in for UnityEngine.UI.Image and RawImage: the sprite or texture and fill values, no drawing.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // One sprite pixel per canvas unit (Unity's default 100 pixels per unit on both).
        public virtual float preferredWidth => sprite != null ? sprite.rect.width : 0f;

        public virtual float preferredHeight => sprite != null ? sprite.rect.height : 0f;

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
