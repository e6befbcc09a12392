using UnityEngine;

/// <summary>
/// A bar over an actor's head: the main bar shows a stat fraction and the allocate bar a part of
/// it set aside (the strong-attack charge). An auto-destroying bar goes away a few seconds after
/// its last update.
/// </summary>
public class StatBarController : MonoBehaviour
{
    [SerializeField] private RectTransform m_Background;
    [SerializeField] private RectTransform m_MainBar;
    [SerializeField] private RectTransform m_AllocateBar;
    [SerializeField] private Color m_HealthColor = new Color(0.8f, 0.1f, 0.1f);
    [SerializeField] private Color m_StaminaColor = new Color(0.9f, 0.75f, 0.1f);
    [SerializeField] private Color m_AllocateColor = new Color(1f, 1f, 1f, 0.6f);
    [SerializeField] private float m_FlashingSpeed = 4f;
    [SerializeField] private float m_ShowTime = 3f;

    private SingleBarControl m_Main;
    private SingleBarControl m_Allocate;
    private float m_Progress = 1f;
    private float m_AllocateProgress;
    private float m_HideTime;

    public bool AutoDestroy { get; set; }

    /// <summary>
    /// Builds a bar from the HUD's stat bar prefab and links it over the target: health bars above
    /// the head, stamina bars just below them.
    /// </summary>
    public static StatBarController Create(Transform target, StatBarType type)
    {
        GameObject barObject = Instantiate(GUICanvasSoul.Instance.statBarObject);
        barObject.name = type.ToString();
        StatBarController bar = barObject.GetComponent<StatBarController>();
        bar.transform.SetParent(GUICanvasSoul.Instance.GameInterface.transform, false);
        bar.transform.SetAsFirstSibling();
        bar.Init(type == StatBarType.HealthBar ? bar.m_HealthColor : bar.m_StaminaColor);
        TransformLinker.Link(bar, target, Vector3.up * (type == StatBarType.HealthBar ? 2.6f : 2.4f), true, true);
        return bar;
    }

    private void Init(Color color)
    {
        m_Main = new SingleBarControl(m_MainBar, m_Background, color);
        m_Allocate = new SingleBarControl(m_AllocateBar, m_Background, m_AllocateColor);
        AutoDestroy = true;
        m_HideTime = Time.time + m_ShowTime;
    }

    public void SetProgress(float progress)
    {
        m_Progress = Mathf.Clamp01(progress);
        m_HideTime = Time.time + m_ShowTime;
    }

    public void AllocateProgress(float progress)
    {
        m_AllocateProgress = Mathf.Clamp01(progress);
        m_HideTime = Time.time + m_ShowTime;
    }

    public void StartFlashMainBar(Color color)
    {
        m_Main.StartFlashing(color);
    }

    public void StopFlashMainBar()
    {
        m_Main.StopFlashing();
    }

    public void StartFlashAllocateBar(Color color)
    {
        m_Allocate.StartFlashing(color);
    }

    /// <summary>
    /// Ends the charge display: the allocate bar stops flashing and empties.
    /// </summary>
    public void StopFlashAllocateBar()
    {
        m_Allocate.StopFlashing();
        m_AllocateProgress = 0f;
    }

    private void Update()
    {
        m_Main.Update(m_Progress, m_FlashingSpeed, true);
        m_Allocate.Update(m_AllocateProgress, m_FlashingSpeed, false);
        // A flashing bar is still telling something, so it is kept.
        if (AutoDestroy && Time.time > m_HideTime && !m_Main.Flashing && !m_Allocate.Flashing)
        {
            Destroy(gameObject);
        }
    }
}
