// JOBS 1-4 and 18 the way a user meets them: the player run on one phone, once or twice.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// These tests run the player as separate dotnet processes and drive them through standard
    /// input. They do not use the shared App fixture.
    /// </summary>
    public class StartTests
    {
        /// <summary>The player as a process, fed commands and read as it prints.</summary>
        sealed class Player : IDisposable
        {
            readonly Process process;
            /// <summary>
            /// The output-received handler runs on another thread, so every read of this buffer and
            /// every write to it takes the lock.
            /// </summary>
            readonly StringBuilder output = new StringBuilder();

            /// <summary>
            /// The data folder is named after the phone under Engine.Root. Starting two players
            /// with the same phone therefore reuses the saved state of the first, which the consent
            /// test relies on.
            /// </summary>
            public Player(string phone, params string[] options)
            {
                var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
                info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
                info.ArgumentList.Add("--data");
                info.ArgumentList.Add(Path.Combine(Engine.Root, phone));
                foreach (var option in options)
                    info.ArgumentList.Add(option);
                process = Process.Start(info);
                // Each printed line is appended with a newline. A null line at the end of the
                // stream adds only a newline.
                process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                // Asynchronous reading starts after the handler is attached, so no line arrives
                // before something is listening.
                process.BeginOutputReadLine();
            }

            public string Output { get { lock (output) return output.ToString(); } }

            /// <summary>
            /// Commands are separated by newlines. Flushing hands them to the player right away
            /// instead of leaving them in the writer's buffer.
            /// </summary>
            public void Send(string commands) { process.StandardInput.Write(commands); process.StandardInput.Flush(); }

            /// <summary>Waits until the player prints text, asking for the screen again each second.</summary>
            public void WaitFor(string text)
            {
                // The wait polls every 50 ms, and every 20th pass (about once a second) sends
                // "screen" so the player prints its screen again. The test fails once 60 seconds
                // have passed without the text.
                var end = DateTime.UtcNow.AddSeconds(60);
                for (int i = 1; !Output.Contains(text); i++)
                {
                    Assert.True(DateTime.UtcNow < end, "the player never printed " + text);
                    Thread.Sleep(50);
                    if (i % 20 == 0)
                        Send("screen\n");
                }
            }

            public void Dispose()
            {
                // Closing standard input ends the command stream. The player must then exit within
                // 60 seconds, or the test fails.
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(60000));
                process.Dispose();
            }
        }

        [Fact]
        public void ConsentIsAskedOnceAndTheLastGameReopens()
        {
            using (var first = new Player("phone"))
            {
                // The first screen is printed before consent, so the consent message must appear
                // in the output. After Agree and 150 frames, the first game's list is expected.
                first.Send("frames 30\nscreen\ncall (singleton) UIController/gdprMenu Agree\nframes 150\nscreen\n");
                first.WaitFor("monsterName: Pebblet");
                Assert.Contains("gdprMenu/message: ", first.Output);
                // The run switches to the other game before quitting, so the second run is
                // expected to reopen that game (Bloomba) instead of Pebblet.
                first.Send("call (singleton) UIController/navigator SwitchGame\nframes 10\nquit\n");
            }
            // Start-up kept the DLC revision and URL and copied the databases to persistent data.
            string persistent = Path.Combine(Engine.Root, "phone", "persistent");
            foreach (var db in new[] { "msm.sqlite3", "msm2.sqlite3", "guide.sqlite3" })
                Assert.True(File.Exists(Path.Combine(persistent, db)));
            Assert.Matches("\"lastDlcRevision\":2,\"lastDlcUrl\":\"http://127.0.0.1:\\d+/\"", File.ReadAllText(Path.Combine(persistent, "PlayerPrefs.json")));
            using (var second = new Player("phone"))
            {
                second.Send("frames 150\nscreen\n");
                second.WaitFor("monsterName: Bloomba");
                second.Send("quit\n");
                // The second run must skip the consent screen, since agreement was saved, and must
                // not show the first game's list.
                Assert.DoesNotContain("gdprMenu/message: ", second.Output);
                Assert.DoesNotContain("monsterName: Pebblet", second.Output);
            }
        }

        [Fact]
        public void TitleScreenLinksOpenTheirPages()
        {
            using (var player = new Player("links"))
            {
                player.Send("frames 5\ncall (singleton) UIController/titleScreen ShowPrivacyPolicy\ncall (singleton) UIController/titleScreen ShowTermsOfService\nquit\n");
                // The terms link is requested last, so once it is printed the privacy link is
                // expected to be in the output already.
                player.WaitFor("[open url] https://guide.example/terms");
                Assert.Contains("[open url] https://guide.example/privacy", player.Output);
            }
        }

        [Fact]
        public void PlayerTapsIndexedRowsTogglesAndTheNativeAdRow()
        {
            // Each tap command addresses an object by its path under the monster list, with [n]
            // choosing among rows of the same name.
            const string list = "call (singleton) UIController/contentRoot/MonsterListMenu(Clone)/";
            // The extra option points the player at a native-ads file, which is expected to add a
            // row titled "Try a puzzle" to the list.
            using (var player = new Player("taps", "--native-ads", Path.Combine(AppScene.Repo, "stubs", "Player", "native-ads.json")))
            {
                player.Send("frames 5\ncall (singleton) UIController/gdprMenu Agree\nframes 150\nscreen\n");
                player.WaitFor("monsterListAdsPrefab(Clone)/title: Try a puzzle");
                // The script does these steps in order: tap the ad row, favourite row 3, open the
                // filter, turn favourite-only on and print the screen, turn it off, search "bram"
                // and clear the search, then tap row 2 and print the screen.
                player.Send(list + "content/monsterListAdsPrefab(Clone) onClick\n" +
                    list + "content/monsterListItemPrefab(Clone)[3]/favouriteToggle onFavourite\n" +
                    "call (singleton) UIController/navigator OnFilter\n" + list + "filterPopup OnFavouriteOnly True\nscreen\n" +
                    list + "filterPopup OnFavouriteOnly False\n" + list + "filterPopup/searchBar OnValueChanged bram\n" +
                    list + "filterPopup/searchBar OnValueChanged \"\"\n" + list + "content/monsterListItemPrefab(Clone)[2] onClick\nscreen\n");
                player.WaitFor("monsterInfoPanelPrefab(Clone)/monsterName: Pebblet");
                player.Send("quit\n");
                Assert.Contains("[open url] https://ads.example/1", player.Output);
                // Hummet is expected among the list rows printed along the way.
                Assert.Contains("content/monsterListItemPrefab(Clone)/monsterName: Hummet", player.Output);
            }
        }

        [Fact]
        public void FailedLookupShowsRetryAndStartUpGoesOn()
        {
            int port;
            // A server is started only to obtain a port and is disposed at once, so the lookup
            // host given to the player is expected to have nothing listening.
            using (var probe = new ServerProcess())
                port = probe.Port;
            using (var player = new Player("offline", "--lookup-host", "http://127.0.0.1:" + port))
            {
                player.Send("frames 5\ncall (singleton) UIController/gdprMenu Agree\nframes 60\nscreen\n");
                player.WaitFor("errorPopup/message: Could not reach the content server.");
                // A content server is then started on that same port, and Retry is expected to let
                // start-up reach the monster list.
                using (new ServerProcess(port, "--content", Path.Combine(Engine.AppAssets, "DLC"), "--dlc-version", "2"))
                {
                    player.Send("call (singleton) UIController/errorPopup OnRetry\nframes 150\nscreen\n");
                    player.WaitFor("monsterName: Pebblet");
                    player.Send("quit\n");
                }
            }
        }

        [Fact]
        public void FailedDownloadShowsRetryAndStartUpGoesOn()
        {
            int contentPort;
            using (var probe = new ServerProcess())
                contentPort = probe.Port;
            // The lookup server answers with a content URL on the probed port, where nothing runs
            // at first, so the download is expected to fail.
            using (var lookup = new ServerProcess("--dlc-url", "http://127.0.0.1:" + contentPort + "/", "--dlc-version", "2"))
            using (var player = new Player("no-content", "--lookup-host", "http://127.0.0.1:" + lookup.Port))
            {
                player.Send("frames 5\ncall (singleton) UIController/gdprMenu Agree\nframes 60\nscreen\n");
                player.WaitFor("errorPopup/message: Could not download the latest content.");
                // Starting the content server on the probed port before Retry lets the download
                // succeed.
                using (new ServerProcess(contentPort, "--content", Path.Combine(Engine.AppAssets, "DLC"), "--dlc-version", "2"))
                {
                    player.Send("call (singleton) UIController/errorPopup OnRetry\nframes 150\nscreen\n");
                    player.WaitFor("monsterName: Pebblet");
                    player.Send("quit\n");
                }
            }
        }
    }
}
