// JOBS 24: the virtual file system over the save folders.
using System.IO;
using System.Security.Cryptography;
using System.Text;
using sys.res;
using UnityCommon;
using Xunit;

namespace Tests.Library
{
    /// <summary>
    /// Covers VFS saving, loading, finding and deleting, plus driver order, bundle assets and
    /// ByteStream reads from a stream that cannot seek.
    /// </summary>
    public class StorageTests
    {
        [Fact]
        public void SavedStringComesBackFromSmplFile()
        {
            // The file is saved by area, folder and name, then reached through the
            // "save:profiles/state.dat" path form, so both styles must name the same file. The é
            // checks that non-ASCII text survives.
            VFS.SaveStringToFile("save", "profiles", "state.dat", "héllo world");

            Assert.True(VFS.Exists("save:profiles/state.dat"));
            Assert.Equal("héllo world", VFS.LoadStringFromFile("save", "profiles", "state.dat"));
            using (var stream = VFS.OpenFile("save:profiles/state.dat"))
            {
                var header = new byte[4];
                // Saved files begin with a four-byte ASCII "SMPL" header, so the bytes on disk are
                // not the plain text.
                stream.Read(header, 0, 4);
                Assert.Equal("SMPL", Encoding.ASCII.GetString(header));
            }
            // The match is checked by suffix, because the names find returns may carry a leading
            // path.
            Assert.Contains(VFS.find("save", "profiles", "*.dat", false), f => f.EndsWith("state.dat"));

            VFS.DeleteFile("save:profiles/state.dat");
            Assert.False(VFS.Exists("save:profiles/state.dat"));
            // Once deleted, the load gives null rather than throwing.
            Assert.Null(VFS.LoadStringFromFile("save", "profiles", "state.dat"));
        }

        [Fact]
        public void RawFileLoadsUnchanged()
        {
            // The bytes are written straight to disk under persistentDataPath/files/raw with no
            // header. Loading them through area "save" and folder "raw" must return them as they
            // are.
            var dir = Path.Combine(UnityEngine.Application.persistentDataPath, "files", "raw");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "plain.bin"), new byte[] { 1, 2, 3 });

            Assert.Equal(new byte[] { 1, 2, 3 }, VFS.LoadBytesFromFile("save", "raw", "plain.bin"));
        }

        /// <summary>
        /// Routes OpenOrCreate straight to a file under Root and leaves every other mode to the
        /// base driver.
        /// </summary>
        class OpenOrCreateDriver : RawFileSystemDriver
        {
            public OpenOrCreateDriver(string root) : base(root) { }
            public override Stream openFile(string file, FileMode mode) { return mode == FileMode.OpenOrCreate ? File.Open(Root + file, mode) : base.openFile(file, mode); }
        }

        [Fact]
        public void OpenOrCreateMakesFileInNewestDriver()
        {
            string older = Path.Combine(Engine.Root, "fs-old"), newer = Path.Combine(Engine.Root, "fs-new");
            Directory.CreateDirectory(older);
            Directory.CreateDirectory(newer);
            var fs = new FileSystem();
            fs.addDriver(new OpenOrCreateDriver(older));
            // Drivers are added older first. When neither folder holds the file, OpenOrCreate must
            // create it through the last driver added.
            fs.addDriver(new OpenOrCreateDriver(newer));
            using (var stream = fs.openFile("made.txt", FileMode.OpenOrCreate))
                stream.WriteByte(1);
            Assert.True(File.Exists(Path.Combine(newer, "made.txt")));
        }

        [Fact]
        public void BundleDriverServesBundleAssets()
        {
            var bundle = Path.Combine(Engine.Root, "driver-bundle");
            Directory.CreateDirectory(bundle);
            File.WriteAllText(Path.Combine(bundle, "note.txt"), "from the bundle");
            var driver = new AssetBundleSystemDriver(bundle);
            // openAsset takes the name without its extension, so "note" finds note.txt in the
            // bundle folder.
            Assert.Equal("from the bundle", driver.openAsset<UnityEngine.TextAsset>("note").text);
        }

        [Fact]
        public void ByteStreamReadsAfterOffsetFromUnseekableStream()
        {
            // An int, a string "hi" (its length counts the end byte) padded to 4, two bytes; base64-decoded, so not seekable.
            var base64 = System.Convert.ToBase64String(new byte[] { 5, 0, 0, 0, 3, 0, 0, 0, (byte)'h', (byte)'i', 0, 0, 8, 9 });
            // The CryptoStream with FromBase64Transform decodes as it reads and cannot seek, so
            // ByteStream may only move forward.
            var stream = new ByteStream(new CryptoStream(new MemoryStream(Encoding.ASCII.GetBytes(base64)), new FromBase64Transform(), CryptoStreamMode.Read));
            var tail = new byte[2];
            // Tuple elements are evaluated left to right. readInt reads 5. readString reads length
            // 3, then "hi" and its end byte, then one pad byte to reach 4. read then returns 2 for
            // the final bytes 8 and 9.
            Assert.Equal((5, "hi", 2), (stream.readInt(), stream.readString(), stream.read(ref tail, 2)));
            Assert.Equal(new byte[] { 8, 9 }, tail);
        }
    }
}
