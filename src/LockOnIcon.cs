/*
 * Shows a single lock-on marker in the game interface, held in a static field and reused across
 * calls. Create builds it from the GUI canvas prefab on first use and otherwise only relinks it to
 * the new actor. Each link restarts a curve-driven scale-up animation. Close destroys it so that
 * the next Create makes a fresh one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Only one lockon icon any way...
/// </summary>
public class LockOnIcon : MonoBehaviour
{

    #region Variables Declaration

    [SerializeField]
    private AnimationCurve m_ScaleCurve;
    private static LockOnIcon CurrentIcon;
    /// <summary>
    /// Handle to the running scale animation, so a relink can stop it before starting another.
    /// </summary>
    Coroutine m_CurrencyScaleAnimation;
    [SerializeField]
    float m_AnimationSpeed = 2f;
    RectTransform m_Rect;

    #endregion

    #region Properties Declaration

    public RectTransform Rect
    {
        get
        {
            return m_Rect ?? (m_Rect = GetComponent<RectTransform>());
        }
    }

    #endregion

    #region Static functions

    /// <summary>
    /// Create the icon
    /// </summary>
    public static void Create(Actor actor)
    {
        if (actor == null)
        {
            return;
        }

        // An existing icon moves to the new actor instead of a second one being created.
        if (CurrentIcon != null)
        {
            Link(actor);

            return;
        }

        if (GUICanvasSoul.Instance == null || GUICanvasSoul.Instance.lockOnIconObject == null)
        {
            return;
        }

        GameObject o_Icon = Instantiate(GUICanvasSoul.Instance.lockOnIconObject, Vector3.zero, Quaternion.identity);
        CurrentIcon = o_Icon.GetComponent<LockOnIcon>();
        CurrentIcon.Rect.SetParent(GUICanvasSoul.Instance.GameInterface.transform);
        // As first sibling it is drawn behind the other interface elements.
        CurrentIcon.Rect.SetAsFirstSibling();
        // Zero scale hides the icon until the animation grows it.
        CurrentIcon.Rect.localScale = Vector3.zero;
        Link(actor);
    }

    /// <summary>
    /// Close the icon
    /// </summary>
    public static void Close()
    {
        if (CurrentIcon == null) return;

        GameObject.Destroy(CurrentIcon.gameObject);
        CurrentIcon = null;
    }

    /// <summary>
    /// Link to an actor
    /// </summary>
    static void Link(Actor actor)
    {
        if(CurrentIcon == null) return;

        TransformLinker.Link(CurrentIcon, actor.transform, Vector3.up, true, true);
        CurrentIcon.Animate();
    }

    #endregion
    /// <summary>
    /// Animate icon
    /// </summary>
    void Animate()
    {
        // Stopping the old run keeps two coroutines from writing localScale at once.
        if (m_CurrencyScaleAnimation != null)
        {
            StopCoroutine(m_CurrencyScaleAnimation);
            m_CurrencyScaleAnimation = null;
        }

        m_CurrencyScaleAnimation = StartCoroutine(ScaleAnimationCoroutine(m_AnimationSpeed));
    }

    /// <summary>
    /// Animate the icon scaling up
    /// </summary>
    IEnumerator ScaleAnimationCoroutine(float speed)
    {
        float t = 0;

        transform.localScale = Vector2.zero;
        while (t < 1f)
        {
            // With the default speed of 2, t reaches 1 after about half a second, and the clamp
            // makes the last frame evaluate the curve at exactly 1.
            t += Time.deltaTime * speed;
            t = Mathf.Min(t, 1f);

            transform.localScale = Vector2.one * m_ScaleCurve.Evaluate(t);

            yield return null;
        }
    }
}
