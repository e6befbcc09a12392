/*
 * Root window for the tabbed menu that contains the shelter, workshop, equipment and map tabs. On
 * Start it collects every tab controller under it, hands the same list to the header and the tab
 * switcher, then hides itself. Open and Close toggle the window together with a blur effect on the
 * main camera. The IsOpen flag makes repeated calls to either method do nothing. The header
 * follows tab changes only while this object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

public class BrandNewUI : MonoBehaviour
{
    public static readonly TabType Shelter = new TabType("Shelter");
    public static readonly TabType Workshop = new TabType("Workshop");
    public static readonly TabType Equipment = new TabType("Equipment");
    public static readonly TabType Map = new TabType("Map");

    public bool IsOpen { get; private set; }

    [SerializeField]
    private BrandNewUIHeader _header;

    [SerializeField]
    private TabSwitcher _tabSwitcher;

    private Camera _mainCamera;

    public TabSwitcher TabSwitcher => _tabSwitcher;

    private void Start()
    {
        _mainCamera = Camera.main;

        List<ITabController> tabs = new List<ITabController>();
        // Passing true also collects tabs on inactive children, so tabs that start hidden still
        // get a header selector.
        GetComponentsInChildren(true, tabs);

        _header.Init(tabs);
        _tabSwitcher.Init(tabs);
        gameObject.SetActive(false);
    }

    public void Open(TabType tabType)
    {
        if (IsOpen) return;
        
        // The window is activated before SelectTab so that OnEnable has already subscribed the
        // header when the switcher raises TabChanged.
        gameObject.SetActive(true);
        _tabSwitcher.SelectTab(tabType);
        // Blurs the scene behind the menu. This assumes the main camera has a BlurOptimized
        // component.
        _mainCamera.GetComponent<BlurOptimized>().enabled = true;
        IsOpen = true;
    }

    public void Close()
    {
        if (!IsOpen) return;

        gameObject.SetActive(false);
        _mainCamera.GetComponent<BlurOptimized>().enabled = false;
        IsOpen = false;
    }

    private void OnEnable()
    {
        _tabSwitcher.TabChanged += _header.OnTabChanged;
    }

    private void OnDisable()
    {
        _tabSwitcher.TabChanged -= _header.OnTabChanged;
    }
}
