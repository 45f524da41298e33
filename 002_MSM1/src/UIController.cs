/*
 * Runs app startup and menu navigation as a singleton MonoBehaviour. The Start coroutine goes
 * through a fixed sequence: load save data, wait for GDPR consent, resolve and download DLC, set
 * up metrics and ads, load shared data, copy databases to persistent storage, build monster and
 * recipe list items, then pick the current game context and reveal the main UI. Only one menu
 * exists at a time. PushMenu stores the outgoing menu's CreateInfo on menuStack and destroys that
 * menu. PopMenu rebuilds the previous menu from its saved name and args. Escape in Update pops a
 * menu, or quits when there is no history.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DLC;
using metrics;
using UnityCommon.Singleton;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIController : SingletonBehaviour<UIController>
{
    public AllDataRef allDataRef;
    public UISettings settings;
    /// <summary>
    /// Backing field for CurrentContext; it stays null until Start picks a context near the end of
    /// loading.
    /// </summary>
    private IGameContext _currentContext;

    public IGameContext MSM1Context { get; private set; }
    public IGameContext MSM2Context { get; private set; }

    public IGameContext CurrentContext
    {
        get { return _currentContext; }
        set
        {
            // Assigning the context that is already current does nothing, so ContextSwitched fires
            // only on an actual change.
            if (_currentContext != value)
            {
                _currentContext = value;
                if (ContextSwitched != null)
                    ContextSwitched();
            }
        }
    }
    public event System.Action ContextSwitched;
    public event System.Action MenuSwitched;
    /// <summary>
    /// Raised from OnTouchBlockerTouched; this class does not subscribe to it.
    /// </summary>
    public event System.Action TouchBlockerTouched;
    /// <summary>
    /// GetMenuPrefab searches these by GameObject name, so every menuId passed to PushMenu must
    /// match a prefab name exactly.
    /// </summary>
    public MenuBehaviour[] menuPrefabs;
    public ContentNavigator navigator;
    public Transform contentRoot;
    public TabMenu tabMenu;

    public TitleScreen titleScreen;
    public DLCErrorPopup errorPopup;
    public GDPRMenu gdprMenu;

    public MonsterAnimController[] animControllers;
    /// <summary>
    /// Back history below CurrentMenu, newest last. The open menu is not on the stack, so
    /// HistoryLength counts only the menus PopMenu can return to.
    /// </summary>
    private List<MenuBehaviour.CreateInfo> menuStack = new List<MenuBehaviour.CreateInfo>();

    public Image panelImage;
    public GameObject loadingWheelPrefab;
    public GameObject ContentTouchBlocker;

    /// <summary>
    /// Set in Start from PlayerPrefs or by GetDlcURL. Start waits until it is non-empty, so a
    /// failed lookup with no cached URL holds startup until a retry through onGetDlcURL succeeds.
    /// </summary>
    public string DlcUrl = null;
    public int DlcRevision = 0;
    /// <summary>
    /// Set true only when the revision and URL come from PlayerPrefs in Start.
    /// </summary>
    public bool DlcCached = false;

    public Sprite[] starCharts;
    public MonsterListItem monsterListItemPrefab;
    public StructureListItem structureListItemPrefab;
    public ItemListItem itemListItemPrefab;
    public RecipeListItem recipeListItemPrefab;
    public CurrencyListItem currencyListItemPrefab;
    /// <summary>
    /// Parents for the created list items. Start puts the monsters of both contexts under storage
    /// and the recipes under recipeStorage.
    /// </summary>
    public RectTransform storage, structureStorage, recipeStorage, itemStorage, islandStorage, currencyStorage;
    public bool monstersLoadedMSM1 = false;
    public bool monstersLoadedMSM2 = false;
    public bool islandsLoadedMSM1 = false;
    public bool islandsLoadedMSM2 = false;
    public bool structuresLoadedMSM1 = false;
    public bool decorationsLoadedMSM1 = false;
    public bool obstaclesLoadedMSM1 = false;
    public bool currenciesLoadedMSM1 = false;
    public bool structuresLoadedMSM2 = false;
    public bool decorationsLoadedMSM2 = false;
    public bool obstaclesLoadedMSM2 = false;
    public bool currenciesLoadedMSM2 = false;
    public bool itemsLoaded = false;

    public int HistoryLength { get { return menuStack.Count; } }

    public MenuBehaviour CurrentMenu { get; set; }
    /// <summary>
    /// Falls back to tab 0 while no menu is open, for example during startup.
    /// </summary>
    public int CurrentMenuTabId
    {
        get { return CurrentMenu == null ? 0 : CurrentMenu.tabId; }
    }

    public enum currencyType
    {
        COINS,
        DIAMONDS,
        KEYS,
        ETHEREAL,
        STARPOWER,
        XP,
        RELICS,
        NONE
    }

    /// <summary>
    /// Start returns IEnumerator, so Unity runs it as a coroutine. Each yield gives up the frame,
    /// which keeps the title screen spinner and status text updating while loading proceeds.
    /// </summary>
    IEnumerator Start()
    {
        Debug.Log("hideing button!");
        titleScreen.gameObject.SetActive(true);
        titleScreen.continueButton.gameObject.SetActive(false);
        titleScreen.continueScreenButton.gameObject.SetActive(false);
        titleScreen.loadingSpinner.SetActive(true);
        // Sends lookup-manager progress to the title screen. The handler is removed again once
        // loading is done.
        GlobalLookupManager.OnStatusUpdate += DoStatusUpdate;


        // Save data must be loaded here because the consent check below reads
        // SaveDataManager.Data.
        SaveDataManager.Init();
        SaveDataManager.Load();

        // Holds all further startup until the user agrees, including DLC, metrics and ad calls. If
        // the GDPR menu is not active in the hierarchy, it is turned on again.
        while (!SaveDataManager.Data.gdprAgree)
        {
            if (!gdprMenu.gameObject.activeInHierarchy)
            {
                gdprMenu.gameObject.SetActive(true);
            }
            yield return null;
        }

        DoStatusUpdate("STATUS_DLC_STARTUP");
        yield return StartCoroutine(GlobalLookupManager.Instance.Startup());
        DoStatusUpdate("STATUS_DLC_UPDATE");

        DlcUrl = null;
        // A stored revision of 0 means nothing was recorded. In that case the build's
        // ClientVersion.Revision is used and DlcUrl stays null until GetDlcURL fills it. With a
        // cached URL, startup can continue even if the request below fails.
        if (PlayerPrefs.GetInt("lastDlcRevision", 0) != 0)
        {
            DlcRevision = PlayerPrefs.GetInt("lastDlcRevision");
            DlcUrl = PlayerPrefs.GetString("lastDlcUrl", null);
            DlcCached = true;
        }
        else
        {
            DlcRevision = ClientVersion.Revision;
        }
        yield return StartCoroutine(GetDlcURL());

        // If GetDlcURL found no URL it showed an error popup. This loop waits for a retry through
        // onGetDlcURL to set DlcUrl.
        while (string.IsNullOrEmpty(DlcUrl))
        {
            yield return null;
        }

        yield return StartCoroutine(DownloadDLC());

        // Waits here until the lookup manager reports no DLC error; a retry through onDownloadDLC
        // can clear it.
        while (GlobalLookupManager.Instance.error != GlobalLookupManager.DLCError.None)
        {
            yield return null;
        }

        SOLVEDEXMetrics.SetUserConsent(true);
        MetricsManager.LoadSessionData();

		SOLVEDEXTenjin.GiveDataTrackingConsent(true);
		SOLVEDEXTenjin.Init();

        AdManager.Instance.LoadLocalAdData();
        AdDataRequester.giveDataTrackingConsent(true);
        AdDataRequester.requestMediationData();
        // Native ads are loaded only after the mediation request has finished.
        while (AdDataRequester.RequestingMediation)
        {
            yield return null;
        }

		MonsterListMenu.nativeAds.Load(null);
		IslandListMenu.nativeAds.Load(null);
        // Both ad loads start before either is yielded, so they can run at the same time.
        yield return MonsterListMenu.nativeAds;
        yield return IslandListMenu.nativeAds;

        yield return StartCoroutine(AllData.Load(allDataRef));
        Debug.Log("AllData is Loaded.");
        DoStatusUpdate("AllData is Loaded.");

        yield return null;

        DoStatusUpdate("STATUS_INIT_GAME");
        Debug.Log("Startup Complete");
        
		// The bundled databases are copied to persistent storage before the contexts are created
		// below.
		yield return StartCoroutine(Helpers.CopyDBToPersistentData(MSM1.GameContext.DatabaseName,MSM1.GameContext.DatabasePath));
        yield return StartCoroutine(Helpers.CopyDBToPersistentData(MSM2.GameContext.DatabaseName,MSM2.GameContext.DatabasePath));
        yield return StartCoroutine(Helpers.CopyDBToPersistentData(MSM1.GameContext.GuideDatabaseName, MSM1.GameContext.GuideDatabasePath));

        Debug.Log("Loading MSM1 Monsters.");
        DoStatusUpdate("LOAD_MONSTERS_MSM1");
        MSM1Context = new MSM1.GameContext();
        // Monsters from both games go under the same storage parent. Each context keeps its own
        // list through GetMonsterListItems.
        yield return LoadMonsters(MSM1Context, storage);

        Debug.Log("LOAD_MONSTERS_MSM2");
        DoStatusUpdate("LOAD_MONSTERS_MSM2");
        MSM2Context = new MSM2.GameContext();
        yield return LoadMonsters(MSM2Context, storage);

        Debug.Log("Load recipes");
        DoStatusUpdate("LOAD_RECIPES");
        // Recipes are built for the MSM2 context only.
        yield return LoadRecipes(MSM2Context, recipeStorage);

        Debug.Log("Loaded!");
        DoStatusUpdate("Loaded!");

        // Any saved value other than "msm1", including none, selects MSM2. This first assignment
        // fires ContextSwitched.
        if(SaveDataManager.Data.lastContext == "msm1")
        {
            CurrentContext = MSM1Context;
            MetricsManager.SelectedGame = "msm1";
        } 
        else
        {
            CurrentContext = MSM2Context;
            MetricsManager.SelectedGame = "msm2";
        }

        GlobalLookupManager.OnStatusUpdate -= DoStatusUpdate;

        titleScreen.loadingSpinner.SetActive(false);
        titleScreen.loadingStatus.gameObject.SetActive(false);
        titleScreen.officialGuideText.gameObject.SetActive(false);
        titleScreen.privacyPolicyButton.gameObject.SetActive(false);
        titleScreen.logo.SetActive(false);
        // Loading is done: the title elements are hidden and the panel, navigator, content root
        // and tab bar are shown.
        panelImage.enabled = true;

        navigator.gameObject.SetActive(true);
        contentRoot.gameObject.SetActive(true);
        tabMenu.gameObject.SetActive(true);

        titleScreen.NextScreen();
        // Deep links are set up last, once both contexts and the menu UI exist.
        DeeplinkHandler.Init();
    }

    void Update()
    {
        // On Android the back button arrives as Escape. With no history it quits the app;
        // otherwise it pops one menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (menuStack.Count == 0)
            {
                Application.Quit();
            }
            else
            {
                PopMenu();
            }
        }
    }

    /// <summary>
    /// Asks for the DLC location. If a result comes back, it overwrites DlcUrl and DlcRevision and
    /// saves both to PlayerPrefs, so the next launch starts from the cache.
    /// </summary>
    IEnumerator GetDlcURL()
    {
        DLCRequest.LambdaDLCRequest dlc_request = new DLCRequest.LambdaDLCRequest(15, Application.version, false);
        yield return dlc_request.MakeRequest();

        if (dlc_request.getResult(true) != null)
        {
            DlcUrl = dlc_request.getResult(true).dlcUrl;
            DlcRevision = dlc_request.getResult(true).dlcVersion;

            PlayerPrefs.SetInt("lastDlcRevision", DlcRevision);
            PlayerPrefs.SetString("lastDlcUrl", DlcUrl);
            PlayerPrefs.Save();
        }
        
        // The popup appears only when no URL is known at all. With a cached URL, a failed request
        // passes silently and Start continues.
        if (string.IsNullOrEmpty(DlcUrl))
        {
            errorPopup.Init("DLC_UPDATE_ERROR", true);
            errorPopup.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Public retry entry: hides the popup and runs the request again. Start's wait loop continues
    /// once DlcUrl is set.
    /// </summary>
    public void onGetDlcURL()
    {
        errorPopup.gameObject.SetActive(false);
        StartCoroutine(GetDlcURL());
    }

    /// <summary>
    /// Has the lookup manager fetch revision DlcRevision from DlcUrl, then shows the download error
    /// popup if the manager still reports an error.
    /// </summary>
    IEnumerator DownloadDLC()
    {
        Debug.LogFormat("DownloadDLC DlcRevision:{0} DlcUrl:{1}", DlcRevision, DlcUrl);

        yield return StartCoroutine(GlobalLookupManager.Instance.UpdateDLC(DlcRevision, DlcUrl, true));

        Debug.LogFormat("UpdateDlc Coroutine returned");

        if (GlobalLookupManager.Instance.error != GlobalLookupManager.DLCError.None)
        {
            errorPopup.Init("DLC_DOWNLOAD_ERROR", false);
            errorPopup.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Retry for a failed download; Start keeps waiting until the manager's error returns to None.
    /// </summary>
    public void onDownloadDLC()
    {
        errorPopup.gameObject.SetActive(false);
        StartCoroutine(DownloadDLC());
    }

    /// <summary>
    /// Creates one list item under parent for each monster not marked ignore and adds it to the
    /// context's monster list. It yields one frame per monster. Each item's Init runs as its own
    /// coroutine and may still be running when this method ends.
    /// </summary>
    IEnumerator LoadMonsters(IGameContext context, RectTransform parent)
    {
        // Reserves transform hierarchy capacity up front so adding many children does not keep
        // regrowing it.
        parent.hierarchyCapacity = 1500;

        var monsters = context.GetMonsterListItems();

        foreach (MonsterData monster in context.Data.monsters)
        {
            if (monster.ignore == true)
                continue;

            var go = GameObject.Instantiate(monsterListItemPrefab.gameObject, parent, false);
            var item = go.GetComponent<MonsterListItem>();
            StartCoroutine(item.Init(monster, context, onMonsterSelected));
            monsters.Add(item);
            yield return null;
        }
    }

    /// <summary>
    /// Looks the id up in CurrentContext, not in the context the item was built with, so the game
    /// active at the time of the tap decides which data is used.
    /// </summary>
    void onMonsterSelected(int monsterId)
    {
        MonsterData monsterData = CurrentContext.Data.GetMonster(monsterId);
        PushMenu("MonsterInfoMenu", new Dictionary<string, object>
        {
            {"monster", monsterData},
            {"context", CurrentContext},
        });
    }

    /// <summary>
    /// Creates one list item for each recipe not marked ignore, one per frame, then sorts the
    /// context's recipe list with RecipeListItemComparer.
    /// </summary>
    IEnumerator LoadRecipes(IGameContext context, RectTransform parent)
    {
        parent.hierarchyCapacity = 1500;

        var recipes = context.GetRecipeListItems();

        foreach (RecipeData recipe in context.Data.recipes)
        {
            if (recipe.ignore)
                continue;

            var go = GameObject.Instantiate(recipeListItemPrefab.gameObject, parent, false);
            var item = go.GetComponent<RecipeListItem>();

            StartCoroutine(item.Init(recipe, context, onRecipeSelected));
            recipes.Add(item);
            yield return null;
        }

        recipes.Sort(new RecipeListItemComparer());
    }

    void onRecipeSelected(int recipeId)
    {
    }

    /// <summary>
    /// Sorts ascending by score = 10 per requirements child plus 1 per rewards child; a missing
    /// transform counts as 0. Example: 2 requirements and 1 reward score 21, which sorts before 1
    /// requirement and 12 rewards at 22.
    /// </summary>
    class RecipeListItemComparer : IComparer<RecipeListItem> {
        public int Compare(RecipeListItem item1, RecipeListItem item2) {
           int item1Req = (item1.requirements == null ? 0 : item1.requirements.childCount);
           int item1Rew = (item1.rewards == null ? 0 : item1.rewards.childCount);

           int item2Req = (item2.requirements == null ? 0 : item2.requirements.childCount);
           int item2Rew = (item2.rewards == null ? 0 : item2.rewards.childCount);

           return (10 * item1Req + item1Rew) - (10 * item2Req + item2Rew);
        }
    }

    /// <summary>
    /// Common status output for Start and for GlobalLookupManager.OnStatusUpdate. When only text is
    /// given, numerator and denominator default to 0.
    /// </summary>
    void DoStatusUpdate(string text, float numerator = 0f, float denominator = 0f)
    {
        titleScreen.UpdateLoadStatus(text, numerator, denominator);
        Debug.LogFormat("Status Update: {0} {1} {2}", text, numerator, denominator);
    }

    /// <summary>
    /// Destroys the current menu and rebuilds the newest stacked one from its stored name and args.
    /// The returning menu is a new instance built with the same arguments, not the old object. Does
    /// nothing when there is no history.
    /// </summary>
    public void PopMenu()
    {
        if (menuStack.Count == 0)
            return;

        if (CurrentMenu != null)
        {
            CurrentMenu.onExit();
            Destroy(CurrentMenu.gameObject);
            CurrentMenu = null;
        }

        // Every monster animation controller is switched off when going back.
        foreach (var controller in animControllers)
        {
            controller.gameObject.SetActive(false);
        }

        ContentTouchBlocker.SetActive(false);

        if (menuStack.Count > 0)
        {
            MenuBehaviour.CreateInfo last = menuStack.Last();
            menuStack.RemoveAt(menuStack.Count - 1);

            MenuBehaviour prefab = GetMenuPrefab(last.name);
            CurrentMenu = GameObject.Instantiate(prefab);
            CurrentMenu.transform.SetParent(contentRoot, false);
            CurrentMenu.gameObject.SetActive(true);
            CurrentMenu.Init(last.args);

            Resources.UnloadUnusedAssets();

            if (MenuSwitched != null)
                MenuSwitched();

            tabMenu.SelectMenu(CurrentMenu.tabId);

            MetricsManager.LogMenuChange(last.name, EventNames.MENU_POP, last.args);

            // Keeps the popped CreateInfo, so a later push stacks this menu again with the same
            // arguments.
            CurrentMenu.createInfo = last;
            CurrentMenu.onEnter();
        }
    }

    /// <summary>
    /// Goes through the title screen while that object still exists; otherwise pushes the menu
    /// directly.
    /// </summary>
    public void ForceMenu(string menuId, Dictionary<string, object> args)
    {
        if (titleScreen != null && titleScreen.gameObject != null)
        {
            titleScreen.ForceNextScreen(menuId, args);
        }
        else
        {
            PushMenu(menuId, args);
        }
    }

    /// <summary>
    /// Stacks the current menu's CreateInfo, destroys that menu and creates the requested prefab
    /// under contentRoot. An unknown menuId is logged and ignored, and the current menu stays as it
    /// is.
    /// </summary>
    public void PushMenu(string menuId, Dictionary<string, object> args)
    {
        //args can be null, since not all Menus need to be initiated with args

        MenuBehaviour prefab = GetMenuPrefab(menuId);
        if (prefab == null)
        {
            Debug.LogErrorFormat("Tried pushing menu {0} that was not registered", menuId);
            return;
        }

        if (CurrentMenu != null)
        {
            CurrentMenu.onExit();
            // onExit runs before the CreateInfo is stacked and the object is destroyed.
            menuStack.Add(CurrentMenu.createInfo);
            Destroy(CurrentMenu.gameObject);
            CurrentMenu = null;
        }

        ContentTouchBlocker.SetActive(false);

        CurrentMenu = GameObject.Instantiate(prefab);
        CurrentMenu.transform.SetParent(contentRoot, false);
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.Init(args);

        // Frees assets that are no longer referenced now that the menu has changed.
        Resources.UnloadUnusedAssets();

        if (MenuSwitched != null)
            MenuSwitched();

        tabMenu.SelectMenu(CurrentMenu.tabId);

        MetricsManager.LogMenuChange(menuId, EventNames.MENU_PUSH, args);

        // Records how this menu was created so it can be stacked when another menu is pushed over
        // it.
        CurrentMenu.createInfo = new MenuBehaviour.CreateInfo(menuId, args);

        // When MonsterListMenu is pushed with history, the first stacked MonsterListMenu entry
        // whose args hold the same context object replaces the stored CreateInfo. Init has already
        // run with the new args; only what gets stacked later changes.
        if(menuStack.Count > 0 && menuId.Equals("MonsterListMenu"))
        {
            foreach (var m in menuStack)
            {
                if (m.name.Equals(menuId))
                {
                    if(m.args["context"] == CurrentContext)
                    {
                        CurrentMenu.createInfo = m;
                        break;
                    }
                }
            }
        }

        CurrentMenu.onEnter();
    }

    /// <summary>
    /// Clears the history only. The open menu stays, and Escape will then quit.
    /// </summary>
    public void PopAllMenus()
    {
        menuStack.Clear();
    }

    public void OnTouchBlockerTouched()
    {
        if (TouchBlockerTouched != null)
        {
            TouchBlockerTouched();
        }
    }

    /// <summary>
    /// Returns the first prefab whose GameObject name equals menuName, or null when none matches.
    /// </summary>
    MenuBehaviour GetMenuPrefab(string menuName)
    {
        return menuPrefabs.FirstOrDefault(x => x.name == menuName);
    }
    /// <summary>
    /// Requires that every key of dict1 exists in dict2 with the same value under object ==, which
    /// is reference equality. Extra keys in dict2 are ignored, and separately boxed equal values
    /// compare as unequal.
    /// </summary>
    bool dictionaryEquals(Dictionary<string, object> dict1, Dictionary<string, object> dict2)
    {
        foreach (string key in dict1.Keys)
        {
            if (!dict2.ContainsKey(key))
            {
                return false;
            }
            if (dict1[key] != dict2[key])
            {
                return false;
            }
        }

        return true;
    }
}
