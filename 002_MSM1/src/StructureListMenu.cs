/*
 * Shows a scrollable list of structures for one menu option. Init can switch UIController's
 * current context from args, then starts LoadStructures. On the first load of an option it builds
 * items from game data into UIController's structure storage, adds them to the context's cache and
 * sets the option's loaded flag; later loads filter that cache instead. UpdateList sorts the
 * collected items by displayed name, stripes their backgrounds and moves them into the scroll
 * content. onExit parks them back in storage so the cached items survive for the next visit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DLC;
using System;
using UnityEngine.Networking;

using UnityCommon;
using UnityEngine.UI;

public class StructureListMenu : MenuBehaviour {

    /// <summary>
    /// Items shown by this menu. The same objects live in the context's cache and are reused.
    /// </summary>
    List<StructureListItem> structures = new List<StructureListItem>();
  
    public StructureListItem structureListItemPrefab;
    private ScrollRect scrollRect;
    
    // Use this for initialization
    void Awake () {

        scrollRect = GetComponent<ScrollRect>();
    }

    
     

    /// <summary>
    /// args must contain option, since the dictionary indexer throws for a missing key. context is
    /// optional; without it the current context is kept.
    /// </summary>
    public override void Init(Dictionary<string, object> args)
    {
        base.Init(args);

        if (args.ContainsKey("context"))
        {
            UIController.Instance.CurrentContext = (IGameContext)args["context"];
        }
        StartCoroutine(LoadStructures(UIController.Instance.CurrentContext, (int)args["option"]));
    }

    void UpdateList()
    {

        // Sorting comes first so the stripe colours follow alphabetical order.
        structures.Sort(new StructureListItemComparer());


        int count = 0;

        foreach (StructureListItem structure in structures)
        {

            structure.bg.color = UIController.Instance.settings.getListColor(count);
            count++;

            // worldPositionStays false keeps each item's layout values as it leaves storage.
            // SetAsLastSibling makes sibling order match sorted order even for items already in
            // the content.
            structure.transform.SetParent(scrollRect.content, false);

            structure.transform.SetAsLastSibling();
        }


    }




    /// <summary>
    /// Runs to completion in the first step of StartCoroutine, since its only yield is at the end.
    /// An option not listed in the switch loads nothing and sets no flag.
    /// </summary>
    IEnumerator LoadStructures(IGameContext context, int option)
    {


        Debug.Log("Loading Structures!");

        bool loadFromStorage = false;

        switch (option)
        {
            case StructureSelectionMenu.STRUCTURES_MSM1:
                loadFromStorage = UIController.Instance.structuresLoadedMSM1;
                tabId = 1;
                break;
            case StructureSelectionMenu.DECORATIONS_MSM1:
                tabId = 3;
                loadFromStorage = UIController.Instance.decorationsLoadedMSM1;
                break;
            case StructureSelectionMenu.OBSTACLES_MSM1:
                tabId = 3;
                loadFromStorage = UIController.Instance.obstaclesLoadedMSM1;
                break;
            case StructureSelectionMenu.STRUCTURES_MSM2:
                tabId = 1;
                loadFromStorage = UIController.Instance.structuresLoadedMSM2;
                break;
            case StructureSelectionMenu.DECORATIONS_MSM2:
                tabId = 3;
                loadFromStorage = UIController.Instance.decorationsLoadedMSM2;
                break;
            case StructureSelectionMenu.OBSTACLES_MSM2:
                tabId = 3;
                loadFromStorage = UIController.Instance.obstaclesLoadedMSM2;
                break;
            default:
                tabId = 3;
                break;
        }

        // The context's cache holds items from every option, so each item is filtered again: MSM1
        // options by structureType, MSM2 options by the DECORATION and OBSTACLE markers in the
        // name.
        if (loadFromStorage)
        {
            string name, type;
            foreach (StructureListItem structure in context.GetStructureListItems())
            {
                name = structure.structureData.structureName;
                type = structure.structureData.structureType;
                if ((option == StructureSelectionMenu.STRUCTURES_MSM1 && !type.Equals("decoration") && !type.Equals("obstacle"))
                || (option == StructureSelectionMenu.DECORATIONS_MSM1 && type.Equals("decoration"))
                || (option == StructureSelectionMenu.OBSTACLES_MSM1 && type.Equals("obstacle"))
                || (option == StructureSelectionMenu.STRUCTURES_MSM2 && !name.Contains("OBSTACLE") && !name.Contains("DECORATION"))
                || (option == StructureSelectionMenu.DECORATIONS_MSM2 && name.Contains("DECORATION"))
                || (option == StructureSelectionMenu.OBSTACLES_MSM2 && name.Contains("OBSTACLE")))
                {
                    structures.Add(structure);
                }
            }
        }
        else
        {
            // MSM2 decorations come from the separate decorations list. Every other option reads
            // the structures list and skips entries marked ignore.
            List<StructureData> sub_structures = option == StructureSelectionMenu.DECORATIONS_MSM2 ? context.Data.decorations : context.Data.structures;
            foreach (StructureData structureData in sub_structures)
            {
                if (structureData.ignore)
                {
                    continue;
                }
                var type = structureData.structureType;
                var name = structureData.structureName;

                if ((option == StructureSelectionMenu.STRUCTURES_MSM1 && (!type.Equals("decoration") && (!type.Equals("obstacle"))))
                || (option == StructureSelectionMenu.DECORATIONS_MSM1 && (type.Equals("decoration")))
                || (option == StructureSelectionMenu.OBSTACLES_MSM1 && (type.Equals("obstacle")))
                || (option == StructureSelectionMenu.STRUCTURES_MSM2 && (!name.Contains("OBSTACLE") && !name.Contains("DECORATION")))
                || (option == StructureSelectionMenu.DECORATIONS_MSM2 && name.Contains("DECORATION"))
                || (option == StructureSelectionMenu.OBSTACLES_MSM2 && name.Contains("OBSTACLE")))
                {

                    var structureItem = Instantiate<GameObject>(
                                        this.structureListItemPrefab.gameObject,
                                        UIController.Instance.structureStorage,
                                        false)
                                        .GetComponent<StructureListItem>();
                    structureItem.Init(structureData, context, tabId);

                    Debug.LogFormat("Structure name: {0}", structureData.structureName);

                    structures.Add(structureItem);
                    // Also added to the context cache, which the cached path reads on later
                    // visits.
                    context.GetStructureListItems().Add(structureItem);

                }
            }
            // Setting the flag makes the next load of this option reuse the cached items instead
            // of creating them again.
            switch (option)
            {

                case StructureSelectionMenu.STRUCTURES_MSM1:
                    UIController.Instance.structuresLoadedMSM1 = true;
                    break;
                case StructureSelectionMenu.DECORATIONS_MSM1:
                    UIController.Instance.decorationsLoadedMSM1 = true;
                    break;
                case StructureSelectionMenu.OBSTACLES_MSM1:
                    UIController.Instance.obstaclesLoadedMSM1 = true;
                    break;
                case StructureSelectionMenu.STRUCTURES_MSM2:
                    UIController.Instance.structuresLoadedMSM2 = true;
                    break;
                case StructureSelectionMenu.DECORATIONS_MSM2:
                    UIController.Instance.decorationsLoadedMSM2 = true;
                    break;
                case StructureSelectionMenu.OBSTACLES_MSM2:
                    UIController.Instance.obstaclesLoadedMSM2 = true;
                    break;
            }
        }



        UpdateList();
        
        yield return null;
    }
    public override bool HasFilter()
    {
        return false;
    }

    public override float ScrollValue
    {
        get
        {
            // The scroll position is the content's vertical anchored offset; the setter leaves x
            // unchanged.
            return scrollRect.content.anchoredPosition.y;

        }

        set{
            scrollRect.content.anchoredPosition = new Vector2 (scrollRect.content.anchoredPosition.x, value);


        }
    }


    public override void onEnter()
    {
        base.onEnter();
    }

    public override void onExit()
    {
        base.onExit();

        // Items are moved back under structureStorage rather than destroyed, so the context's
        // cache still holds live objects after this menu closes.
        foreach (StructureListItem structure in structures)
        {
            structure.transform.SetParent(UIController.Instance.structureStorage);
        }
    }

    public void OnScroll(Vector2 val)
    {
    }

    private class StructureListItemComparer : IComparer<StructureListItem>
    {
        public int Compare(StructureListItem s1, StructureListItem s2)
        {
            // Compares the displayed, localized names with string.Compare's culture-sensitive
            // ordering.
            return string.Compare(s1.structureName.text, s2.structureName.text);
        }
    }

}
