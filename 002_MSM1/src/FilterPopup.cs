using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Monster list filter: one toggle per gene of the context's filter groups, a search word and the
/// rare, favourite and collected marks. All but the genes are kept in the context's
/// FilterExtraData; the menu keeps the genes in its args. Every change is reported through
/// onFilterOptionsChangedDelegate.
/// </summary>
public class FilterPopup : MonoBehaviour
{
    public delegate void OnFilterOptionsChangedDelegate(FilterPopup filterPopup);
    public OnFilterOptionsChangedDelegate onFilterOptionsChangedDelegate = null;

    public Toggle geneTogglePrefab;
    public Transform geneRoot;
    public Toggle rareToggle, favouriteToggle, collectedToggle;
    public SearchBar searchBar;

    public List<string> geneFilter = new List<string>();
    public string searchWord = string.Empty;
    public bool rareOnly, favouriteOnly, collectedOnly;

    private FilterExtraData extraData;
    private Dictionary<string, Toggle> geneToggles = new Dictionary<string, Toggle>();

    public void Init(IGameContext context)
    {
        extraData = context.GetFilterExtraData();
        searchWord = extraData.searchWord;
        rareToggle.isOn = rareOnly = extraData.rareOnly;
        favouriteToggle.isOn = favouriteOnly = extraData.favouriteOnly;
        collectedToggle.isOn = collectedOnly = extraData.collectedOnly;
        searchBar.onSearchTextChangedDelegate = OnSearchTextChanged;

        foreach (FilterGroupData group in context.GetFilterGroupData())
        {
            foreach (string gene in group.filters)
            {
                Toggle toggle = Instantiate(geneTogglePrefab, geneRoot, false);
                // Named after its gene, whose tap calls ToggleGene with it.
                toggle.name = gene;
                toggle.isOn = false;
                GeneData geneData = context.Data.GetGene(gene);
                if (geneData != null)
                    Helpers.LoadRef(toggle.GetComponentInChildren<Image>(), geneData.graphic, this);
                geneToggles[gene] = toggle;
            }
        }
    }

    /// <summary>
    /// Restores a gene filter kept by the menu, e.g. on return to the list.
    /// </summary>
    public void UpdateFilter(List<string> filter)
    {
        geneFilter = new List<string>(filter);
        foreach (KeyValuePair<string, Toggle> pair in geneToggles)
            pair.Value.isOn = geneFilter.Contains(pair.Key);
        Changed();
    }

    public void ToggleGene(string gene)
    {
        if (!geneFilter.Remove(gene))
            geneFilter.Add(gene);
        geneToggles[gene].isOn = geneFilter.Contains(gene);
        Changed();
    }

    public void OnRareOnly(bool isOn)
    {
        extraData.rareOnly = rareOnly = isOn;
        Changed();
    }

    public void OnFavouriteOnly(bool isOn)
    {
        extraData.favouriteOnly = favouriteOnly = isOn;
        Changed();
    }

    public void OnCollectedOnly(bool isOn)
    {
        extraData.collectedOnly = collectedOnly = isOn;
        Changed();
    }

    void OnSearchTextChanged(string text)
    {
        extraData.searchWord = searchWord = text;
        Changed();
    }

    void Changed()
    {
        if (onFilterOptionsChangedDelegate != null)
            onFilterOptionsChangedDelegate(this);
    }
}
