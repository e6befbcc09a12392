/*
 * Tab indicator whose image keeps its starting colour as the inactive grey and turns white while
 * its tab is active. Init records which tab it stands for.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabSelector : MonoBehaviour 
{
    public TabType TabType { get; private set; }

    private Color _grayColor;
    private Color _whiteColor;

    private Image _image;

    private void Awake()
    {
        _image = GetComponent<Image>();
        _grayColor = _image.color;
        _whiteColor = Color.white;
    }

    public void Init(TabType type)
    {
        TabType = type;
    }

    public void SetActive(bool active)
    {
        _image.color = active ? _whiteColor : _grayColor;
    }
}
