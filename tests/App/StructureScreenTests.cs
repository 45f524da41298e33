// JOBS 11-12: the structure, decoration and obstacle lists of both games, and the structure info
// page with its sliders, panels and links, on the sample content.
using System.Linq;
using Xunit;

namespace Tests.App
{
    [Collection("App")]
    public class StructureScreenTests
    {
        readonly AppFixture app;
        IGameContext One => app.UI.MSM1Context;
        IGameContext Two => app.UI.MSM2Context;
        public StructureScreenTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// This returns the first shown component of the type; the panels used here are checked
        /// through it.
        /// </summary>
        T Shown<T>() { return app.Shown<T>()[0]; }
        /// <summary>
        /// The structure is taken from the given context's data, and that context is passed along
        /// with it.
        /// </summary>
        void Open(IGameContext context, int id) { app.Open("StructureInfoMenu", context, "structure", context.Data.GetStructure(id)); }

        [Fact]
        public void ListsOfBothGamesFromTheTabAndTheMoreMenu()
        {
            // Each tuple holds a game and the row texts of its structure, decoration and obstacle
            // lists. Obstacles carry an island subtitle in parentheses.
            foreach (var (context, structures, decorations, obstacles) in new[] {
                (One, "Bakery,Breeding Nest,Happy Tree,Hotel,Mine,Nursery,Small Castle,Torch", "Flowerpot,Glow Crystal,Lamppost,Old Tree,Snowy Rock,Star Rocks,Sugar Lump",
                    "Glow Crystal (Glimmer Isle),Old Tree (Pebble Isle),Snowy Rock (Frost Isle),Sugar Lump (Sugar Isle)"),
                (Two, "Castle,Hotel,Nursery,Vault,Warehouse,Wonder Mine,Workshop", "Bench,Fountain,Lantern", "Boulder,Thicket") })
            {
                app.Open("MonsterListMenu", context);
                app.Tap(app.UI.tabMenu.ShowStructures);
                Assert.Equal(structures, Rows());
                // The More tab is tapped again before each option, because choosing an option
                // replaces what is shown.
                foreach (var (option, rows) in new[] { ("Decorations", decorations), ("Obstacles", obstacles) })
                {
                    app.Tap(app.UI.tabMenu.ShowMore);
                    app.Tap(app.Shown<StructureSelectionItem>().Single(o => o.text.text == option).OnClick);
                    Assert.Equal(rows, Rows());
                }
            }
        }

        /// <summary>
        /// A row without a subtitle gives only its name; otherwise the name, a space and the
        /// subtitle are joined, as in "Old Tree (Pebble Isle)".
        /// </summary>
        string Rows() { return app.Rows<StructureListItem>(r => r.structureName.text + (r.subTitle == null ? "" : " " + r.subTitle.text)); }

        [Fact]
        public void InfoPanelsSlidersAndLinks()
        {
            Open(One, 100);
            app.Shows("Small Castle|Level 1|4");
            // Level 2 of the small castle is expected to show a different name, "Castle", with
            // Level 8 and 8. The island slider then moves to 2, then 8 (a Gold Castle with 20),
            // and back to 0, which returns to Level 8.
            app.Tap(() => Shown<StructureUpgradeSliderPanel>().OnLevelChanged(2));
            app.Shows("Castle|Level 8|8|More room for more monsters.");
            app.Tap(() => Shown<StructureIslandSliderPanel>().OnIslandChanged(2));
            app.Shows("Castle|Level 9|8");
            app.Tap(() => Shown<StructureIslandSliderPanel>().OnIslandChanged(8));
            app.Shows("Gold Castle|20", "Available:   ");
            app.Tap(() => Shown<StructureIslandSliderPanel>().OnIslandChanged(0));
            app.Shows("Castle|Level 8");

            Open(One, 200);
            // A structure's recipes appear as one text, one line per recipe. Level 2 adds a third
            // line.
            app.Shows("Bakery|400|Snack: 5 Food, 25 Coins, 00:00:30, 1 XP\nMeal: 25 Food, 100 Coins, 00:05:00, 3 XP|Baking tips");
            app.Tap(() => Shown<StructureUpgradeSliderPanel>().OnLevelChanged(2));
            app.Shows("Big Bakery|Bakes bigger treats, faster.|Snack: 5 Food, 25 Coins, 00:00:30, 1 XP\nMeal: 25 Food, 100 Coins, 00:05:00, 3 XP\nFeast: 120 Food, 400 Coins, 01:00:00, 10 XP");
            // Without a context entry the current game's is used.
            app.Push("StructureInfoMenu", new System.Collections.Generic.Dictionary<string, object> { { "structure", One.Data.GetStructure(200) } });
            app.Shows("Bakery|Baking tips");
            // A level without a picture, then one with it: the picture is back.
            var big = One.Data.GetStructure(201);
            // Structure 201 is the level shown at slider value 2. Its picture is cleared only for
            // this block and put back in finally, so later tests see the data unchanged.
            var picture = big.graphic;
            try
            {
                big.graphic = null;
                app.Tap(() => Shown<StructureUpgradeSliderPanel>().OnLevelChanged(2));
                Assert.False(Shown<StructureInfoPanel>().graphicPanel.activeSelf);
                app.Tap(() => Shown<StructureUpgradeSliderPanel>().OnLevelChanged(1));
                Assert.True(Shown<StructureInfoPanel>().graphicPanel.activeSelf);
            }
            finally { big.graphic = picture; }

            Open(One, 301);
            // The liked-by list shows four monsters. Tapping the panel opens the monster info menu
            // on Pebblet.
            app.Shows("Lamppost|Liked By|Pebblet|Hummet|Gloamdrift|Tunekeeper");
            app.Tap(Shown<MonsterInfoLikes>().OnClick);
            Assert.IsType<MonsterInfoMenu>(app.UI.CurrentMenu);
            app.Shows("Pebblet");

            Open(Two, 100);
            // The second game's castle at level 2 shows "6 Beds". The slider is set back to level
            // 1 afterwards.
            app.Tap(() => Shown<StructureUpgradeSliderPanel>().OnLevelChanged(2));
            app.Shows("Level 2|6 Beds");
            app.Tap(() => Shown<StructureUpgradeSliderPanel>().OnLevelChanged(1));

            // A vault level without an animation shows the picture, and the animation stops.
            Open(Two, 120);
            // anims[1] is the animation used at slider level 2. It is nulled only inside try and
            // restored in finally.
            var anims = Two.Data.GetStructure(120).msm2_anims;
            var kept = anims[1];
            try
            {
                anims[1] = null;
                // At level 1, which still has its animation, the still picture must be hidden.
                Assert.False(Shown<StructureInfoPanel>().graphic.gameObject.activeSelf);
                app.Tap(() => Shown<StructureUpgradeSliderPanel>().OnLevelChanged(2));
                Assert.True(Shown<StructureInfoPanel>().graphic.gameObject.activeSelf && !app.UI.animControllers[0].gameObject.activeSelf);
            }
            finally { anims[1] = kept; }
            app.Tap(() => Shown<StructureUpgradeSliderPanel>().OnLevelChanged(1));

            Open(Two, 376);
            // The Wonder Mine panel starts at tier 1 with Slime at 40% and Diamonds at 6%. Moving
            // its slider to 1 is expected to show tier 2 with 64% and 12%.
            app.Shows("Wonder Mine Loot|1|Slime|40%|Diamonds|6%");
            app.Tap(() => Shown<WonderMinePanel>().onSliderChanged(1));
            app.Shows("2|64%|12%", "40%");

            Open(Two, 150);
            app.Shows("Workshop|Crafting|Parts made in the workshop upgrade the castle.");
            // The workshop's recipe times are checked in row order.
            Assert.Equal("00:01:00,00:02:00,00:03:00", app.Rows<RecipeListItem>(r => r.timeText.text));

            // A recipe row elsewhere opens the structure that makes it.
            app.Open("ItemInfoMenu", Two, "item", Two.Data.GetItem(11));
            // Recipe 1102 appears on item 11's page, and its structure link must open the Workshop
            // page.
            app.Tap(app.Shown<RecipeListItem>().Single(r => r.getRecipeId() == 1102).onStructureClicked);
            Assert.IsType<StructureInfoMenu>(app.UI.CurrentMenu);
            app.Shows("Workshop");
        }
    }
}
