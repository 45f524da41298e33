/*
 * Declares the queries the app runs against loaded GameData and its SQLite connection. Monsters,
 * islands, structures, items and recipes are passed around as int IDs, so an ID list from one
 * call, such as GetIslandsForMonster, can feed the next, such as GetStructuresForIsland or
 * GetGenesForIsland. The list item methods return flat records for grid display instead of IDs.
 */
using AdvancedInspector;
using System.Collections.Generic;

public interface IGameContext
{
    GameData Data { get; }
    SQLite.SQLiteConnection DB { get; }

    // DATA API
    List<FilterGroupData> GetFilterGroupData();
    FilterExtraData GetFilterExtraData();
    List<int> GetFilteredMonsterIDs(List<string> geneFilter, string searchWord, bool rareOnly);
    string GetLocalizedText(string textId);
    int GetFillTimeForWublin(int monsterId);

    // CALCULATE API
    int CalculateCoinYield(int monsterId, int level, int happiness);
    int CalculateMaxCoins(int monsterId, int level, int happiness);
    int CalculateEtherealYield(int monsterId, int level, int happiness);
    int CalculateMaxEthereal(int monsterId, int level, int happiness);

    List<BreedingCombination> GetBreedingCombinationsForMonster(int monsterId);
    List<int> GetLikesForMonster(int monsterId);
    int GetMonsterFromEntity(int entity_id);
    int GetStructureFromEntity(int entity_id);

    // RELATIONAL DATA API
    List<BreedingCombination> GetBreedingResults(int monster1, int monster2);
    List<int> GetBreedableMonsters();
    List<int> GetMonsterBreedingPartners(int id);
    List<int> GetIslandsForMonster(int id);
    List<int> GetMonstersForIsland(int id);
    List<int> GetStructuresForIsland(int id);
    List<int> GetIslandVariants(int structureId);
    int GetCastle(int islandId, int level);
    List<int> GetRecipesForItem(int id);
    List<string> GetGenesForIsland(int id);
    Dictionary<int, int> GetBoxMonsterRequirements(int boxMonsterId);

    // These methods return raw data suitable for presentation in a grid.
    List<MonsterListItem> GetMonsterListItems();
    List<IslandListItem> GetIslandListItems();
    List<StructureListItem> GetStructureListItems();
    List<StructureListItem> GetDecorationListItems();
    List<ItemListItem> GetItemListItems();
    List<RecipeListItem> GetRecipeListItems();
    List<CurrencyListItem> GetCurrencyListItems();
    /// <summary>
    /// The three table methods read one XPTableData at a level, as a double, a float or an integer
    /// percent.
    /// </summary>
    double TableValueAsDouble(XPTableData data, int level);

    float TableValue(XPTableData data, int level);
    int TableValueAsPercent(XPTableData data, int level);
}
