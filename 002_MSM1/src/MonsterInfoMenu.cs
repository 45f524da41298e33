/*
 * Builds the monster info screen. Init reads the monster and an optional context from the menu
 * arguments, then stacks panels into the scroll view's content in a fixed order. Conditional
 * panels are added only when their data or gene checks pass. Once all panels exist, they are
 * coloured by position and an ad placement chosen by context is shown. ScrollValue exposes the
 * content's vertical offset so the scroll position can be read and restored.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using System.Linq;

public class MonsterInfoMenu : MenuBehaviour {

	ScrollRect scrollRect;
	public MonsterInfoPanel monsterInfoPanelPrefab;
	public MonsterElementsPanel monsterElementsPanelPrefab;
	public MonsterDescriptionPanel monsterDescriptionPanelPrefab;
	public MonsterInfoBoxedPanel monsterInfoBoxedPanelPrefab;
	public MonsterEarningsPanel monsterEarningsPanelPrefab;
	public MonsterInfoAdultPanel monsterInfoAdultPanelPrefab;
	public MonsterInfoLikesPanel monsterInfoLikesPanelPrefab;
	public MonsterInfoBreedingPanel monsterInfoBreedingPanelPrefab;
	public MonsterInfoIslandsPanel monsterInfoIslandsPanelPrefab;
	public MonsterInfoBoxMonsterRequirementsPanel monsterInfoBoxMonsterRequirementsPanelPrefab;
	public MonsterInfoStarchartPanel monsterInfoStarchartPanelPrefab;
	MonsterData monsterData;
	public GameObject monsterListAdsPrefab;

	void Awake () {
		// The ScrollRect must sit on the same object, because Init and ScrollValue both work
		// through its content.
		scrollRect = GetComponent<ScrollRect>();
		if (scrollRect == null) {
			Debug.Log ("No Scroll Rect?");
		}
	}

	public override void Init (Dictionary<string, object> args)
	{
		base.Init(args);

		if(args.ContainsKey("context")) {
			// Setting the controller's context first makes every later CurrentContext read,
			// including those made inside the panels, use the context passed in.
			UIController.Instance.CurrentContext = (IGameContext)args["context"];
		}

		// Get monster data from the menu arguments.
		monsterData = (MonsterData)args["monster"];

		// Add info panel
		MonsterInfoPanel panel = Instantiate(monsterInfoPanelPrefab);
		panel.Init(monsterData, UIController.Instance.CurrentContext);
		panel.transform.SetParent(scrollRect.content, false);

		// Add elements panel
		MonsterElementsPanel elementsPanel = Instantiate(monsterElementsPanelPrefab);
		elementsPanel.Init(monsterData, UIController.Instance.CurrentContext);
		elementsPanel.transform.SetParent(scrollRect.content, false);

		// Add description panel
		MonsterDescriptionPanel descriptionPanel = Instantiate(monsterDescriptionPanelPrefab);
		descriptionPanel.Init(monsterData, UIController.Instance.CurrentContext);
		descriptionPanel.transform.SetParent(scrollRect.content, false);

		// Add boxed panel
		if (monsterData.genes.Contains("U") || monsterData.genes.Contains("F") || monsterData.genes.Contains("T")) {
			MonsterInfoBoxedPanel boxedPanel = Instantiate (monsterInfoBoxedPanelPrefab);
			boxedPanel.Init (monsterData, UIController.Instance.CurrentContext);
			boxedPanel.transform.SetParent (scrollRect.content, false);
		}

		// Add Earnings panel
		if (UIController.Instance.CurrentContext == UIController.Instance.MSM1Context) {
			var earningData = UIController.Instance.CurrentContext.DB.Table<MSM1.EarningsLookup>().Where (x => x.monster == monsterData.id);
			if (earningData.Count () > 0) {
				MonsterEarningsPanel earningsPanel = Instantiate (monsterEarningsPanelPrefab);
				earningsPanel.Init (monsterData, UIController.Instance.CurrentContext);
				earningsPanel.transform.SetParent (scrollRect.content, false);
			}
		}

		// Add Adult Monster panel
		else {
			if (monsterData.animation_baby != null) {
				MonsterInfoAdultPanel adultPanel = Instantiate (monsterInfoAdultPanelPrefab);
				adultPanel.Init (monsterData, UIController.Instance.CurrentContext);
				adultPanel.transform.SetParent (scrollRect.content, false);
			}
		}

		// Add Likes panel
		if (monsterData.likes.Count > 0 && !monsterData.genes.Contains("U") && !monsterData.genes.Contains("T")) {
			MonsterInfoLikesPanel likesPanel = Instantiate(monsterInfoLikesPanelPrefab);
			likesPanel.Init (SOLVEDEXLocalization.Instance.getString ("HEADING_LIKES"), monsterData.likes);
			likesPanel.transform.SetParent(scrollRect.content, false);
		}

		// Add breeding panel
		List<BreedingCombination> breedingCombinations =
			UIController.Instance.CurrentContext.GetBreedingCombinationsForMonster(monsterData.id);
		if (breedingCombinations.Count > 0) {
			MonsterInfoBreedingPanel breedingPanel = Instantiate(monsterInfoBreedingPanelPrefab);
			breedingPanel.Init(monsterData, breedingCombinations);
			breedingPanel.transform.SetParent(scrollRect.content, false);
		}

		// Add Islands panel
		MonsterInfoIslandsPanel islandsPanel = Instantiate(monsterInfoIslandsPanelPrefab);
		islandsPanel.Init (monsterData, UIController.Instance.CurrentContext);
		islandsPanel.transform.SetParent(scrollRect.content, false);

		// Add Box Monster panel
		var boxMonsterRequirements = UIController.Instance.CurrentContext.GetBoxMonsterRequirements(monsterData.id);
		// Requirements are fetched here only to decide whether the panel is shown; the panel
		// fetches them again itself when it loads.
		if (boxMonsterRequirements != null && boxMonsterRequirements.Count > 0) {
			MonsterInfoBoxMonsterRequirementsPanel boxMonsterRequirementsPanel = Instantiate(monsterInfoBoxMonsterRequirementsPanelPrefab);
			boxMonsterRequirementsPanel.Init (monsterData);
			boxMonsterRequirementsPanel.transform.SetParent(scrollRect.content, false);
		}

		// Add starchart menu
		if (UIController.Instance.CurrentContext == UIController.Instance.MSM2Context
			&& monsterData.genes.Contains("celestial")) {
			// The starchart panel appears only in the MSM2 context for monsters with a "celestial"
			// gene, and it is parented while it is instantiated.
			MonsterInfoStarchartPanel starchartPanel = Instantiate(monsterInfoStarchartPanelPrefab, scrollRect.content, false);
			starchartPanel.Init(monsterData);
		}

		// Colours follow each panel's position among the panels actually added, so a skipped
		// conditional panel shifts the colours of every panel after it.
		MenuPanel[] panels = scrollRect.content.GetComponentsInChildren<MenuPanel> ();
		for (int i = 0; i < panels.Length; i++) {
			panels [i].SetBackgroundColor (UIController.Instance.settings.getListColor (i));
		}

		// The MSM1 context uses one ad placement and every other context uses the other.
		string placement = UIController.Instance.CurrentContext == UIController.Instance.MSM1Context ? "msm_monster_tab" : "dof_monster_tab";
		AdSupport.showPlacement(placement);
	}

	/// <summary>
	/// Only the vertical anchored position is read or written; the setter keeps the content's
	/// current x.
	/// </summary>
	public override float ScrollValue {
		get {
			return scrollRect.content.anchoredPosition.y;
		}
		set {
			scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, value);
		}
	}

	void OnAdsLoaded () {
	}
}
