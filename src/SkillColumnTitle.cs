using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a skill column's level number, grey when that level is above the current shelter level,
/// for example level 3 with shelter 2.
/// </summary>
public class SkillColumnTitle : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    [SerializeField]
    private Color _gray;

    private Color _white = Color.white;

    public void Init(int level, int shelterLevel)
    {
        _text.text = level.ToString();
        _text.color = level > shelterLevel ? _gray : _white;
    }
}
