// Test helpers: one engine set-up for the whole run (paths under a fresh temp folder, frames not
// paced), a log recorder, and a way to run frames until something happens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Engine
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "guide-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

        [ModuleInitializer]
        internal static void Init()
        {
            Application.persistentDataPath = Path.Combine(Root, "persistent");
            Application.dataPath = Path.Combine(Root, "data");
            Application.streamingAssetsPath = Path.Combine(Root, "streaming");
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.streamingAssetsPath);
            Resources.Folders.Add(Path.Combine(Data, "Resources"));
            PlayerLoop.Paced = false;
        }

        /// <summary>Runs frames until done() holds, failing after the given real time.</summary>
        public static void RunUntil(Func<bool> done, double seconds = 10)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting");
                PlayerLoop.Frame();
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>Records what is logged while it lives.</summary>
        public sealed class LogRecorder : IDisposable
        {
            public readonly List<string> Messages = new List<string>();
            public LogRecorder() { Application.logMessageReceived += Add; }
            void Add(string text, string stack, LogType type) { lock (Messages) Messages.Add(type + ": " + text); }
            public void Dispose() { Application.logMessageReceived -= Add; }
        }
    }
}
