// The app started once for the app tests, the way the player starts it: the stand-in server up,
// the scene built, the consent given, start-up run to the monster list.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.App
{
    public sealed class AppFixture : IDisposable
    {
        public readonly ServerProcess Server = new ServerProcess("--content", System.IO.Path.Combine(Engine.AppAssets, "DLC"), "--dlc-version", "2");
        public readonly UIController UI;
        /// <summary>Frames the app ran while the consent was still open.</summary>
        public readonly bool StartedBeforeConsent;
        /// <summary>The texts start-up left on view (the tests move on from there).</summary>
        public readonly List<string> StartScreen;

        public AppFixture()
        {
            DLCRequest.LambdaDLCRequest.Host = Server.Url.TrimEnd('/');
            UI = AppScene.Build();
            Engine.RunUntil(() => UI.gdprMenu.gameObject.activeInHierarchy);
            for (int i = 0; i < 30; i++)
                PlayerLoop.Frame();
            StartedBeforeConsent = UI.titleScreen.loadingStatus.text.Length > 0;
            UI.gdprMenu.Agree();
            Engine.RunUntil(() => UI.CurrentMenu is MonsterListMenu, 60);
            Settle();
            StartScreen = Texts();
        }

        /// <summary>Lets the frames run that the last tap set off.</summary>
        public void Settle(int frames = 10)
        {
            for (int i = 0; i < frames; i++)
                PlayerLoop.Frame();
        }

        public void Push(string menu, Dictionary<string, object> args)
        {
            UI.PushMenu(menu, args);
            Settle();
        }

        /// <summary>The texts on view in the current menu.</summary>
        public List<string> Texts(Component root = null)
        {
            return (root ?? UI.CurrentMenu).GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.Length > 0).ToList();
        }

        /// <summary>The app stays as it is (its singletons live for the whole run); the server stops.</summary>
        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
