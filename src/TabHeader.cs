using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Row of tab labels for a TabSwitcher: one TabHeaderItem per tab, marking the current one;
/// selecting a label switches to its tab.
/// </summary>
public class TabHeader : MonoBehaviour
{
    [SerializeField]
    private TabHeaderItem itemPrefab;
    [SerializeField]
    private Transform itemsContainer;

    private TabSwitcher tabSwitcher;
    private List<TabHeaderItem> items = new List<TabHeaderItem>();

    public void Init(TabSwitcher tabSwitcher)
    {
        this.tabSwitcher = tabSwitcher;
        foreach (ITabController tab in tabSwitcher.Tabs)
        {
            TabHeaderItem item = Instantiate(itemPrefab, itemsContainer, false);
            item.Init(tab);
            item.TabSelected += tabSwitcher.SelectTab;
            items.Add(item);
        }

        tabSwitcher.TabChanged += TabSwitcher_TabChanged;
        // The switcher has already picked its first tab.
        SetActiveTab(tabSwitcher.CurrentTab.TabType);
    }

    private void OnDestroy()
    {
        if (tabSwitcher != null)
        {
            tabSwitcher.TabChanged -= TabSwitcher_TabChanged;
        }
    }

    private void TabSwitcher_TabChanged(TabChangedArgs args)
    {
        SetActiveTab(args.CurrentTab.TabType);
    }

    private void SetActiveTab(TabType type)
    {
        foreach (TabHeaderItem item in items)
        {
            item.OnTabActive(type);
        }
    }
}
