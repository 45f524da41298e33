// The player: starts the stand-in server (unless a lookup host is given), sets up the phone's paths,
// builds the scene, runs the player loop at a fixed frame step and reads typed commands from
// standard input between frames:
//   screen                            the texts on view, with their object paths
//   call <object path> <method> [args] a tap on a control wired to that handler (a step may
//                                     name the k-th active object of its name: name[k]; "" is an
//                                     empty argument)
//   key escape                        the back key
//   deeplink <url>                    the app is opened with a link
//   frames <n>                        let n frames run before the next command
//   quit
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    static int framesToRun;

    static int Main(string[] args)
    {
        string dataDir = Path.GetFullPath("player-data"), lookupHost = null, dlcVersion = "2";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") dataDir = Path.GetFullPath(args[i + 1]);
            else if (args[i] == "--lookup-host") lookupHost = args[i + 1];
            else if (args[i] == "--dlc-version") dlcVersion = args[i + 1];
            else if (args[i] == "--language") Application.systemLanguage = Enum.Parse<SystemLanguage>(args[i + 1]);
            else if (args[i] == "--native-ads") AdDataRequester.NativePlacementsJson = File.ReadAllText(args[i + 1]);
        }

        Process server = null;
        if (lookupHost == null)
        {
            server = StartServer(dlcVersion, out lookupHost);
            Console.WriteLine("stand-in server at " + lookupHost);
        }
        try
        {
            AppScene.Configure(dataDir, lookupHost);
            AppScene.Build();
            new Thread(ReadCommands) { IsBackground = true }.Start();
            Run();
            PlayerLoop.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }
        finally
        {
            if (server != null)
            {
                server.StandardInput.Close();
                server.WaitForExit(5000);
            }
        }
        return 0;
    }

    static Process StartServer(string dlcVersion, out string host)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Server.dll"), "--port", port.ToString(),
            "--content", Path.Combine(AppScene.AppAssets, "DLC"), "--dlc-version", dlcVersion })
            info.ArgumentList.Add(arg);
        var process = Process.Start(info);
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on"))
        {
        }
        new Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        host = "http://127.0.0.1:" + port;
        return process;
    }

    static void ReadCommands()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
            commands.Add(line);
        commands.Add("quit");
    }

    static void Run()
    {
        while (!Application.QuitRequested)
        {
            if (framesToRun == 0 && commands.TryTake(out string command))
            {
                if (!Execute(command.Trim()))
                    return;
                // What a command sets off shows after the frame that follows it.
                framesToRun = Math.Max(framesToRun, 1);
                continue;
            }
            PlayerLoop.Frame();
            if (framesToRun > 0)
                framesToRun--;
        }
        Console.WriteLine("the app quit");
    }

    static bool Execute(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        Console.WriteLine("> " + command);
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "screen":
                    foreach (var root in PlayerLoop.Roots().Where(g => g.activeInHierarchy))
                        foreach (var text in root.GetComponentsInChildren<Text>())
                            if (!string.IsNullOrEmpty(text.text) && text.GetComponentsInParent<CanvasGroup>().All(g => g.alpha > 0))
                                Console.WriteLine("  " + PathOf(text.transform) + ": " + text.text);
                    break;
                case "frames":
                    framesToRun = int.Parse(words[1]);
                    break;
                case "key":
                    Input.FeedKey(Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "deeplink":
                    ads.UnityAdManager.ReceiveDeeplink(words[1]);
                    PlayerLoop.SendToAll("OnApplicationFocus", true);
                    break;
                case "call":
                    Call(words.Skip(1).ToArray());
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (!(e is OutOfMemoryException))
        {
            Console.WriteLine("command failed: " + (e is TargetInvocationException ? e.InnerException : e));
        }
        return true;
    }

    /// <summary>The path call takes: a name shared by several active siblings gets [k], the k-th of them.</summary>
    static string PathOf(Transform t)
    {
        var same = Siblings(t.parent).Where(c => c.name == t.name).ToList();
        string step = same.Count > 1 ? t.name + "[" + (same.IndexOf(t) + 1) + "]" : t.name;
        return t.parent == null ? step : PathOf(t.parent) + "/" + step;
    }

    /// <summary>The active children of parent, or the active roots for null.</summary>
    static IEnumerable<Transform> Siblings(Transform parent)
    {
        var all = parent == null ? PlayerLoop.Roots().Select(g => g.transform) : parent.Cast<Transform>();
        return all.Where(c => c.gameObject.activeInHierarchy);
    }

    /// <summary>Each step names the first active object of that name, or with [k] the k-th.</summary>
    static Transform Find(string path)
    {
        Transform found = null;
        foreach (var step in path.Split('/'))
        {
            var match = Regex.Match(step, @"^(.*?)(?:\[(\d+)\])?$");
            int index = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) - 1 : 0;
            found = Siblings(found).Where(c => c.name == match.Groups[1].Value).Skip(index).FirstOrDefault();
            if (found == null)
                return null;
        }
        return found;
    }

    /// <summary>
    /// A tap on the object at the path (which may hold spaces, as screen prints it): a toggle flips,
    /// then the named method runs on the first component of the object or of its parents that has it,
    /// as the editor wires a control to a handler. "" is an empty argument.
    /// </summary>
    static void Call(string[] words)
    {
        int split = Enumerable.Range(1, Math.Max(0, words.Length - 1)).FirstOrDefault(k => Find(string.Join(" ", words.Take(k))) != null);
        if (split == 0)
        {
            Console.WriteLine("no active object at " + string.Join(" ", words));
            return;
        }
        var target = Find(string.Join(" ", words.Take(split)));
        string methodName = words[split];
        string[] args = words.Skip(split + 1).Select(a => a == "\"\"" ? "" : a).ToArray();
        for (var holder = target; holder != null; holder = holder.parent)
            foreach (var component in holder.GetComponents<MonoBehaviour>())
            {
                var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                if (method == null)
                    continue;
                var values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                var toggle = target.GetComponent<Toggle>();
                if (toggle != null)
                    toggle.isOn = !toggle.isOn;
                method.Invoke(component, values);
                return;
            }
        Console.WriteLine("no method " + methodName + " with " + args.Length + " arguments at " + PathOf(target));
    }
}
