// JOBS 22: the monster animation preview in the info menu.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The tests in the "App" collection share one AppFixture and do not run in parallel, so any
    /// menu pushed here stays on the UI stack for the next test.
    /// </summary>
    [Collection("App")]
    public class AnimPreviewTests
    {
        readonly AppFixture app;
        public AnimPreviewTests(AppFixture app) { this.app = app; }

        [Fact]
        public void AdultPanelPlaysTheMonstersAnimation()
        {
            // Opens the info page for MSM2 monster 1. The preview it starts is expected on the
            // second entry of animControllers.
            app.Push("MonsterInfoMenu", new Dictionary<string, object> { { "monster", app.UI.MSM2Context.Data.GetMonster(1) }, { "context", app.UI.MSM2Context } });
            var controller = app.UI.animControllers[1];
            Assert.True(controller.gameObject.activeInHierarchy);
            var renderer = controller.GetComponentInChildren<UnityCommon.Anim2D.AnimRenderer2D>();
            Assert.NotNull(renderer.AnimController);
            // Both the clip time and the first mesh vertex are read before the 6 frames run, and
            // both must change. The clock has to advance and the mesh has to be re-posed, not just
            // the time.
            float start = renderer.AnimController.CurrentTime;
            var first = renderer.AnimController.Mesh.vertices[0];
            app.Settle(6);
            Assert.NotEqual(start, renderer.AnimController.CurrentTime);
            Assert.NotEqual(first, renderer.AnimController.Mesh.vertices[0]);
        }

        [Fact]
        public void Msm1PanelPlaysThePrefabAndFadesItIn()
        {
            // Monster 14 must play the Animator state "Store" and monster 2 "Idle". After each
            // push exactly one AEAnimInfo may be under the first controller, so opening the second
            // page replaces the first prefab instead of adding one. An alpha of 1 means the
            // fade-in has finished within the 30 frames.
            foreach (var (id, state) in new[] { (14, "Store"), (2, "Idle") })
            {
                app.Push("MonsterInfoMenu", new Dictionary<string, object> { { "monster", app.UI.MSM1Context.Data.GetMonster(id) }, { "context", app.UI.MSM1Context } });
                app.Settle(30);
                var previews = app.UI.animControllers[0].GetComponentsInChildren<AEAnimInfo>();
                Assert.Equal(state, Assert.Single(previews).GetComponentInChildren<Animator>().playing);
                Assert.Equal(1f, app.UI.CurrentMenu.GetComponentInChildren<MonsterInfoPanel>().animTarget.canvasRenderer.GetAlpha());
            }
            // A rig away from the origin: the camera still centres on the prefab.
            var rig = app.UI.animControllers[0].transform;
            // The rig is moved to (5, 3, 0) only while the page opens, then put back at the origin
            // for later tests. The camera's local position must still come out as (0, 0, -1).
            rig.localPosition = new Vector3(5, 3, 0);
            app.Push("MonsterInfoMenu", new Dictionary<string, object> { { "monster", app.UI.MSM1Context.Data.GetMonster(2) }, { "context", app.UI.MSM1Context } });
            app.Settle(30);
            rig.localPosition = Vector3.zero;
            Assert.Equal(new Vector3(0, 0, -1), rig.GetComponentInChildren<Camera>().transform.localPosition);
            // An msm2 monster opened before the prefab has come in: only its animation shows.
            app.UI.PushMenu("MonsterInfoMenu", new Dictionary<string, object> { { "monster", app.UI.MSM1Context.Data.GetMonster(2) }, { "context", app.UI.MSM1Context } });
            // The MSM1 page before this one is pushed without running any frames, so its prefab is
            // still loading when the MSM2 page opens. After 30 frames the first controller must
            // hold no AEAnimInfo.
            app.Push("MonsterInfoMenu", new Dictionary<string, object> { { "monster", app.UI.MSM2Context.Data.GetMonster(1) }, { "context", app.UI.MSM2Context } });
            app.Settle(30);
            Assert.Empty(app.UI.animControllers[0].GetComponentsInChildren<AEAnimInfo>());
        }
    }
}
