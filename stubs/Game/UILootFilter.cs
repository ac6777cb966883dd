/*
 * Stand-in for the game's loot filter window: pages 0 and 1 list items, page 2 the drops, on a
 * grid of 14 columns of 46-pixel cells. Each method does small real work whose compiled IL holds
 * the sequences the plugin's transpilers search for; the public fields after typeButton3 keep
 * what the last call laid out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIButton : MonoBehaviour
{
}

public class UILootFilter : MonoBehaviour
{
    public int currentType;
    public static bool showAll;
    public bool showDropOnly;
    public ItemProto[] protoArray;
    public int hoveredIndex = -1;
    public Image selImage;
    public Transform filterTrans;
    public RectTransform contentTrans;
    public UIButton typeButton3;
    public HashSet<int> filteredItems = new HashSet<int>();
    public int iconPage;
    public int iconColumns;
    public int iconRows;
    public int materialRows;
    public float materialColumns;

    // The window's parts, which the game's prefab holds.
    public void _OnCreate()
    {
        filterTrans = new GameObject("filter").transform;
        contentTrans = (RectTransform)new GameObject("content").transform;
        selImage = new GameObject("selection").AddComponent<Image>();
        typeButton3 = new GameObject("selected-only").AddComponent<UIButton>();
    }

    // The "selected only" button belongs to the item pages.
    public void _OnUpdate()
    {
        if (currentType < 2)
        {
            typeButton3.gameObject.SetActive(true);
        }
        else
        {
            typeButton3.gameObject.SetActive(false);
        }
    }

    public void OnTypeButtonClick(int type)
    {
        currentType = type;
        RefreshWindow();
    }

    public void RefreshWindow()
    {
        // 14 columns by 7 rows.
        contentTrans.sizeDelta = new Vector2(644f, 322f);
    }

    public void RefreshIcons()
    {
        iconPage = currentType + 1;
        iconColumns = 14;
        iconRows = protoArray.Length / 14;
        if (currentType >= 2)
        {
            // Drops are not picked, so nothing stays hovered.
            hoveredIndex = -1;
        }
    }

    // The cell under a pointer given in cells from the grid's top left.
    public void TestMouseIndex(Vector2 pointer)
    {
        int col = (int)pointer.x;
        int row = (int)pointer.y;
        hoveredIndex = -1;
        if (col >= 0 && col < 14 && row >= 0)
        {
            hoveredIndex = row * 14 + col;
            selImage.rectTransform.anchoredPosition = new Vector2(hoveredIndex % 14 * 46f, hoveredIndex / 14 * -46f);
            selImage.gameObject.SetActive(true);
        }
    }

    // A click on an item page toggles the hovered item in the filter.
    public void OnBoxMouseDown()
    {
        if (currentType >= 2 || hoveredIndex < 0)
        {
            return;
        }
        int id = protoArray[hoveredIndex].ID;
        if (!filteredItems.Remove(id))
        {
            filteredItems.Add(id);
        }
    }

    public void SetMaterialProps()
    {
        int num = protoArray.Length;
        materialRows = num / 8;
        materialColumns = 14f;
        if (currentType >= 2)
        {
            // The drop page has no selection frame.
            selImage.gameObject.SetActive(false);
        }
    }
}
