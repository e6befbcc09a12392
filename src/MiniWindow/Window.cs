/*
 * Builds a small popup at runtime. Awake adds a 160×55 RectTransform under the game interface, a
 * background image, a label, a header strip and a CanvasGroup. Each Update keeps it over a fixed
 * world point or a followed Transform, converted to screen space with the main camera.
 * AnimationController, which derived classes call, scales and fades the window in or out over
 * m_DurationOpenWindow seconds, and the disappearing phase destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniWindow
{
    /// <summary> Mini Wiindow </summary>
    public partial class Window : MonoBehaviour
    {
        /// <summary>
        /// Write-only; it sets the label's text.
        /// </summary>
        public string text
        {
            set { m_DescriptionText.text = value; }
        }

        protected enum AnimState
        {
            None, Appearance, Disappearance
        }

        /// <summary>
        /// Starts in Appearance, so the first AnimationController calls grow the window from
        /// nothing.
        /// </summary>
        protected AnimState m_AnimStateWindow = AnimState.Appearance;

        protected CanvasGroup m_CanvasGroup;

        float m_DurationOpenWindow = 0.2f;
        protected bool m_TranslateToAnchorPosition;
        protected bool m_IsMoveTransform;
        protected Transform m_MoveTransform;

        /// <summary>
        /// Progress from 0 to 1, shared by both animation phases.
        /// </summary>
        protected float m_CurrentDurationOpenWindow;

        Text m_DescriptionText;
        RectTransform m_RectTransform;
        Vector3 m_AnchorWorldPosition;

        protected virtual void Awake()
        {
            m_RectTransform = gameObject.AddComponent<RectTransform>();
            m_RectTransform.localScale = Vector3.one;
            m_RectTransform.sizeDelta = new Vector2(160, 55);
            m_RectTransform.SetParent(GUICanvasSoul.Instance.GameInterface.Rect);

            var backImage = gameObject.AddComponent<Image>();
            backImage.sprite = Resources.Load<Sprite>("Textures/Interface/popup_bg_48");

            m_DescriptionText = UITools.CreateLabel(m_RectTransform, new Rect(0, 0, 160, 100), string.Empty, 17);
            m_DescriptionText.font = Resources.Load<Font>("Fonts/Brandon_reg");
            m_DescriptionText.color = new Color(1, 1, 1, 1);

            var headImage = UITools.CreateImage(transform, new Rect(0, 29, 160, 5));
            headImage.sprite = Resources.Load<Sprite>("Textures/Interface/popup_head");

            m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
            m_CanvasGroup.alpha = 1f;
            transform.localScale = Vector2.one;
        }

        protected virtual void Update()
        {
            // The two setters keep at most one of these flags true, and the fixed world point is
            // checked first.
            if (m_TranslateToAnchorPosition)
                transform.position = Camera.main.WorldToScreenPoint(m_AnchorWorldPosition);
            else if (m_IsMoveTransform)
                transform.position = Camera.main.WorldToScreenPoint(m_MoveTransform.position);
        }

        public void SetWorldPosition(Vector3 position)
        {
            m_IsMoveTransform = false;
            m_TranslateToAnchorPosition = true;
            m_AnchorWorldPosition = position;
        }

        public void SetMoveTransform(Transform moveTrans)
        {
            m_IsMoveTransform = true;
            m_TranslateToAnchorPosition = false;
            m_MoveTransform = moveTrans;
        }

        protected void AnimationController()
        {
            switch (m_AnimStateWindow)
            {
                case AnimState.Appearance:
                    // Example: a 0.2 s duration at 60 fps adds about 0.083 per frame. Once past
                    // 0.9 it snaps to 1 and the state becomes None, after about 11 frames.
                    m_CurrentDurationOpenWindow += Time.deltaTime / m_DurationOpenWindow;

                    if (m_CurrentDurationOpenWindow > 0.9f)
                    {
                        m_CurrentDurationOpenWindow = 1f;
                        m_AnimStateWindow = AnimState.None;
                    }

                    transform.localScale = new Vector2(m_CurrentDurationOpenWindow, m_CurrentDurationOpenWindow);
                    m_CanvasGroup.alpha = m_CurrentDurationOpenWindow;

                    break;

                case AnimState.Disappearance:

                    m_CurrentDurationOpenWindow += Time.deltaTime / m_DurationOpenWindow;

                    if (m_CurrentDurationOpenWindow > 0.9f)
                    {
                        m_CurrentDurationOpenWindow = 1f;
                        // Unity destroys the object at the end of the frame, so the scale and
                        // alpha below are still applied this frame.
                        Destroy(gameObject);
                    }

                    transform.localScale = new Vector2(1 - m_CurrentDurationOpenWindow, 1 - m_CurrentDurationOpenWindow);
                    m_CanvasGroup.alpha = 1 - m_CurrentDurationOpenWindow;

                    break;
            }
        }

        /// <summary>
        /// Destroys the window at once, without the Disappearance animation.
        /// </summary>
        public void StartClosing()
        {
            Destroy(gameObject);
        }
    }

}
