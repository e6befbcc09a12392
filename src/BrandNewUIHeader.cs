/*
 * Header strip of the tabbed menu. Init creates one selector from a prefab for each tab, in list
 * order. On each tab change it highlights the matching selector and shows the names of the
 * previous, current and next tabs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class BrandNewUIHeader : MonoBehaviour
{
    [SerializeField]
    private Text _previewTabTitle;

    [SerializeField]
    private Text _currentTabTitle;

    [SerializeField]
    private Text _nextTabTitle;

    [SerializeField]
    private Transform _tabsContainer;

    [SerializeField]
    private GameObject _tabSelectorPrefab;

    private List<TabSelector> _tabSelectors = new List<TabSelector>();

    public void OnTabChanged(TabChangedArgs args)
    {
        // Tabs are matched by TabType.ID rather than by reference.
        TabSelector tabSelector = _tabSelectors.FirstOrDefault(s => s.TabType.ID == args.CurrentTab.TabType.ID);
        // An unknown tab leaves both the highlight and the three titles as they were.
        if (tabSelector == null) return;

        // Clears every highlight first, so exactly one selector stays lit.
        foreach (TabSelector selector in _tabSelectors)
        {
            selector.SetActive(false);
        }

        tabSelector.SetActive(true);

        _previewTabTitle.text = args.PreviousTab.Name;
        _currentTabTitle.text = args.CurrentTab.Name;
        _nextTabTitle.text = args.NextTab.Name;
    }

    public void Init(List<ITabController> tabs)
    {
        foreach (var tab in tabs)
        {
            GameObject selectorGO = Instantiate(_tabSelectorPrefab, _tabsContainer);
            TabSelector selector = selectorGO.GetComponent<TabSelector>();
            selector.Init(tab.TabType);
            _tabSelectors.Add(selector);
        }
    }
}
