// JOBS 37: shared resources and singletons.
using System.Collections.Generic;
using System.IO;
using UnityCommon.Singleton;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    /// <summary>
    /// Tests shared helpers: the reference-counted ResourceManager, DescriptionPair equality, scene
    /// singletons, plain singletons, BetterList and list extensions, the handler list, and
    /// AssetBundleLoader. CountedFile counts creations in a static field and releases per instance,
    /// so its counts show when the manager makes or frees a file. The singleton tests depend on
    /// order: create or fetch, then kill, then fetch again. The loader test serves a folder with
    /// ServerProcess and runs the load as a coroutine on an empty MonoBehaviour.
    /// </summary>
    public class HelperTests
    {
        public class CountedFile : IResourceFile
        {
            /// <summary>
            /// Created is static and counts Initialize calls for all instances, so the asserted
            /// totals 1 and 2 hold only if nothing else creates CountedFile.
            /// </summary>
            public static int Created;
            public string Name { get; set; }
            /// <summary>
            /// The stream holds the file's name as UTF-8 bytes.
            /// </summary>
            public Stream GetStream() { return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Name)); }
            public int Released;
            public void Release() { Released++; }
            public void Initialize(string name) { Name = name; Created++; }
        }

        [Fact]
        public void ResourceManagerSharesUntilLastRelease()
        {
            var manager = ResourceManager<CountedFile>.Ref();
            var first = manager.Get("a");
            var second = manager.Get("a");
            Assert.Same(first, second);
            Assert.Equal(1, CountedFile.Created);

            // Trace of the count: Get, Get makes 2; this Release makes 1; Get makes 2; Release
            // makes 1 with Released still 0; the final Release makes 0 and calls Release once.
            manager.Release(first);
            Assert.Same(first, manager.Get("a"));
            manager.Release(first);
            Assert.Equal(0, first.Released);
            manager.Release(second);
            Assert.Equal(1, first.Released);

            // Once every reference is released, the same key builds a new instance, which brings
            // Created to 2.
            Assert.NotSame(first, manager.Get("a"));
            Assert.Equal(2, CountedFile.Created);
        }

        [Fact]
        public void NonePairComparesByValue()
        {
            var none = AdvancedInspector.DescriptionPair.GetDescription(null);
            // The two calls give separate objects, so a true result means == compares values.
            Assert.True(none == AdvancedInspector.DescriptionPair.GetDescription(null));
            Assert.False(none == AdvancedInspector.DescriptionPair.GetDescription(3));
        }

        public class FoundSingleton : SingletonBehaviour<FoundSingleton> { }
        public class CreatedSingleton : SingletonBehaviour<CreatedSingleton> { }

        [Fact]
        public void SingletonIsFoundInSceneOrCreated()
        {
            var existing = new GameObject("placed").AddComponent<FoundSingleton>();
            Assert.Same(existing, FoundSingleton.Instance);
            // The placed object is renamed, using the type's full name.
            Assert.Equal("(singleton) " + typeof(FoundSingleton), existing.name);

            // Exists is false before Instance is read, which shows that reading Exists does not
            // create the object.
            Assert.False(CreatedSingleton.Exists);
            var created = CreatedSingleton.Instance;
            Assert.NotNull(created);
            Assert.Same(created, CreatedSingleton.Instance);
            Assert.True(created.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// The counters record how many times the singleton base calls each hook.
        /// </summary>
        public class Explicit : sys.Singleton<Explicit> { public int inits, kills; public override void InitStatics() { inits++; } public override void KillStatics() { kills++; } }
        public class Lazy : sys.SingletonStatic<Lazy> { public bool ready; public override void InitStatics() { ready = true; } }

        [Fact]
        public void PlainSingletonsCreateAndKill()
        {
            // Ref returns null until CreateSingleton runs.
            Assert.Null(Explicit.Ref());
            Explicit.CreateSingleton();
            var first = Explicit.Ref();
            Explicit.CreateSingleton();
            // A second CreateSingleton neither runs InitStatics again nor replaces the instance.
            // The tuple is evaluated left to right.
            Assert.Equal((1, first), (first.inits, Explicit.Ptr()));
            Explicit.KillSingleton();
            Assert.Equal(1, first.kills);
            // After KillSingleton, Ref is null again.
            Assert.Null(Explicit.Ref());

            // SingletonStatic creates its instance on first Ref and runs InitStatics then.
            var lazy = Lazy.Ref();
            Assert.True(lazy.ready);
            Assert.Same(lazy, Lazy.Ref());
            Lazy.KillSingleton();
            // After a kill, the next Ref builds a new instance.
            Assert.NotSame(lazy, Lazy.Ref());
        }

        [Fact]
        public void ListHelpersKeepOrderAndCounts()
        {
            var list = new BetterList<int>();
            foreach (var n in new[] { 5, 3, 9, 1 })
                list.Add(n);
            // Trace: [5,3,9,1] becomes [5,7,3,9,1], then losing 9 gives [5,7,3,1], then
            // RemoveAt(0) gives [7,3,1].
            list.Insert(1, 7);
            list.Remove(9);
            list.RemoveAt(0);
            Assert.Equal(new[] { 7, 3, 1 }, list);
            list.Sort((x, y) => x.CompareTo(y));
            Assert.Equal(new[] { 1, 3, 7 }, list.ToArray());
            // The tuple is evaluated left to right: 7 sits at index 2, Pop removes and returns the
            // last item, 7, and then 7 is gone, so IndexOf gives -1.
            Assert.Equal((2, 7, -1), (list.IndexOf(7), list.Pop(), list.IndexOf(7)));

            var items = new List<int> { 1, 2, 2 };
            // The adds run before CountItems. 2 is already present, so nothing is added; 3 is
            // added, giving [1,2,2,3], and 2 still counts twice.
            Assert.Equal((false, true, 2), (items.AddUnique(2), items.AddUnique(3), items.CountItems(2)));
            Assert.True(items.ContainsAll(new List<int> { 3, 1 }));
            Assert.False(items.ContainsAll(new List<int> { 4 }));
            // The boxed enumerator is one cursor shared by both calls, so the second search starts
            // after 3, past the 1.
            var cursor = items.GetEnumerator() as IEnumerator<int>;
            Assert.True(cursor.Contains(3, false));
            Assert.False(cursor.Contains(1, false));

            var handlers = new EventHandlerHelper<System.Action>();
            int calls = 0;
            System.Action handler = () => calls++;
            handlers += handler;
            handlers += handler;
            handlers -= handler;
            handlers.ForEach(h => h());
            // The same handler added twice and removed once still runs once, so duplicates are
            // kept and -= removes one copy.
            Assert.Equal(1, calls);
        }

        /// <summary>
        /// This empty component exists only to host StartCoroutine.
        /// </summary>
        class Runner : MonoBehaviour { }

        [Fact]
        public void BundleLoaderFetchesAssetFromServer()
        {
            var content = Path.Combine(Engine.Root, "loader-content");
            Directory.CreateDirectory(Path.Combine(content, "greetings"));
            File.WriteAllText(Path.Combine(content, "greetings", "hello.txt"), "hello from the bundle");
            using (var server = new ServerProcess("--content", content))
            {
                var loader = new AssetBundleLoader();
                var runner = new GameObject("loader").AddComponent<Runner>();
                // The URL ends with a slash, so appending the folder name gives its path. The test
                // waits on loader.Obj rather than on the coroutine.
                var done = runner.StartCoroutine(loader.LoadBundle<TextAsset>(server.Url + "greetings", 1, "hello", null));
                Engine.RunUntil(() => loader.Obj != null);
                // The asset named hello is served from hello.txt inside the greetings folder.
                Assert.Equal("hello from the bundle", ((TextAsset)loader.Obj).text);
                Object.DestroyImmediate(runner.gameObject);
            }
        }
    }
}
