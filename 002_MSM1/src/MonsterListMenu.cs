/*
 * Builds and refreshes a scrolling list of monster rows for the current game context, with an
 * optional native ad row. Init sets the context, wires the filter popup, starts an ad load and
 * calls LoadMonsters. LoadMonsters reparents each item under the scroll content and inserts the ad
 * row at adsPlacementIndex. UpdateList then sorts the items and rebuilds sibling order, hiding
 * rows the filters reject and colouring visible rows by their position. onExit moves the items
 * into shared storage and saves the gene filter in createInfo.args, which onEnter reads back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MSM1;

public class MonsterListMenu : MenuBehaviour
{
	/// <summary>
	/// Static, so every instance of this menu shares one ad cache for the native_monster_list
	/// placement.
	/// </summary>
	public static CachedNativeAds nativeAds = new CachedNativeAds("native_monster_list"); 
	 
	/// <summary>
	/// In the MSM1 context, rows are ordered by class rank, then genes, then monster id. Elsewhere,
	/// celestial monsters go last, then genes in the letter order from dofGeneConversion, then
	/// name.
	/// </summary>
	public class MonsterListItemComparer : IComparer<MonsterListItem>
	{
		/// <summary>
		/// Unknown classes rank 0 and so sort ahead of Natural (1). Supernatural and superethereal
		/// share rank 4, and all five seasonal classes share rank 8.
		/// </summary>
		private int getClassInt(string classID)
		{
			int classInt = 0;
			switch (classID)
			{
				case "CLASS_NATURAL":
					classInt = 1;
					break;
				case "CLASS_ETHEREAL":
					classInt = 2;
					break;
				case "CLASS_SUPERNATURAL":
				case "CLASS_SUPERETHEREAL":
					classInt = 4;
					break;
				case "CLASS_LEGENDARY":
					classInt = 5;
					break;
				case "CLASS_LEGENDARY_WERDO":
					classInt = 6;
					break;
				case "CLASS_CELESTIAL":
					classInt = 7;
					break;
				case "CLASS_SEASON_CHRISTMAS":
				case "CLASS_SEASON_EASTER":
				case "CLASS_SEASON_HALLOWEEN":
				case "CLASS_SEASON_SUMMER":
				case "CLASS_SEASON_VALENTINE":
					classInt = 8;
					break;
				case "CLASS_DIPSTER":
					classInt = 9;
					break;
				case "CLASS_RARE_NATURAL":
					classInt = 10;
					break;
				case "CLASS_RARE_ETH":
					classInt = 11;
					break;
				case "CLASS_RARE_SUPERNAT":
					classInt = 12;
					break;
				case "CLASS_RARE_SEASONAL":
					classInt = 13;
					break;
				default:
					break;
			}
			return classInt;
		}

		/// <summary>
		/// A positive result puts m1 after m2; for example Ethereal (2) against Natural (1) gives
		/// 1.
		/// </summary>
		private int compareClass(string m1classID, string m2classID)
		{
			int m1classInt = getClassInt(m1classID);
			int m2classInt = getClassInt(m2classID);
			return m1classInt - m2classInt;
		}

		/// <summary>
		/// Fewer genes sort first. Equal counts compare the sorted genes joined into one word; for
		/// example ["b","a"] against ["c","a"] gives "ab" against "ac", which is negative.
		/// </summary>
		private int compareGenes(List<string> m1genes, List<string> m2genes)
		{
			if (m1genes.Count == m2genes.Count)
			{
				// Sorts copies, so the monsters' own gene lists keep their order.
				m1genes = new List<string>(m1genes);
				m2genes = new List<string>(m2genes);
				m1genes.Sort();
				m2genes.Sort();

				string m1geneWord = string.Empty;
				string m2geneWord = string.Empty;

				foreach (string gene in m1genes)
				{
					m1geneWord += gene;
				}

				foreach (string gene in m2genes)
				{
					m2geneWord += gene;
				}

				return string.Compare(m1geneWord, m2geneWord);
			}

			return m1genes.Count - m2genes.Count;
		}

		/// <summary>
		/// Renames gene names to the letters a–g so that sorting follows this fixed order instead
		/// of alphabetical names. Unrecognised genes are dropped, which lowers the count used by
		/// compareGenes.
		/// </summary>
		private List<string> dofGeneConversion(List<string> genes)
		{
			List<string> reorderedGenes = new List<string>();
			foreach (string gene in genes)
			{
				switch (gene)
				{
					case "air":
						reorderedGenes.Add("a");
						break;
					case "plant":
						reorderedGenes.Add("b");
						break;
					case "earth":
						reorderedGenes.Add("c");
						break;
					case "water":
						reorderedGenes.Add("d");
						break;
					case "cold":
						reorderedGenes.Add("e");
						break;
					case "fire":
						reorderedGenes.Add("f");
						break;
					case "celestial":
						reorderedGenes.Add("g");
						break;
				}
			}	
			return reorderedGenes;
		}
		
		public int Compare(MonsterListItem m1, MonsterListItem m2) 
		{
			// Reads the current context on every comparison, so a context switch changes the
			// ordering the next time the list is sorted.
			if (UIController.Instance.CurrentContext == UIController.Instance.MSM1Context)
			{
				int classCompare = compareClass(m1.monsterData.classId, m2.monsterData.classId);
				if (classCompare == 0)
				{
					int geneCompare = compareGenes(m1.monsterData.genes, m2.monsterData.genes);
					if (geneCompare == 0)
					{
						// Ties fall back to the id difference, so equal class and genes still give
						// a stable order.
						return m1.getMonsterId() - m2.getMonsterId();	
					}
					else
					{
						return geneCompare;
					}
				}
				else
				{
					return classCompare;
				}
			}
			else
			{
				// True when both monsters have the celestial gene or neither has it.
				if (m1.monsterData.genes.Contains("celestial") == m2.monsterData.genes.Contains("celestial"))
				{
					List<string> m1Genes = dofGeneConversion(m1.monsterData.genes);
					List<string> m2Genes = dofGeneConversion(m2.monsterData.genes);

					int geneCompare = compareGenes(m1Genes, m2Genes);
					if (geneCompare == 0)
					{
						return string.Compare(m1.monsterData.monsterName, m2.monsterData.monsterName);				
					}
					else
					{
						return geneCompare;
					}
				}
				else
				{
					// Exactly one is celestial here, and that one sorts after the other.
					if (m1.monsterData.genes.Contains("celestial"))
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}
			}
		}
	}

	UnityEngine.UI.ScrollRect scrollRect;
	public MonsterListItem monsterListItemPrefab;

	public FilterPopup filterPopup	;

	private List<MonsterListItem> monsters = new List<MonsterListItem>();

	/// <summary>
	/// Null means no gene filter applies, and every item passes the gene check.
	/// </summary>
	private List<int> filteredMonsters;

	public int adsPlacementIndex;
	public GameObject monsterListAdsPrefab;
	/// <summary>
	/// Created in LoadMonsters only if an ad was ready then; otherwise it stays null and UpdateList
	/// skips the ad slot.
	/// </summary>
	private SponsoredAdsButton adsButton; 

	void Awake()
	{
		scrollRect = GetComponent<ScrollRect>();
	}

	/// <summary>
	/// A context passed in args replaces the current one before the filter popup and the item load
	/// read it.
	/// </summary>
	public override void Init (Dictionary<string, object> args)
	{
		base.Init (args);	
		if(args.ContainsKey("context"))
			UIController.Instance.CurrentContext = (IGameContext)args["context"];

		filterPopup.Init(UIController.Instance.CurrentContext);
		// These handlers are added with += on each Init, so a repeated Init adds them again.
		filterPopup.onFilterOptionsChangedDelegate += onFilterOptionsChanged;
		filterPopup.onFilterOptionsChangedDelegate += metrics.MetricsManager.OnFilterOptionsChanged;

		nativeAds.Load(OnAdsLoaded);

		LoadMonsters(UIController.Instance.CurrentContext);
	}

	void onFilterOptionsChanged(FilterPopup filterPopup)
	{
		filteredMonsters = UIController.Instance.CurrentContext.GetFilteredMonsterIDs(filterPopup.geneFilter, filterPopup.searchWord, filterPopup.rareOnly);
		UpdateList(filterPopup.favouriteOnly, filterPopup.collectedOnly, filterPopup.rareOnly, filterPopup.searchWord);
	}

	/// <summary>
	/// listIndex counts visible rows plus the ad slot. The ad moves into place when that count
	/// reaches adsPlacementIndex; with index 2, two visible items come first, then the ad, then the
	/// rest. Calling SetAsLastSibling in sorted order rebuilds the on-screen order.
	/// </summary>
	void UpdateList(bool favouriteOnly, bool collectedOnly, bool rareOnly, string searchWord)
	{
		monsters.Sort(new MonsterListItemComparer());
		int listIndex = 0;
		int hideCount = 0;
		foreach(MonsterListItem item in monsters)
		{
			if (listIndex == adsPlacementIndex && adsButton != null)
			{
				adsButton.SetBackgroundColor (UIController.Instance.settings.getListColor(listIndex));
				adsButton.transform.SetAsLastSibling();
				listIndex++;
			}

			// The search matches the displayed name without regard to case, and an empty search
			// word matches every item.
			bool showBasedOnFilter = (!favouriteOnly || favouriteOnly && item.isFavourite) && (!collectedOnly || collectedOnly && item.isCollected)  && (!rareOnly || (rareOnly && item.monsterData.isRare)) && item.monsterName.text.ToLower().Contains(searchWord.ToLower());
			bool showBasedOnGenes = (filteredMonsters == null || filteredMonsters.Contains(item.getMonsterId()));
			if (showBasedOnGenes && showBasedOnFilter)
			{
				item.bg.color = UIController.Instance.settings.getListColor(listIndex);
				listIndex++;	
			}
			else
			{
				hideCount++;	
			}
			item.transform.SetAsLastSibling();
			item.gameObject.SetActive(showBasedOnGenes && showBasedOnFilter);	
		}
	}

	void LoadMonsters(IGameContext context)
	{
		// Runs before this call adds any items, so its useful effect here is setting
		// filteredMonsters for the gene check below.
		onFilterOptionsChanged(filterPopup);

		int listIndex = 0;

		List<MonsterListItem> items = context.GetMonsterListItems();
		foreach(MonsterListItem item in items)
		{
			// The ad row is built only if an ad is cached at this moment. OnAdsLoaded is called
			// straight away so an ad that has already loaded gets filled in.
			if (listIndex == adsPlacementIndex && nativeAds.HasAd())
			{
				GameObject ad = GameObject.Instantiate(monsterListAdsPrefab); 
				ad.transform.SetParent(scrollRect.content, false);
				adsButton = ad.GetComponent<SponsoredAdsButton>();
				adsButton.SetBackgroundColor (UIController.Instance.settings.getListColor(listIndex));
				listIndex++;
			
				OnAdsLoaded();
			}

			item.transform.SetParent(scrollRect.content, false);

			// These colours are provisional, because the UpdateList call at the end recolours
			// after sorting and filtering.
			bool showBasedOnGenes = (filteredMonsters == null || filteredMonsters.Contains(item.getMonsterId()));
			if (showBasedOnGenes)
			{
				item.bg.color = UIController.Instance.settings.getListColor(listIndex);
				listIndex++;
			}

			monsters.Add(item);
		}

		// The final pass uses the favourite, collected, rare and search settings that the context
		// keeps.
		FilterExtraData data = context.GetFilterExtraData();
		UpdateList (data.favouriteOnly, data.collectedOnly, data.rareOnly, data.searchWord );
	}

	void onItemSelected(int monsterId)
	{
		IGameContext context = UIController.Instance.CurrentContext;
		MonsterData monsterData = context.Data.GetMonster( monsterId);
		// Passes the context along so MonsterInfoMenu reads the same game data as this list.
		UIController.Instance.PushMenu("MonsterInfoMenu", new Dictionary<string, object>{{ "monster", monsterData }, { "context", context } } );
	}

	public override bool HasFilter()
	{
		return true;
	}
	
	public override float ScrollValue
	{
		get
		{
			// The scroll position is the content's anchored y, which the setter writes back while
			// keeping x.
			return scrollRect.content.anchoredPosition.y;
		}
		set
		{
			scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, value);
		}
	}
	
	public override void onEnter()
	{
		base.onEnter();
		// Restores the gene filter that onExit saved in the same args dictionary.
		if (createInfo.args.ContainsKey("filter"))
			filterPopup.UpdateFilter((List<string>)createInfo.args["filter"]);	
	}
	
	public override void onExit()
	{
		base.onExit();
		createInfo.args["filter"] = filterPopup.geneFilter;

		foreach(MonsterListItem item in monsters)
		{
			// Moves the items out of this menu's content into shared storage, so they are not
			// destroyed with the menu.
			item.transform.SetParent(UIController.Instance.storage);
		}
	}
	
	public void OnScroll(Vector2 val)
	{
	}

	void OnAdsLoaded()
	{
		// Runs from both the load callback and LoadMonsters, so it needs both the button and a
		// ready ad before filling the button.
		if (adsButton != null && nativeAds.Initialized())
		{
			adsButton.Init(nativeAds.GetAd());
		}
	}
}
