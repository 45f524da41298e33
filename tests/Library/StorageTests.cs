// JOBS 24: the virtual file system over the save folders.
using System.IO;
using System.Text;
using UnityCommon;
using Xunit;

namespace Tests.Library
{
    public class StorageTests
    {
        [Fact]
        public void SavedStringComesBackFromSmplFile()
        {
            VFS.SaveStringToFile("save", "profiles", "state.dat", "héllo world");

            Assert.True(VFS.Exists("save:profiles/state.dat"));
            Assert.Equal("héllo world", VFS.LoadStringFromFile("save", "profiles", "state.dat"));
            using (var stream = VFS.OpenFile("save:profiles/state.dat"))
            {
                var header = new byte[4];
                stream.Read(header, 0, 4);
                Assert.Equal("SMPL", Encoding.ASCII.GetString(header));
            }
            Assert.Contains(VFS.find("save", "profiles", "*.dat", false), f => f.EndsWith("state.dat"));

            VFS.DeleteFile("save:profiles/state.dat");
            Assert.False(VFS.Exists("save:profiles/state.dat"));
            Assert.Null(VFS.LoadStringFromFile("save", "profiles", "state.dat"));
        }

        [Fact]
        public void RawFileLoadsUnchanged()
        {
            var dir = Path.Combine(UnityEngine.Application.persistentDataPath, "files", "raw");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "plain.bin"), new byte[] { 1, 2, 3 });

            Assert.Equal(new byte[] { 1, 2, 3 }, VFS.LoadBytesFromFile("save", "raw", "plain.bin"));
        }
    }
}
