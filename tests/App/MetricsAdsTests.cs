// JOBS 20 and 21: metrics sessions and events, ad placements, ad timestamps and the native ad row.
using System;
using System.Collections.Generic;
using metrics;
using UnityCommon;
using UnityEngine;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// Shares the app started by AppFixture with the other "App" tests.
    /// </summary>
    [Collection("App")]
    public class MetricsAdsTests
    {
        readonly AppFixture app;
        public MetricsAdsTests(AppFixture app) { this.app = app; }

        [Fact]
        public void ComingBackAfterThirtySecondsStartsANewSession()
        {
            // The saved state puts the session start 100 and the last tick 60 before now. The gap
            // of 60 since the last tick is over thirty, so the next frame must close that session.
            long now = MetricsManager.CurrentTime();
            VFS.SaveStringToFile("playerState", "player", "playerMetrics.sav",
                "{\"session_start\":" + (now - 100) + ",\"last_tick\":" + (now - 60) + ",\"session_count\":4}");
            // Reloads the session from the file just written, replacing what the running app held.
            MetricsManager.LoadSessionData();
            using (var log = new Engine.LogRecorder())
            {
                app.Settle(1);
                var session = log.Messages.Find(m => m.Contains("event session_finished"));
                Assert.NotNull(session);
                // The expected length of 40 is last_tick minus session_start: (now - 60) - (now -
                // 100). The count goes from the saved 4 to 5.
                Assert.Contains("session_length=40", session);
                Assert.Contains("session_count=5", session);
                Assert.Contains("game=" + MetricsManager.SelectedGame, session);
                Assert.Contains("session_id=" + (now - 100), session);
                // The finished event carries the old session id, which was its start time. The new
                // session must get a different id.
                Assert.NotEqual((now - 100).ToString(), MetricsManager.getSessionId());
            }
            // Save must write the raised count of 5 back into the same file.
            MetricsManager.Instance.Save();
            Assert.Contains("\"session_count\":5", VFS.LoadStringFromFile("playerState", "player", "playerMetrics.sav"));
        }

        [Fact]
        public void PlacementsAreTimedAndTheNativeAdRowShows()
        {
            // The launch placement was timed during start-up in the fixture, within the last ten
            // minutes.
            Assert.True(AdManager.Instance.LocalData.getTime("on_app_launch") > DateTime.UtcNow.AddMinutes(-10));
            app.Push("MonsterInfoMenu", new Dictionary<string, object> { { "monster", app.UI.MSM2Context.Data.GetMonster(1) }, { "context", app.UI.MSM2Context } });
            // Reloads the local ad data before the check, so the "dof_monster_tab" timestamp is
            // read from what was loaded.
            AdManager.Instance.LoadLocalAdData();
            Assert.True(AdManager.Instance.LocalData.getTime("dof_monster_tab") > DateTime.UtcNow.AddMinutes(-10));

            // One native placement holding a single ad with id 7. The list menu must show its
            // title and log an impression for it.
            AdDataRequester.NativePlacementsJson = "[{\"placement_name\":\"native_monster_list\",\"ad_list\":[{\"id\":7,\"title\":\"Try a puzzle\"," +
                "\"description\":\"A sponsored game\",\"action\":\"https://ads.example/7\",\"placement\":\"native_monster_list\",\"main_path\":\"\",\"icon_path\":\"\"}]}]";
            try
            {
                // The mediation data is requested first, then the list's native ad cache is
                // loaded, so the cache sees the new placement.
                AdDataRequester.requestMediationData();
                MonsterListMenu.nativeAds.Load(null);
                using (var log = new Engine.LogRecorder())
                {
                    app.Push("MonsterListMenu", new Dictionary<string, object> { { "context", app.UI.MSM1Context } });
                    Assert.Contains("Try a puzzle", app.Texts());
                    // Cuts the first five characters from each logged message before comparing
                    // with the impression line.
                    Assert.Contains("[ads] impression native_monster_list 7", log.Messages.ConvertAll(m => m.Substring(5)));
                }
            }
            finally
            {
                // Clears the placement JSON and reloads both steps, so later list tests get no ad
                // row.
                AdDataRequester.NativePlacementsJson = null;
                AdDataRequester.requestMediationData();
                MonsterListMenu.nativeAds.Load(null);
            }
        }
    }
}
