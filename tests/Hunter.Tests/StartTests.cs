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
            using var session = new GameSession();
            var player = session.Player;
            Assert.Contains("Server Button", player.Command("dump " + GameSession.Login));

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
