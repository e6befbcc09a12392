/*
 * Cycles through a list of tab controllers. SelectTab activates the controller matching a tab
 * type's ID, deactivates the rest, and recomputes the neighbours with wrap-around. It then raises
 * TabChanged with the previous, current and next tabs. SelectPreviousTab and SelectNextTab reuse
 * those stored neighbours, so Init must have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TabChangedArgs
{
    public readonly ITabController PreviousTab;
    public readonly ITabController CurrentTab;
    public readonly ITabController NextTab;

    public TabChangedArgs(ITabController prev, ITabController curr, ITabController next)
    {
        PreviousTab = prev;
        CurrentTab = curr;
        NextTab = next;
    }
}

public class TabSwitcher : MonoBehaviour
{
    public List<ITabController> Tabs { get; private set; }

    /// <summary>
    /// The empty default delegate lets Invoke run when nothing is subscribed.
    /// </summary>
    public event Action<TabChangedArgs> TabChanged = delegate { };
    public ITabController CurrentTab { get; private set; }

    private int _prevIndex;
    private int _currIndex;
    private int _nextIndex;

    public void Init(List<ITabController> tabs)
    {
        Tabs = tabs;

        SelectTab(Tabs.FirstOrDefault().TabType);
    }

    public void SelectPreviousTab()
    {
        SelectTab(Tabs[_prevIndex].TabType);
    }

    public void SelectNextTab()
    {
        SelectTab(Tabs[_nextIndex].TabType);
    }

    public void SelectTab(TabType tabType)
    {
        if (tabType == null) return;

        var ct = Tabs.FirstOrDefault(t => tabType.ID == t.TabType.ID);

        if (ct == null) return;

        CurrentTab = ct;

        foreach (var tab in Tabs)
        {
            tab.SetActive(false);
        }

        CurrentTab.SetActive(true);

        _currIndex = Tabs.IndexOf(CurrentTab);
        // With 3 tabs and index 0, previous is 2 and next is 1; with a single tab, all three
        // indices are 0.
        _prevIndex = _currIndex - 1 >= 0 ? _currIndex - 1 : Tabs.Count - 1;
        _nextIndex = _currIndex + 1 < Tabs.Count ? _currIndex + 1 : 0;

        var prev = Tabs[_prevIndex];
        var next= Tabs[_nextIndex];
        var newEvent = new TabChangedArgs(prev, CurrentTab, next);
        TabChanged.Invoke(newEvent);
    }
}
