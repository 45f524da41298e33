// JOBS 36: InputManager ticked by StaticUpdater, the frame-rate counter, the texture dump.
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    /// <summary>
    /// Tests InputManager fed through the Input feed hooks and advanced one frame at a time, HUDFPS
    /// writing its rate into a GUIText, and DumpTextures writing a CSV after a click. Each fed
    /// event takes effect only after the following PlayerLoop.Frame. The mouse test changes the
    /// static platform and sets it back in finally.
    /// </summary>
    public class InputTests
    {
        [Fact]
        public void TouchAndMouseFollowDownDragUp()
        {
            // Reset clears any touch state left by earlier tests.
            InputManager.Reset();
            Input.FeedTouch(new Touch { fingerId = 1, position = new Vector2(10, 20), phase = TouchPhase.Began });
            PlayerLoop.Frame();
            Assert.True(InputManager.IsNewTouchDown(1));
            Input.FeedTouch(new Touch { fingerId = 1, position = new Vector2(15, 30), phase = TouchPhase.Moved });
            PlayerLoop.Frame();
            Assert.Equal((false, true), (InputManager.IsNewTouchDown(1), InputManager.IsTouchDown(1)));
            // The drag delta is (15 - 10, 30 - 20) = (5, 10).
            Assert.Equal(new Vector2(5, 10), InputManager.GetTouchDragDelta(1));
            // While the touch is held, GetTouchDown reads back the latest position, (15, 30).
            Assert.Equal(new Vector2(15, 30), InputManager.GetTouchDown(1));
            Input.FeedTouch(new Touch { fingerId = 1, position = new Vector2(15, 30), phase = TouchPhase.Ended });
            PlayerLoop.Frame();
            Assert.True(InputManager.GetTouchUp(1, out float held, out Vector2 down, out Vector2 up));
            Assert.Equal((new Vector2(10, 20), new Vector2(15, 30)), (down, up));
            // The hold spans the two frames from Began to Ended.
            Assert.Equal(2 * PlayerLoop.FrameStep, held, 4);
            Assert.False(InputManager.IsTouchDown(1));

            // The mouse is read on desktop platforms only.
            Application.platform = RuntimePlatform.WindowsEditor;
            try
            {
                Input.FeedMouse(new Vector3(100, 100), true);
                PlayerLoop.Frame();
                // The mouse is reported as touch id 0.
                Assert.True(InputManager.IsNewTouchDown(0));
                Input.FeedMouse(new Vector3(130, 90), true);
                PlayerLoop.Frame();
                // The drag delta is (130 - 100, 90 - 100) = (30, -10).
                Assert.Equal(new Vector2(30, -10), InputManager.GetTouchDragDelta(0));
                Input.FeedMouse(new Vector3(130, 90), false);
                PlayerLoop.Frame();
                Assert.True(InputManager.IsNewTouchUp(0));
                // With a single move, the total drag equals that one delta.
                Assert.Equal(new Vector2(30, -10), InputManager.GetTouchDragTotal(0));
            }
            finally
            {
                // The mouse is released and the platform set back, so later tests start with no
                // button held on Android.
                Input.FeedMouse(Vector3.zero, false);
                Application.platform = RuntimePlatform.Android;
            }
        }

        [Fact]
        public void FrameRateShowsInGuiText()
        {
            var go = new GameObject("fps", typeof(GUIText));
            go.AddComponent<HUDFPS>();
            for (int i = 0; i < 16; i++)
                PlayerLoop.Frame();
            // The rate is written with two decimals after 16 frames.
            Assert.Equal("30.00 FPS", go.GetComponent<GUIText>().text);
            Object.DestroyImmediate(go);
        }

        [Fact]
        public void DumpButtonWritesTextureCsv()
        {
            var texture = new Texture2D(8, 4) { name = "dump-probe" };
            var dump = new GameObject("dump").AddComponent<DumpTextures>();
            var file = Path.Combine(Application.persistentDataPath, "loaded_textures.csv");
            File.Delete(file);

            // Mouse y counts from the bottom, so this presses 20 pixels from the top-left corner.
            // The press and release take a frame each.
            Input.FeedMouse(new Vector3(20, Screen.height - 20), true);
            PlayerLoop.Frame();
            Input.FeedMouse(new Vector3(20, Screen.height - 20), false);
            PlayerLoop.Frame();

            Assert.Matches(@"texture,\d+,8,4,RGBA32,dump-probe,4", File.ReadAllText(file));
            // KeepAlive keeps the probe texture reachable until the dump has been read.
            System.GC.KeepAlive(texture);
            Object.DestroyImmediate(dump.gameObject);
        }
    }
}
