/*
 * Sets the localized elements heading and adds one icon per monster gene, in the order the monster
 * lists them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The monster's genes as icons; a gene without GeneData gets none.
/// </summary>
public class MonsterElementsPanel : MenuPanel
{
    public Text title;
    public Transform genes;
    public Image geneIconPrefab;

    public void Init(MonsterData data, IGameContext context)
    {
        title.text = SOLVEDEXLocalization.Instance.getString("HEADING_ELEMENTS");
        // Icons are added, not replaced, so calling Init twice doubles them.
        foreach (string geneId in data.genes)
        {
            GeneData gene = context.Data.GetGene(geneId);
            if (gene != null)
            {
                Image icon = Instantiate(geneIconPrefab, genes, false);
                Helpers.LoadRef(icon, gene.graphic, this);
            }
        }
    }
}
