// The host's part of the scene: the paths and settings a phone gives the app, and the scene
// objects Unity would load (UIController with its references, MetricsManager, DeeplinkHandler),
// built by the engine's scene stand-in, with the arrays and editor values the code indexes set.
// Shared by the player and the tests.
using System;
using System.IO;
using System.Linq;
using metrics;
using UnityEngine;
using UnityEngine.UI;

public static class AppScene
{
    /// <summary>The checkout: the folder above this program's that holds the solution.</summary>
    public static readonly string Repo = FindRepo();
    public static readonly string AppAssets = Path.Combine(Repo, "002_MSM1", "Assets");

    static string FindRepo()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Guide.slnx")))
            dir = dir.Parent;
        return dir == null ? AppContext.BaseDirectory : dir.FullName;
    }

    /// <summary>
    /// Paths under root: persistent data, and the installed package whose assets folder holds the
    /// app's streaming assets (reached through jar:file URLs, as on the phone).
    /// </summary>
    public static void Configure(string root, string lookupHost)
    {
        Application.persistentDataPath = Path.Combine(root, "persistent");
        Directory.CreateDirectory(Application.persistentDataPath);
        string package = Path.Combine(root, "package");
        Directory.CreateDirectory(package);
        string assets = Path.Combine(package, "assets");
        if (!Directory.Exists(assets))
            Directory.CreateSymbolicLink(assets, Path.Combine(AppAssets, "StreamingAssets"));
        Application.dataPath = package;
        Application.streamingAssetsPath = "jar:file://" + package + "!/assets";
        Resources.Folders.Add(Path.Combine(AppAssets, "Resources"));
        if (lookupHost != null)
            DLCRequest.LambdaDLCRequest.Host = lookupHost;
    }

    public static UIController Build()
    {
        SceneStandIn.Create<MetricsManager>("MetricsManager");
        SceneStandIn.Create<DeeplinkHandler>("DeeplinkHandler");
        SceneStandIn.Create<UIController>("UIController", null, SetUp);
        // Found the way the code finds it, which names it as a singleton from the start.
        return UIController.Instance;
    }

    static Sprite Placeholder(string name)
    {
        var sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Placeholders(string name, int count)
    {
        return Enumerable.Range(1, count).Select(i => Placeholder(name + i)).ToArray();
    }

    static void SetUp(UIController ui)
    {
        ui.allDataRef = new AllDataRef { guid = "alldata" };
        ui.settings = ScriptableObject.CreateInstance<UISettings>();
        ui.settings.listColors = new[] { Color.white, new Color(0.9f, 0.95f, 1f) };
        ui.starCharts = Placeholders("starchart_", 12);
        ui.tabMenu.menuTabs = Enumerable.Range(0, 5).Select(i => SceneStandIn.Create<Image>("tab" + i, ui.tabMenu.transform)).ToArray();
        ui.animControllers = Enumerable.Range(0, 2).Select(i =>
        {
            var controller = SceneStandIn.Create<MonsterAnimController>("animController" + i, ui.transform);
            SceneStandIn.Create<UnityCommon.Anim2D.AnimRenderer2D>("renderer", controller.transform);
            SceneStandIn.Create<Camera>("camera", controller.transform);
            return controller;
        }).ToArray();
        ui.menuPrefabs = typeof(UIController).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(MenuBehaviour)) && !t.IsAbstract)
            .Select(t => (MenuBehaviour)SceneStandIn.Prefab(t, t.Name)).ToArray();
        // Each menu scrolls its content; the monster list's ad row is a sponsored-ad button.
        foreach (var list in Resources.FindObjectsOfTypeAll<MonsterListMenu>())
        {
            list.monsterListAdsPrefab = SceneStandIn.Prefab<SponsoredAdsButton>("monsterListAdsPrefab").gameObject;
            list.filterPopup.gameObject.SetActive(false);
        }
        // A monster row's gene icon is an image.
        foreach (var row in Resources.FindObjectsOfTypeAll<MonsterListItem>())
            row.genePrefab = SceneStandIn.Prefab<Image>("genePrefab").gameObject;
        foreach (var menu in ui.menuPrefabs)
        {
            // The tab each menu belongs to, as the tab bar numbers them: monsters, structures,
            // islands, More (the menus it opens share it), options.
            menu.tabId = menu is MonsterListMenu || menu is MonsterInfoMenu ? 0
                : menu is StructureListMenu || menu is StructureInfoMenu ? 1
                : menu is IslandListMenu || menu is IslandInfoMenu ? 2
                : menu is OptionsMenu || menu is CreditsMenu ? 4 : 3;
            var content = new GameObject("content");
            content.transform.SetParent(menu.transform, false);
            menu.gameObject.AddComponent<ScrollRect>().content = (RectTransform)content.transform;
        }

        // Shown by the code when their time comes.
        foreach (var hidden in new Component[] { ui.navigator, ui.contentRoot, ui.tabMenu, ui.gdprMenu, ui.errorPopup })
            hidden.gameObject.SetActive(false);
        // The row pools are active but not seen.
        foreach (var storage in new[] { ui.storage, ui.structureStorage, ui.recipeStorage, ui.itemStorage, ui.islandStorage, ui.currencyStorage })
            storage.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        ui.ContentTouchBlocker.SetActive(false);
        ui.panelImage.enabled = false;
        foreach (var controller in ui.animControllers)
            controller.gameObject.SetActive(false);

        foreach (var panel in Resources.FindObjectsOfTypeAll<MonsterEarningsPanel>())
        {
            panel.happinessSprites = Placeholders("happiness_", 5);
            panel.fadeCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // The ethereal figures sit in their fading group inside a row that shows only for
            // monsters earning ethereal currency (the code turns on the group's grandparent).
            var row = new GameObject("etherealRow");
            row.transform.SetParent(panel.transform, false);
            row.SetActive(false);
            var figures = new GameObject("ethereal");
            figures.transform.SetParent(row.transform, false);
            panel.etherealCanvasGroup.transform.SetParent(figures.transform, false);
            panel.etherealPerMinuteValue.transform.SetParent(panel.etherealCanvasGroup.transform, false);
            panel.etherealMaxValue.transform.SetParent(panel.etherealCanvasGroup.transform, false);
            // The coin figures sit in their own fading group.
            panel.coinPerMinuteValue.transform.SetParent(panel.coinCanvasGroup.transform, false);
            panel.coinMaxValue.transform.SetParent(panel.coinCanvasGroup.transform, false);
        }
        foreach (var panel in Resources.FindObjectsOfTypeAll<StructureUpgradeSliderPanel>())
        {
            panel.levelSpritesMSM1 = Placeholders("level_msm1_", 20);
            panel.levelSpritesMSM2 = Placeholders("level_msm2_", 20);
        }
        foreach (var panel in Resources.FindObjectsOfTypeAll<StructureIslandSliderPanel>())
            panel.islandSprites = Placeholders("island_", 12);
    }
}
