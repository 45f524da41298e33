/*
 * Answers lookups for a monster guide from two read-only SQLite files. It prefers copies in the
 * persistent data path and otherwise uses the ones bundled in streaming assets. On first use of DB
 * or GuideDB, selected tables are copied into an in-memory database that replaces the file
 * connection and is cached in a field, so every later query that goes through DB or GuideDB runs
 * in memory. The public methods combine those queries with parsed game data from Data to search
 * and order monsters, localize text, scale earnings by happiness, list breeding pairs and results,
 * relate monsters, structures and islands, walk castle upgrade chains and count box monster
 * requirements. Filter groups and default filter flags are built once in the constructor and
 * handed out by reference.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SQLite;
using System.IO;

namespace MSM1 {
	public class GameContext : IGameContext {
        /// <summary>
        /// File names and bundled paths. DB and GuideDB use the bundled paths only when no file of
        /// the same name exists under Application.persistentDataPath.
        /// </summary>
        public static readonly string DatabaseName = "msm.sqlite3";
		public static readonly string DatabasePath = Application.streamingAssetsPath + "/" + DatabaseName;
        public static readonly string GuideDatabaseName = "guide.sqlite3";
        public static readonly string GuideDatabasePath = Application.streamingAssetsPath + "/" + GuideDatabaseName;

        /// <summary>
        /// These lists start empty and are returned by reference, so every caller of the matching
        /// getter shares and sees the same list instance.
        /// </summary>
        private List<MonsterListItem> monsterListItems;
        private List<IslandListItem> islandListItems;
        private List<StructureListItem> structureListItems;
        private List<CurrencyListItem> currencyListItems;

        /// <summary>
        /// Holds the file connection only briefly inside DB. After the first access it holds the
        /// in-memory copy, and a non-null value is what stops the copy from being rebuilt.
        /// </summary>
        private SQLiteConnection _databaseConnection;
		private SQLiteConnection _guideDatabaseConnection;

        /// <summary>
        /// Three named groups of filter codes. GetFilteredMonsterIDs takes these codes as
        /// geneFilter and turns them into SQL tests.
        /// </summary>
        List<FilterGroupData> filterGroupData;
        FilterExtraData filterExtraData;

	    public GameContext() {
            monsterListItems = new List<MonsterListItem>();
            islandListItems = new List<IslandListItem>();
            structureListItems = new List<StructureListItem>();
            currencyListItems = new List<CurrencyListItem>();

            List<FilterGroupData> filters = new List<FilterGroupData>();
            // Each code in a group is matched as a substring of a monster's genes column, except
            // "SEASONAL", which GetFilteredMonsterIDs turns into tests on the class column.
            filters.Add(new FilterGroupData() {
                name = "NATURAL",
                filters = new List<string>(new string[] { "A", "B", "C", "D", "E" })
            });
            filters.Add(new FilterGroupData() {
                name = "ETHEREAL",
                filters = new List<string>(new string[] { "G", "J", "K", "L", "M" })
            });
            // "F" and "Z" here also match genes containing "U" and "O" in GetFilteredMonsterIDs.
            // This is the same pairing that GetGenesForIsland collapses.
            filters.Add(new FilterGroupData() {
                name = "SPECIAL",
                filters = new List<string>(new string[] { "Z", "T", "F", "Q", "SEASONAL" })
            });
            filterGroupData = filters;

            // The defaults mean no search word and none of the rare, favourite or collected
            // restrictions.
            filterExtraData = new FilterExtraData() {
                searchWord = string.Empty,
                rareOnly = false,
                favouriteOnly = false,
                collectedOnly = false
            };
        }

        public List<MonsterListItem> GetMonsterListItems() {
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
        /// <summary>
        /// Returns a new empty list on each call, so changes a caller makes are not seen by later
        /// calls.
        /// </summary>
        public List<StructureListItem> GetDecorationListItems()
        {
            return new List<StructureListItem>();
        }
        public List<ItemListItem> GetItemListItems()
        {
            return new List<ItemListItem>();
        }
        public List<RecipeListItem> GetRecipeListItems()
        {
            return new List<RecipeListItem>();
        }
        public List<CurrencyListItem> GetCurrencyListItems()
        {
            return currencyListItems;
        }

        /// <summary>
        /// Game data parsed outside this class. The breeding, island, castle and obstacle methods
        /// read monster, island and structure records through it.
        /// </summary>
        public GameData Data {
            get {
                return AllData.Instance.msm1;
            }
        }

	    /// <summary>
	    /// The first read opens the file read-only and copies eleven mapped tables into a
	    /// ":memory:" database. It then closes the file and caches the memory connection, so the
	    /// copy is made once per instance. NoMutex leaves the connection without its own locking,
	    /// so calls share one unsynchronized connection.
	    /// </summary>
	    public SQLiteConnection DB
	    {
	        get
	        {
	            if (_databaseConnection == null)
	            {
                    // A database placed in the persistent data path takes priority over the
                    // bundled one. The log message only marks the fallback.
                    string path = string.Format("{0}/{1}", Application.persistentDataPath, DatabaseName);
                    if (!File.Exists(path))
                    {
                        Debug.Log("Warning: Database not in Persistent path");
                        path = DatabasePath;
                    }
				    
	                // storeDateTimeAsTicks: false makes sqlite-net read and write DateTime values
	                // as text rather than tick counts. Both connections use the same setting so
	                // copied rows keep the same representation.
	                _databaseConnection = new SQLiteConnection(path, SQLiteOpenFlags.ReadOnly | SQLiteOpenFlags.NoMutex | SQLiteOpenFlags.ProtectionNone, storeDateTimeAsTicks: false);

	                // An in-memory database exists only as long as this connection. Its contents
	                // are lost if the cached connection is ever closed or replaced.
	                SQLiteConnection memoryConnection = new SQLiteConnection(":memory:", storeDateTimeAsTicks: false);

                    // CreateTable builds each table from the class's sqlite-net mapping. InsertAll
                    // then copies every row read from the file. Each table must be created before
                    // rows are inserted into it.
                    memoryConnection.CreateTable<Monster>();
                    memoryConnection.InsertAll(_databaseConnection.Table<Monster>());

                    memoryConnection.CreateTable<BreedingCombinationLookup>();
                    memoryConnection.InsertAll(_databaseConnection.Table<BreedingCombinationLookup>());

                    memoryConnection.CreateTable<Gene>();
                    memoryConnection.InsertAll(_databaseConnection.Table<Gene>());

                    memoryConnection.CreateTable<Island>();
                    memoryConnection.InsertAll(_databaseConnection.Table<Island>());

                    memoryConnection.CreateTable<MonsterIslandLookup>();
                    memoryConnection.InsertAll(_databaseConnection.Table<MonsterIslandLookup>());

                    memoryConnection.CreateTable<MonsterIsland2IslandMap>();
                    memoryConnection.InsertAll(_databaseConnection.Table<MonsterIsland2IslandMap>());

                    memoryConnection.CreateTable<MonsterLevels>();
                    memoryConnection.InsertAll(_databaseConnection.Table<MonsterLevels>());

                    memoryConnection.CreateTable<RareMonsterLookup>();
                    memoryConnection.InsertAll(_databaseConnection.Table<RareMonsterLookup>());

                    memoryConnection.CreateTable<DBTextLookup>();
                    memoryConnection.InsertAll(_databaseConnection.Table<DBTextLookup>());

                    memoryConnection.CreateTable<Structure>();
                    memoryConnection.InsertAll(_databaseConnection.Table<Structure>());

                    memoryConnection.CreateTable<FillTime>();
                    memoryConnection.InsertAll(_databaseConnection.Table<FillTime>());

                    // The file connection is closed before the field is overwritten. Once the
                    // reference is replaced nothing else could close it.
                    _databaseConnection.Close();
	                _databaseConnection = memoryConnection;
	            }

	            return _databaseConnection;
	        }
	    }

        /// <summary>
        /// Follows the same steps as DB for the guide database but copies only three tables.
        /// GetLocalizedText falls back to this connection's text table when the main one has no
        /// match.
        /// </summary>
        public SQLiteConnection GuideDB
        {
            get
            {
                if (_guideDatabaseConnection == null)
                {
                    string path = string.Format("{0}/{1}", Application.persistentDataPath, GuideDatabaseName);
                    if (!File.Exists(path))
                    {
                        Debug.Log("Warning: Database not in Persistent path");
                        path = GuideDatabasePath;
                    }

                    _guideDatabaseConnection = new SQLiteConnection(path, SQLiteOpenFlags.ReadOnly | SQLiteOpenFlags.NoMutex | SQLiteOpenFlags.ProtectionNone, storeDateTimeAsTicks: false);

                    SQLiteConnection memoryConnection = new SQLiteConnection(":memory:", storeDateTimeAsTicks: false);
                    memoryConnection.CreateTable<DBTextLookup>();
                    memoryConnection.InsertAll(_guideDatabaseConnection.Table<DBTextLookup>());

                    memoryConnection.CreateTable<Currency>();
                    memoryConnection.InsertAll(_guideDatabaseConnection.Table<Currency>());

                    memoryConnection.CreateTable<Extra>();
                    memoryConnection.InsertAll(_guideDatabaseConnection.Table<Extra>());

                    _guideDatabaseConnection.Close();
                    _guideDatabaseConnection = memoryConnection;
                }

                return _guideDatabaseConnection;
            }
        }

        /// <summary>
        /// Lowercases the name and keeps everything after the first underscore. For example,
        /// "Monster_Abc" gives "abc". With checkRare, "_rare" is appended when "rare_" occurs
        /// anywhere after the first character. A name without an underscore is kept whole, because
        /// IndexOf returns -1 and the substring then starts at 0.
        /// </summary>
        static string GetMonsterCode(string name, bool checkRare) {
            string monsterName = name.ToLower();
            bool isRare = checkRare && monsterName.IndexOf("rare_") > 0;
            int monsterIdStart = monsterName.IndexOf('_') + 1;
            string monsterCode = monsterName.Substring(monsterIdStart);
            return isRare ? monsterCode + "_rare" : monsterCode;
        }

        /// <summary>
        /// Builds a portrait asset key and can add the rare suffix. The egg key at 195 never adds
        /// it.
        /// </summary>
        static string GetMonsterPortrait(string name) {
            return "monster_portrait_square_" + GetMonsterCode(name, true);
        }

        static string GetMonsterEgg(string name) {
            return "spore_" + GetMonsterCode(name, false);
        }

        /// <summary>
        /// Splits a genes string into one-character strings. For example, "ABD" gives
        /// ["A","B","D"], and an empty string gives an empty list.
        /// </summary>
        static List<string> ParseGenes(string genes) {
            List<string> splitGenes = new List<string>();
            for (int i = 0; i < genes.Length; i++) {
                splitGenes.Add(genes[i].ToString());
            }
            return splitGenes;
        }

        /// <summary>
        /// Field names match the keys of each entry in a monster's happiness JSON array: entity is
        /// the liked entity and value its weight.
        /// </summary>
        [Serializable]
        public class MonsterLike {
            public int entity;
            public int value;
        }

        /// <summary>
        /// Needed because JsonUtility cannot parse a top-level JSON array. Callers wrap the array
        /// text as {"likes": ...} and read the list back from this field.
        /// </summary>
        [Serializable]
        public class Likes {
            public List<MonsterLike> likes;
        }

        public List<FilterGroupData> GetFilterGroupData()
        {
            return filterGroupData;
        }
        public FilterExtraData GetFilterExtraData()
        {
            return filterExtraData;
        }
        /// <summary>
        /// Fills the {0} slot after "WHERE 1", so every appended fragment starts with AND. The
        /// group opens with "AND (0", so each gene test can start with OR. For example, ["A","F"]
        /// with no search gives AND (0 OR genes LIKE ? OR genes LIKE ? OR genes LIKE "%U%") with
        /// args "%A%" and "%F%". Results are ordered by class rank, then gene count, then gene
        /// letters.
        /// </summary>
        public List<int> GetFilteredMonsterIDs(List<string> geneFilter, string searchWord, bool rareOnly)
        {
            // simple_class ranks the listed classes 0 to 5 and all others 10, and is used for
            // ordering. It is also selected, so DISTINCT applies to the id and rank pair together.
            string query = "SELECT DISTINCT monster_id, \r\n                                (\r\n                                    CASE\r\n                                    WHEN class='CLASS_NATURAL' THEN 0 \r\n                                    WHEN class='CLASS_SUPERNATURAL' THEN 1\r\n                                    WHEN class='CLASS_ETHEREAL' THEN 2 \r\n                                    WHEN class='CLASS_SUPERETHEREAL' THEN 3\r\n                                    WHEN class='CLASS_LEGENDARY' THEN 4\r\n                                    WHEN class='CLASS_RARE' THEN 5                                    \r\n                                    ELSE 10 END\r\n                                ) AS simple_class\r\n                                FROM monsters_with_entities\r\n                                JOIN text ON monsters_with_entities.name = text.id\r\n                                WHERE 1\r\n                                {0}\r\n                                ORDER BY simple_class, LENGTH(genes), genes";

            string geneFilterString = string.Empty;
            List<object> queryArgs = new List<object>();
            if ((geneFilter != null && geneFilter.Count > 0) || !string.IsNullOrEmpty(searchWord))
            {
                geneFilterString += "AND (0";

                if (geneFilter != null)
                {
                    foreach (string filter in geneFilter)
                    {
                        // Adds six LIKE tests on class with no placeholders, so nothing is added
                        // to queryArgs. The Format argument is not referenced by these strings.
                        if (filter == "SEASONAL")
                        {
                            geneFilterString += string.Format(" OR class LIKE \"%CHRISTMAS%\"", filter);
                            geneFilterString += string.Format(" OR class LIKE \"%EASTER%\"", filter);
                            geneFilterString += string.Format(" OR class LIKE \"%VALENTINE%\"", filter);
                            geneFilterString += string.Format(" OR class LIKE \"%SUMMER%\"", filter);
                            geneFilterString += string.Format(" OR class LIKE \"%HALLOWEEN%\"", filter);
                            geneFilterString += string.Format(" OR class LIKE \"%SEASONAL%\"", filter);
                        }
                        else
                        {
                            // The code is sent as a parameter wrapped in %, so it matches anywhere
                            // in the genes string. queryArgs must be filled in the same order as
                            // the ? marks appear.
                            geneFilterString += " OR genes LIKE ?";
                            queryArgs.Add("%" + filter + "%");
                        }
                        // Also matches "U" for "F" and "O" for "Z". Each added test is an extra OR
                        // inside the same group.
                        if (filter == "F")
                        {
                            geneFilterString += string.Format(" OR genes LIKE \"%U%\"", filter);
                        }     
                        if (filter == "Z")
                        {
                            geneFilterString += string.Format(" OR genes LIKE \"%O%\"", filter);
                        }            
                    }
                }

                // With gene filters set, the gene terms are closed in their own group and the
                // search term is joined to it with AND, so it narrows every gene term. With no gene
                // filters it is ORed onto the leading 0, so it is the only test.
                if (!string.IsNullOrEmpty(searchWord))
                {
                    // As in GetLocalizedText, only five languages are used as they are; any other
                    // searches the English text.
                    SystemLanguage lang = Application.systemLanguage;
                    // The lookup key must exist in SOLVEDEXLocalization.LanguageMap for English
                    // and the four other chosen languages.
                    string currentLanguage = SOLVEDEXLocalization.LanguageMap[lang == SystemLanguage.French || lang == SystemLanguage.German || lang == SystemLanguage.Italian || lang == SystemLanguage.Spanish ? lang : SystemLanguage.English];
                    if (geneFilter != null && geneFilter.Count > 0)
                    {
                        geneFilterString += string.Format(") AND (");
                    }
                    else
                    {
                        geneFilterString += string.Format(" OR ");
                    }
                    // Language and pattern are appended after all gene arguments, which matches
                    // their position after the gene placeholders in the final SQL.
                    geneFilterString += " text.language = ? AND text.text LIKE ?";
                    queryArgs.Add(currentLanguage);
                    queryArgs.Add("%" + searchWord + "%");
                }

                // Closes either the single group or the second group opened at 276.
                geneFilterString += ")";
            }   

            // Added after the optional group. Rare-only therefore also applies when there is no
            // gene filter and no search word.
            if (rareOnly)
            {
                geneFilterString += " AND class LIKE \"%RARE%\" ";
            }
            // The fragment is passed as a format argument, not as format text, so any braces
            // inside it are copied as they are.
            string finalQuery = string.Format(query, geneFilterString);
            // Only ids are kept, in the ORDER BY order. Rank is dropped after sorting.
            return (from x in DB.Query<MonsterQueryResult>(finalQuery, queryArgs.ToArray()) select x.monster_id).ToList();
        }

        /// <summary>
        /// Property names match the column aliases in the query so sqlite-net can fill them.
        /// </summary>
        private class MonsterQueryResult
        {
            public int monster_id { get; set; }
            public int simple_class { get; set; }
        }

        /// <summary>
        /// Looks up textId in the main text table for the current language, then in the guide text
        /// table. If neither has it, textId itself is returned, so a missing text shows its key.
        /// Only French, Spanish, English, German and Italian are used as they are; every other
        /// system language reads English.
        /// </summary>
        public String GetLocalizedText(string textId)
        {
            string currentLanguage = SOLVEDEXLocalization.LanguageMap[SystemLanguage.English];

            switch (Application.systemLanguage)
            {
                case SystemLanguage.French:
                case SystemLanguage.Spanish:
                case SystemLanguage.English:
                case SystemLanguage.German:
                case SystemLanguage.Italian:
                    {
                        currentLanguage = SOLVEDEXLocalization.LanguageMap[Application.systemLanguage];
                    }
                    break;
                default:
                    {
                        currentLanguage = SOLVEDEXLocalization.LanguageMap[SystemLanguage.English];
                    }
                    break;
            }


            // If the table has several rows for one id and language, the first row the query
            // returns is used.
            DBTextLookup item = DB.Table<DBTextLookup>().Where(x => x.id == textId && x.language == currentLanguage).FirstOrDefault();
            if (item != null)
            {
                return item.text;
            }

            item = GuideDB.Table<DBTextLookup>().Where(x => x.id == textId && x.language == currentLanguage).FirstOrDefault();
            if (item != null)
            {
                return item.text;
            }

            return textId;
        }

        /// <summary>
        /// Takes the row with the highest level not above the requested one. With rows at levels 1,
        /// 5 and 10, level 7 uses level 5. Coins and ethereal currency are scaled by 1 +
        /// happiness/25 × 0.25, so 10 coins at happiness 30 becomes floor(13.0) = 13. The max
        /// fields are not scaled. Null is returned when no row matches.
        /// </summary>
        public EarningsLookup CalculateEarnings(int monsterId, int level, int happiness) {
            EarningsLookup earningsLookup = DB.Table<EarningsLookup>()
                .Where(x => x.monster == monsterId && x.level <= level)
                .OrderByDescending(x => x.level)
                .FirstOrDefault();
            if (earningsLookup != null) {
                // The multiplier rises by 0.25 for every 25 happiness: 1.25 at 25, 2.0 at 100.
                // Negative happiness lowers it. The scaled value is written into the returned row
                // object.
                earningsLookup.coins = (int)Math.Floor(earningsLookup.coins * (1f + (happiness / 25f) * 0.25f));
                earningsLookup.etherealCurrency = (int)Math.Floor(earningsLookup.etherealCurrency * (1f + (happiness / 25f) * 0.25f));
            }
            return earningsLookup;
        }

        /// <summary>
        /// Returns -1 when the monster has no fill-time row, so callers can tell a missing entry
        /// from a zero time.
        /// </summary>
        public int GetFillTimeForWublin(int monsterId) {
            FillTime fillTime = DB.Table<FillTime>()
                .Where(x => x.monster_id == monsterId)
                .FirstOrDefault();
            if (fillTime == null) {
                return -1;
            }
            return fillTime.time_to_fill_sec;
        }

        /// <summary>
        /// These four wrappers read a field of CalculateEarnings' result directly, so they need a
        /// matching earnings row to exist.
        /// </summary>
        public int CalculateCoinYield(int monsterId, int level, int happiness) {
            return CalculateEarnings(monsterId, level, happiness).coins;
        }

        public int CalculateMaxCoins(int monsterId, int level, int happiness) {
            return CalculateEarnings(monsterId, level, happiness).maxCoins;
        }

        public int CalculateEtherealYield(int monsterId, int level, int happiness) {
            return CalculateEarnings(monsterId, level, happiness).etherealCurrency;
        }

        public int CalculateMaxEthereal(int monsterId, int level, int happiness)
        {
            return CalculateEarnings(monsterId, level, happiness).maxEthereal;
        }

        /// <summary>
        /// Rare monsters are looked up in the rare mapping and all others in the breeding table.
        /// Rows with zero simpleChance are dropped. Every combination gets the target's breed_time
        /// from Data, so Data.GetMonster must return a record for monsterId.
        /// </summary>
        public List<BreedingCombination> GetBreedingCombinationsForMonster(int monsterId) {
            List<BreedingCombination> combinations = new List<BreedingCombination>();
            MonsterData monsterData = Data.GetMonster(monsterId);
            
            if(monsterData.isRare) {
                List<RareMonsterLookup> rareLookups = DB.Table<RareMonsterLookup>()
                    .Where(x => x.rareMonsterId == monsterId)
                    .ToList();
            
                foreach (RareMonsterLookup lookup in rareLookups) {
                    if(lookup.simpleChance != 0)
                    {
                        combinations.Add(new BreedingCombination() {
                            monster1 = lookup.monster1,
                            monster2 = lookup.monster2,
                            result = lookup.rareMonsterId,
                            time =  monsterData.breed_time
                        });
                    }
                }
                
            } else {
                // Excludes rows where the result is one of its own parents.
                List<BreedingCombinationLookup> lookups = DB.Table<BreedingCombinationLookup>()
                .Where(x => x.result == monsterId && x.monster1 != monsterId && x.monster2 != monsterId)
                .ToList();
            
                foreach (BreedingCombinationLookup lookup in lookups) {
                    if(lookup.simpleChance != 0)
                    {
                        combinations.Add(new BreedingCombination() {
                            monster1 = lookup.monster1,
                            monster2 = lookup.monster2,
                            result = lookup.result,
                            time =  monsterData.breed_time
                        });
                    }       
                }
            }
            return combinations;
        }

        /// <summary>
        /// Gathers the other parent from both columns of both tables. Self-pairings and zero-chance
        /// rows are excluded. UNION removes duplicates and the list is sorted by id. The id is
        /// passed eight times, once for each placeholder.
        /// </summary>
        public List<int> GetMonsterBreedingPartners(int id) {
            string query = @"SELECT monster_1 as monster FROM breeding_combinations WHERE monster_2 = ? AND monster_1 != ? AND simple_chance != 0
                                UNION
                            SELECT monster_2 as monster FROM breeding_combinations WHERE monster_1 = ? AND monster_2 != ? AND simple_chance != 0
                                UNION
                            SELECT monster_1 as monster FROM monsters_rare_mapping WHERE monster_2 = ? AND monster_1 != ? AND simple_chance != 0
                                UNION
                            SELECT monster_2 as monster FROM monsters_rare_mapping WHERE monster_1 = ? AND monster_2 != ? AND simple_chance != 0
                                ORDER BY monster";

            // Reuses IslandMonsterLookup because the query returns a single column aliased
            // monster.
            return (from x in DB.Query<IslandMonsterLookup>(query, id, id, id, id, id, id, id, id) select x.monster).ToList();
        }

        /// <summary>
        /// Collects results for a pair in either order. The argument order monster1, monster2,
        /// monster1, monster2 makes the second clause test the swapped pair. The second query adds
        /// every distinct rare monster whose common form is a parent in a matching row. Those
        /// entries carry the caller's parent order, and no time is set on any entry.
        /// </summary>
        public List<BreedingCombination> GetBreedingResults(int monster1, int monster2) {
            string searchQuery = "SELECT * FROM breeding_combinations WHERE ( ( monster_1=? AND monster_2=? ) OR ( monster_2=? AND monster_1=? ) ) AND simple_chance!=0";

            List<BreedingCombination> combinations = new List<BreedingCombination>();
            List<BreedingCombinationLookup> lookups = DB.Query<BreedingCombinationLookup>(searchQuery, monster1, monster2, monster1, monster2);

            foreach(BreedingCombinationLookup lookup in lookups) {
                combinations.Add(new BreedingCombination() {
                    monster1 = lookup.monster1,
                    monster2 = lookup.monster2,
                    result = lookup.result
                });
            }

            // Only the result column is selected, so the other fields of each row read into
            // BreedingCombinationLookup keep their default values.
            searchQuery = @"SELECT DISTINCT(rare_monster_id)AS result FROM breeding_combinations
                        INNER JOIN monsters_rare_mapping ON
                        breeding_combinations.monster_1 = common_monster_id OR
                        breeding_combinations.monster_2 = common_monster_id
                        WHERE((breeding_combinations.monster_1 = ? AND breeding_combinations.monster_2 = ?) 
                            OR (breeding_combinations.monster_2 = ? AND breeding_combinations.monster_1 = ?) ) 
                            AND breeding_combinations.simple_chance != 0";
            lookups = DB.Query<BreedingCombinationLookup>(searchQuery, monster1, monster2, monster1, monster2);

            foreach (BreedingCombinationLookup lookup in lookups) {
                combinations.Add(new BreedingCombination() {
                    monster1 = monster1,
                    monster2 = monster2,
                    result = lookup.result
                });
            }

            return combinations;
        }

        /// <summary>
        /// Reads the monster's happiness column, which holds a JSON array of likes, and returns
        /// each entry's entity in order. ElementAt(0) needs a monster with this id to exist.
        /// </summary>
        public List<int> GetLikesForMonster(int id) {
            string happiness = DB.Table<Monster>()
                .Where(x => x.id == id).ToList()
                .Select(x => x.happiness).ElementAt(0);
            Likes likes = JsonUtility.FromJson<Likes>("{\"likes\":" + happiness + "}");
            List<MonsterLike> monsterLikes = likes.likes;

            List<int> returnList = new List<int>();
            foreach (MonsterLike item in monsterLikes) {
                returnList.Add(item.entity);
            }
            return returnList;
        }

        /// <summary>
        /// Parses an already loaded happiness string in the same way, without a database read.
        /// </summary>
        public static List<int> GetLikesForMonster(string happiness)
        {
            Likes likes = JsonUtility.FromJson<Likes>("{\"likes\":" + happiness + "}");
            List<MonsterLike> monsterLikes = likes.likes;

            List<int> returnList = new List<int>();
            foreach (MonsterLike item in monsterLikes)
            {
                returnList.Add(item.entity);
            }
            return returnList;
        }

        /// <summary>
        /// Returns the id of the first monster with this entity, or -1 when none has it. The table
        /// is queried twice: once to check and once to read.
        /// </summary>
        public int GetMonsterFromEntity(int entity_id) {
            if (DB.Table<Monster>().Where(x => x.entity_id == entity_id).ToList().Count() > 0) {
                return DB.Table<Monster>()
                    .Where(x => x.entity_id == entity_id).ToList()
                    .Select(x => x.id).ElementAt(0);
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 when no structure has this entity, as GetMonsterFromEntity does.
        /// </summary>
        public int GetStructureFromEntity(int entity_id) {
            return DB.Table<Structure>()
                    .FirstOrDefault(x => x.entity_id == entity_id)
                    ?.id ?? -1;
        }

        /// <summary>
        /// Finds the obstacle's structure row, then the first "decoration" row with the identical
        /// graphic string, and returns its diamond cost. Both lookups must find a row. The two
        /// methods that follow differ only in which cost field they return.
        /// </summary>
        public int GetDiamondCostForObstacle(int obstacleId) {
            StructureData obs = Data.GetStructure(obstacleId);
            Structure obstacle = DB.Table<Structure>()
                .Where(x => x.id == obs.id)
                .FirstOrDefault();
            return DB.Table<Structure>()
                        .Where(x => x.graphic == obstacle.graphic && x.structure_type == "decoration")
                        .FirstOrDefault().cost_diamonds;
        }

        public int GetSellPriceCoinsForObstacle(int obstacleId) {
            StructureData obs = Data.GetStructure(obstacleId);
            Structure obstacle = DB.Table<Structure>()
                .Where(x => x.id == obs.id)
                .FirstOrDefault();
            return DB.Table<Structure>()
                .Where(x => x.graphic == obstacle.graphic && x.structure_type == "decoration")
                .FirstOrDefault().cost_coins;
        }

        public int GetSellPriceEthForObstacle(int obstacleId) {
            StructureData obs = Data.GetStructure(obstacleId);
            Structure obstacle = DB.Table<Structure>()
                .Where(x => x.id == obs.id)
                .FirstOrDefault();
            return DB.Table<Structure>()
                .Where(x => x.graphic == obstacle.graphic && x.structure_type == "decoration")
                .FirstOrDefault().cost_eth_currency;
        }

        /// <summary>
        /// Parses the obstacle's graphic JSON and maps its file name to an island text key. Checks
        /// run in the order shown and the first match wins. For example, "rock_water_1" gives
        /// "ISLAND_4", and a name with none of the markers gives "ISLAND_1". An empty string is
        /// returned only when parsing yields null.
        /// </summary>
        public string GetSubtitleForObstacle(int obstacleId) {
            StructureData obs = Data.GetStructure(obstacleId);
            Structure obstacle = DB.Table<Structure>()
                .Where(x => x.id == obs.id)
                .FirstOrDefault();
            MonsterGraphicJSON graphic = JsonUtility.FromJson<MonsterGraphicJSON>(obstacle.graphic);
            if (graphic != null) {
                if (graphic.file.Contains("_snow")) {
                    return "ISLAND_2";
                } else if (graphic.file.Contains("_air")) {
                    return "ISLAND_3";
                } else if (graphic.file.Contains("_water")) {
                    return "ISLAND_4";
                } else if (graphic.file.Contains("_earth")) {
                    return "ISLAND_5";
                } else if (graphic.file.Contains("_ethereal")) {
                    return "ISLAND_ETHEREAL";
                } else if (graphic.file.Contains("_shuga")) {
                    return "ISLAND_SHUGA";
                } else {
                    return "ISLAND_1";
                }
            }
            return string.Empty;
        }

        public List<int> GetRecipesForItem(int itemId) {
            return new List<int>();
        }

        /// <summary>
        /// Starts from the island lookup table and adds island 11 when GetMonstersForIsland(11)
        /// lists the monster. It then adds the mirror id of every non-mirror island that has one.
        /// Looping over a copy allows adding to the list inside the loop.
        /// </summary>
        public List<int> GetIslandsForMonster(int id) {
            List<int> islands = (from x in DB.Table<MonsterIslandLookup>().Where(x => x.monster == id).ToList() select x.island).ToList();
            if (GetMonstersForIsland(11).Contains(id)) {
                islands.AddUnique(11);
            }
            foreach (int islandId in islands.ToList()) {
                IslandData data = Data.GetIsland(islandId);
                if (!data.isMirror && data.mirrorId != 0) {
                    islands.Add(data.mirrorId);
                }
            }
            return islands;
        }

        /// <summary>
        /// Island 8 is built from graphics rather than the island table. The LIKE on "lgn" narrows
        /// the rows in SQL, and the parsed file name must then contain "monster_lgn".
        /// </summary>
        public List<int> GetMonstersForIsland(int id) {
            if (id == 8) {
                List<Monster> searchResult = DB.Table<Monster>()
                    .Where(x => x.graphic.Contains("lgn"))
                    .ToList();
                List<int> legendaryMonsters = new List<int>();
                foreach (Monster item in searchResult) {
                    MonsterGraphicJSON graphic = JsonUtility.FromJson<MonsterGraphicJSON>(item.graphic);
                    if (graphic.file.Contains("monster_lgn")) {
                        legendaryMonsters.Add(item.id);
                    }
                }
                return legendaryMonsters;
            }
            // The left join finds island rows that are teleport destinations and reports the
            // source monster in their place. Rows without a mapping keep their own monster.
            string query = @"SELECT DISTINCT(monster) as monster 
                            FROM (SELECT (CASE WHEN source_monster IS NOT NULL THEN source_monster ELSE monster END) AS monster 
                                    FROM island_monsters LEFT JOIN monster_island_2_island_map 
                                    ON monster=dest_monster AND island=dest_island 
                                    WHERE island=? ORDER BY monster) AS T1";

            List<int> monsters = (from x in DB.Query<IslandMonsterLookup>(query, id) select x.monster).ToList();
            // For island 11, each id is replaced by the first monster with the same name whose
            // graphic does not contain "composer". If there is none, FirstOrDefault adds 0. Remove
            // deletes only the first occurrence.
            if (id == 11) {
                List<int> stuff = new List<int>();
                foreach (int item in monsters) {
                    var parentInfo = new {
                        monster_id = item
                    };
                    string name = (from x in DB.Table<Monster>().Where(x => x.id == parentInfo.monster_id) select x.name).ToList().FirstOrDefault();
                    var composerInfo = new {
                        name = name
                    };
                    stuff.Add((from x in DB.Table<Monster>().Where(x => x.name == composerInfo.name && x.graphic.Contains("composer") == false) select x.id).ToList().FirstOrDefault());
                }
                stuff.Remove(50); // for composer's caves!
                return stuff;
            }
            return monsters;
        }

        private class IslandMonsterLookup {
            public int monster { get; set; }
        }

        /// <summary>
        /// Returns the distinct structure ids whose limit_to_island equals the given island.
        /// </summary>
        public List<int> GetStructuresForIsland(int id)
        {
            string query = @"SELECT DISTINCT(structure_id) as structure 
                             FROM structures_with_entities
                             WHERE limit_to_island=?";

            List<int> structures = (from x in DB.Query<IslandStructureLookup>(query, id) select x.structure).ToList();
            return structures;
        }

        private class IslandStructureLookup
        {
            public int structure { get; set; }
        }

        /// <summary>
        /// Starts at the island's castle as level 1 and follows upgradesTo until the level is
        /// reached or the chain ends. For level 3 the counter goes 1→2→3, so two upgrades are
        /// taken. Levels of 1 or less return the base castle, and levels past the chain return its
        /// last castle. Returns -1 when the island or its castle is missing.
        /// </summary>
        public int GetCastle(int island, int level) {
            IslandData islandData = Data.GetIsland(island);
            if(islandData == null) {
                return -1;
            }
            int counter = 1;
            StructureData structure = Data.GetStructure(islandData.castleId);
            if (structure == null) {
                return -1;
            }
            while (structure.upgradesTo != 0 && counter < level) {
                structure = Data.GetStructure(structure.upgradesTo);
                counter++;
            }
            return structure.id;
        }

        /// <summary>
        /// Lists every structure id that shares this structure's name, including its own. Returns
        /// an empty list when Data has no such structure.
        /// </summary>
        public List<int> GetIslandVariants(int structureId) {
            StructureData structureData = Data.GetStructure(structureId);
            if (structureData != null) {
                string query = @"SELECT DISTINCT(structure_id) as structure
                                 FROM structures_with_entities
                                 WHERE name=?";

                List<int> islandVariants = (from x in DB.Query<IslandStructureLookup>(query, structureData.structureName)
                                            select x.structure).ToList();
                return islandVariants;    
            }
            return new List<int>();
        }

        /// <summary>
        /// Field names must match the JSON keys for JsonUtility to fill them. Keys without a
        /// matching field are ignored.
        /// </summary>
        [Serializable]
        private class IslandGraphicInfo {
            public string file;
            public string tileset;
            public string bg;
        }

        [Serializable]
        public class MonsterGraphicJSON {
            public string file;
        }

        [Serializable]
        public class StructureGraphicJSON
        {
            public string file = string.Empty;
            public string anim = string.Empty;
            public string storeAnim = string.Empty;
        }

        [Serializable]
        public class CastleJSON
        {
            public int beds;
        }

        [Serializable]
        public class HotelJSON
        {
            public int capacity;
        }

        [Serializable]
        public class BakeryInfoJSON
        {
            public int id;
            public int food;
            public int cost;
            public int time;
            public int xp;
            public string label;
        }

        [Serializable]
        public class BakeryInfoListJSON
        {
            public BakeryInfoJSON[] food_options;
        }

        /// <summary>
        /// Lists every monster that appears as a parent in a nonzero-chance row of either breeding
        /// table. UNION removes duplicates and the result is sorted by id.
        /// </summary>
        public List<int> GetBreedableMonsters() {
            string query = @"SELECT monster_1 as monster FROM breeding_combinations WHERE simple_chance != 0
							UNION
							SELECT monster_2 as monster FROM breeding_combinations WHERE simple_chance != 0
                            UNION 
                            SELECT monster_1 as monster FROM monsters_rare_mapping WHERE simple_chance != 0
							UNION
							SELECT monster_2 as monster FROM monsters_rare_mapping WHERE simple_chance != 0							
							ORDER BY monster";

            return (from x in DB.Query<IslandMonsterLookup>(query) select x.monster).ToList();
        }

        public class UniqueTeleportLookup { public int island { get; set; } }
        /// <summary>
        /// Returns the islands the monster reaches through a teleport mapping whose source is a
        /// different monster.
        /// </summary>
        public List<int> GetUniqueTeleportIslands(int id) {
            string query = @"SELECT dest_island as island FROM monster_island_2_island_map
							WHERE dest_monster = ? AND source_monster <> dest_monster
							ORDER BY dest_monster";
            return (from x in DB.Query<UniqueTeleportLookup>(query, id) select x.island).ToList();
        }

        /// <summary>
        /// Mirror islands are read as their original island, and the id check for island 11 at the
        /// end uses that replaced id. Data.GetIsland must return a record. Genes are added in
        /// first-seen order without duplicates. For each pair F/U and Z/O, whichever letter is seen
        /// first is kept and the other is skipped; for example, genes "UF" keeps "U". Seasonal tags
        /// come from the class text.
        /// </summary>
        public List<string> GetGenesForIsland(int id)
        {
            List<string> genes = new List<string>();

            IslandData islandData = Data.GetIsland(id);
            if(islandData.isMirror) {
                id = islandData.mirrorId;
            }

            string query = @"SELECT genes, class FROM island_monsters 
                            INNER JOIN monsters_with_entities ON monster=monster_id 
                            WHERE island=? GROUP BY genes, class";

            // GROUP BY yields one row per distinct genes and class combination, so monsters that
            // share both are processed once.
            List<IslandGenesLookup> possibleGenes = DB.Query<IslandGenesLookup>(query, id);

            foreach (IslandGenesLookup possibleGene in possibleGenes)
            {
                List<string> allMonsterGenes = ParseGenes(possibleGene.genes);

                foreach (string currentGene in allMonsterGenes)
                {
                    if (string.IsNullOrEmpty(currentGene)) {
                        continue;
                    }

                    if (currentGene == "U" && genes.Contains("F")) {
                        continue;
                    }
                    if (currentGene == "F" && genes.Contains("U")) {
                        continue;
                    }

                    if (currentGene == "O" && genes.Contains("Z")) {
                        continue;
                    }
                    if (currentGene == "Z" && genes.Contains("O")) {
                        continue;
                    }
                    genes.AddUnique<string>(currentGene);
                }

                if (possibleGene.monsterClass.Contains("HALLOWEEN"))
                {
                    genes.AddUnique<string>("HALLOWEEN");
                }

                if (possibleGene.monsterClass.Contains("CHRISTMAS"))
                {
                    genes.AddUnique<string>("CHRISTMAS");
                }

                if (possibleGene.monsterClass.Contains("VALENTINE"))
                {
                    genes.AddUnique<string>("VALENTINE");
                }

                if (possibleGene.monsterClass.Contains("EASTER"))
                {
                    genes.AddUnique<string>("EASTER");
                }

                if (possibleGene.monsterClass.Contains("SUMMER"))
                {
                    genes.AddUnique<string>("SUMMER");
                }
            }

            if (id == 11) {
                genes.Remove("G");
            }

            return genes;
        }

        /// <summary>
        /// The Column attribute maps the SQL column "class" onto a property, because class is a
        /// reserved word in C#.
        /// </summary>
        private class IslandGenesLookup
        {
            public string genes { get; set; }

            [Column("class")]
            public string monsterClass { get; set; }
        }

        private class BoxMonsterRequirementsLookup
        {
            [Column("box_monster_requirements")]
            public string requirements { get; set; }
        }

        /// <summary>
        /// Counts each monster id in a bracketed list. For example, "[12,12,7]" gives {12: 2, 7:
        /// 1}, and "[]" gives an empty dictionary. Returns null when there is no row or the column
        /// is null. Each entry must parse as an int.
        /// </summary>
        public Dictionary<int, int> GetBoxMonsterRequirements(int boxMonsterId)
        {
            string query = @"SELECT box_monster_requirements FROM monsters_with_entities WHERE monster_id = ?";

            BoxMonsterRequirementsLookup lookup = DB.Query<BoxMonsterRequirementsLookup>(query, boxMonsterId).FirstOrDefault();
            Dictionary<int, int> monsterRequirements = null;
            if(lookup != null && lookup.requirements != null) {
                monsterRequirements = new Dictionary<int, int>();
                // Splitting on brackets and commas with RemoveEmptyEntries leaves only the number
                // texts. int.Parse accepts surrounding spaces, so "[12, 7]" also parses.
                string[] requirements = lookup.requirements.Split(new char[] { '[', ',', ']' }, StringSplitOptions.RemoveEmptyEntries);
                foreach(string requirement in requirements) {
                    int reqId = int.Parse(requirement);
                    if(monsterRequirements.ContainsKey(reqId)) {
                        monsterRequirements[reqId]++;
                    } else {
                        monsterRequirements[reqId] = 1;
                    }
                }
            }

            return monsterRequirements;
        }

        public double TableValueAsDouble(XPTableData data, int level)
        {
            return 0;
        }

        public float TableValue(XPTableData data, int level)
        {
            return 0;
        }

        public int TableValueAsPercent(XPTableData data, int level)
        {
            return 0;
        }
    }
}
