// JOBS 22: the monster animation preview in the info menu.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.App
{
    [Collection("App")]
    public class AnimPreviewTests
    {
        readonly AppFixture app;
        public AnimPreviewTests(AppFixture app) { this.app = app; }

        [Fact]
        public void AdultPanelPlaysTheMonstersAnimation()
        {
            app.Push("MonsterInfoMenu", new Dictionary<string, object> { { "monster", app.UI.MSM2Context.Data.GetMonster(1) }, { "context", app.UI.MSM2Context } });
            var controller = app.UI.animControllers[1];
            Assert.True(controller.gameObject.activeInHierarchy);
            var renderer = controller.GetComponentInChildren<UnityCommon.Anim2D.AnimRenderer2D>();
            Assert.NotNull(renderer.AnimController);
            float start = renderer.AnimController.CurrentTime;
            var first = renderer.AnimController.Mesh.vertices[0];
            app.Settle(6);
            Assert.NotEqual(start, renderer.AnimController.CurrentTime);
            Assert.NotEqual(first, renderer.AnimController.Mesh.vertices[0]);
        }
    }
}
