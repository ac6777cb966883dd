/*
 * The loot filter window with CommonAPI tabs, through the game stand-in's window as the content
 * mod and the plugin patched it.
 */
using System.Collections.Generic;
using System.Linq;
using CommonAPI.Systems;
using UnityEngine;
using Xunit;

[Collection(nameof(Started))]
public class LootFilterTests
{
    /// <summary>
    /// These are registered once, when the class is initialised; TabSystem numbers tabs after the
    /// game's pages 0 to 2, so they get 3 and 4 if nothing else registered first.
    /// </summary>
    static readonly int[] TabIndexes = { TabSystem.RegisterTab(new TabData("Tab 3", "icons/3")), TabSystem.RegisterTab(new TabData("Tab 4", "icons/4")) };

    static UILootFilter Window()
    {
        UILootFilter filter = new GameObject("loot-filter").AddComponent<UILootFilter>();
        // _OnCreate builds the window's parts, and the patched postfix then adds one button for
        // each registered tab to UILootFilterPatches._tabs.
        filter._OnCreate();
        return filter;
    }

    [Fact]
    public void CreateMakesAButtonForEachTab()
    {
        Assert.Equal(new[] { 3, 4 }, TabIndexes);
        UILootFilter filter = Window();
        List<UITabButton> tabs = ProjectGenesis.Patches.UILootFilterPatches._tabs;
        // The tab buttons sit 70 pixels apart in a row at y -72: the first at 156 and the second
        // at 226.
        Assert.Equal(new[] { (156f, -72f), (226f, -72f) }, tabs.Select(tab => ((RectTransform)tab.transform).anchoredPosition).Select(at => (at.x, at.y)));
        Assert.All(tabs, tab => Assert.Same(filter.filterTrans, tab.transform.parent));
        foreach (UITabButton tab in tabs)
        {
            // Each button's callback switches the window to that button's tab index.
            tab.onTabClicked(tab.tabIndex);
            Assert.Equal(tab.tabIndex, filter.currentType);
        }
        // The selected-only button moves one more 70-pixel step past the last tab: 226 + 70 = 296.
        Assert.Equal(296f, filter.typeButton3.transform.localPosition.x);
    }

    [Fact]
    public void TabClickSetsShowAllForTheDropTab()
    {
        UILootFilter filter = Window();
        filter.OnTypeButtonClick(2);
        Assert.True(UILootFilter.showAll);
        filter.OnTypeButtonClick(3);
        Assert.False(UILootFilter.showAll);
    }

    [Fact]
    public void RefreshWindowSizesContentAndShowsTabs()
    {
        UILootFilter filter = Window();
        filter.currentType = 2;
        filter.showDropOnly = true;
        filter.RefreshWindow();
        Assert.Equal((644f, 414f), (filter.contentTrans.sizeDelta.x, filter.contentTrans.sizeDelta.y));
        Assert.All(ProjectGenesis.Patches.UILootFilterPatches._tabs, tab => Assert.False(tab.gameObject.activeSelf));
        filter.currentType = 0;
        filter.showDropOnly = false;
        filter.RefreshWindow();
        Assert.Equal((782f, 322f), (filter.contentTrans.sizeDelta.x, filter.contentTrans.sizeDelta.y));
        Assert.All(ProjectGenesis.Patches.UILootFilterPatches._tabs, tab => Assert.True(tab.gameObject.activeSelf));
    }

    [Fact]
    public void GridHas14ColumnsOnTheDropTabAnd17Elsewhere()
    {
        UILootFilter filter = Window();
        filter.protoArray = new ItemProto[119];
        foreach ((int type, int columns) in new[] { (2, 14), (0, 17) })
        {
            filter.currentType = type;
            filter.RefreshIcons();
            // The 119 protos fill 119 / 14 = 8 rows on the drop page and 119 / 17 = 7 rows on the
            // item pages.
            Assert.Equal((columns, 119 / columns), (filter.iconColumns, filter.iconRows));
            filter.TestMouseIndex(new Vector2(3.5f, 1.5f));
            Assert.Equal(columns + 3, filter.hoveredIndex);
            Assert.Equal((3 * 46f, -46f), (filter.selImage.rectTransform.anchoredPosition.x, filter.selImage.rectTransform.anchoredPosition.y));
            filter.SetMaterialProps();
            Assert.Equal((119 / 7, columns), (filter.materialRows, filter.materialColumns));
        }
    }

    [Fact]
    public void TabsAbove2TakeTheItemPagePath()
    {
        UILootFilter filter = Window();
        filter.currentType = 3;
        filter.protoArray = new[] { new ItemProto { ID = 1001 } };
        filter.hoveredIndex = 0;
        filter.typeButton3.gameObject.SetActive(false);
        filter._OnUpdate();
        filter.OnBoxMouseDown();
        filter.SetMaterialProps();
        filter.RefreshIcons();
        Assert.True(filter.typeButton3.gameObject.activeSelf);
        Assert.Contains(1001, filter.filteredItems);
        Assert.True(filter.selImage.gameObject.activeSelf);
        Assert.Equal(0, filter.hoveredIndex);
        foreach ((int type, int page) in new[] { (0, 1), (1, 2), (2, 2), (5, 5) })
        {
            filter.currentType = type;
            filter.RefreshIcons();
            Assert.Equal(page, filter.iconPage);
        }
    }

    [Fact]
    public void HoverPastTheLastItemIsReset()
    {
        UILootFilter filter = Window();
        filter.protoArray = new ItemProto[20];
        // With 17 columns on page 0, pointer (3, 1) gives 1 × 17 + 3 = 20, past the last of the 20
        // items, so the hover and the frame are cleared; with 14 columns the index would be 17,
        // which is in range.
        filter.TestMouseIndex(new Vector2(3f, 1f));
        Assert.Equal(-1, filter.hoveredIndex);
        Assert.False(filter.selImage.gameObject.activeSelf);
    }
}
