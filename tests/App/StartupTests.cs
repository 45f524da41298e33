// JOB 1: the consent blocks start-up and is saved, in the app started by the fixture.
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
    }
}
