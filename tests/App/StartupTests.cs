// JOBS 1-3: consent, start-up and its error path, in the app started by the fixture.
using System.IO;
using DLC;
using UnityEngine;
using Xunit;

namespace Tests.App
{
    [Collection("App")]
    public class StartupTests
    {
        readonly AppFixture app;
        public StartupTests(AppFixture app) { this.app = app; }

        [Fact]
        public void ConsentBlocksStartUpAndIsSaved()
        {
            Assert.False(app.StartedBeforeConsent);
            SaveDataManager.Load();
            Assert.True(SaveDataManager.Data.gdprAgree);
        }

        [Fact]
        public void StartUpLoadsContentAndBuildsBothGames()
        {
            Assert.Equal(2, GlobalLookupManager.Instance.serverVersion);
            Assert.Equal(2, PlayerPrefs.GetInt("lastDlcRevision"));
            Assert.Equal(app.Server.Url, PlayerPrefs.GetString("lastDlcUrl"));
            foreach (var db in new[] { "msm.sqlite3", "msm2.sqlite3", "guide.sqlite3" })
                Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, db)));
            Assert.NotEmpty(app.UI.MSM1Context.GetMonsterListItems());
            Assert.NotEmpty(app.UI.MSM2Context.GetMonsterListItems());
            Assert.NotEmpty(app.UI.MSM2Context.GetRecipeListItems());
            Assert.True(app.UI.titleScreen == null);
            Assert.Contains("Pebblet", app.StartScreen);
        }
    }
}
