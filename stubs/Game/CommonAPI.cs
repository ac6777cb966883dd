/*
 * Small working replacement for the CommonAPI library's tab system: it keeps the tabs registered
 * through it, numbering them after the game's own pages, and gives the tab button prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CommonAPI.Systems
{
    public class TabData
    {
        public string tabName;
        public string tabIconPath;
        public int tabIndex;

        public TabData(string tabName, string tabIconPath)
        {
            this.tabName = tabName;
            this.tabIconPath = tabIconPath;
        }
    }

    public static class TabSystem
    {
        // The game's own pages take indexes 0 to 2.
        const int FirstTabIndex = 3;

        static readonly List<TabData> tabs = new List<TabData>();

        public static int RegisterTab(TabData tab)
        {
            tab.tabIndex = FirstTabIndex + tabs.Count;
            tabs.Add(tab);
            return tab.tabIndex;
        }

        public static TabData[] GetAllTabs() => tabs.ToArray();

        public static GameObject GetTabPrefab()
        {
            GameObject prefab = new GameObject("tab-button");
            prefab.AddComponent<UITabButton>();
            return prefab;
        }
    }

    public class UITabButton : MonoBehaviour
    {
        public Sprite icon;
        public string tabName;
        public int tabIndex;
        public Action<int> onTabClicked;

        public void Init(Sprite newIcon, string newTabName, int newTabIndex, Action<int> newOnTabClicked)
        {
            icon = newIcon;
            tabName = newTabName;
            tabIndex = newTabIndex;
            onTabClicked = newOnTabClicked;
        }
    }
}
