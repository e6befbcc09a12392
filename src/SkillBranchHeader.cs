/*
 * Fills a skill branch header with its name, icon, point count and progress bar. Point labels are
 * tinted only when points remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillBranchHeader : MonoBehaviour
{
    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _name;

    [SerializeField]
    private Text _pointCount;

    [SerializeField]
    private Text _pointTitle;

    [SerializeField]
    private RectTransform _progressBar;

    [SerializeField]
    private Color _hasPointsColor;

    public void Init(string name, Sprite icon, int points, float progress)
    {
        _name.text = name;
        _icon.sprite = icon;
        _pointCount.text = points.ToString();
        // Zero or negative points show white; any positive count uses the highlight color.
        _pointCount.color = points <= 0 ? Color.white : _hasPointsColor;
        _pointTitle.color = points <= 0 ? Color.white : _hasPointsColor;

        if (progress <= 0f)
        {
            _progressBar.gameObject.SetActive(false);
        }
        else
        {
            _progressBar.gameObject.SetActive(true);
            // Progress is a fraction of the parent width applied to the bar's right anchor; for
            // example, 0.25 ends it at a quarter of the way across.
            _progressBar.anchorMax = new Vector2(progress, 1f);
        }
    }
}
