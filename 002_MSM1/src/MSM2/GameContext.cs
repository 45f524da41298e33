/*
 * Reads static game data from two read-only SQLite files and answers lookup queries about
 * monsters, breeding, islands, text and level tables. The two connections open lazily on first use
 * of DB or GuideDB, each preferring a copy in the persistent data folder and falling back to the
 * streaming assets copy. Text lookups try the main database, then the guide database, then return
 * the key itself. Nested row classes map tables for queries, small serializable classes parse JSON
 * held in columns, and a comparer orders gene names. GetRecipesForItem also writes its result back
 * into the shared game data as a cache.
 */
using System;
using UnityEngine;
using SQLite;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace MSM2
{
	public class GameContext : IGameContext
	{
		public static readonly string DatabaseName = "msm2.sqlite3";
		/// <summary>
		/// Streaming-assets locations, used only when no copy with the same file name exists in
		/// Application.persistentDataPath.
		/// </summary>
		public static readonly string DatabasePath = Application.streamingAssetsPath + "/" + DatabaseName;
		public static readonly string GuideDatabaseName = "guide.sqlite3";
		public static readonly string GuideDatabasePath = Application.streamingAssetsPath + "/" + GuideDatabaseName;

		/// <summary>
		/// The constructor creates these lists empty, and each getter below returns the same
		/// instance, so any change a caller makes is seen by every other caller.
		/// </summary>
		private List<MonsterListItem> monsterListItems;
		private List<IslandListItem> islandListItems;
		private List<StructureListItem> structureListItems;
		private List<StructureListItem> decorationListItems;
		private List<ItemListItem> itemListItems;
		private List<RecipeListItem> recipeListItems;
		private List<CurrencyListItem> currencyListItems;

		/// <summary>
		/// Null until DB or GuideDB is first read; after that the same connection is reused.
		/// </summary>
		private SQLite.SQLiteConnection _databaseConnection;
		private SQLite.SQLiteConnection _guideDatabaseConnection;
		
		[Table("monsters")]
		public class Monster
		{
			public Monster()
			{
			}

			[PrimaryKey]
			public int id { get; set; }
			public string name { get; set; }
			public string description { get; set; }
			/// <summary>
			/// Column maps the snake_case database column onto the property; properties without it
			/// use their own name as the column name.
			/// </summary>
			[Column("adult_description")]
			public string adultDescription { get; set; }
			[Column("baby_anim")]
			public string babyAnim { get; set; }
			[Column("adult_anim")]
			public string adultAnim { get; set; }
			public int beds { get; set; }
			[Column("unlock_level")]
			public int unlockLevel { get; set; }
			[Column("available_to_purchase")]
			public bool available_to_purchase { get; set; }
			[Column("coin_cost")]
			public int coinCost { get; set; }
			[Column("sell_price")]
			public int sellPrice { get; set; }
			[Column("egg")]
			public string egg { get; set; }
			/// <summary>
			/// Gene names held as text; GetFilteredMonsterIDs matches them with LIKE '%gene%' and
			/// orders results by this string's length.
			/// </summary>
			[Column("genes")]
			public string genes { get; set; }
			[Column("icon")]
			public string icon { get; set; }
		}

		[Table("islands")]
		public class Island
		{
			public Island()
			{
			}

			[PrimaryKey]
			public int id { get; set; }
			public string name { get; set; }
			public string description { get; set; }
			public string icon { get; set; }
			[Column("teleport_level")]
			public int teleportLevel { get; set; }
			public int earningMultiplier { get; set; }
		}

		/// <summary>
		/// There is no primary key; rows are found by the id and language pair, and monsters.name
		/// holds the id used to join here.
		/// </summary>
		[Table("text")]
		public class DBTextLookup
		{
			public DBTextLookup()
			{
			}

			public string id { get; set; }
			public string language { get; set; }
			public string text { get; set; }
		}

		[Table("breeding_info")]
		public class BreedingCombinationLookup
		{
			public BreedingCombinationLookup()
			{
			}

			[Column("monster_a")]
			public int monsterA { get; set; }
			[Column("monster_b")]
			public int monsterB { get; set; }
			/// <summary>
			/// The monster_result column is read as result; the breeding queries below filter and
			/// report on it.
			/// </summary>
			[Column("monster_result")]
			public int result { get; set; }
			public int seconds { get; set; }
		}

		[Table("structures")]
		public class Structure
		{
			public Structure()
			{
			}

			[PrimaryKey]
			public int id { get; set; }
			public string name { get; set; }
			public string description { get; set; }
			public string structureType { get; set; }
			public int cost_coins { get; set; }
			public int sell_price { get; set; }
			public int unlock_level { get; set; }
			public int max_level { get; set; }
			public string recipes { get; set; }
			public int isUpgradable { get; set; }
			public int xpTableId { get; set; }
			public int diamondXPTable { get; set; }
 		}

		[Table("decorations")]
		public class Decoration
		{
			/// <summary>
			/// A plain field rather than a property, so the table mapping does not fill it from the
			/// decorations table.
			/// </summary>
			public int recipeId;

			public Decoration()
			{
			}

			[PrimaryKey]
			public int id { get; set; }
			public string name { get; set; }
			public string description { get; set; }
			public int unlock_level { get; set; }
			public int coin_cost { get; set; }
 		}

		[Table("items")]
		public class Item
		{
			public Item()
			{
			}

			public int id { get; set; }
			public string name { get; set; }
			public string description { get; set; }
			public int sell_price { get; set; }
		}

		[Table("recipes")]
		public class Recipe
		{
			public Recipe()
			{
			}

			[PrimaryKey]
			public int id { get; set; }
			public string requirements { get; set; }
			public string requirementCounts { get; set; }
			public string rewards { get; set; }
			public string rewardCounts { get; set; }
			public int time { get; set; }
		}

		[Table("currencyMSM2")]
		public class Currency
		{
			public Currency()
			{
			}

			public string name { get; set; }
			public string description { get; set; }
			public string graphic { get; set; }
		}

		[Table("xpTables")]
		public class XPTable
		{
			public XPTable()
			{
			}

			[PrimaryKey]
			public int id { get; set; }
			public string name { get; set; }
			public int offset { get; set; }
			public int exponent { get; set; }
			public int scale { get; set; }
			public int exponentBase { get; set; }
			public string overrideValues { get; set; }
		}
		
		/// <summary>
		/// Orders gene names by a fixed rank from air (1) to celestial (7), so "air" against "fire"
		/// gives 1 - 6 = -5 and air sorts first.
		/// </summary>
		public class DofGeneComparer : IComparer<string>
		{
			private static Dictionary<string, int> geneOrder = new Dictionary<string, int> () {
				{ "air", 1 },
				{ "plant", 2 }, 
				{ "earth", 3 }, 
				{ "water", 4 }, 
				{ "cold", 5 }, 
				{ "fire", 6 },
				{ "celestial", 7 }
			};
			
			public DofGeneComparer()
			{ }
			
			/// <summary>
			/// Any name outside the seven known genes, including null, maps to -1 and so sorts
			/// before all known genes.
			/// </summary>
			private int dofGeneConversion(string gene)
			{
				// Use a plain old switch statement - it's faster than a Dictionary or ordered Array
				int g1 = -1;
				switch (gene)
				{
				case "air":
				{
					g1 = 1;
					break;
				}
				case "plant":
				{
					g1 = 2;
					break;
				}
				case "earth":
				{
					g1 = 3;
					break;
				}
				case "water":
				{
					g1 = 4;
					break;
				}
				case "cold":
				{
					g1 = 5;
					break;
				}
				case "fire":
				{
					g1 = 6;
					break;
				}
				case "celestial":
				{
					g1 = 7;
					break;
				}
				}
				return g1;//FASTER THAN A LOOKUP!
			}

			public int Compare(string gene1, string gene2)
			{
				int g1 = -1;
				int g2 = -1;
				
				g1 = dofGeneConversion(gene1);
				g2 = dofGeneConversion(gene2);
				
				// A plain difference is enough because ranks stay between -1 and 7, so the
				// subtraction cannot overflow.
				return (g1 - g2);
			}

		}
		
		/// <summary>
		/// JsonUtility can only read an object at the top level, so JSON arrays held in columns are
		/// parsed through wrapper classes like this one.
		/// </summary>
		[System.Serializable]
		public class IntListJSON
		{
			public int[] list;
		}
		
		[System.Serializable]
		public class ItemCountJSON
		{
			public string item;
			public string count;
		}
		
		[System.Serializable]
		public class OverrideItemJSON
		{
			public int level;
			public int value;
		}

		/// <summary>
		/// TableValueAsDouble wraps a column's bare array as { "list" : [...] } so it can be read
		/// into this class.
		/// </summary>
		[System.Serializable]
		public class OverrideListJSON
		{
			public OverrideItemJSON[] list;
		}

		/// <summary>
		/// Sets up empty list caches, the gene filter groups and default extra filters; no database
		/// is opened here.
		/// </summary>
		public GameContext()
		{
			monsterListItems = new List<MonsterListItem>();
			islandListItems = new List<IslandListItem>();
			structureListItems = new List<StructureListItem>();
			decorationListItems = new List<StructureListItem>();
			itemListItems = new List<ItemListItem>();
			recipeListItems = new List<RecipeListItem>();
			currencyListItems = new List<CurrencyListItem>();
			
			// The Natural group holds the six genes GetGenesForIsland returns by default;
			// Celestial holds the gene that GetFilteredMonsterIDs turns into a name match.
			filterGroupData = new List<FilterGroupData>
			{
				new FilterGroupData
				{
					name = "Natural",
					filters = new List<string>
					{
						"air",
						"plant",
						"earth",
						"water",
						"cold",
						"fire"
					}
				},
				new FilterGroupData
				{
					name = "Celestial",
					filters = new List<string>
					{
						"celestial"
					}
				}
			};

			// Defaults leave the search empty and turn off the rare, favourite and collected
			// filters.
			filterExtraData = new FilterExtraData
			{
				searchWord = string.Empty,
				rareOnly = false,
				favouriteOnly = false,
				collectedOnly = false
			};
		}
		
		public List<MonsterListItem> GetMonsterListItems()
		{
			return monsterListItems;
		}
		
		public List<IslandListItem> GetIslandListItems()
		{
			return islandListItems;
		}
		
		public List<StructureListItem> GetStructureListItems()
		{
			return structureListItems;
		}

		public List<StructureListItem> GetDecorationListItems()
		{
			return decorationListItems;
		}
		
		public List<ItemListItem> GetItemListItems()
		{
			return itemListItems;
		}
		
		public List<RecipeListItem> GetRecipeListItems()
		{
			return recipeListItems;
		}
		
		public List<CurrencyListItem> GetCurrencyListItems()
		{
			return currencyListItems;
		}
		
		/// <summary>
		/// Read from the AllData singleton on every access; nothing is stored in this object.
		/// </summary>
		public GameData Data
		{
			get
			{
				return AllData.Instance.msm2;
			}
		}
		
		/// <summary>
		/// Opens read-only, so no write through this connection will succeed; the file choice is
		/// made once and kept for the object's lifetime.
		/// </summary>
		public SQLiteConnection DB {
			get {
				if (_databaseConnection == null) {
					string filepath = string.Format ("{0}/{1}", Application.persistentDataPath, DatabaseName);
					if (!File.Exists (filepath)) {
						Debug.Log ("Warning: Database not in Persistent path");
						filepath = DatabasePath;
					}
					_databaseConnection = new SQLiteConnection (filepath, SQLiteOpenFlags.ReadOnly, false);
				}
				return _databaseConnection;
			}
		}
		
		/// <summary>
		/// Chooses its file the same way as DB, with the guide file name; only GetLocalizedText
		/// uses it, and only when the main database has no matching text.
		/// </summary>
		public SQLiteConnection GuideDB {
			get {
				if (_guideDatabaseConnection == null) {
					string filepath = string.Format ("{0}/{1}", Application.persistentDataPath, GuideDatabaseName);
					if (!File.Exists (filepath)) {
						Debug.Log ("Warning: Database not in Persistent path");
						filepath = GuideDatabasePath;
					}
					_guideDatabaseConnection = new SQLiteConnection (filepath, SQLiteOpenFlags.ReadOnly, false);
				}
				return _guideDatabaseConnection;
			}
		}

		List<FilterGroupData> filterGroupData;
		
		public List<FilterGroupData> GetFilterGroupData()
		{
			return filterGroupData;
		}

		FilterExtraData filterExtraData;

		public FilterExtraData GetFilterExtraData()
		{
			return filterExtraData;
		}

		/// <summary>
		/// Returns monster ids above zero, sorted by gene string length and then alphabetically, so
		/// single-gene monsters come before multi-gene ones.
		/// </summary>
		public List<int> GetFilteredMonsterIDs(List<string> geneFilter, string searchWord, bool rareOnly)
		{
			// Perform database query.
			// The idea is to return a list of an index into an array so we need to ensure we use the array 
			// sequence even if sorted differently. We had many comparers as well but the fastest and simplest
			// in the end was to return the monster id and sort using the array order.
			string SQLquery = @"SELECT monsters.id FROM monsters 
                                 JOIN text ON monsters.name = text.id
                                 WHERE monsters.id > 0 {0} ORDER BY LENGTH(genes), genes";
			// The filter text goes into the {0} slot, and SQLArgs must list values in the same
			// order as the ? placeholders appear in it.
			string SQLFilter = string.Empty;
			List<object> SQLArgs = new List<object>();
			
			// The group opens with "(0" so every alternative can be added as " OR ..." without a
			// special first case.
			if ((geneFilter != null && geneFilter.Count > 0) || !string.IsNullOrEmpty(searchWord))
			{
				SQLFilter += "AND (0";
				foreach (string filter in geneFilter ?? new List<string>())
				{
					// Special case to convert celestial from a rare flag to a gene
					if (filter == "celestial")
					{
						SQLFilter += string.Format (" OR name LIKE \"%MONSTER_NAME_Z%\"", filter);
					}
					else
					{
						// Example: geneFilter ["air", "celestial"] and no search word gives "AND
						// (0 OR genes LIKE ? OR name LIKE ...) AND text.language = ?" with
						// arguments "%air%" and the English key.
						SQLFilter += " OR genes LIKE ?";
						SQLArgs.Add("%" + filter + "%");
					}
				}
				// Handle a search term
				if (!string.IsNullOrEmpty(searchWord))
				{
					// As in GetLocalizedText, only five languages are used as they are; any other
					// searches the English text.
					SystemLanguage lang = Application.systemLanguage;
					// Uses the same language choice as GetLocalizedText, so search text and
					// displayed names come from the same language rows.
					string text = SOLVEDEXLocalization.LanguageMap[lang == SystemLanguage.French || lang == SystemLanguage.German || lang == SystemLanguage.Italian || lang == SystemLanguage.Spanish ? lang : SystemLanguage.English];

					// With genes selected, the search narrows the result: the gene alternatives
					// are closed in their own group, so the text test applies to each of them.
					// With no genes it ORs against the leading 0 and acts alone.
					if (geneFilter != null && geneFilter.Count > 0) // if geneFilter add so just do an AND
					{
						// This closes the gene group and opens a separate one, giving "AND (0 OR
						// genes LIKE ?) AND ( text.language = ? AND text.text LIKE ?)".
						SQLFilter += string.Format (") AND (");
					}
					else
					{
						// SQL binds AND tighter than OR, so "0 OR text.language = ? AND text.text
						// LIKE ?" requires both the language and the text match.
						SQLFilter += string.Format (" OR ");
					}

					SQLFilter += " text.language = ? AND text.text LIKE ?";
					SQLArgs.Add(text);
					SQLArgs.Add("%" + searchWord + "%");
				}
				// Closes whichever group is open, the single group or the second one opened above.
				SQLFilter += ")";
			}
			// Without a search word no text language is chosen, so only the English rows are
			// joined, one per monster.
			if (string.IsNullOrEmpty(searchWord))
			{
				// Runs whenever searchWord is null or empty, including when gene filters were
				// added above.
				SQLFilter += " AND text.language = ?";
				SQLArgs.Add(SOLVEDEXLocalization.LanguageMap[SystemLanguage.English]);
			}

			string finalQuery = string.Format(SQLquery, SQLFilter);
			// Only the id column is read through MonsterQueryResult, so the other selected data is
			// dropped.
			return DB.Query<MonsterQueryResult>(finalQuery, SQLArgs.ToArray()).Select(x => x.id).ToList();
		}
		
		private class MonsterQueryResult {
			public int id { get; set; }
		}

		public double TableValueAsDouble( XPTableData table, int level )
		{
			// overrideValues is a bare JSON array in the column, wrapped here to suit JsonUtility.
			OverrideItemJSON[] overrides = JsonUtility.FromJson<OverrideListJSON>("{ \"list\" : " + table.overrideValues + "}").list;
			if (overrides.Count() > 0)
			{
				foreach (OverrideItemJSON ovr in overrides)
				{
					// The first override whose level equals the requested level wins, and its
					// value is read in thousandths, so 1500 gives 1.5.
					if (ovr.level == level)
					{
						return (double)ovr.value / 1000;
					}
				}
			}
			
			// Every table field is stored in thousandths. Example: scale 1000, offset 0, exponent
			// 2000, exponentBase 1000, level 3 gives 1 * 3 * 3^1 * 1^3 = 9.
			return (table.scale / 1000.0d) * (level + table.offset/1000.0d) * Math.Pow(level, (table.exponent/1000.0d) - 1d) * Math.Pow(table.exponentBase/1000.0d, level);
		}

		public float TableValue( XPTableData table, int level )
		{
			return (float)TableValueAsDouble (table, level);
		}

		public int TableValueAsPercent( XPTableData table, int level )
		{
			// Adding 0.5 before truncating rounds to the nearest percent, so 0.128 becomes 12.8 +
			// 0.5 = 13.3 and then 13.
			return (int)(0.5f + TableValue (table, level) * 100f);
		}
		
		public string GetLocalizedText(string textId)
		{
			SystemLanguage lang = Application.systemLanguage;
			string currentLanguage = SOLVEDEXLocalization.LanguageMap[SystemLanguage.English];
			
			// Only these five system languages are used as they are; any other falls back to the
			// English key.
			switch (lang) 
			{
				case SystemLanguage.French:
				case SystemLanguage.German:
				case SystemLanguage.English:
				case SystemLanguage.Italian:
				case SystemLanguage.Spanish:
				currentLanguage = SOLVEDEXLocalization.LanguageMap[lang];
				break;
				default:
				currentLanguage = SOLVEDEXLocalization.LanguageMap[SystemLanguage.English];
				break;
			}

			// First try the main game database.
			var text = DB.Table<DBTextLookup>().Where(x => x.id == textId && x.language == currentLanguage).FirstOrDefault();
			if (text != null)
			{
				return text.text;
			}

			// Then try the guide DB
			text = GuideDB.Table<DBTextLookup>().Where(x => x.id == textId && x.language == currentLanguage).FirstOrDefault();
			if (text != null)
			{
				return text.text;
			}

			// When neither database has the key in the chosen language, the key itself is shown as
			// the text.
			return textId;
		}
		
		public int GetFillTimeForWublin(int monsterId)
		{
			return -1;
		}
		
		public int CalculateCoinYield(int monsterId, int level, int happiness)
		{
			return 0;
		}
		
		public int CalculateMaxCoins(int monsterId, int level, int happiness)
		{
			return 0;
		}
		
		public int CalculateEtherealYield(int monsterId, int level, int happiness)
		{
			return 0;
		}
		
		public int CalculateMaxEthereal(int monsterId, int level, int happiness)
		{
			return 0;
		}
		
		public List<BreedingCombination> GetBreedingCombinationsForMonster(int monsterId)
		{
			List<BreedingCombination> combinations = new List<BreedingCombination>();
			
			// Rows where the target is also one of the parents are left out, so only combinations
			// with two other parents are listed.
			var results = DB.Table<BreedingCombinationLookup>().Where(x => x.result == monsterId && x.monsterA != monsterId && x.monsterB != monsterId).ToList();
			
			foreach (BreedingCombinationLookup combo in results)
			{
				combinations.Add (new BreedingCombination{
					monster1 = combo.monsterA,
					monster2 = combo.monsterB,
					result = combo.result,
					time = combo.seconds
				});
			}
			
			return combinations;
		}

		private class IslandMonsterLookup
		{
			public int monster { get; set; }
		}

		private class MonsterIslandLookup
		{
			public int id { get; set; }
		}
		
		public List<int> GetMonsterBreedingPartners(int id)
		{
			// UNION gathers partners from both parent columns and removes duplicates; rows pairing
			// the monster with itself are excluded. The four arguments are all the same id, one
			// per placeholder.
			string SQLquery = @"SELECT monster_a as monster FROM breeding_info WHERE monster_b = ? AND monster_a != ?
                                UNION
                            SELECT monster_b as monster FROM breeding_info WHERE monster_a = ? AND monster_b != ?
                                ORDER BY monster";


			return DB.Query<IslandMonsterLookup>(SQLquery,id,id,id,id).Select(x => x.monster).ToList();
		}
		
		public List<BreedingCombination> GetBreedingResults(int monster1, int monster2)
		{
			List<BreedingCombination> results = new List<BreedingCombination>();
			
			// The second bracket binds monster1 to monster_b and monster2 to monster_a, so pairs
			// stored in either order are found.
			string SQLquery = @"SELECT * FROM breeding_info WHERE ( ( monster_a=? AND monster_b=? ) OR ( monster_b=? AND monster_a=? ) )";
			List<BreedingCombinationLookup> combo = DB.Query<BreedingCombinationLookup>(SQLquery, monster1, monster2, monster1, monster2);
			foreach (BreedingCombinationLookup combination in combo)
			{
				results.Add(new BreedingCombination{
					monster1 = combination.monsterA,
					monster2 = combination.monsterB,
					result = combination.result,
					time = combination.seconds
				});
			}
			
			// Return a default just to populate screen
			// Database search has failed so should really not be a valid combination
			// ie: we have breeding but our DB is incomplete.
			if (results.Count == 0)
			{
				results.Add(new BreedingCombination
				{
					monster1 = monster1,
					monster2 = monster2,
					result = monster1,
					time = -1
				});

				results.Add(new BreedingCombination
				{
					monster1 = monster1,
					monster2 = monster2,
					result = monster2,
					time = -1
				});
			}
			return results;
		}
		
		public List<int> GetLikesForMonster(int id)
		{
			return new List<int>();
		}
		
		
		public List<int> GetRecipesForItem(int itemId)
		{
			// An item with a non-empty recipes list returns it as it is, without scanning
			// Data.recipes.
			if (Data.GetItem(itemId).recipes != null && Data.GetItem(itemId).recipes.Count () > 0)
			{
				return Data.GetItem(itemId).recipes;
			}
			else
			{
				List<int> recipes = new List<int>();
				foreach (RecipeData recipe in Data.recipes)
				{
				// Recipe rewards limited to one so far
				if (recipe.rewards.Count > 0)
				{
					if (recipe.rewards.Contains(itemId))
					{
						recipes.Add (recipe.id);
					}

					// A recipe that both rewards and requires the item is added twice.
					if (recipe.requirements.Contains(itemId))
					{
						recipes.Add (recipe.id);
					}
				}
			}

			// cache this so we can access quickly next time
			Data.GetItem(itemId).recipes = recipes;
			return recipes;
			}
		}
		
		public int GetMonsterFromEntity(int entity_id)
		{
			return -1;
		}
		
		public int GetStructureFromEntity(int entity_id)
		{
			return -1;
		}
		
		// Islands
		public List<int> GetIslandsForMonster(int id)
		{
			// Returns island ids ordered by teleport level; an island listed more than once for
			// the monster in island_monsters appears more than once here.
			string SQLquery = @"SELECT id, monster, teleport_level FROM islands, island_monsters 
                            WHERE islands.id = island_monsters.island AND monster = ? 
                            ORDER BY teleport_level";

			return DB.Query<MonsterIslandLookup>(SQLquery,id).Select(x => x.id).ToList();
		}
		
		public List<int> GetMonstersForIsland(int id)
		{
			// DISTINCT removes repeated monster rows for the same island.
			string SQLquery = @"SELECT DISTINCT(monster) as monster 
                            FROM island_monsters WHERE island = ? ORDER BY monster";
			
			return DB.Query<IslandMonsterLookup>(SQLquery, id).Select(x => x.monster).ToList();
		}
		
		public List<int> GetStructuresForIsland(int id)
		{
			return new List<int>();
		}
		
		public List<int> GetIslandVariants(int structureId)
		{
			return new List<int>();
		}
		
		public int GetCastle(int island, int level)
		{
			return -1;
		}

		public List<int> GetBreedableMonsters()
		{
			// Any monster in any role in breeding_info, whether parent or result, counts; UNION
			// removes duplicates and the list is sorted by id.
			string SQLquery = @"SELECT monster_a as monster FROM breeding_info
							UNION
							SELECT monster_b as monster FROM breeding_info
							UNION
							SELECT monster_result as monster FROM breeding_info
							ORDER BY monster";
			
			return DB.Query<IslandMonsterLookup>(SQLquery).Select(x => x.monster).ToList();
		}
		
		public List<string> GetGenesForIsland(int id)
		{
			// Island 37 gets only the celestial gene; every other id gets the six Natural genes.
			if (id == 37)
			{
				return new List<string>{"celestial"};
			}
			return new List<string>{"air", "plant", "earth", "water", "cold", "fire"};
		}
		
		private class BoxMonsterRequirementsLookup
		{
			[Column("box_monster_requirements")]
			public string requirements { get; set; }
		}
		
		public Dictionary<int,int> GetBoxMonsterRequirements(int boxMonsterId)
		{
			return null;
		}

		public class StarChartData
		{
			public string name { get; set; }
			public int month { get; set; }
			/// <summary>
			/// The prize column is read as the monster id.
			/// </summary>
			[Column("prize")]
			public int monster { get; set; }
		}

		public StarChartData GetStarChartForMonster(int monsterId)
		{
			// Returns null when no star map has this monster as its prize, and the first matching
			// row when there are several.
			return DB.Query<StarChartData>("SELECT * FROM star_maps WHERE prize = ?", monsterId).FirstOrDefault();
		}
	}
}
