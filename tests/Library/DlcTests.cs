// JOBS 25: DLC startup from the install copy, lookup and update from the stand-in server, object
// loads by reference.
using System.IO;
using DLC;
using DLCRequest;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    /// <summary>
    /// Tests that GlobalLookupManager starts from the install copy, looks up a DLC revision over
    /// HTTP, updates to it, and then loads sprites by guid reference. Update chains the steps in
    /// order: clear, Startup, lookup request, revision check, then UpdateDLC, each run as a
    /// coroutine on the manager. ServerProcess serves a content folder, and EditedContent copies
    /// that folder with text replacements in the manifest or bundle data to provoke failures. The
    /// static LambdaDLCRequest.Host and the manager singleton carry over between tests.
    /// </summary>
    public class DlcTests
    {
        /// <summary>
        /// This is the content the server normally serves, and also the source that EditedContent
        /// copies from.
        /// </summary>
        static readonly string ServerContent = Path.Combine(Engine.AppAssets, "DLC");

        static GlobalLookupManager Update(string host, int expectedRevision)
        {
            var manager = GlobalLookupManager.Instance;
            // Both clear flags are set so no bundle from an earlier test stays loaded.
            manager.ClearBundles(true, true);
            // Startup runs before the lookup so the local version is known when UpdateDLC compares
            // revisions.
            Engine.Run(manager, manager.Startup());
            // Host is static, so it keeps the last test's server until it is set again.
            LambdaDLCRequest.Host = host;
            var lookup = new LambdaDLCRequest(15, "1.0", false);
            Engine.Run(manager, lookup.MakeRequest());
            // The asserted revision has to match the --dlc-version the server was started with.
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
                // The server URL ends with a slash, which is trimmed here before it becomes the
                // host.
                var manager = Update(server.Url.TrimEnd('/'), 2);

                Assert.Equal(GlobalLookupManager.DLCError.None, manager.error);
                // The local version stays at the install copy's 1, while the server reports 2.
                Assert.Equal(1, manager.localVersion);
                Assert.Equal(2, manager.serverVersion);
                Assert.True(manager.IsReady);

                var load = new WaitForObjLoadRequest<Sprite>(new SpriteRef { guid = "icon_msm2" });
                Engine.Run(manager, load);
                // The guid resolves to a sprite named msm2.
                Assert.Equal("msm2", load.Result.name);
                // The same guid maps to the art bundle.
                Assert.Equal("art", manager.getBundleName(new SpriteRef { guid = "icon_msm2" }));

                var unbundled = new WaitForObjLoadRequest<Sprite>(new SpriteRef { guid = "no_such_guid" });
                Engine.Run(manager, unbundled);
                // An unknown guid ends its request with a null result rather than never finishing,
                // so Engine.Run returns.
                Assert.Null(unbundled.Result);
            }
        }

        [Fact]
        public void MissingBundleSetsRemoteBundle()
        {
            // This folder holds only a manifest and no bundle files.
            var content = Path.Combine(Engine.Root, "content-without-data");
            Directory.CreateDirectory(Path.Combine(content, "Android"));
            File.WriteAllText(Path.Combine(content, "Android", "AssetBundleManifest"),
                File.ReadAllText(Path.Combine(ServerContent, "Android", "AssetBundleManifest")).Replace("64617461000000000000000000000002", "64617461000000000000000000000009"));
            using (var server = new ServerProcess("--content", content, "--dlc-version", "3"))
            {
                var manager = Update(server.Url.TrimEnd('/'), 3);

                // The update cannot fetch a listed bundle, so the error is RemoteBundle.
                Assert.Equal(GlobalLookupManager.DLCError.RemoteBundle, manager.error);
            }
        }

        [Fact]
        public void StartupReadsInstallCopyOffAndroid()
        {
            // The platform and paths are static engine settings, so they are saved here to be
            // restored in finally.
            var platform = Application.platform;
            var dataPath = Application.dataPath;
            var streaming = Application.streamingAssetsPath;
            Application.platform = RuntimePlatform.IPhonePlayer;
            Application.dataPath = Path.Combine(Engine.Root, "ios-data");
            // Off Android, the install copy is read from this StreamingAssets folder.
            Application.streamingAssetsPath = Path.Combine(Engine.AppAssets, "StreamingAssets");
            try
            {
                var manager = GlobalLookupManager.Instance;
                manager.ClearBundles(true, true);
                Engine.Run(manager, manager.Startup());
                Assert.Equal(GlobalLookupManager.DLCError.None, manager.error);
            }
            finally
            {
                // Restoring in finally keeps the iPhone platform from leaking into later tests,
                // even if Startup throws.
                Application.platform = platform;
                Application.dataPath = dataPath;
                Application.streamingAssetsPath = streaming;
            }
        }

        /// <summary>A copy of the server content with the given manifest and bundle data edits.</summary>
        static string EditedContent(string name, string manifestFrom, string manifestTo, string dataFrom = null, string dataTo = null)
        {
            var content = Path.Combine(Engine.Root, name);
            // Every served file is copied recursively. File.Copy without overwrite throws if the
            // copy exists, so each name must be new under Engine.Root.
            foreach (var file in Directory.GetFiles(ServerContent, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(content, Path.GetRelativePath(ServerContent, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            var manifest = Path.Combine(content, "Android", "AssetBundleManifest");
            // Replace is plain text, so a manifestFrom that is not present leaves the manifest
            // unchanged.
            File.WriteAllText(manifest, File.ReadAllText(manifest).Replace(manifestFrom, manifestTo));
            // Bundle data edits are optional. When given, GlobalLookupData is copied as-is and
            // GlobalBundleData is copied with dataFrom replaced.
            if (dataFrom != null)
            {
                var master = Path.Combine(Engine.AppAssets, "StreamingAssets", "DLC", "master.unity3d", "Assets");
                var copy = Path.Combine(content, "master.unity3d", "Assets");
                Directory.CreateDirectory(copy);
                File.Copy(Path.Combine(master, "GlobalLookupData.asset"), Path.Combine(copy, "GlobalLookupData.asset"));
                File.WriteAllText(Path.Combine(copy, "GlobalBundleData.asset"), File.ReadAllText(Path.Combine(master, "GlobalBundleData.asset")).Replace(dataFrom, dataTo));
            }
            return content;
        }

        [Fact]
        public void FailedBundleLoadsEndTheirRequests()
        {
            // The art bundle depends on a bundle the server lacks: each load of an art sprite fails,
            // the second too, instead of waiting for ever.
            var content = EditedContent("content-missing-dependency", "\"art\": { \"hash\": \"61727400000000000000000000000003\", \"dependencies\": []",
                "\"art\": { \"hash\": \"61727400000000000000000000000003\", \"dependencies\": [\"extra\"] }, \"extra\": { \"hash\": \"65787472610000000000000000000001\", \"dependencies\": []");
            using (var server = new ServerProcess("--content", content, "--dlc-version", "4"))
            {
                var manager = Update(server.Url.TrimEnd('/'), 4);
                // A second load is run so that a load after the first failure must also finish,
                // with null.
                for (int i = 0; i < 2; i++)
                {
                    var load = new WaitForObjLoadRequest<Sprite>(new SpriteRef { guid = "icon_msm2" });
                    Engine.Run(manager, load);
                    Assert.Null(load.Result);
                }
                // Failed bundle loads leave the manager's error as RemoteBundle.
                Assert.Equal(GlobalLookupManager.DLCError.RemoteBundle, manager.error);
            }

            // An optional art bundle whose download fails: the update ends well, and a load from it
            // ends with no object.
            content = EditedContent("content-optional-art", "\"hash\": \"6d61737465720000000000000000000a\"", "\"hash\": \"6d61737465720000000000000000000b\"",
                "{ \"required\": true, \"serverOnly\": true, \"dynamicUnload\": true }", "{ \"required\": false, \"serverOnly\": false, \"dynamicUnload\": true }");
            // The art bundle's files are removed, so its download fails.
            Directory.Delete(Path.Combine(content, "art"), true);
            // The art entry's hash is changed in the manifest as well as the files being deleted.
            File.WriteAllText(Path.Combine(content, "Android", "AssetBundleManifest"), File.ReadAllText(Path.Combine(content, "Android", "AssetBundleManifest")).Replace("61727400000000000000000000000003", "61727400000000000000000000000009"));
            using (var server = new ServerProcess("--content", content, "--dlc-version", "5"))
            {
                var manager = Update(server.Url.TrimEnd('/'), 5);
                // With art no longer required, the failed download leaves no error.
                Assert.Equal(GlobalLookupManager.DLCError.None, manager.error);

                var load = new WaitForObjLoadRequest<Sprite>(new SpriteRef { guid = "icon_msm2" });
                Engine.Run(manager, load);
                // The sprite lives in the missing bundle, so the load ends with null.
                Assert.Null(load.Result);
            }
        }
    }
}
