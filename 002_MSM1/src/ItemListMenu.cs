/*
 * Shows the game's non-ignored items as rows in a scroll view, building the row objects only on
 * the first load and reusing them afterwards. Init adopts a passed context, then LoadItems either
 * instantiates rows into shared storage and records them on the context, or collects the rows
 * already there. UpdateList then sorts the rows by displayed name, colours them by position and
 * moves them into the scroll content. On exit the rows go back to storage so a later instance can
 * take them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityCommon.Singleton;

public class ItemListMenu : MenuBehaviour
{
    private ScrollRect scrollRect;
    public ItemListItem itemListItemPrefab;
    private List<ItemListItem> items = new List<ItemListItem>();
    private class ItemListItemComparer : IComparer<ItemListItem>
    {
        public int Compare(ItemListItem i1, ItemListItem i2)
        {
            // Orders rows by the text of their displayed name, using the current culture's
            // comparison.
            return String.Compare(i1.itemName.text, i2.itemName.text);
        }
    }
    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }
    public override void Init(Dictionary<string, System.Object> args)
    {
        base.Init(args);
        if (args.ContainsKey("context"))
        {
            UIController.Instance.CurrentContext = (IGameContext)args["context"];
        }
        StartCoroutine(LoadItems(UIController.Instance.CurrentContext));
    }
    private void UpdateList()
    {
        items.Sort(new ItemListItemComparer());
        int i = 0;
        foreach (ItemListItem item in items)
        {
            // The colour index is the row's position after sorting, so colours follow the
            // displayed order, not the load order.
            item.bg.color = UIController.Instance.settings.getListColor(i++);
            // Passing false keeps the row's local layout values; SetAsLastSibling then makes the
            // sibling order match the sorted order.
            item.transform.SetParent(scrollRect.content, false);
            item.transform.SetAsLastSibling();
        }
    }
    IEnumerator LoadItems(IGameContext context)
    {
        // The flag lives on UIController rather than the context, so rows are built only once in
        // total; later loads reuse the rows stored on whichever context is passed.
        if (!UIController.Instance.itemsLoaded)
        {
            foreach (ItemData data in context.Data.items)
            {
                if (data.ignore)
                {
                    continue;
                }
                GameObject itemListItem = Instantiate(itemListItemPrefab.gameObject, UIController.Instance.itemStorage, false);
                ItemListItem item = itemListItem.GetComponent<ItemListItem>();
                item.Init(data, context);
                items.Add(item);
                context.GetItemListItems().Add(item);
            }
            UIController.Instance.itemsLoaded = true;
        }
        else
        {
            foreach (var item in context.GetItemListItems())
            {
                items.Add(item);
            }
        }
        UpdateList();
        yield return null;
    }
    private void onItemSelected(int itemId)
    {
        IGameContext context = UIController.Instance.CurrentContext;
        ItemData item = context.Data.GetItem(itemId);
        UIController.Instance.PushMenu("ItemInfoMenu", new Dictionary<string, object> { { "item", item }, { "context", context } });
    }
    public override bool HasFilter()
    {
        return false;
    }
    public override float ScrollValue{
        get => scrollRect.content.anchoredPosition.y;
        set => scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, value);
    }
    public override void onEnter() {
        base.onEnter();
    }
    public override void onExit() {
        base.onExit();
        foreach (ItemListItem item in items)
        {
            item.transform.SetParent(UIController.Instance.itemStorage);
        }
    }
    public void OnScroll(Vector2 val)
    {
    }
}
