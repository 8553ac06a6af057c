using System.IO;
using Galletor.Hunter;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>
    /// The start (M6Main in the engine stand-in's player) and a dialog opened through DialogSystem from its prefab file,
    /// answered by a click on its button.
    /// </summary>
    [Collection("Player")]
    public class StartTests
    {
        [Fact]
        public void ConfirmDialogOpensInTheDialogLayerAndItsButtonAnswers()
        {
            var player = new Player(typeof(M6Main), Path.Combine(Path.GetTempPath(), "hunter-start-test"));
            Assert.Contains("DialogLayer", player.Command("dump M6Main/Canvas"));

            bool ok = false;
            DialogSystem.Instance.ShowConfirmDialog("sure?", () => ok = true);
            player.Frames(2);
            Assert.Contains("Content Text \"sure?\"", player.Command("dump Canvas/DialogLayer"));

            Assert.Equal("", player.Command("click Canvas/DialogLayer/ConfirmDialog/Button"));
            Assert.True(ok);
            Assert.Null(DialogSystem.Instance.CurDialog);
            Assert.DoesNotContain("ConfirmDialog", player.Command("dump Canvas/DialogLayer"));
        }
    }
}
