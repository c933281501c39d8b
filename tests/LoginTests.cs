using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class LoginTests : GameTest
    {
        public LoginTests(ServerFixture server) : base(server)
        {
        }

        [Fact]
        public void Connect_ShowsReconnectingWhileTheServerIsDown()
        {
            Assert.Contains("Conected !!!", Log);
            server.Stop();
            Until(() => Active("Reconnecting(Clone)"));
            server.Start();
            Until(() => !Active("Reconnecting(Clone)"));
            // The restarted server has forgotten every account: its first one is the admin again.
            Register(ServerFixture.Admin);
        }
    }
}
