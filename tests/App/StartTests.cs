// JOBS 1, 2 and 18 the way a user meets them: the player run twice on one phone.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests.App
{
    public class StartTests
    {
        static string RunPlayer(string dataDir, string commands)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--data", dataDir })
                info.ArgumentList.Add(arg);
            using (var player = Process.Start(info))
            {
                player.StandardInput.Write(commands);
                player.StandardInput.Close();
                string output = player.StandardOutput.ReadToEnd();
                Assert.True(player.WaitForExit(120000));
                return output;
            }
        }

        [Fact]
        public void ConsentIsAskedOnceAndTheLastGameReopens()
        {
            var phone = Path.Combine(Engine.Root, "phone");
            string first = RunPlayer(phone,
                "frames 30\nscreen\ncall (singleton) UIController/gdprMenu Agree\nframes 300\nscreen\n" +
                "call (singleton) UIController/navigator SwitchGame\nframes 30\nquit\n");
            Assert.Contains("gdprMenu/message: ", first);
            Assert.Contains("MonsterListMenu(Clone)/content/monsterListItemPrefab(Clone)/monsterName: Pebblet", first);

            string second = RunPlayer(phone, "frames 300\nscreen\nquit\n");
            Assert.DoesNotContain("gdprMenu/message: ", second);
            Assert.Contains("monsterName: Bloomba", second);
            Assert.DoesNotContain("monsterName: Pebblet", second);
        }
    }
}
