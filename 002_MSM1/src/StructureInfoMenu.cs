/*
 * Builds a scrolling info menu for one structure by instantiating panel prefabs and parenting
 * them, in creation order, under the scroll view's content. Init reads the structure and an
 * optional context from its argument dictionary. It then adds panels depending on the context, the
 * structure's type, name, flags and lists. Slider panels get callbacks from this menu, which store
 * the chosen level or island in shared fields and refresh the existing info, description, food and
 * recipe panels with another structure or a level. UpdateColors then stripes the panel backgrounds
 * by their position under the content. Awake must run before Init, since every panel is parented
 * under the scroll rect it caches.
 */
using System.Collections.Generic;
using UnityCommon.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class StructureInfoMenu : MenuBehaviour {

    /// <summary>
    /// Cached in Awake from this same object; Init, UpdateColors and ScrollValue all use its
    /// content transform.
    /// </summary>
    private ScrollRect scrollRect;

    public StructureInfoPanel structureInfoPanelPrefab;

    public StructureDescriptionPanel structureDescriptionPanelPrefab;

    public MonsterInfoLikesPanel likedByPanelPrefab;
    /// <summary>
    /// Structure passed to Init; torch and MSM2 level updates reuse it, while the MSM1 callbacks
    /// swap in other structures looked up by id.
    /// </summary>
    private StructureData structureData;
    public ItemInfoRecipeList itemInfoRecipeListPrefab;

    public StructureUpgradeSliderPanel structureUpgradeSliderPanelPrefab;

    public StructureIslandSliderPanel structureIslandSliderPanelPrefab;

    public BakeryFoodPanel bakeryFoodPanelPrefab;

    public WonderMinePanel wonderMinePanelPrefab;

    public ExtraInfoPanel extraInfoPanelPrefab;

    public MenuPanel torchPanelPrefab;

    private IGameContext context;

    /// <summary>
    /// Panels kept after Init so slider callbacks can refresh them; each stays null when Init does
    /// not create it.
    /// </summary>
    private StructureInfoPanel infoPanel;
    private StructureDescriptionPanel descriptionPanel;
    private StructureUpgradeSliderPanel upgradePanel;
    private StructureIslandSliderPanel islandSlider;
    private BakeryFoodPanel foodPanel;
    private ItemInfoRecipeList recipeList;

    /// <summary>
    /// Islands offered by the torch slider, kept so a chosen island id can be turned into a 1-based
    /// position.
    /// </summary>
    private List<int> torchIslands;

    /// <summary>
    /// Current castle level and island chosen by the sliders; both are combined to look up the
    /// castle structure, and island also decides which info items are hidden.
    /// </summary>
    public int level = 1;
    public int island = 1;

    private void Awake()
    {
        this.scrollRect = GetComponent<ScrollRect>();

        if (this.scrollRect == null)
        {
            Debug.Log("No Scroll Rect?");
        }
    }

    public override void Init(Dictionary<string, object> args)
    {
        base.Init(args);

        // When a context is passed in, it also becomes the shared current context, so panels
        // initialised below with UIController.Instance.CurrentContext see the same one.
        if (args.ContainsKey("context"))
        {
            UIController.Instance.CurrentContext = (IGameContext)args["context"];
            this.context = (IGameContext)args["context"];
        }
        else
        {
            this.context = UIController.Instance.CurrentContext;
        }

        if (args.ContainsKey("tab_id"))
        {
            this.tabId = (int)args["tab_id"];
        }

        // The "structure" argument is required; "context" and "tab_id" are optional, and without
        // context the shared current context is used.
        this.structureData = (StructureData)args["structure"];

        Debug.LogFormat("structure name: {0}, id: {1}", this.structureData.structureName, this.structureData.id);

        // The info panel is created first, so it sits at the top of the list and gets the first
        // background colour.
        this.infoPanel = Instantiate(this.structureInfoPanelPrefab);
        
        this.infoPanel.Init(this.structureData, UIController.Instance.CurrentContext);
        this.infoPanel.transform.SetParent(scrollRect.content, false);

        // isUpgradable is an int flag; only the value 1 adds this level slider, whose callback
        // refreshes panels by level rather than by structure id.
        if (this.structureData.isUpgradable == 1)
        {
            this.upgradePanel = Instantiate(this.structureUpgradeSliderPanelPrefab);
            this.upgradePanel.Init(this.structureData, UIController.Instance.CurrentContext, updateStructureInfoPanelMSM2);
            this.upgradePanel.transform.SetParent(scrollRect.content,false);
        }

        //Building specifc setup

        if (this.context == UIController.Instance.MSM1Context)
        {
            if (string.Equals(this.structureData.structureType, "castle"))
            {
                this.islandSlider = Instantiate(this.structureIslandSliderPanelPrefab);
                // The island ids are passed in this listed order, not sorted.
                this.islandSlider.Init(this.structureData, UIController.Instance.CurrentContext, new List<int> { 1, 2, 3, 4, 5, 7, 8, 6, 11 }, updateCastleIsland);
                this.islandSlider.transform.SetParent(scrollRect.content, false);
            }
            else if (string.Equals(this.structureData.structureType, "torch"))
            {
                this.islandSlider = Instantiate(this.structureIslandSliderPanelPrefab);
                this.torchIslands = new List<int> { 1, 2, 3, 4, 5, 7, 8};
                this.islandSlider.Init(this.structureData, UIController.Instance.CurrentContext, this.torchIslands, updateTorchIsland);
                this.islandSlider.transform.SetParent(scrollRect.content, false);
            }
            else if (this.structureData.structureName.Contains("STARROCKS"))
            {
                this.islandSlider = Instantiate(this.structureIslandSliderPanelPrefab);
                this.islandSlider.Init(this.structureData, UIController.Instance.CurrentContext, new List<int> { 1, 2, 3, 4, 5 }, updateStarRocksIsland);
                this.islandSlider.transform.SetParent(scrollRect.content, false);
            }

            // A nonzero upgradesTo adds a level slider: castles route it through updateCastleLevel
            // so the current island is kept, other structures refresh directly with the id the
            // slider reports.
            if (this.structureData.upgradesTo != 0)
            {
                if (string.Equals(this.structureData.structureType, "castle"))
                {
                    this.upgradePanel = Instantiate(this.structureUpgradeSliderPanelPrefab);
                    this.upgradePanel.Init(this.structureData, UIController.Instance.CurrentContext, updateCastleLevel);
                    this.upgradePanel.transform.SetParent(scrollRect.content, false);
                }
                else { 
                    this.upgradePanel = Instantiate(this.structureUpgradeSliderPanelPrefab);
                    this.upgradePanel.Init(this.structureData, UIController.Instance.CurrentContext, updateStructureInfoPanelMSM1);
                    this.upgradePanel.transform.SetParent(scrollRect.content, false);
                }
            }
        }

        //Description panel
        if (this.structureData.description != null)
        {
            this.descriptionPanel = Instantiate(this.structureDescriptionPanelPrefab);
            this.descriptionPanel.Init(this.structureData, UIController.Instance.CurrentContext);
            this.descriptionPanel.transform.SetParent(scrollRect.content, false);
        }

        //Bakery
        if (this.structureData.structureType.Equals("bakery") && this.structureData.bakeryExtraInfo != null && this.structureData.bakeryExtraInfo.Count > 0)
        {
            this.foodPanel = Instantiate(this.bakeryFoodPanelPrefab);
            this.foodPanel.Init(this.structureData);
            this.foodPanel.transform.SetParent(scrollRect.content, false);
        }

        //MSM2 Wonder Mine mini game
        if (this.context == UIController.Instance.MSM2Context && this.structureData.id == 376) //376 starting structure for wonder mine
        {
            WonderMinePanel wonderMinePanel = Instantiate(this.wonderMinePanelPrefab);
            wonderMinePanel.Init(this.context);
            wonderMinePanel.transform.SetParent(scrollRect.content, false);
        }

        // Walks every extra known to the context and adds a panel for each whose id is in the
        // structure's extras list, so these panels follow the context's order.
        foreach (ExtraData extra in this.context.Data.extras)
        {
            if (this.structureData.extras.Contains(extra.id))
            {
                ExtraInfoPanel extraPanel = Instantiate(extraInfoPanelPrefab);
                extraPanel.Init(extra, this.context);
                extraPanel.transform.SetParent(scrollRect.content, false);
            }
        }

        if (this.structureData.structureType.Equals("torch"))
        {
            // Only instantiated and parented; this panel gets no Init call.
            var panel = Instantiate(this.torchPanelPrefab);
            panel.transform.SetParent(scrollRect.content, false);
        }
        //Liked By
        if (this.structureData.likedBy.Count > 0)
        {
            MonsterInfoLikesPanel likesPanel = Instantiate(this.likedByPanelPrefab);
            likesPanel.Init(SOLVEDEXLocalization.Instance.getString("HEADING_LIKED_BY"), this.structureData.likedBy);
            likesPanel.transform.SetParent(scrollRect.content, false);
        }

        //Recipe List
        if (this.structureData.recipes.Count > 0 && this.structureData.showRecipes)
        {
            Debug.Log("Loading Recipes!");
            this.recipeList = Instantiate(itemInfoRecipeListPrefab);
            this.recipeList.Init(this.structureData, UIController.Instance.CurrentContext);
            this.recipeList.transform.SetParent(scrollRect.content,false);
        } else
        {
            Debug.Log("No recipes found!");
        }

        // Runs last so that every panel added above is coloured.
        UpdateColors();
    }

    /// <summary>
    /// Colours each active panel found under the content by its index in the
    /// GetComponentsInChildren result; inactive panels are skipped but still use up an index, so
    /// later panels keep the colour of their position.
    /// </summary>
    private void UpdateColors()
    {
        MenuPanel[] panels = scrollRect.content.GetComponentsInChildren<MenuPanel>();
        for(int i = 0; i < panels.Length; i++)
        {
            if (panels[i].gameObject.activeSelf)
            {
                panels[i].SetBackgroundColor(UIController.Instance.settings.getListColor(i));
            }
        }
    }

    /// <summary>
    /// Looks the id up in the context data and re-feeds it to the info and description panels; the
    /// food panel is destroyed and recreated instead of updated, which places the new one at the
    /// end of the content.
    /// </summary>
    public void updateStructureInfoPanelMSM1(int structureId)
    {
        if (this.infoPanel != null)
        {
            this.infoPanel.update(this.context.Data.GetStructure(structureId), UIController.Instance.CurrentContext);
        }

        if (this.descriptionPanel != null)
        {
            this.descriptionPanel.Init(this.context.Data.GetStructure(structureId), UIController.Instance.CurrentContext);
        }
        
        if(this.foodPanel != null)
        {
            Destroy(this.foodPanel.gameObject);

            this.foodPanel = Instantiate(this.bakeryFoodPanelPrefab);
            this.foodPanel.Init(this.context.Data.GetStructure(structureId));
            this.foodPanel.transform.SetParent(scrollRect.content, false);
        }

        //Castles don't give off resources building castles directely
        if (this.island == 6 || this.island == 11)
        {
            this.infoPanel.DeactivateInfoItem("LABEL_COST");
            this.infoPanel.DeactivateInfoItem("LABEL_XP");
            this.infoPanel.DeactivateInfoItem("LABEL_AVAILABILITY");
        }
        else
        {
            this.infoPanel.ActivateInfoItem("LABEL_COST");
            this.infoPanel.ActivateInfoItem("LABEL_XP");
            this.infoPanel.ActivateInfoItem("LABEL_AVAILABILITY");
        }

    }

    /// <summary>
    /// Stores the level and combines it with the current island to get the castle id from the
    /// context.
    /// </summary>
    public void updateCastleLevel(int lvl)
    {
        this.level = lvl;
        updateStructureInfoPanelMSM1(this.context.GetCastle(this.island, this.level));
    }

    /// <summary>
    /// Stores the island, refreshes with the castle for this island and the current level, then
    /// reapplies the stripe colours, which updateCastleLevel does not do.
    /// </summary>
    public void updateCastleIsland(int islandId)
    {
        this.island = islandId;
        updateStructureInfoPanelMSM1(this.context.GetCastle(this.island, this.level));
        this.UpdateColors();
    }

    public void updateTorchIsland(int islandId)
    {
        this.island = islandId;
        // The slider position, not the island id, is passed on as a 1-based value: for island 7
        // IndexOf gives 5 and the info panel gets 6. An id missing from torchIslands leaves the
        // panel unchanged.
        int islandIndex = this.torchIslands.IndexOf(islandId);
        if(islandIndex != -1 )
        {
            this.infoPanel.update(this.structureData, islandIndex+1, UIController.Instance.CurrentContext);
        }
    }

    public void updateStarRocksIsland(int islandId)
    {
        this.island = islandId;

        int starrockStructId;
        // Islands 1 to 5 map to structure ids 295 to 299 in order; any other island falls back to
        // 295.
        switch (islandId)
        {
            case 1:
                starrockStructId = 295;
                break;
            case 2:
                starrockStructId = 296;
                break;
            case 3:
                starrockStructId = 297;
                break;
            case 4:
                starrockStructId = 298;
                break;
            case 5:
                starrockStructId = 299;
                break;
            default:
                starrockStructId = 295;
                break;
        }

        updateStructureInfoPanelMSM1(starrockStructId);
    }

    /// <summary>
    /// Callback for the isUpgradable slider: the structure stays the same and only the level
    /// changes in the info panel and, if present, the recipe list.
    /// </summary>
    public void updateStructureInfoPanelMSM2(int level)
    {
        this.infoPanel.update(this.structureData, level, UIController.Instance.CurrentContext);

        if(this.recipeList != null)
        {
            this.recipeList.update(this.structureData, level, UIController.Instance.CurrentContext);
        }
    }

    public override void onExit()
    {
        base.onExit();

        // Repeats the condition under which Init created recipeList, so the call runs only when
        // that list was created.
        if (this.structureData.recipes.Count > 0 && this.structureData.showRecipes)
        {
            this.recipeList.OnExit();
        }
    }

    /// <summary>
    /// Vertical scroll position, read and written as the content's anchored y while keeping its x.
    /// </summary>
    public override float ScrollValue
    {
        get { return this.scrollRect.content.anchoredPosition.y; }
        set { this.scrollRect.content.anchoredPosition = new Vector2(this.scrollRect.content.anchoredPosition.x, value); }
    }

}
