// JOBS 27, 28, 29, 32: leaderboard, support tickets and plugin web requests through the stand-in
// server; device and client version answers through the Android stand-ins.
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityCommon;
using UnityCommon.DynamoLeaderboard;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    public class ServicesTests
    {
        /// <summary>
        /// A single shared HttpClient reads back what the server stored, for every test in the
        /// class.
        /// </summary>
        static readonly HttpClient http = new HttpClient();

        [Fact]
        public void LeaderboardRanksPostedScores()
        {
            using (var server = new ServerProcess())
            {
                // Url ends with a slash, which is trimmed before the value is used as the host.
                DynamoLeaderboard.DevelopmentHost = server.Url.TrimEnd('/');
                DynamoLeaderboard.Init(DynamoLeaderboard.Environment.Development);
                var info = new Dictionary<string, string>();
                DynamoLeaderboard.ResponseList replies = null;
                long code = -1;
                // Three requests are chained and go out in one send. The callback gets the HTTP
                // code and one reply per request in queue order, so index 0 is Ann's post and
                // index 2 is the top-5 query.
                DynamoLeaderboard.Instance.postScore(info, "scores", "weekly", "Ann", "u1", 10)
                    .postScore(info, "scores", "weekly", "Bob", "u2", 30)
                    .requestTop(info, "scores", "weekly", "Ann", "u1", 5)
                    .send(null, (c, r) => { code = c; replies = r; });
                // Frames run until the callback sets replies. code starts at -1 so that a callback
                // that never ran cannot pass as 200.
                Engine.RunUntil(() => replies != null);

                Assert.Equal(200, code);
                Assert.True(((DynamoLeaderboard.ResponsePost)replies[0]).result);
                var board = ((DynamoLeaderboard.ResponseTop)replies[2]).leaderboard;
                // Bob's 30 ranks above Ann's 10. Rank counts from 1, so u1, the player who asked,
                // is second with 10.
                Assert.Equal(new[] { "u2:30", "u1:10" }, board.entries.ConvertAll(e => e.userId + ":" + e.score));
                Assert.Equal(2, board.playerRank);
                Assert.Equal(10, board.playerScore);
            }
        }

        [Fact]
        public async Task SupportTicketArrivesWithItsFile()
        {
            using (var server = new ServerProcess())
            {
                CSRSupport.Host = server.Url.TrimEnd('/');
                VFS.SaveStringToFile("save", "logs", "log.txt", "line one");
                string body = null;
                int code = 0;
                // The handler is set before sending, because the reply arrives on a later frame
                // through this delegate.
                CSRSupport.OnCSRResponse = (c, b) => { code = c; body = b; };
                // The last argument lists attachments as pairs of VFS area and path. Here it
                // points at the log saved just above under save:logs.
                CSRSupport.SendCSRData("game", "Ann", "bug", "Ann A", "3", "guest", "ann@mail.example", "Help", "It broke",
                    "1.0", Device.getDeviceModel(), Device.getDeviceOS(), "42",
                    new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("save", "logs/log.txt") });
                Engine.RunPacedUntil(() => body != null);

                Assert.Equal(200, code);
                // The reply's ticket_id builds the URL used to read the stored ticket back from
                // the server.
                string ticketUrl = server.Url + "tickets/" + (int)JsonNode.Parse(body)["ticket_id"];
                var stored = JsonNode.Parse(await http.GetStringAsync(ticketUrl));
                Assert.Equal("application/json;charset=UTF-8", (string)stored["contentType"]);
                Assert.Equal("It broke", (string)stored["ticket"]["message"]);
                Assert.Equal("logs/log.txt", (string)stored["attachments"][0]["path"]);
                // The stored file name comes from the ticket record, and its contents must equal
                // the text saved earlier.
                Assert.Equal("line one", await http.GetStringAsync(ticketUrl + "/files/" + stored["attachments"][0]["file"]));
            }
        }

        [Fact]
        public void PluginWebRequestGetsStatusAndBody()
        {
            using (var server = new ServerProcess())
            {
                var request = new SOLVEDEXWebRequest("GET", server.Url + "DlcLookup?game_id=1&platform=android&client_version=1.0");
                request.Send();
                Engine.RunPacedUntil(() => request.isDone);

                Assert.Equal(200, request.response.status);
                Assert.Contains("newest_dlc", System.Text.Encoding.UTF8.GetString(request.response.Bytes));
                Assert.StartsWith("application/json", request.response.headers.Get("Content-Type"));

                // The controller frees finished native requests once they are 300 s old.
                var step = PlayerLoop.FrameStep;
                // At 100 s per frame, ten frames advance 1000 s, well past the 300 s limit. The
                // old step is restored so later tests keep their normal timing.
                PlayerLoop.FrameStep = 100f;
                for (int i = 0; i < 10; i++)
                    PlayerLoop.Frame();
                PlayerLoop.FrameStep = step;
                // A status of 0 is taken here to mean the native side no longer holds the request.
                Assert.Equal(0, SOLVEDEXWeb.getRequestStatus(request.requestId));
            }
        }

        [Fact]
        public void PluginWebRequestTimesOut()
        {
            // A listener that takes the connection and never answers.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the OS pick a free port. Connections complete in the listener's backlog,
            // but Accept is never called, so no HTTP reply ever comes.
            listener.Start();
            using (var log = new Engine.LogRecorder())
            {
                // A timeout of 1 makes the request give up on the silent port instead of waiting.
                var request = new SOLVEDEXWebRequest("GET", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/") { timeout = 1 };
                request.Send();
                Engine.RunUntil(() => request.isDone);
                // One extra frame after isDone gives any follow-up logging a chance to run, so a
                // logged "Exception" line would be caught below.
                PlayerLoop.Frame();

                Assert.IsType<System.TimeoutException>(request.exception);
                Assert.DoesNotContain(log.Messages, m => m.StartsWith("Exception"));
            }
            listener.Stop();
        }

        [Fact]
        public void DeviceAndClientVersionAnswer()
        {
            // Each answer is compared with the Android-side value it should be read from.
            Assert.Equal(Application.version, ClientVersion.GetClientVersionString());
            Assert.Equal(android.app.Activity.VersionCode.ToString(), ClientVersion.GetClientBuild());
            Assert.Equal("android", Device.getDeviceType());
            Assert.Equal(com.rentalia.deviceinfo.DeviceInfo.Model, Device.getDeviceModel());
            Assert.Equal(com.rentalia.deviceinfo.DeviceInfo.Release, Device.getDeviceOS());
            // The auth id is expected to be the Android device id itself.
            Assert.Equal(Device.getAndroidDeviceId(), Device.getAuthDeviceId());
            Assert.Contains(Device.getDeviceModel(), Device.GetDetailedDeviceInfo());
            Assert.NotEmpty(Device.getDeviceAdId());
        }
    }
}
