/*
 * Init requests native ads and builds the island rows once per game from context.Data.islands. It
 * then reparents every stored row into the scroll content, putting an ad row before the row at
 * adsPlacementIndex when an ad is ready. onExit hands only the island rows back to the island
 * storage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The islands of the current game. Rows are built once per game into the island storage, kept on
/// the context and borrowed on each visit; a native ad row goes at adsPlacementIndex when an ad is
/// cached.
/// </summary>
public class IslandListMenu : MenuBehaviour
{
    public static CachedNativeAds nativeAds = new CachedNativeAds("native_island_list");

    public IslandListItem islandListItemPrefab;
    public SponsoredAdsButton adsButtonPrefab;
    public int adsPlacementIndex;

    private ScrollRect scrollRect;
    private List<IslandListItem> islands = new List<IslandListItem>();

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    public override void Init(Dictionary<string, object> args)
    {
        base.Init(args);
        UIController ui = UIController.Instance;
        if (args.ContainsKey("context"))
            ui.CurrentContext = (IGameContext)args["context"];
        IGameContext context = ui.CurrentContext;
        bool msm1 = context == ui.MSM1Context;
        // Requested on every visit; whether this visit shows an ad depends only on HasAd below.
        nativeAds.Load(null);

        if (!(msm1 ? ui.islandsLoadedMSM1 : ui.islandsLoadedMSM2))
        {
            foreach (IslandData island in context.Data.islands)
            {
                IslandListItem item = Instantiate(islandListItemPrefab, ui.islandStorage, false);
                // Earnings are 0 here, so the rows built by this menu hide their earnings text.
                item.Init(island, context, 0);
                context.GetIslandListItems().Add(item);
            }
            if (msm1) ui.islandsLoadedMSM1 = true; else ui.islandsLoadedMSM2 = true;
        }

        int listIndex = 0;
        foreach (IslandListItem item in context.GetIslandListItems())
        {
            // listIndex counts both ad and island rows, so the ad takes that colour slot and later
            // islands shift by one. With adsPlacementIndex 2, the ad gets colour 2 and the third
            // island colour 3. At most one ad appears, and an index past the last island shows
            // none.
            if (listIndex == adsPlacementIndex && nativeAds.HasAd())
            {
                SponsoredAdsButton ad = Instantiate(adsButtonPrefab, scrollRect.content, false);
                ad.SetBackgroundColor(ui.settings.getListColor(listIndex++));
                ad.Init(nativeAds.GetAd());
            }
            item.bg.color = ui.settings.getListColor(listIndex++);
            item.transform.SetParent(scrollRect.content, false);
            islands.Add(item);
        }
    }

    public override float ScrollValue
    {
        get { return scrollRect.content.anchoredPosition.y; }
        set { scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, value); }
    }

    public override void onExit()
    {
        base.onExit();
        foreach (IslandListItem item in islands)
            item.transform.SetParent(UIController.Instance.islandStorage);
    }
}
