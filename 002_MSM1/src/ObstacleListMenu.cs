/*
 * Shows a scrollable list of one category of structures, chosen by the "option" argument. Init
 * picks the context, and LoadStructures filters the context's existing list items and moves the
 * matches into the scroll content. UpdateList then colors and activates them. The items are not
 * created here: onExit hands every listed item back to UIController's storage transform, so the
 * same objects can be reused. ScrollValue lets the menu system read and restore the vertical
 * scroll offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityCommon.Singleton;

public class ObstacleListMenu : MenuBehaviour
{
    public StructureListItem structureListItemPrefab = null;
    private List<StructureListItem> structures = new List<StructureListItem>();
    private ScrollRect scrollRect = null;

    void Awake() {
        this.scrollRect = GetComponent<ScrollRect>();
    }

    /// <summary>
    /// args must hold a boxed int under "option". The "context" entry is optional; when given, it
    /// replaces the controller's current context before loading.
    /// </summary>
    public override void Init(Dictionary<string, object> args) {
        base.Init(args);
        if(args.ContainsKey("context")) {
            UIController.Instance.CurrentContext = (IGameContext)args["context"];
        }
        
        this.LoadStructures(UIController.Instance.CurrentContext, (int)args["option"]);
    }

    private void UpdateList() {
        // Restarts the stripe index at 0, so three items get getListColor(0), (1) and (2) in list
        // order, the same indices LoadStructures gave the matched items.
        int colorIdx = 0;
        foreach (StructureListItem item in structures) {
            // Set bg color of structureList Item
            item.bg.color = UIController.Instance.settings.getListColor(colorIdx);
            colorIdx++;
            item.gameObject.SetActive(true);
        }
    }

    private void LoadStructures(IGameContext context, int option) {
        int colorIdx = 0;

        foreach (StructureListItem item in context.GetStructureListItems()) {
            String structType = item.structureData.structureType;
            
            // STRUCTURES_MSM1 keeps every type other than decoration and obstacle.
            // DECORATIONS_MSM1 keeps decorations whose displayed name lacks "OBSTACLE".
            // OBSTACLES_MSM1 keeps obstacles. Any other option value matches nothing and leaves
            // the list empty.
            if(((option == StructureSelectionMenu.STRUCTURES_MSM1) && (!structType.Equals("decoration") && !structType.Equals("obstacle"))) ||
                    ((option == StructureSelectionMenu.DECORATIONS_MSM1) && (structType.Equals("decoration") && !item.structureName.text.Contains("OBSTACLE"))) ||
                    ((option == StructureSelectionMenu.OBSTACLES_MSM1) && (structType.Equals("obstacle")))) 
            {
                // Passing false for worldPositionStays lets the item take the content's layout
                // instead of keeping its previous world position.
                item.transform.SetParent(scrollRect.content, false);
                
                // Set bg color of structureList Item
                item.bg.color = UIController.Instance.settings.getListColor(colorIdx);
                colorIdx++;
                Debug.LogFormat("Structure name: {0}", item.structureName.text);
                this.structures.Add(item);
            }

        }

        UpdateList();
    }

    private void onItemSelected(int structureId) {
        IGameContext context = UIController.Instance.CurrentContext;
        
        UIController.Instance.PushMenu("StructureInfoMenu", new Dictionary<string, object> {
            { "structure", context.Data.GetStructure(structureId)},
            { "context", context },
        });
    }

    public override bool HasFilter() {
        return false;
    }

    public override float ScrollValue {
        get {
            return scrollRect.content.anchoredPosition.y;
        }
        set {
            scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, value);
        }
    }

    public override void onEnter() {
        base.onEnter();
    }

    public override void onExit() {
        base.onExit();
        foreach (StructureListItem item in structures) {
            item.transform.SetParent( UIController.Instance.storage);
        }
    }

    public void OnScroll(Vector2 val){
    }
}
