// JOBS 37: shared resources and singletons.
using System.IO;
using UnityCommon.Singleton;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    public class HelperTests
    {
        public class CountedFile : IResourceFile
        {
            public static int Created;
            public string Name { get; set; }
            public Stream GetStream() { return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Name)); }
            public void Release() { ResourceManager<CountedFile>.Ref().Release(this); }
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

            first.Release();
            Assert.Same(first, manager.Get("a"));
            first.Release();
            second.Release();

            Assert.NotSame(first, manager.Get("a"));
            Assert.Equal(2, CountedFile.Created);
        }

        public class FoundSingleton : SingletonBehaviour<FoundSingleton> { }
        public class CreatedSingleton : SingletonBehaviour<CreatedSingleton> { }

        [Fact]
        public void SingletonIsFoundInSceneOrCreated()
        {
            var existing = new GameObject("placed").AddComponent<FoundSingleton>();
            Assert.Same(existing, FoundSingleton.Instance);
            Assert.Equal("(singleton) " + typeof(FoundSingleton), existing.name);

            Assert.False(CreatedSingleton.Exists);
            var created = CreatedSingleton.Instance;
            Assert.NotNull(created);
            Assert.Same(created, CreatedSingleton.Instance);
            Assert.True(created.gameObject.activeInHierarchy);
        }
    }
}
