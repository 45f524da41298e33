// Test helper: starts the stand-in server (stubs/Server) on a free loopback port and stops it by
// closing its standard input.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Tests
{
    /// <summary>
    /// Runs Server.dll as a child dotnet process on a loopback port. The constructor blocks until
    /// the child prints its ready line, and Dispose closes the child's input, then waits for it to
    /// exit.
    /// </summary>
    public sealed class ServerProcess : IDisposable
    {
        readonly Process process;
        public readonly int Port;
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>
        /// Passing port 0 lets the constructor pick a free port.
        /// </summary>
        public ServerProcess(params string[] options) : this(0, options) { }

        /// <summary>On the given port, or a free one for 0.</summary>
        public ServerProcess(int port, params string[] options)
        {
            // Binding the listener for a moment reveals the port number, then releases the port so
            // the child can bind it.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Server.dll"));
            info.ArgumentList.Add("--port");
            info.ArgumentList.Add(Port.ToString());
            foreach (var option in options)
                info.ArgumentList.Add(option);
            // Standard output is redirected so readiness can be read from the child's output.
            process = Process.Start(info);
            var ready = Task.Run(() =>
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                    if (line.StartsWith("listening on"))
                        return true;
                return false;
            });
            // Waits up to 30 s. Throws both on timeout and when the output ends without a
            // "listening on" line.
            if (!ready.Wait(TimeSpan.FromSeconds(30)) || !ready.Result)
                throw new InvalidOperationException("the stand-in server did not start");
            // Keeps reading the rest of the output in the background so the child never blocks on
            // a full pipe.
            Task.Run(() => process.StandardOutput.ReadToEnd());
        }

        public void Dispose()
        {
            // Closing standard input tells the child to stop. If it has not exited after 10 s, it
            // is killed.
            process.StandardInput.Close();
            if (!process.WaitForExit(10000))
                process.Kill();
            process.Dispose();
        }
    }
}
