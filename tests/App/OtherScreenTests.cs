// JOBS 13-16: islands, items, currencies and options, on the sample content.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.App
{
    [Collection("App")]
    public class OtherScreenTests
    {
        readonly AppFixture app;
        /// <summary>
        /// One and Two are short names for the two game contexts held by the UI, which the tables
        /// below refer to.
        /// </summary>
        IGameContext One => app.UI.MSM1Context;
        IGameContext Two => app.UI.MSM2Context;
        public OtherScreenTests(AppFixture app) { this.app = app; }

        /// <summary>The game's monster list, then the "More" tab and one of its options.</summary>
        void More(IGameContext context, string option)
        {
            // Each call opens the game's monster list afresh, so the More tab is reached from the
            // same starting screen every time.
            app.Open("MonsterListMenu", context);
            app.Tap(app.UI.tabMenu.ShowMore);
            // Single fails if no option, or more than one, carries the given label.
            app.Tap(app.Shown<StructureSelectionItem>().Single(o => o.text.text == option).OnClick);
        }

        [Fact]
        public void IslandsTabListsIslandsAndOpensTheirInfo()
        {
            // Each tuple holds a game, its island names in list order, the island to open, and
            // what that island's page lists: monsters, structures and gene sprite names. An empty
            // string means the page shows no rows of that kind.
            foreach (var (context, islands, open, monsters, structures, genes) in new[] {
                (One, "Pebble Isle,Frost Isle,Breeze Isle,Tide Isle,Clay Isle,Gold Isle,Glimmer Isle,Crown Isle,Composer Isle,Mirror Pebble Isle", "Pebble Isle",
                    "Pebblet,Hummet,Brambleback,Rare Brambleback,Toybox,Rare Toybox,Tunekeeper", "Small Castle,Hotel,Star Rocks,Old Tree", "gene_a,gene_b,gene_e,gene_f"),
                (Two, "Meadow Island,Glacier Island,Cinder Island,Starfall Island", "Starfall Island", "Zenitha,Zephyrine", "", "gene_celestial") })
            {
                app.Open("MonsterListMenu", context);
                app.Tap(app.UI.tabMenu.ShowIslands);
                Assert.Equal(islands, app.Rows<IslandListItem>(i => i.islandName.text));
                app.Tap(app.Shown<IslandListItem>().Single(i => i.islandName.text == open).onClick);
                var info = (IslandInfoMenu)app.UI.CurrentMenu;
                Assert.Equal(open, info.islandName.text);
                // string.Join over the rows in hierarchy order makes order matter, and a root with
                // no rows gives an empty string.
                Assert.Equal(monsters, string.Join(",", info.monsterRoot.GetComponentsInChildren<MonsterListItem>().Select(m => m.monsterName.text)));
                Assert.Equal(structures, string.Join(",", info.structureRoot.GetComponentsInChildren<StructureListItem>().Select(s => s.structureName.text)));
                // Genes are compared by the names of the sprites on the Image children, not by any
                // label.
                Assert.Equal(genes, string.Join(",", info.genes.GetComponentsInChildren<Image>().Select(g => g.sprite.name)));
            }
            // The loop ends on the second game's Starfall Island, so the first monster row there
            // is Zenitha, and tapping it must show her panel.
            app.Tap(app.Shown<MonsterListItem>()[0].onClick);
            Assert.Equal("Zenitha", app.Shown<MonsterInfoPanel>()[0].monsterName.text);
        }

        [Fact]
        public void IslandInfoShowsLevelCostAndExtras()
        {
            // Ids are looked up in the first game's data. Island 2 shows its cost with the coin
            // icon and island 6 shows its cost without it. Island 101 has no cost row but one
            // extra panel.
            foreach (var (id, rows, extras) in new[] {
                (2, "Available:   Level 9,Cost:25000 coins", ""),
                (6, "Available:   Level 15,Cost:100", ""),
                (101, "Available:   Level 25", "Mirror islands") })
            {
                app.Open("IslandInfoMenu", One, "island", One.Data.GetIsland(id));
                // Each row reads as label plus value, with " coins" added only when the coin icon
                // is active. For example, "Cost:" + "25000" with the icon gives "Cost:25000
                // coins".
                Assert.Equal(rows, app.Rows<IslandInfoItem>(r => r.Label.text + r.Value.text + (r.coinImage.gameObject.activeSelf ? " coins" : "")));
                Assert.Equal(extras, app.Rows<ExtraInfoPanel>(p => p.title.text));
            }
        }

        [Fact]
        public void ItemListAndItemInfoWithItsRecipes()
        {
            More(Two, "Items");
            Assert.Equal("Amber,Brick,Copper,Diamonds,Dice,Glitter,Hot Pepper,Mushroom,Nail,Plank,Slime,Spring", app.Rows<ItemListItem>(i => i.itemName.text));
            app.Tap(app.Shown<ItemListItem>().Single(i => i.itemName.text == "Plank").onClick);
            // The first two texts on the item page are its name and its description.
            Assert.Equal(new[] { "Plank", "A sturdy board." }, app.Texts().Take(2));
            // The recipe ids are sorted first, so the order of the recipe rows does not matter.
            Assert.Equal(new[] { 1001, 1002, 1011, 1101, 1102 }, app.Shown<RecipeListItem>().Select(r => r.getRecipeId()).OrderBy(id => id));
            var makesPlank = app.Shown<RecipeListItem>().Single(r => r.getRecipeId() == 1101);
            // These are the texts of the recipe row with id 1101, in on-screen order, ending with
            // its time.
            Assert.Equal(new[] { "2", "1", "00:01:00" }, app.Texts(makesPlank));
        }

        [Fact]
        public void CurrencyListsOfBothGames()
        {
            More(One, "Currencies");
            Assert.Equal("Coins,Diamonds,Food,Shards,Starpower,Keys,Relics", app.Rows<CurrencyListItem>(c => c.currencyName.text));
            // Index 3 follows the order asserted just above, so it is the Shards row.
            Assert.Equal("Crystal shards earned by ethereal monsters.", app.Shown<CurrencyListItem>()[3].description.text);
            More(Two, "Currencies");
            Assert.Equal("Coins,Diamonds,Food,Stardust", app.Rows<CurrencyListItem>(c => c.currencyName.text));
        }

        [Fact]
        public void OptionsShowTheVersionOpenTheirPagesAndTheCredits()
        {
            app.Open("MonsterListMenu", One);
            app.Tap(app.UI.tabMenu.ShowExtra);
            // The Extra tab's texts are a heading, the version line, and the five option labels in
            // order.
            Assert.Equal(new[] { "Options", "Version 1.0 (1)", "Contact Support", "Rate Us", "Privacy Policy", "Terms of Service", "Credits" }, app.Texts());
            // Clearing the list first means only the URLs opened by the taps below are compared.
            Application.OpenedUrls.Clear();
            // The tap order follows the shown order. The four link options open their pages in
            // that order, and Credits, tapped last, leaves the credits menu on screen.
            foreach (var option in app.Shown<OptionItem>())
                app.Tap(option.OnClick);
            Assert.Equal(new[] { "https://guide.example/support", "https://store.example/apps/guide", "https://guide.example/privacy", "https://guide.example/terms" }, Application.OpenedUrls);
            Assert.IsType<CreditsMenu>(app.UI.CurrentMenu);
            Assert.Equal(new[] { "Credits", "Made by the guide team.\nAll monsters, islands and names in this sample are invented." }, app.Texts());
        }
    }
}
