// JOBS 38: tagged output filtered by a Settings asset.
using TaggedLogger;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    /// <summary>
    /// Tests that Output filters and formats messages using the LogSettings asset, which is
    /// supplied through the static GetSettings hook and captured with a LogRecorder.
    /// </summary>
    public class LoggerTests
    {
        [Fact]
        public void SettingsAssetFiltersByTagAndLevel()
        {
            var settings = Resources.Load<Settings>("LogSettings");
            Assert.NotNull(settings);
            // GetSettings is static, so it is reset to null in finally.
            Output.GetSettings = () => settings;
            try
            {
                using (var log = new Tests.Engine.LogRecorder())
                {
                    Output.Log("Quiet", "hidden info");
                    Output.LogError("Quiet", "shown error");
                    Output.Log("Plain", "no label");
                    Output.Log("Other", "unlisted");

                    // The info message is filtered out. The listed tags appear without a label,
                    // and the unlisted tag keeps its Other: prefix.
                    Assert.Equal(new[] { "Error: shown error", "Log: no label", "Log: Other: unlisted" }, log.Messages);
                }
            }
            finally
            {
                Output.GetSettings = null;
            }
        }
    }
}
