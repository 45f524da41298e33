/*
 * Resolves asset references by guid to asset bundles, fetches those bundles from the install copy,
 * Unity's cache or a download URL, and loads assets from them in coroutines run on one scene
 * object. Startup reads the saved versions and the install manifest. UpdateDLC then fetches the
 * server manifest and master bundle, builds the guid cache from the master bundle's lookup data
 * and loads bundles that are not yet cached. Object loads go through ObjLoadRequest, which loads
 * the owning bundle on demand, pins it while reading the asset and passes the result to a
 * callback. Bundle states are shared by name, and failures pass through setError to OnError
 * listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityCommon.Singleton;
using UnityCommon.Util;
using UnityEngine;

namespace DLC
{
    //DLC system
    public class GlobalLookupManager : SingletonBehaviour<GlobalLookupManager>
    {
        /// <summary>
        /// Fixed at false, so GetURL returns the install path only when the caller asks for the
        /// local copy.
        /// </summary>
        public static bool ignoreDLC
        {
            get
            {
                return false;
            }
        }

        //AssetBundle system, partially abstacts Unity's AssetBundle system

        //partially abstracts Unity's AssetBundle.LoadAsset & AssetBundle system
        public class ObjLoadRequestManager<T> where T : UnityEngine.Object, new()
        {
            /// <summary>
            /// The only request whose result is still wanted. Replacing or clearing it makes an
            /// earlier request's completion skip its callback.
            /// </summary>
            private ObjLoadRequest<T> activeRequest;

            public bool IsLoading { get { return activeRequest != null; } }

            /// <summary>
            /// Delivers a result only if this is still the active request and, when a watch
            /// component was given, that component still exists. Example: two calls in a row both
            /// start loads, but when the first one finishes, activeRequest points to the second, so
            /// the first returns without a callback. With a null callback nothing starts and the
            /// active request is unchanged.
            /// </summary>
            public void startRequest(Component watchObject, ObjectRef<T> o, ObjLoadRequest<T>.LoadRequestCallback callback)
            {
                if (callback == null)
                    return;

                // Captured before the load because a destroyed Unity component compares equal to
                // null. This flag tells a destroyed watch apart from one that was never given.
                bool watchingObject = watchObject != null;

                var request = SingletonBehaviour<GlobalLookupManager>.Instance.LoadObjectAsync<T>(o);
                activeRequest = request;
                // Passes no watch object to the request itself, so the component check is done in
                // this closure instead.
                request.ManagedWait(null, (ObjectRef<T> objref, T loadedObject) =>
                {
                    if (activeRequest != request)
                        return;

                    if (!watchingObject || watchObject != null)
                        callback(objref, loadedObject);

                    // Clears the slot only for the request that is still active, which turns
                    // IsLoading false.
                    activeRequest = null;
                });
            }

            /// <summary>
            /// Does not stop the coroutine. The load still runs and pins its bundle while it does,
            /// but its completion finds a different activeRequest and skips the callback.
            /// </summary>
            public void cancelRequest()
            {
                activeRequest = null;
            }
        }

        //API for loading objects asynchronously.
        public class ObjLoadRequest<T> where T : UnityEngine.Object
        {
            /// <summary>
            /// Set only when ManagedWait receives a component, so a later null check on watchObject
            /// can tell a destroyed component from none given.
            /// </summary>
            private bool watchingObject;
            private Component watchObject;

            private LoadRequestCallback resultCallback;
            private Coroutine coroutine;

            /// <summary>
            /// Receives the reference and the loaded object, or a null object on any failure.
            /// </summary>
            public delegate void LoadRequestCallback(ObjectRef<T> objref, T o);

            /// <summary>
            /// Stays null on failure, or when no sprite sub-asset has the requested name.
            /// </summary>
            public T ResultObject;
            /// <summary>
            /// Filled only by Sprite loads and holds every sub-asset of the main asset.
            /// </summary>
            public UnityEngine.Object[] Siblings;

            private GlobalLookupManager manager;
            public ObjectRef<T> objref;

            /// <summary>
            /// Stays None on success. On failure it holds UnbundledReference, the manager's error,
            /// or RemoteBundle.
            /// </summary>
            public DLCError error;
            /// <summary>
            /// Starts nothing. ManagedWait must be called to run the load.
            /// </summary>
            internal ObjLoadRequest(GlobalLookupManager manager, ObjectRef<T> objref, bool loadAll)
            {
                this.manager = manager;
                this.objref = objref;
            }

            /// <summary>
            /// True from the point ManagedWait stores the handle until WaitForLoaded clears it, on
            /// success or failure. WaitForObjLoadRequest polls this.
            /// </summary>
            public bool running { get { return coroutine != null; } }

            public void ManagedWait(Component watchObject, LoadRequestCallback resultCallback)
            {
                this.watchObject = watchObject;
                if (watchObject != null)
                    watchingObject = true;

                this.resultCallback = resultCallback;

                // StartCoroutine runs WaitForLoaded up to its first yield before it returns, so
                // the coroutine field is still null during that first stretch.
                manager.coroutines.Add(coroutine = manager.StartCoroutine(WaitForLoaded()));
            }

            /// <summary>
            /// When called directly instead of through ManagedWait, no handle is stored, so running
            /// stays false and nothing is added to or removed from the manager's list.
            /// </summary>
            [Obsolete("Only GlobalLookupManager Should be calling this now!")]
            public IEnumerator WaitForLoaded()
            {
                // A reference whose guid is missing from the guid cache fails on the next frame
                // with UnbundledReference, once ManagedWait holds the handle to clear, and the
                // callback gets a null object.
                BundleObj bundleObj;
                if (!manager.guid2BundleObj.TryGetValue(objref.guid, out bundleObj))
                {
                    yield return null;
                    error = DLCError.UnbundledReference;

                    if (!watchingObject || watchObject != null)
                    {
                        if (resultCallback != null)
                            resultCallback(objref, null);
                    }
                    if (coroutine != null)
                    {
                        manager.coroutines.Remove(coroutine);
                        coroutine = null;
                    }
                    yield break;
                }

                // This info was looked up in the lookup data's bundle table by index when the guid
                // cache was built.
                BundleInfo info = bundleObj.Info;
                if (!manager.IsBundleLoaded(info.bundleName))
                {
                    // Loads the bundle with its dependencies and steps the nested enumerator
                    // inline, so its yields become this coroutine's yields. If another caller is
                    // already loading the same bundle, this waits until that load ends.
                    IEnumerator loading = manager.LoadBundleAsync(info.bundleName, true);
                    while (loading.MoveNext())
                        yield return loading.Current;

                    // Reads the manager-wide error, so an earlier failure that was never cleared
                    // also fails this request. An optional bundle that failed to download sets no
                    // error but stays unloaded, and fails the request as RemoteBundle.
                    if (manager.error != DLCError.None || !manager.IsBundleLoaded(info.bundleName))
                    {
                        error = manager.error != DLCError.None ? manager.error : DLCError.RemoteBundle;
                        if (!watchingObject || watchObject != null)
                        {
                            if (resultCallback != null)
                                resultCallback(objref, null);
                        }
                        if (coroutine != null)
                        {
                            manager.coroutines.Remove(coroutine);
                            coroutine = null;
                        }
                        yield break;
                    }
                }

                // Raising the count and marking IN_USE makes setBundle refuse to unload this
                // bundle while the asset is read, unless a caller passes ignoreInUse.
                var abs = manager[info.bundleName];
                abs.useCount++;
                abs.state = AssetBundleState.State.IN_USE;

                // When the bundle was already loaded, nothing has yielded before this point. This
                // yield ensures ManagedWait has stored the coroutine handle before the end of the
                // method clears it.
                yield return null;
                if (typeof(T) == typeof(Sprite))
                {
                    // Sprite entries hold an asset path and a sprite name joined by '|'. Example:
                    // "Assets/ui.png|icon" loads every sub-asset of Assets/ui.png and keeps the
                    // first one named icon.
                    string[] splitPath = bundleObj.Path.Split('|');
                    AssetBundleRequest r = abs.getBundle().LoadAssetWithSubAssetsAsync<T>(splitPath[0]);
                    yield return r;
                    if (r.allAssets != null)
                    {
                        Siblings = r.allAssets;
                        for (int k = 0; k < r.allAssets.Length; k++)
                        {
                            if (r.allAssets[k].name.Equals(splitPath[1]))
                            {
                                ResultObject = r.allAssets[k] as T;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    AssetBundleRequest r = abs.getBundle().LoadAssetAsync<T>(bundleObj.Path);
                    yield return r;
                    ResultObject = r.asset as T;
                }

                // Example: two loads from the same bundle raise the count to 2. The first to
                // finish lowers it to 1 and leaves the state IN_USE; the second lowers it to 0 and
                // returns the state to LOADED.
                abs.useCount--;
                if (abs.useCount <= 0)
                    abs.state = AssetBundleState.State.LOADED;

                // Uses the same delivery rule as the failure paths: no watch given, or the watched
                // component still alive.
                if (!watchingObject || watchObject != null)
                {
                    if (resultCallback != null)
                        resultCallback(objref, ResultObject);
                }
                if (coroutine != null)
                {
                    manager.coroutines.Remove(coroutine);
                    coroutine = null;
                }
                yield break;
            }
        }

        //state representation for asset bundle
        private class AssetBundleState
        {

            /// <summary>
            /// A bundle moves from UNLOADED through LOADING to LOADED, and is IN_USE while an asset
            /// read holds it. IsBundleLoaded counts both LOADED and IN_USE as loaded.
            /// </summary>
            public enum State
            {
                UNLOADED, LOADING, LOADED, IN_USE
            }

            public string name;
            protected AssetBundle bundle;
            public State state;
            /// <summary>
            /// Raised by LoadBundleAsync while it loads and by WaitForLoaded while it reads an
            /// asset. While it is above zero, setBundle keeps the bundle unless ignoreInUse is
            /// passed.
            /// </summary>
            public int useCount;

            public AssetBundleState(string name)
            {
                this.name = name;
                this.bundle = null;
                this.state = State.UNLOADED;
            }

            public AssetBundle getBundle() { return bundle; }
            /// <summary>
            /// An IN_USE state is left alone unless ignoreInUse is set. Storing a bundle where none
            /// was held marks the state LOADED. Clearing a held bundle unloads it, passing
            /// forceUnload to AssetBundle.Unload, only when useCount is 0 or ignoreInUse is set;
            /// otherwise it returns and keeps the bundle. Clearing when nothing is held marks the
            /// state UNLOADED, which is how failed loads reset LOADING. Replacing one bundle with
            /// another keeps the state and does not unload the old one.
            /// </summary>
            public void setBundle(AssetBundle value, bool forceUnload = false, bool ignoreInUse = false)
            {
                if (state == State.IN_USE && !ignoreInUse)
                    return;

                if (bundle == null && value != null)
                    state = State.LOADED;
                else if (bundle != null && value == null)
                {
                    if (useCount == 0 || ignoreInUse)
                    {
                        state = State.UNLOADED;

                        if (bundle != null)
                            bundle.Unload(forceUnload);
                    }
                    else
                        return;
                }
                else if (value == null)
                    state = State.UNLOADED;

                bundle = value;
            }
        }

        public const string GLOBAL_LOOKUP_DATA_ASSET = "Assets/GlobalLookupData.asset";
        public const string GLOBAL_BUNDLE_DATA_ASSET = "Assets/GlobalBundleData.asset";
        /// <summary>
        /// Holds both data assets. Startup reads it from the install copy by name, and UpdateDLC
        /// loads it through LoadBundleAsync.
        /// </summary>
        public const string MASTER_BUNDLE = "master.unity3d";

        /// <summary>
        /// Handles of coroutines this manager started. Each is added when it starts and removed
        /// when it ends.
        /// </summary>
        List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// One state per bundle name, created on first access through the indexer and kept for the
        /// manager's lifetime.
        /// </summary>
        UDictionary<string, AssetBundleState> bundleStates = new UDictionary<string, AssetBundleState>();
        /// <summary>
        /// Filled by buildGuidCache from the master bundle's lookup data. Until UpdateDLC has done
        /// that, every object request fails with UnbundledReference.
        /// </summary>
        Dictionary<string, BundleObj> guid2BundleObj = new Dictionary<string, BundleObj>();

        /// <summary>
        /// Set by UpdateDLC. LoadBundleAsync resolves dependencies only when this is set, and
        /// LoadFromLocalOrCacheOrDownload reads both manifests without a null check.
        /// </summary>
        AssetBundleManifest serverManifest;
        AssetBundleManifest localManifest;

        public float forceWaitBundle;
        public GlobalLookupData globalData;
        public GlobalBundleData globalBundleData;

        public float forceWaitObject;

        /// <summary>
        /// Base URL for remote bundles. It is saved and restored together with the two versions.
        /// </summary>
        string currentDLCURL = string.Empty;

        /// <summary>
        /// The default value has a null Info, which getBundleName uses to detect a guid that is not
        /// in the cache.
        /// </summary>
        private struct BundleObj
        {
            public BundleInfo Info;
            public string Path;
        }

        /// <summary>
        /// Loads one bundle by name into its shared state and returns at once if it is already
        /// LOADED or IN_USE. When loadDependencies is set, it first loads each dependency the
        /// server manifest lists, each without its own dependencies, because GetAllDependencies
        /// already returns the whole transitive set. A caller that arrives while another load is
        /// LOADING only waits for the state to change, whatever the outcome. Failures go through
        /// setError and leave the state UNLOADED.
        /// </summary>
        public IEnumerator LoadBundleAsync(string bundleName, bool loadDependencies)
        {
            if (IsBundleLoaded(bundleName))
            {
                yield break;
            }

            var abs = this[bundleName];
            // Raised for the length of this call and lowered on every exit path.
            abs.useCount++;
            if (abs.state == AssetBundleState.State.LOADING)
            {
                // The waiter returns whether the other load ended LOADED or UNLOADED. Callers
                // check IsBundleLoaded afterwards, as WaitForLoaded does.
                while (abs.state == AssetBundleState.State.LOADING)
                {
                    yield return null;
                }
                abs.useCount--;
                yield break;
            }

            abs.state = AssetBundleState.State.LOADING;

            DoStatusUpdate("DLC_PREPARING_CONTENT", 0, 0);

            if (serverManifest != null)
            {
                if (loadDependencies)
                {
                    string[] dependencies = serverManifest.GetAllDependencies(bundleName);
                    for (int i = 0; i < dependencies.Length; i++)
                    {
                        // Skips the bundle itself and any dependency that is already loaded.
                        if (dependencies[i].CompareTo(bundleName) != 0 && !IsBundleLoaded(dependencies[i]))
                        {
                            IEnumerator loading = LoadBundleAsync(dependencies[i], false);
                            while (loading.MoveNext())
                                yield return loading.Current;
                        }
                        // Checked after every dependency, and an error left over from earlier also
                        // aborts here. The state goes back to UNLOADED, so later callers for this
                        // bundle stop waiting and may load it again.
                        if (failure != DLCError.None)
                        {
                            abs.useCount--;
                            abs.setBundle(null, false, false);
                            yield break;
                        }
                    }
                }
            }

            bool isLocal;
            using (WWW www = LoadFromLocalOrCacheOrDownload(bundleName, out isLocal))
            {
                yield return www;

                // A failed download fails the load only when the bundle is required or
                // server-only, and a bundle with no property entry counts as required. An optional
                // bundle falls through with a null assetBundle, which setBundle turns into
                // UNLOADED.
                if (!string.IsNullOrEmpty(www.error))
                {
                    bool required = true;
                    bool serverOnly = false;

                    if (globalBundleData != null)
                    {
                        GlobalBundleData.BundleProperty property = globalBundleData.GetProperty(bundleName);

                        if (property != null)
                        {
                            required = property.required;
                            serverOnly = property.serverOnly;
                        }
                    }

                    if (required || serverOnly)
                    {
                        setError(DLCError.RemoteBundle);
                        abs.useCount--;
                        abs.setBundle(null, false, false);
                        yield break;
                    }
                }

                abs.useCount--;
                abs.setBundle(www.assetBundle, ignoreInUse: false);
            }
            yield return null;
        }
        /// <summary>
        /// Creates a state on first access, so it never returns null, and any name passed in is
        /// added to bundleStates.
        /// </summary>
        private AssetBundleState this[string bundleName]
        {
            get
            {
                AssetBundleState state;
                if (!bundleStates.TryGetValue(bundleName, out state))
                {
                    bundleStates.Add(bundleName, state = new AssetBundleState(bundleName));
                }

                return state;
            }
        }

        public int serverVersion { get; private set; }
        public int localVersion { get; private set; }
        /// <summary>
        /// Example: a serverVersion of 1, which load() sets when nothing was saved, gives
        /// localVersion; a serverVersion of 7 gives 7.
        /// </summary>
        public int currentVersion { get { return serverVersion <= 1 ? localVersion : serverVersion; } }
        /// <summary>
        /// Becomes true only after UpdateDLC has fetched a manifest and read the lookup data from
        /// the master bundle.
        /// </summary>
        public bool IsReady { get { return serverManifest != null && globalData != null; } }

        /// <summary>
        /// Names the server manifest bundle that UpdateDLC fetches. On any other platform it is
        /// null, which string.Format treats as empty, so the URL is just the base.
        /// </summary>
        string platform
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return "Android";
                    case RuntimePlatform.IPhonePlayer:
                        return "iOS";
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.WindowsPlayer:
                        return "Windows";
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                        return "Mac";
                }

                return null;
            }
        }

        /// <summary>
        /// Uses the install copy when its manifest hash equals the server's, and the DLC URL
        /// otherwise. Either way the server hash is the cache version, so a cached copy with that
        /// hash is reused instead of downloaded. Server-only bundles have their local hash replaced
        /// before the comparison.
        /// </summary>
        public WWW LoadFromLocalOrCacheOrDownload(string bundleName, out bool isLocal)
        {
            Hash128 localHash = localManifest.GetAssetBundleHash(bundleName);
            Hash128 serverHash = serverManifest.GetAssetBundleHash(bundleName);

            if (globalBundleData != null)
            {
                GlobalBundleData.BundleProperty property = globalBundleData.GetProperty(bundleName);
                if (property != null && property.serverOnly)
                    localHash = new Hash128(0, 0, 0, 0);
            }

            string base_path;
            if (localHash.Equals(serverHash))
            {
                base_path = GetURL(true);
                isLocal = true;
            }
            else
            {
                base_path = GetURL(false);
                isLocal = false;
            }

            string path = string.Format("{0}{1}", base_path, bundleName);
            return WWW.LoadFromCacheOrDownload(path, serverHash);
        }

        /// <summary>
        /// Does not create a state, so an unknown name counts as not loaded.
        /// </summary>
        public bool IsBundleLoaded(string bundleName)
        {
            AssetBundleState state;
            if (bundleStates.TryGetValue(bundleName, out state))
            {
                return state.state == AssetBundleState.State.LOADED || state.state == AssetBundleState.State.IN_USE;
            }
            return false;
        }

        /// <summary>
        /// With ignoreInUse false, IN_USE bundles and bundles with a nonzero useCount are kept.
        /// </summary>
        public void ClearBundles(bool forceUnload, bool ignoreInUse)
        {
            foreach (var kvp in bundleStates)
            {
                kvp.Value.setBundle(null, forceUnload, ignoreInUse);
            }
        }

        /// <summary>
        /// Forces every bundle out, so Unload(true) also destroys any assets already loaded from
        /// them.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            ClearBundles(true, true);
        }

        /// <summary>
        /// Keeps the first entry for each guid key and skips later duplicates. Each entry's bundle
        /// info is found through the guid's bundleIndex.
        /// </summary>
        void buildGuidCache()
        {
            guid2BundleObj.Clear();
            foreach (GlobalLookupData.GUID guid in globalData.GUIDS.Values)
            {
                if (guid2BundleObj.ContainsKey(guid.key))
                    continue;

                guid2BundleObj.Add(guid.key, new BundleObj() { Info = globalData.bundleInfo[guid.bundleIndex], Path = guid.path });
            }
        }

        /// <summary>
        /// Returns an empty string for a guid that is not in the cache.
        /// </summary>
        public string getBundleName(ObjectRefBase objRef)
        {
            BundleObj bundleobj;
            guid2BundleObj.TryGetValue(objRef.guid, out bundleobj);

            if (bundleobj.Info == null)
                return string.Empty;
            return bundleobj.Info.bundleName;
        }

        /// <summary>
        /// The request is not started until ManagedWait is called on it.
        /// </summary>
        public ObjLoadRequest<T> LoadObjectAsync<T>(ObjectRef<T> o) where T : UnityEngine.Object
        {
            return new ObjLoadRequest<T>(this, o, false);
        }

        /// <summary>
        /// Goes through setBundle, so a bundle in use stays loaded. It also creates a state for a
        /// name that was never seen.
        /// </summary>
        public void UnloadBundle(string bundleName, bool forceUnload = false)
        {
            this[bundleName].setBundle(null, forceUnload);
        }

        /// <summary>
        /// A guid that is not in the cache does nothing.
        /// </summary>
        public void UnloadBundle(ObjectRefBase objref, bool forceUnload = false)
        {
            BundleObj bundleObj;
            if (guid2BundleObj.TryGetValue(objref.guid, out bundleObj))
            {
                BundleInfo info = bundleObj.Info;
                UnloadBundle(info.bundleName, forceUnload);
            }
        }

        /// <summary>
        /// A remote URL is the URL last passed to UpdateDLC or restored by load(). Bundle names are
        /// appended to it directly, with no separator added.
        /// </summary>
        private string GetURL(bool local)
        {
            if (!local && !ignoreDLC)
                return currentDLCURL;
            else
            {
                const string URL_POSTFIX = "!/assets/DLC/";
                // On Android, points inside the installed package through a jar:file URL, so the
                // path reflects the Android package layout. Elsewhere the install copy lies in the
                // StreamingAssets folder.
                if (Application.platform != RuntimePlatform.Android)
                    return "file://" + Application.streamingAssetsPath + "/DLC/";
                return "jar:file://" + Application.dataPath + URL_POSTFIX;
            }
        }

        /// <summary>
        /// None means no failure; each other value names what failed.
        /// </summary>
        public enum DLCError
        {
            None = 0,
            LocalManifest,
            RemoteManifest,
            LocalBundle,
            RemoteBundle,
            UnbundledReference
        }

        /// <summary>
        /// Holds the last value passed to setError.
        /// </summary>
        public DLCError error { get; private set; }
        // The failure the loads check. A retried update clears only this when it starts, so error
        // keeps reporting the earlier failure until the update has ended well.
        private DLCError failure;
        public delegate void DLCErrorDelegate(DLCError error);

        /// <summary>
        /// Sets both the public error and the failure the loads check. OnError fires only for a
        /// value other than None. Startup and a successful UpdateDLC call this with None to reset.
        /// </summary>
        public void setError(DLCError error)
        {
            this.error = error;
            failure = error;
            if (error != DLCError.None)
            {
                if (OnError != null)
                    OnError(error);
            }
        }

        public event DLCErrorDelegate OnError;

        public delegate void OnStatusUpdateDelegate(string status, float numerator, float denominator);

        /// <summary>
        /// Static and shared by all instances. LoadBundleAsync reports (0, 0) when it starts;
        /// UpdateDLC reports each finished bundle, for example (3, 10) after the third of ten.
        /// </summary>
        public static OnStatusUpdateDelegate OnStatusUpdate;

        public static void DoStatusUpdate(string status, float numerator, float denominator)
        {
            if (OnStatusUpdate != null)
                OnStatusUpdate(status, numerator, denominator);
        }

        /// <summary>
        /// Collects bundles that Unity's cache lacks at the manifest hash: preload bundles with
        /// their dependencies first, then the others with theirs. No name appears twice or in both
        /// lists, and a preload bundle that is already cached brings in none of its dependencies.
        /// Example: A is preload and depends on C; B is not preload and depends on C and D; nothing
        /// is cached. The result is initial [A, C] and remaining [B, D].
        /// </summary>
        private static void GetBundleCollections(GlobalLookupData globaldata, AssetBundleManifest manifest, out List<string> initial, out List<string> remaining)
        {
            initial = new List<string>();
            foreach (var bundleinfo in globaldata.bundleInfo)
            {
                if (bundleinfo.preload && !initial.Contains(bundleinfo.bundleName) && !Caching.IsVersionCached(bundleinfo.bundleName, manifest.GetAssetBundleHash(bundleinfo.bundleName)))
                {
                    initial.Add(bundleinfo.bundleName);
                    foreach (string depend in manifest.GetAllDependencies(bundleinfo.bundleName))
                    {
                        if (!initial.Contains(depend) && !Caching.IsVersionCached(depend, manifest.GetAssetBundleHash(depend)))
                        {
                            initial.Add(depend);
                        }
                    }
                }
            }

            remaining = new List<string>();

            foreach (var bundleinfo in globaldata.bundleInfo)
            {
                if (!bundleinfo.preload && !remaining.Contains(bundleinfo.bundleName) && !initial.Contains(bundleinfo.bundleName) && !Caching.IsVersionCached(bundleinfo.bundleName, manifest.GetAssetBundleHash(bundleinfo.bundleName)))
                {
                    remaining.Add(bundleinfo.bundleName);
                    foreach (string depend in manifest.GetAllDependencies(bundleinfo.bundleName))
                    {
                        if (!remaining.Contains(depend) && !initial.Contains(depend) && !Caching.IsVersionCached(depend, manifest.GetAssetBundleHash(depend)))
                        {
                            remaining.Add(depend);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A version of 0 forces the install path, whatever useLocal says. With useCache, the
        /// integer version selects the cached copy; without it, the bundle is a plain download. The
        /// handler runs only on success, and any error sets RemoteBundle, including for the local
        /// manifest.
        /// </summary>
        private IEnumerator bundleCoroutine(string bundleName, bool useCache, bool useLocal, int version, Action<WWW> handler)
        {
            string url = string.Format("{0}{1}", GetURL(version == 0 ? true : useLocal), bundleName);

            WWW www;
            if (useCache)
            {
                www = WWW.LoadFromCacheOrDownload(url, version);
            }
            else
            {
                www = new WWW(url);
            }
            using (www)
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    handler(www);
                }
                else
                {
                    setError(DLCError.RemoteBundle);
                }
            }
        }

        /// <summary>
        /// Reads "cache:dlcinfo" as two ints and a string. A missing string leaves the URL empty. A
        /// null stream leaves the values as they were, and an error while reading the versions
        /// resets both to 0. Either value still at 0 is then raised to 1.
        /// </summary>
        private void load()
        {
            using (System.IO.Stream stream = UnityCommon.VFS.OpenFile("cache:dlcinfo", System.IO.FileMode.Open))
            {
                try
                {
                    if (stream != null)
                    {
                        using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
                        {
                            localVersion = reader.ReadInt32();
                            serverVersion = reader.ReadInt32();
                            try
                            {
                                currentDLCURL = reader.ReadString();
                            }
                            catch
                            {
                                currentDLCURL = string.Empty;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    localVersion = 0;
                    serverVersion = 0;
                }
            }
            if (localVersion == 0)
                localVersion = 1;
            if (serverVersion == 0)
                serverVersion = 1;
        }

        /// <summary>
        /// Writes the same layout that load() reads, storing a null URL as an empty string.
        /// </summary>
        private void save()
        {
            using (System.IO.Stream stream = UnityCommon.VFS.OpenFile("cache:dlcinfo", System.IO.FileMode.Create))
            {
                using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
                {
                    writer.Write(localVersion);
                    writer.Write(serverVersion);
                    if (currentDLCURL != null)
                        writer.Write(currentDLCURL);
                    else
                        writer.Write(string.Empty);
                }
            }
        }

        /// <summary>
        /// Resets errors, restores the saved versions and waits for Unity's cache. It then reads
        /// the install manifest from the bundle named "Local" and takes localVersion from the
        /// lookup data in the install copy of the master bundle. If the master bundle fails to
        /// load, localVersion keeps its saved value. Both versions are saved at the end.
        /// </summary>
        public IEnumerator Startup()
        {
            setError(DLCError.None);
            load();

            while (!Caching.ready)
                yield return null;

            //first get the local manifest out!
            var coroutine = StartCoroutine(bundleCoroutine("Local", false, true, 0, (WWW www) =>
            {
                // Unload(false) frees the bundle but keeps the manifest object loaded from it.
                localManifest = www.assetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest)) as AssetBundleManifest;
                www.assetBundle.Unload(false);
            }));
            coroutines.Add(coroutine);
            yield return coroutine;
            coroutines.Remove(coroutine);

            AssetBundle masterBundle = null;
            coroutine = StartCoroutine(bundleCoroutine(MASTER_BUNDLE, false, true, 0, (WWW www) =>
            {
                masterBundle = www.assetBundle;
            }));
            coroutines.Add(coroutine);
            yield return coroutine;
            coroutines.Remove(coroutine);

            if (masterBundle != null)
            {
                AssetBundleRequest areq = masterBundle.LoadAssetAsync(GLOBAL_LOOKUP_DATA_ASSET, typeof(GlobalLookupData));
                yield return areq;
                localVersion = (int)((GlobalLookupData)areq.asset).version;
                // Unload(true) also destroys the lookup data loaded here, so only the version
                // number is kept.
                masterBundle.Unload(true);
            }
            save();
        }

        /// <summary>
        /// Brings the content to the server's revision: the server manifest (the bundle named after
        /// the platform), the lookup and bundle data of the master bundle, then the bundles not yet
        /// cached, the preloaded ones first and the rest when loadRemaining is set. Startup must
        /// have run. A failure leaves its error set and stops the update.
        /// </summary>
        public IEnumerator UpdateDLC(int revision, string url, bool loadRemaining)
        {
            failure = DLCError.None;
            // Compared before serverVersion is overwritten. Example: a saved 5 and a revision of 6
            // give true, which OnDLCEnded reports.
            bool dlcIsNew = revision != serverVersion;
            currentDLCURL = url;
            serverVersion = revision;

            AssetBundleManifest manifest = null;
            // useCache is false, so the revision changes the request only when it is 0, which
            // switches the URL to the install path.
            var coroutine = StartCoroutine(bundleCoroutine(platform, false, false, revision, (WWW www) =>
            {
                manifest = www.assetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest)) as AssetBundleManifest;
                www.assetBundle.Unload(false);
            }));
            coroutines.Add(coroutine);
            yield return coroutine;
            coroutines.Remove(coroutine);
            if (manifest == null)
            {
                setError(DLCError.RemoteManifest);
                yield break;
            }
            // Set only on success, so a failed fetch keeps any manifest from an earlier run.
            serverManifest = manifest;

            IEnumerator loading = LoadBundleAsync(MASTER_BUNDLE, false);
            while (loading.MoveNext())
                yield return loading.Current;
            if (failure != DLCError.None)
                yield break;
            AssetBundle masterBundle = this[MASTER_BUNDLE].getBundle();
            globalData = masterBundle.LoadAsset<GlobalLookupData>(GLOBAL_LOOKUP_DATA_ASSET);
            globalBundleData = masterBundle.LoadAsset<GlobalBundleData>(GLOBAL_BUNDLE_DATA_ASSET);
            // From here on, object requests can resolve their guids.
            buildGuidCache();

            List<string> initial, remaining;
            GetBundleCollections(globalData, serverManifest, out initial, out remaining);
            // The remaining bundles are loaded after the preload ones.
            if (loadRemaining)
                initial.AddRange(remaining);
            for (int i = 0; i < initial.Count; i++)
            {
                loading = LoadBundleAsync(initial[i], true);
                while (loading.MoveNext())
                    yield return loading.Current;
                if (failure != DLCError.None)
                    yield break;
                DoStatusUpdate("DLC_PREPARING_CONTENT", i + 1, initial.Count);
            }

            // Errors are cleared only after every listed bundle has loaded. The new revision and
            // URL are then saved before OnDLCEnded fires.
            setError(DLCError.None);
            save();
            if (OnDLCEnded != null)
                OnDLCEnded(dlcIsNew, serverVersion);
        }

        public static event OnDLCEndedDelegate OnDLCEnded;
        public delegate void OnDLCEndedDelegate(bool dlcIsNew, int version);
    }

    /// <summary>
    /// Starts a load in its constructor with no callback, keeps a coroutine waiting while the
    /// request runs, and exposes the loaded object afterwards.
    /// </summary>
    public class WaitForObjLoadRequest<T> : CustomYieldInstruction where T : UnityEngine.Object
    {
        private GlobalLookupManager.ObjLoadRequest<T> request;

        public WaitForObjLoadRequest(ObjectRef<T> request)
        {
            this.request = SingletonBehaviour<GlobalLookupManager>.Instance.LoadObjectAsync<T>(request);
            this.request.ManagedWait(null, null);
        }

        public T Result { get { return request.ResultObject; } }
        /// <summary>
        /// Turns false when WaitForLoaded clears its handle. If the guid is unknown, that happens
        /// one frame later, and Result is then null.
        /// </summary>
        public override bool keepWaiting { get { return request.running; } }
    }
}
