// JOBS 30, 31: the word filter, the encrypted LZ4 round trip, the deep object compare.
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityCommon;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    /// <summary>
    /// Drives the word filter, the LZ4-then-AES round trip and DeepObjectCompare's compare and
    /// randomize through small in-memory inputs.
    /// </summary>
    public class SecurityTests
    {
        [Fact]
        public void WordListFromTextAssetMarksBadStrings()
        {
            var filter = new GameObject("filter").AddComponent<WordFilter>();
            // The text holds one pattern per line with a blank line between. Bracket groups such
            // as [e3] must act as character sets, and matching must ignore case, since "HECK" has
            // to match h[e3]ck.
            filter.wordsFile = new TextAsset("dar[nk]\n\nh[e3]ck\n");
            // The assertions below rely on this one frame having let the component load wordsFile
            // and set WordFilter.Instance.
            PlayerLoop.Frame();

            Assert.Same(filter, WordFilter.Instance);
            Assert.True(filter.IsBadString("oh HECK no"));
            Assert.True(filter.IsBadString("too dark"));
            Assert.False(filter.IsBadString("a fine name"));
        }

        [Fact]
        public void EncryptedLz4RoundTrips()
        {
            // 40 repeats of the 17-character phrase give 680 very repetitive bytes, so the
            // compressed and encrypted result must still come out shorter.
            var plain = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("saved game state ", 40)));
            var sealedBytes = AESEncrypter.Lz4Encrypt(plain, "password", "profiles");

            Assert.True(sealedBytes.Length < plain.Length);
            // Lz4Decrypt takes the original length, 680 here, as its first argument.
            Assert.Equal(plain, AESEncrypter.Lz4Decrypt(plain.Length, sealedBytes, "password", "profiles"));
            // ThrowsAny also accepts exception types derived from CryptographicException, so any
            // such failure from the wrong password passes.
            Assert.ThrowsAny<CryptographicException>(() => AESEncrypter.Lz4Decrypt(plain.Length, sealedBytes, "other", "profiles"));
        }

        public class Part
        {
            public int level;
            public string name;
        }

        /// <summary>
        /// Sample mixes value, nullable, list, array, interface and self-typed fields, so compare
        /// and randomize each meet every kind of field.
        /// </summary>
        public class Sample
        {
            public int level;
            public float rate;
            public string name;
            public List<int> ids = new List<int>();
            public Part child;
            public int? bonus;
            public int[] codes;
            public IList<int> more;
            public Sample next;
        }

        [Fact]
        public void CompareFindsChangedFieldAndRandomizeChangesFields()
        {
            var compare = new DeepObjectCompare();
            var a = new Sample { level = 3, name = "x", child = new Part { name = "y" } };
            var b = new Sample { level = 3, name = "x", child = new Part { name = "y" } };
            using (var log = new Engine.LogRecorder())
            {
                // The equal pair logs nothing. Only the later compare, after the nested
                // child.level change, gives the single warning, so the difference is found one
                // level down.
                compare.compare("same", a, b);
                b.child.level = 4;
                compare.compare("changed", a, b);
                Assert.Equal(new[] { "Warning: changed: 1 difference(s)" }, log.Messages);
            }

            var r = new Sample();
            compare.randomize(r);
            Assert.NotEqual(0, r.level);
            Assert.NotNull(r.name);
            Assert.NotNull(r.child.name);
            // After randomize, the array is empty rather than null, while the IList<int> field and
            // the self-typed next stay null.
            Assert.Equal((0, null, null), (r.codes.Length, r.more, r.next));
        }
    }
}
