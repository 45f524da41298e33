// JOBS 23: the data layer of both games on the sample databases and AllData, in the app started by
// the fixture. Each expected value is worked out from the SQL rows (msm.sql, msm2.sql, guide.sql).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.App
{
    [Collection("App")]
    public class DataTests
    {
        readonly MSM1.GameContext one;
        readonly MSM2.GameContext two;

        public DataTests(AppFixture app)
        {
            one = (MSM1.GameContext)app.UI.MSM1Context;
            two = (MSM2.GameContext)app.UI.MSM2Context;
        }

        static List<string> Genes(params string[] genes) { return genes.ToList(); }

        static IEnumerable<(int, int, int, int)> Rows(List<BreedingCombination> list)
        {
            return list.Select(c => (c.monster1, c.monster2, c.result, c.time));
        }

        [Fact]
        public void FilteredMonsterIdsOfBothGames()
        {
            // msm1: class rank (natural, supernatural, ethereal, ...; other classes last), then
            // gene count, then genes; F also finds U, Z also finds O; SEASONAL finds holiday classes.
            Assert.Equal(new[] { 3, 6, 7, 16 }, one.GetFilteredMonsterIDs(Genes("C", "G"), null, false));
            Assert.Equal(new[] { 9, 10, 12 }, one.GetFilteredMonsterIDs(Genes("F"), null, false));
            Assert.Equal(new[] { 15 }, one.GetFilteredMonsterIDs(Genes("Z"), "", false));
            Assert.Equal(new[] { 13 }, one.GetFilteredMonsterIDs(Genes("SEASONAL"), null, false));
            Assert.Equal(new[] { 4, 5 }, one.GetFilteredMonsterIDs(null, "BRAMBLE", false));
            Assert.Equal(new[] { 12, 16, 5 }, one.GetFilteredMonsterIDs(null, null, true));
            Assert.Equal(new[] { 5 }, one.GetFilteredMonsterIDs(null, "bramble", true));

            // msm2: by length of the gene list, then the list; celestial goes by name.
            Assert.Equal(new[] { 2, 6, 7, 9 }, two.GetFilteredMonsterIDs(Genes("air", "fire"), null, false));
            Assert.Equal(new[] { 10, 11 }, two.GetFilteredMonsterIDs(Genes("celestial"), null, false).OrderBy(x => x));
            Assert.Equal(new[] { 2, 7 }, two.GetFilteredMonsterIDs(null, "gust", false));

            // A search word narrows every gene picked; a second language's rows add no copies.
            Assert.Equal(new[] { 4, 5 }, one.GetFilteredMonsterIDs(Genes("A", "G"), "bramble", false));
            Assert.Equal(new[] { 7 }, two.GetFilteredMonsterIDs(Genes("plant", "fire"), "gust", false));
            try
            {
                two.DB.Execute("CREATE TEMP TABLE text AS SELECT * FROM main.text");
                two.DB.Execute("INSERT INTO temp.text SELECT id, 'fr', text FROM main.text");
                Assert.Equal(new[] { 2, 6, 7, 9 }, two.GetFilteredMonsterIDs(Genes("air", "fire"), null, false));
            }
            finally { two.DB.Execute("DROP TABLE IF EXISTS temp.text"); }
        }

        [Fact]
        public void LocalizedTextFallsBackToGuideThenKey()
        {
            Assert.Equal("Pebblet", one.GetLocalizedText("MONSTER_PEBBLET"));
            Assert.Equal("Keys", one.GetLocalizedText("CURRENCY_KEYS"));
            Assert.Equal("NO_SUCH_TEXT", one.GetLocalizedText("NO_SUCH_TEXT"));
            Assert.Equal("Bloomba", two.GetLocalizedText("MONSTER_NAME_BLOOMBA"));
            Assert.Equal("Stardust", two.GetLocalizedText("CURRENCY_STARDUST"));
            Assert.Equal("NO_SUCH_TEXT", two.GetLocalizedText("NO_SUCH_TEXT"));
            var language = Application.systemLanguage;
            try
            {
                // Not one of the five languages: English.
                Application.systemLanguage = SystemLanguage.Japanese;
                Assert.Equal("Pebblet", one.GetLocalizedText("MONSTER_PEBBLET"));
                Assert.Equal("Bloomba", two.GetLocalizedText("MONSTER_NAME_BLOOMBA"));
                // The search goes by the English names too, as with no language entry at all.
                Assert.Equal(new[] { 2, 7 }, two.GetFilteredMonsterIDs(null, "gust", false));
                Application.systemLanguage = SystemLanguage.Chinese;
                Assert.Equal(new[] { 4, 5 }, one.GetFilteredMonsterIDs(null, "bramble", false));
                Assert.Equal(new[] { 2, 7 }, two.GetFilteredMonsterIDs(null, "gust", false));
                // One of the five, with no rows in it: the key.
                Application.systemLanguage = SystemLanguage.French;
                Assert.Equal("MONSTER_PEBBLET", one.GetLocalizedText("MONSTER_PEBBLET"));
                Assert.Equal("CURRENCY_STARDUST", two.GetLocalizedText("CURRENCY_STARDUST"));
            }
            finally { Application.systemLanguage = language; }
        }

        [Fact]
        public void FillTimeAndEarnings()
        {
            Assert.Equal(259200, one.GetFillTimeForWublin(11));
            Assert.Equal(-1, one.GetFillTimeForWublin(9));
            Assert.Equal(-1, two.GetFillTimeForWublin(9));

            // The highest level row at or below the level; yields grow 1% per happiness point,
            // rounded down; the maxima stay.
            Assert.Equal(5, one.CalculateCoinYield(1, 2, 0));
            Assert.Equal(7, one.CalculateCoinYield(1, 2, 50));
            Assert.Equal(16, one.CalculateCoinYield(1, 9, 100));
            Assert.Equal(100, one.CalculateMaxCoins(1, 9, 100));
            Assert.Equal(3, one.CalculateEtherealYield(6, 2, 0));
            Assert.Equal(4, one.CalculateEtherealYield(6, 2, 50));
            Assert.Equal(30, one.CalculateMaxEthereal(6, 2, 50));
            Assert.Equal(0, one.CalculateCoinYield(6, 2, 50));
            Assert.Equal(0, two.CalculateCoinYield(1, 1, 50) + two.CalculateMaxCoins(1, 1, 50) + two.CalculateEtherealYield(1, 1, 50) + two.CalculateMaxEthereal(1, 1, 50));
        }

        [Fact]
        public void BreedingOfMsm1()
        {
            // Common: breeding rows with a chance, not the result's own rows; rare: the rare table.
            // The time is the monster's breed time.
            Assert.Equal(new[] { (1, 2, 4, 1800) }, Rows(one.GetBreedingCombinationsForMonster(4)));
            Assert.Empty(one.GetBreedingCombinationsForMonster(1));
            Assert.Equal(new[] { (1, 2, 5, 7200) }, Rows(one.GetBreedingCombinationsForMonster(5)));
            Assert.Equal(new[] { (6, 3, 16, 1200) }, Rows(one.GetBreedingCombinationsForMonster(16)));

            // Results either way round, plus the rare form of a parent that has one.
            Assert.Equal(new[] { 1, 2, 4 }, one.GetBreedingResults(1, 2).Select(c => c.result).OrderBy(x => x));
            Assert.Equal(new[] { 1, 2, 4 }, one.GetBreedingResults(2, 1).Select(c => c.result).OrderBy(x => x));
            Assert.Empty(one.GetBreedingResults(1, 3));
            Assert.Equal(new[] { 1, 4, 5 }, one.GetBreedingResults(4, 1).Select(c => c.result).OrderBy(x => x));
            Assert.Equal(new[] { 7, 16 }, one.GetBreedingResults(3, 6).Select(c => c.result).OrderBy(x => x));

            Assert.Equal(new[] { 2, 4 }, one.GetMonsterBreedingPartners(1));
            Assert.Equal(new[] { 2, 6 }, one.GetMonsterBreedingPartners(3));
            Assert.Empty(one.GetMonsterBreedingPartners(7));
            Assert.Equal(new[] { 1, 2, 3, 4, 6 }, one.GetBreedableMonsters());
        }

        [Fact]
        public void BreedingOfMsm2()
        {
            Assert.Equal(new[] { (1, 2, 7, 3600) }, Rows(two.GetBreedingCombinationsForMonster(7)));
            Assert.Empty(two.GetBreedingCombinationsForMonster(1));
            Assert.Equal(new[] { (1, 2, 7, 3600) }, Rows(two.GetBreedingResults(2, 1)));
            Assert.Equal(new[] { (1, 3, 1, 600) }, Rows(two.GetBreedingResults(1, 3)));
            // No row: each parent, time -1.
            Assert.Equal(new[] { (2, 5, 2, -1), (2, 5, 5, -1) }, Rows(two.GetBreedingResults(2, 5)));
            Assert.Equal(new[] { 1, 4 }, two.GetMonsterBreedingPartners(3));
            Assert.Equal(new[] { 1, 2, 3, 4, 6, 7, 8, 9 }, two.GetBreedableMonsters());
        }

        [Fact]
        public void LikesEntitiesAndBoxRequirements()
        {
            Assert.Equal(new[] { 2301, 2220 }, one.GetLikesForMonster(2));
            Assert.Empty(one.GetLikesForMonster(8));
            Assert.Equal(new[] { 2304 }, MSM1.GameContext.GetLikesForMonster("[{\"entity\":2304,\"value\":1}]"));
            Assert.Empty(two.GetLikesForMonster(1));

            Assert.Equal(4, one.GetMonsterFromEntity(1004));
            Assert.Equal(-1, one.GetMonsterFromEntity(2100));
            Assert.Equal(302, one.GetStructureFromEntity(2302));
            Assert.Equal(-1, one.GetStructureFromEntity(1001));
            Assert.Equal(-1, two.GetMonsterFromEntity(1));
            Assert.Equal(-1, two.GetStructureFromEntity(100));

            Assert.Equal(new Dictionary<int, int> { { 1, 1 }, { 2, 2 }, { 3, 1 } }, one.GetBoxMonsterRequirements(9));
            Assert.Equal(new Dictionary<int, int> { { 6, 1 }, { 7, 2 } }, one.GetBoxMonsterRequirements(11));
            Assert.Null(one.GetBoxMonsterRequirements(1));
            Assert.Null(two.GetBoxMonsterRequirements(10));
        }

        [Fact]
        public void IslandsOfMsm1()
        {
            // Resident rows, island 11 where the composer copy stands, then the mirror of island 1.
            Assert.Equal(new[] { 1, 2, 4, 6, 11, 101 }, one.GetIslandsForMonster(1));
            Assert.Equal(new[] { 1, 5, 6, 7, 101 }, one.GetIslandsForMonster(4));
            Assert.Equal(new[] { 11 }, one.GetUniqueTeleportIslands(61));
            Assert.Empty(one.GetUniqueTeleportIslands(4));

            // A visitor counts as its source monster; island 8 is the legendary graphics; island
            // 11 shows the common copies of its composer monsters.
            Assert.Equal(new[] { 4, 6, 7, 11, 16 }, one.GetMonstersForIsland(7));
            Assert.Equal(new[] { 8 }, one.GetMonstersForIsland(8));
            Assert.Equal(new[] { 1, 2 }, one.GetMonstersForIsland(11));

            Assert.Equal(new[] { 100, 101, 102, 230, 295, 401 }, one.GetStructuresForIsland(1));
            // A holiday class adds its name; a mirror island has its source's genes.
            Assert.Equal(new[] { "A", "C", "D", "HALLOWEEN", "U" }, one.GetGenesForIsland(2).OrderBy(x => x, System.StringComparer.Ordinal));
            Assert.Equal(new[] { "A", "B", "E", "F" }, one.GetGenesForIsland(101).OrderBy(x => x, System.StringComparer.Ordinal));

            Assert.Equal(new[] { 295, 296, 297, 298, 299 }, one.GetIslandVariants(296));
            Assert.Empty(one.GetIslandVariants(9999));

            Assert.Equal(100, one.GetCastle(1, 1));
            Assert.Equal(102, one.GetCastle(1, 3));
            Assert.Equal(102, one.GetCastle(1, 9));
            Assert.Equal(121, one.GetCastle(3, 2));
            Assert.Equal(-1, one.GetCastle(99, 1));
        }

        [Fact]
        public void IslandsOfMsm2()
        {
            Assert.Equal(new[] { 1, 2, 3 }, two.GetIslandsForMonster(3));
            Assert.Equal(new[] { 37 }, two.GetIslandsForMonster(11));
            Assert.Equal(new[] { 3, 4, 5, 8 }, two.GetMonstersForIsland(2));
            Assert.Equal(new[] { "celestial" }, two.GetGenesForIsland(37));
            Assert.Equal(new[] { "air", "plant", "earth", "water", "cold", "fire" }, two.GetGenesForIsland(1));
            Assert.Empty(two.GetStructuresForIsland(1));
            Assert.Empty(two.GetIslandVariants(100));
            Assert.Equal(-1, two.GetCastle(1, 1));
        }

        [Fact]
        public void TablesRecipesAndStarChartOfMsm2()
        {
            // Overrides in thousandths; past them the curve: scale x (level + offset) x
            // level^(exponent - 1) x base^level.
            var castle = two.Data.GetXPTable(10);
            Assert.Equal(6.0, two.TableValueAsDouble(castle, 2));
            Assert.Equal(8.0, two.TableValueAsDouble(castle, 4));
            Assert.Equal(125, two.TableValueAsPercent(two.Data.GetXPTable(13), 2));
            Assert.Equal(100f, two.TableValue(two.Data.GetXPTable(629), 2));
            var curve = new XPTableData { offset = 500, exponent = 2000, scale = 1000, exponentBase = 2000, overrideValues = "[{\"level\":7,\"value\":1126}]" };
            Assert.Equal(84.0, two.TableValueAsDouble(curve, 3), 9);
            Assert.Equal(113, two.TableValueAsPercent(curve, 7));
            Assert.Equal(0, one.TableValueAsDouble(castle, 2));

            // Recipes that reward or require the item, in recipe order.
            Assert.Equal(new[] { 1101, 1202, 1301 }, two.GetRecipesForItem(1));
            Assert.Empty(two.GetRecipesForItem(5));
            var plank = two.Data.GetItem(10);
            var kept = plank.recipes;
            try
            {
                plank.recipes = null;
                Assert.Equal(new[] { 1001, 1002, 1011, 1101, 1102 }, two.GetRecipesForItem(10));
            }
            finally { plank.recipes = kept; }
            Assert.Empty(one.GetRecipesForItem(10));

            var chart = two.GetStarChartForMonster(11);
            Assert.Equal(("STARMAP_NAME_2", 2, 11), (chart.name, chart.month, chart.monster));
            Assert.Null(two.GetStarChartForMonster(1));
        }

        [Fact]
        public void ObstaclePricesAndSubtitles()
        {
            // Prices of the decoration with the obstacle's graphic; the island from its file name.
            Assert.Equal(4, one.GetDiamondCostForObstacle(400));
            Assert.Equal(2000, one.GetSellPriceCoinsForObstacle(400));
            Assert.Equal(60, one.GetSellPriceEthForObstacle(402));
            Assert.Equal("ISLAND_2", one.GetSubtitleForObstacle(400));
            Assert.Equal("ISLAND_1", one.GetSubtitleForObstacle(401));
            Assert.Equal("ISLAND_ETHEREAL", one.GetSubtitleForObstacle(402));
            Assert.Equal("ISLAND_SHUGA", one.GetSubtitleForObstacle(403));
        }
    }
}
