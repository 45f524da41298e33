// JOBS 25: DLC startup from the install copy, lookup and update from the stand-in server, object
// loads by reference.
using System.IO;
using DLC;
using DLCRequest;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    public class DlcTests
    {
        static readonly string ServerContent = Path.Combine(Engine.AppAssets, "DLC");

        static GlobalLookupManager Update(string host, int expectedRevision)
        {
            var manager = GlobalLookupManager.Instance;
            manager.ClearBundles(true, true);
            Engine.Run(manager, manager.Startup());
            LambdaDLCRequest.Host = host;
            var lookup = new LambdaDLCRequest(15, "1.0", false);
            Engine.Run(manager, lookup.MakeRequest());
            var info = lookup.getResult(true);
            Assert.Equal(expectedRevision, info.dlcVersion);
            Engine.Run(manager, manager.UpdateDLC(info.dlcVersion, info.dlcUrl, true));
            return manager;
        }

        [Fact]
        public void UpdateLoadsSpriteReference()
        {
            using (var server = new ServerProcess("--content", ServerContent, "--dlc-version", "2"))
            {
                var manager = Update(server.Url.TrimEnd('/'), 2);

                Assert.Equal(GlobalLookupManager.DLCError.None, manager.error);
                Assert.Equal(1, manager.localVersion);
                Assert.Equal(2, manager.serverVersion);
                Assert.True(manager.IsReady);

                var load = new WaitForObjLoadRequest<Sprite>(new SpriteRef { guid = "icon_msm2" });
                Engine.Run(manager, load);
                Assert.Equal("msm2", load.Result.name);
                Assert.Equal("art", manager.getBundleName(new SpriteRef { guid = "icon_msm2" }));
            }
        }

        [Fact]
        public void MissingBundleSetsRemoteBundle()
        {
            var content = Path.Combine(Engine.Root, "content-without-data");
            Directory.CreateDirectory(Path.Combine(content, "Android"));
            File.WriteAllText(Path.Combine(content, "Android", "AssetBundleManifest"),
                File.ReadAllText(Path.Combine(ServerContent, "Android", "AssetBundleManifest")).Replace("64617461000000000000000000000002", "64617461000000000000000000000009"));
            using (var server = new ServerProcess("--content", content, "--dlc-version", "3"))
            {
                var manager = Update(server.Url.TrimEnd('/'), 3);

                Assert.Equal(GlobalLookupManager.DLCError.RemoteBundle, manager.error);
            }
        }
    }
}
