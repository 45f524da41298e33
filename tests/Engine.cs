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
        public static readonly string AppAssets = AppScene.AppAssets;

        [ModuleInitializer]
        internal static void Init()
        {
            AppScene.Configure(Root, null);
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

        /// <summary>RunUntil with frames at real time, so a game-time timeout does not end a slow
        /// answer first.</summary>
        public static void RunPacedUntil(Func<bool> done)
        {
            PlayerLoop.Paced = true;
            try { RunUntil(done); }
            finally { PlayerLoop.Paced = false; }
        }

        /// <summary>Runs a coroutine on the given behaviour until it ends.</summary>
        public static void Run(MonoBehaviour owner, System.Collections.IEnumerator routine, double seconds = 20)
        {
            bool done = false;
            owner.StartCoroutine(Then(routine, () => done = true));
            RunUntil(() => done, seconds);
        }

        static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action end)
        {
            yield return routine;
            end();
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
