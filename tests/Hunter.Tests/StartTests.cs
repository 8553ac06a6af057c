using Xunit;

namespace Hunter.Tests
{
    /// <summary>
    /// The start: M6Main in the engine stand-in's player opens the login screen with the server list's server.
    /// </summary>
    [Collection("Player")]
    public class StartTests
    {
        [Fact]
        public void TheStartShowsTheLoginScreen()
        {
            using var session = new GameSession();
            // The login screen counts as open once the dump of its view holds the server button.
            Assert.Contains("Server Button", session.Player.Command("dump " + GameSession.Login));
        }
    }
}
