// JOBS 5-10: the monster list with its filter and marks, and the monster info page with its links,
// earnings sliders and box requirements, on the sample content.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.App
{
    /// <summary>What the current menu shows, and taps that let their frames run.</summary>
    static class Screens
    {
        /// <summary>
        /// GetComponentsInChildren without includeInactive returns only active components, so the
        /// result is what the current menu shows.
        /// </summary>
        public static T[] Shown<T>(this AppFixture app) { return app.UI.CurrentMenu.GetComponentsInChildren<T>(); }
        /// <summary>
        /// Joins the text of each shown T with commas, in hierarchy order.
        /// </summary>
        public static string Rows<T>(this AppFixture app, Func<T, string> text) { return string.Join(",", app.Shown<T>().Select(text)); }
        /// <summary>
        /// Calls the handler and then runs the default 10 frames, so the menu has updated before
        /// the next assert.
        /// </summary>
        public static void Tap(this AppFixture app, Action handler) { handler(); app.Settle(); }
        /// <summary>Each text ('|' between) is on view, and the missing one is not.</summary>
        public static void Shows(this AppFixture app, string texts, string missing = null)
        {
            // Each '|'-separated piece must match a whole non-empty text on view. Texts drops
            // empty strings.
            foreach (var text in texts.Split('|'))
                Assert.Contains(text, app.Texts());
            if (missing != null)
                Assert.DoesNotContain(missing, app.Texts());
        }
        public static void Open(this AppFixture app, string menu, IGameContext context, string key = null, object value = null)
        {
            // The context is always passed. The extra key is added only when one is given, even if
            // its value is null.
            var args = new Dictionary<string, object> { { "context", context } };
            if (key != null)
                args[key] = value;
            app.Push(menu, args);
        }
    }

    /// <summary>
    /// Shares the app, and its menus and filter settings, with the other "App" tests.
    /// </summary>
    [Collection("App")]
    public class MonsterScreenTests
    {
        readonly AppFixture app;
        IGameContext One => app.UI.MSM1Context;
        IGameContext Two => app.UI.MSM2Context;
        public MonsterScreenTests(AppFixture app) { this.app = app; }

        /// <summary>The game's monster list with no filter option left on.</summary>
        FilterPopup List(IGameContext context)
        {
            // Clears the search word and the rare, favourite and collected options in the
            // context's filter data before opening. The list then starts unfiltered even after
            // earlier tests left options on.
            var kept = context.GetFilterExtraData();
            kept.searchWord = "";
            kept.rareOnly = kept.favouriteOnly = kept.collectedOnly = false;
            app.Open("MonsterListMenu", context);
            return ((MonsterListMenu)app.UI.CurrentMenu).filterPopup;
        }

        void Info(IGameContext context, int id) { app.Open("MonsterInfoMenu", context, "monster", context.Data.GetMonster(id)); }
        string Rows() { return app.Rows<MonsterListItem>(r => r.monsterName.text); }
        MonsterListItem Row(string name) { return app.Shown<MonsterListItem>().Single(r => r.monsterName.text == name); }
        string Panels() { return app.Rows<MenuPanel>(p => p.GetType().Name); }
        /// <summary>
        /// Keeps the part of the guid after its last '|', which the sprite's name must end with.
        /// </summary>
        static string Art(DLC.SpriteRef art) { return art.guid.Split('|').Last(); }
        // A tap on a mark flips it, then runs its handler.
        static void Mark(Toggle toggle, Action handler) { toggle.isOn = !toggle.isOn; handler(); }

        [Fact]
        public void ListShowsTheGamesMonstersInOrderWithArtAndStripes()
        {
            // The expected names in list order for each game, all rows with no filter.
            foreach (var (context, names) in new[] {
                (One, "Relicorn,Pebblet,Hummet,Flutterbug,Brambleback,Wispling,Gloamdrift,Toybox,Clockward,Echolet,Monolith King,Pumpkling,Tunekeeper,Rare Brambleback,Rare Wispling,Rare Toybox"),
                (Two, "Gustoon,Bloomba,Clodhopper,Dripsy,Shiverkin,Emberling,Thorngust,Mudsplash,Steamroar,Zenitha,Zephyrine") })
            {
                List(context);
                Assert.Equal(names, Rows());
                var rows = app.Shown<MonsterListItem>();
                for (int i = 0; i < rows.Length; i++)
                {
                    var monster = rows[i].monsterData;
                    // Row backgrounds alternate between the two list colours: even rows use
                    // listColors[0] and odd rows listColors[1].
                    Assert.Equal(app.UI.settings.listColors[i % 2], rows[i].bg.color);
                    Assert.EndsWith(Art(monster.portrait), rows[i].portrait.sprite.name);
                    Assert.EndsWith(Art(monster.spore), rows[i].egg.sprite.name);
                    // Gene icons must follow the monster's gene list order, one image per gene.
                    Assert.Equal(monster.genes.Select(g => Art(context.Data.GetGene(g).graphic)), rows[i].genes.GetComponentsInChildren<Image>().Select(g => g.sprite.name));
                }
            }
        }

        [Fact]
        public void FilterShowsExactlyTheMatches()
        {
            var filter = List(One);
            // includeInactive is true here, so hidden gene toggles are counted and listed in order
            // too.
            Assert.Equal("A,B,C,D,E,G,J,K,L,M,Z,T,F,Q,SEASONAL", string.Join(",", filter.geneRoot.GetComponentsInChildren<Toggle>(true).Select(t => t.name)));
            // The second ToggleGene call turns G off again, so the search below runs with no gene
            // picked.
            filter.ToggleGene("G");
            Assert.Equal("Wispling,Gloamdrift,Rare Wispling", Rows());
            filter.ToggleGene("G");
            filter.searchBar.OnValueChanged("bramble");
            Assert.Equal("Brambleback,Rare Brambleback", Rows());
            // The rare-only option narrows the search result from two rows to one.
            filter.OnRareOnly(true);
            Assert.Equal("Rare Brambleback", Rows());
            filter.OnRareOnly(false);
            filter.searchBar.OnValueChanged("");

            var hummet = Row("Hummet");
            var flutterbug = Row("Flutterbug");
            // Hummet is marked favourite and Flutterbug collected, so each only-option below
            // leaves just that row. With both options off, all 16 rows are back.
            Mark(hummet.favouriteToggle, hummet.onFavourite);
            Mark(flutterbug.collectedToggle, flutterbug.onCollected);
            filter.OnFavouriteOnly(true);
            Assert.Equal("Hummet", Rows());
            filter.OnFavouriteOnly(false);
            filter.OnCollectedOnly(true);
            Assert.Equal("Flutterbug", Rows());
            filter.OnCollectedOnly(false);
            Assert.Equal(16, app.Shown<MonsterListItem>().Length);
            // Flips both marks back so no favourite or collected mark is left for other tests.
            Mark(hummet.favouriteToggle, hummet.onFavourite);
            Mark(flutterbug.collectedToggle, flutterbug.onCollected);
        }

        [Fact]
        public void MarksAreKeptForTheNextRun()
        {
            List(Two);
            var row = Row("Bloomba");
            // Reads the prefs file on each call, so each check sees the file as it is after that
            // mark.
            Func<string> saved = () => File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
            Mark(row.favouriteToggle, row.onFavourite);
            // The favourite mark must already be in the file right after the tap.
            Assert.Contains("\"MONSTER_NAME_BLOOMBA1IsFavourite\":1", saved());
            Mark(row.collectedToggle, row.onCollected);
            Assert.Contains("\"MONSTER_NAME_BLOOMBA1IsCollected\":1", saved());
            // The next run's row reads the marks back.
            var next = UnityEngine.Object.Instantiate(app.UI.monsterListItemPrefab);
            // StartCoroutine runs Init up to its first yield at once. The toggles are checked
            // right away, so they must be set before that yield.
            next.StartCoroutine(next.Init(Two.Data.GetMonster(1), Two, null));
            Assert.True(next.favouriteToggle.isOn && next.collectedToggle.isOn);
            UnityEngine.Object.Destroy(next.gameObject);
            // Flips both marks back so Bloomba's saved marks are cleared again.
            Mark(row.favouriteToggle, row.onFavourite);
            Mark(row.collectedToggle, row.onCollected);
        }

        [Fact]
        public void InfoShowsEachPanelAndFollowsItsLinks()
        {
            // Panel order for MSM1 monster 4. Texts()[0] after each link below is the heading of
            // the newly pushed page.
            Info(One, 4);
            Assert.Equal("MonsterInfoPanel,MonsterElementsPanel,MonsterDescriptionPanel,MonsterEarningsPanel,MonsterInfoLikesPanel,MonsterInfoBreedingPanel,MonsterInfoIslandsPanel", Panels());
            app.Shows("Brambleback|Natural|00:30:00|A thorny fellow with a gentle bass voice.|Snowy Rock|Old Tree|Pebblet|Hummet|Clay Isle|Mirror Pebble Isle");
            Assert.Equal(2, app.Shown<MonsterElementsPanel>()[0].genes.childCount);
            // The linked-monster button opens the rare form.
            app.Shown<MonsterInfoPanel>()[0].OnLinkedMonsterButtonClicked();
            Assert.Equal("Rare Brambleback", app.Texts()[0]);
            // Each link pushes a new menu, so the page is opened again before trying the next
            // link.
            Info(One, 4);
            app.Shown<MonsterInfoLikes>()[0].OnClick();
            Assert.IsType<StructureInfoMenu>(app.UI.CurrentMenu);
            Assert.Equal("Snowy Rock", app.Texts()[0]);
            Info(One, 4);
            // OnClick2 opens the second parent of the breeding pair.
            app.Shown<MonsterBreedingInfo>()[0].OnClick2();
            Assert.Equal("Hummet", app.Texts()[0]);

            Info(One, 9);
            Assert.Contains("MonsterInfoBoxedPanel", Panels());
            // The second requirement row is Hummet, following the requirement order Pebblet,
            // Hummet, Flutterbug.
            app.Shown<BoxMonsterRequirementItem>()[1].onClick();
            Assert.Equal("Hummet", app.Texts()[0]);

            // The MSM2 monster shows adult and star chart panels in place of the earnings, likes
            // and breeding panels.
            Info(Two, 10);
            Assert.Equal("MonsterInfoPanel,MonsterElementsPanel,MonsterDescriptionPanel,MonsterInfoAdultPanel,MonsterInfoIslandsPanel,MonsterInfoStarchartPanel", Panels());
            app.Shows("Zenitha|1250|Shines brightest in its month.|Starfall Island|The Rising Star");
        }

        [Fact]
        public void EarningsFollowTheLevelAndHappinessSliders()
        {
            // At the starting slider values, monster 1 earns 3 coins per minute with a maximum of
            // 30, and no ethereal figures. The ethereal maximum is hidden.
            Info(One, 1);
            var panel = app.Shown<MonsterEarningsPanel>().Single();
            Func<string> figures = () => string.Join(" ", panel.coinPerMinuteValue.text, panel.coinMaxValue.text, panel.etherealPerMinuteValue.text, panel.etherealMaxValue.text);
            Assert.Equal("3 30 0 0", figures());
            Assert.False(panel.etherealMaxValue.gameObject.activeInHierarchy);
            // Level 2 raises the coin rate to 5 and the maximum to 60.
            panel.OnLevelChanged(2);
            Assert.Equal("5 60 0 0", figures());
            // Happiness slider value 4 shows as 100 and doubles the rate from 5 to 10, while the
            // maximum of 60 stays.
            panel.OnHappinessChanged(4);
            Assert.Equal("10 60 0 0", figures());
            Assert.Equal("2 100", panel.levelValue.text + " " + panel.happinessValue.text);

            Info(One, 6);
            panel = app.Shown<MonsterEarningsPanel>().Single();
            // Monster 6 earns only ethereal, so its coin figures read 0 and the ethereal maximum
            // is shown.
            panel.OnLevelChanged(2);
            panel.OnHappinessChanged(2);
            Assert.Equal("0 0 4 30", figures());
            Assert.True(panel.etherealMaxValue.gameObject.activeInHierarchy);
            // The coin figures are not on view.
            Assert.Contains(panel.coinMaxValue.GetComponentsInParent<CanvasGroup>(), g => g.alpha == 0);
        }

        [Fact]
        public void BoxRequirementsSwitchToTheGoldList()
        {
            // The button's text names the other list: "Gold" while the normal list shows, "Normal"
            // while the gold list shows. Two taps return to the normal rows.
            foreach (var (id, normal, gold) in new[] {
                (9, "Pebblet 1,Hummet 2,Flutterbug 1", "Pebblet 1,Hummet 1,Flutterbug 1,Brambleback 1"),
                (12, "Rare Brambleback 2,Brambleback 1", "Rare Brambleback 1") })
            {
                Info(One, id);
                var panel = app.Shown<MonsterInfoBoxMonsterRequirementsPanel>().Single();
                Func<string> rows = () => app.Rows<BoxMonsterRequirementItem>(r => r.monsterName.text + " " + r.count.text);
                Assert.Equal(normal + " Gold", rows() + " " + panel.goldButtonText.text);
                app.Tap(panel.onGoldButtonPressed);
                Assert.Equal(gold + " Normal", rows() + " " + panel.goldButtonText.text);
                app.Tap(panel.onGoldButtonPressed);
                Assert.Equal(normal, rows());
            }
            // A tap while the first list is still coming in is ignored.
            app.UI.PushMenu("MonsterInfoMenu", new Dictionary<string, object> { { "context", One }, { "monster", One.Data.GetMonster(9) } });
            // The menu was pushed without running any frames, so this tap comes while the first
            // list is still loading. The normal list and the "Gold" text must remain after the
            // tap's frames run.
            var loading = app.Shown<MonsterInfoBoxMonsterRequirementsPanel>().Single();
            app.Tap(loading.onGoldButtonPressed);
            Assert.Equal("Pebblet 1,Hummet 2,Flutterbug 1 Gold", app.Rows<BoxMonsterRequirementItem>(r => r.monsterName.text + " " + r.count.text) + " " + loading.goldButtonText.text);
        }
    }
}
