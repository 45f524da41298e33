// JOBS 17 and 19: back with the scroll position restored, quit on an empty history, deep links.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.App
{
    [Collection("App")]
    public class NavigationTests
    {
        readonly AppFixture app;
        public NavigationTests(AppFixture app) { this.app = app; }

        [Fact]
        public void BackRestoresScrollAndEmptyHistoryQuits()
        {
            // The test sets the list's scroll to 240 before switching tabs, so the back step below
            // has a known value to bring back.
            app.Push("MonsterListMenu", new Dictionary<string, object> { { "context", app.UI.MSM1Context } });
            app.UI.CurrentMenu.ScrollValue = 240f;
            app.UI.tabMenu.ShowStructures();
            // Settle runs before every assertion on the current menu or tab colours; the tab
            // colours are only checked after it.
            app.Settle();
            Assert.IsType<StructureListMenu>(app.UI.CurrentMenu);
            // The test expects a white tab to mark the selected list and a black tab an unselected
            // one: index 1 belongs to the structure list and index 0 to the monster list.
            Assert.Equal(Color.white, app.UI.tabMenu.menuTabs[1].color);
            Assert.Equal(Color.black, app.UI.tabMenu.menuTabs[0].color);

            // Escape acts as the back key here. After settling, the monster list must be current
            // again, with its scroll back at 240 and its tab white.
            Input.FeedKey(KeyCode.Escape);
            app.Settle();
            Assert.IsType<MonsterListMenu>(app.UI.CurrentMenu);
            Assert.Equal(240f, app.UI.CurrentMenu.ScrollValue);
            Assert.Equal(Color.white, app.UI.tabMenu.menuTabs[0].color);

            // The list menu takes up its earlier history entry again; back still goes one step at a time.
            app.UI.PopAllMenus();
            // The three taps run in this order: structures, monsters, structures. The three backs
            // that follow are expected to visit the taps in reverse, ending on the monster list
            // that stood below the first tap.
            foreach (var show in new System.Action[] { app.UI.tabMenu.ShowStructures, app.UI.tabMenu.ShowMonsters, app.UI.tabMenu.ShowStructures })
                app.Tap(show);
            foreach (var menu in new[] { typeof(MonsterListMenu), typeof(StructureListMenu), typeof(MonsterListMenu) })
            {
                Input.FeedKey(KeyCode.Escape);
                app.Settle();
                Assert.IsType(menu, app.UI.CurrentMenu);
            }

            // Once every menu is popped, back has no entry to return to, so the app is expected to
            // ask to quit instead.
            app.UI.PopAllMenus();
            Input.FeedKey(KeyCode.Escape);
            app.Settle();
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void DeepLinksOpenTheirMenuAndBadLinksNothing()
        {
            // Each entry holds a link, the menu type it should open, and a text that must appear
            // on screen; a null text skips that check.
            var links = new (string url, System.Type menu, string shows)[]
            {
                ("guide://monsterinfo?game=msm1&id=4", typeof(MonsterInfoMenu), "Brambleback"),
                ("guide://islandinfo?game=msm2&id=2", typeof(IslandInfoMenu), null),
                ("guide://iteminfo?game=msm2&id=10", typeof(ItemInfoMenu), null),
                ("guide://structureinfo?game=msm1&id=200", typeof(StructureInfoMenu), "Bakery"),
            };
            foreach (var link in links)
            {
                ads.UnityAdManager.ReceiveDeeplink(link.url);
                // Every link is followed by a focus-gained message sent to all objects before
                // settling, and only then is the menu checked.
                PlayerLoop.SendToAll("OnApplicationFocus", true);
                app.Settle();
                Assert.IsType(link.menu, app.UI.CurrentMenu);
                if (link.shows != null)
                    Assert.Contains(link.shows, app.Texts());
            }

            // The menu is kept so the test can require that the very same instance is still
            // current after the bad links.
            var before = app.UI.CurrentMenu;
            using (var log = new Engine.LogRecorder())
            {
                // The first link asks for an id that the test expects not to exist. The second
                // names a game other than the two used here.
                ads.UnityAdManager.ReceiveDeeplink("guide://monsterinfo?game=msm1&id=999");
                PlayerLoop.SendToAll("OnApplicationFocus", true);
                ads.UnityAdManager.ReceiveDeeplink("guide://monsterinfo?game=msm3&id=1");
                PlayerLoop.SendToAll("OnApplicationFocus", true);
                app.Settle();
                // LogRecorder prefixes each message with its log type, so this counts error-level
                // messages from the handler: one for each bad link.
                Assert.Equal(2, log.Messages.FindAll(m => m.StartsWith("Error: DeeplinkHandler")).Count);
            }
            Assert.Same(before, app.UI.CurrentMenu);
        }
    }
}
