/*
 * Init reads the island from the args and fills the menu top down: texts and image, then
 * availability and cost rows, extra panels, gene icons, monster rows and structure rows. Every row
 * is instantiated fresh under its own root. A monster row's tap pushes MonsterInfoMenu through
 * onMonsterSelected, and structure rows are given this menu's tabId.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One island: name, description and image, its genes, its monsters (a mirror island shows its
/// source island's) and its structures, the castle first and its upgrades left to the castle's own
/// menu. Rows are the list rows; a tap opens the monster or structure. Level and cost rows carry the
/// structure info's labels, and the island's extras follow as extra panels.
/// </summary>
public class IslandInfoMenu : MenuBehaviour
{
    public Text islandName;
    public Text description;
    public Image image;
    public Transform genes;
    public Image geneIconPrefab;
    public RectTransform monsterRoot;
    public RectTransform structureRoot;
    public RectTransform infoRoot;
    public IslandInfoItem infoItemPrefab;
    public ExtraInfoPanel extraInfoPanelPrefab;

    private ScrollRect scrollRect;
    private IGameContext context;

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
        context = ui.CurrentContext;
        // The island arg is required; without it the dictionary lookup throws.
        IslandData island = (IslandData)args["island"];

        islandName.text = context.GetLocalizedText(island.islandName);
        description.text = context.GetLocalizedText(island.description);
        Helpers.LoadRef(image, island.image, this);

        // The value joins the localized level label and island.level with a space, so a level 5
        // island shows the label followed by 5.
        AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_AVAILABILITY") + "   ",
            string.Format("{0} {1}", SOLVEDEXLocalization.Instance.getString("LABEL_LEVEL"), island.level), false);
        // Cost rows appear only for a positive price: coins get the coin icon, while diamonds
        // share the cost label without it.
        if (island.cost_coins > 0)
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), island.cost_coins.ToString(), true);
        if (island.cost_diamonds > 0)
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), island.cost_diamonds.ToString(), false);
        // Walks every extra of the game and keeps those the island lists, so the panels follow the
        // game's extras order, not the island's.
        foreach (ExtraData extra in context.Data.extras)
        {
            if (island.extras.Contains(extra.id))
                Instantiate(extraInfoPanelPrefab, scrollRect.content, false).Init(extra, context);
        }

        // A gene id without GeneData gets no icon.
        foreach (string geneId in context.GetGenesForIsland(island.id))
        {
            GeneData gene = context.Data.GetGene(geneId);
            if (gene != null)
                Helpers.LoadRef(Instantiate(geneIconPrefab, genes, false), gene.graphic, this);
        }

        // A mirror island lists the monsters of the island named by its mirrorId.
        foreach (int monsterId in context.GetMonstersForIsland(island.isMirror ? island.mirrorId : island.id))
        {
            MonsterData monster = context.Data.GetMonster(monsterId);
            // Monsters marked ignore are left out; each row's Init is a coroutine, so it runs on
            // this menu.
            if (monster != null && !monster.ignore)
                StartCoroutine(Instantiate(ui.monsterListItemPrefab, monsterRoot, false).Init(monster, context, onMonsterSelected));
        }

        // GetCastle with level 1 gives the first castle, and the loop below skips every
        // castle-type structure, so no other castle entry shows here.
        AddStructure(context.Data.GetStructure(context.GetCastle(island.id, 1)));
        foreach (int structureId in context.GetStructuresForIsland(island.id))
        {
            StructureData structure = context.Data.GetStructure(structureId);
            if (structure != null && structure.structureType != "castle")
                AddStructure(structure);
        }
    }

    void AddInfoItem(string label, string value, bool coins)
    {
        IslandInfoItem item = Instantiate(infoItemPrefab, infoRoot, false);
        item.Label.text = label;
        item.Value.text = value;
        // The coin sprite is set on every row; only the icon's visibility differs between coin and
        // other rows.
        item.coinImage.sprite = item.coinSprite;
        item.coinImage.gameObject.SetActive(coins);
    }

    void AddStructure(StructureData structure)
    {
        // A null structure, such as a missing castle, adds nothing.
        if (structure != null)
            Instantiate(UIController.Instance.structureListItemPrefab, structureRoot, false).Init(structure, context, tabId);
    }

    void onMonsterSelected(int monsterId)
    {
        UIController.Instance.PushMenu("MonsterInfoMenu", new Dictionary<string, object>
        {
            {"monster", context.Data.GetMonster(monsterId)},
            {"context", context}
        });
    }

    public override float ScrollValue
    {
        get { return scrollRect.content.anchoredPosition.y; }
        set { scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, value); }
    }
}
