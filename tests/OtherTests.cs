/*
 * Checks loose ends of the lobby: loading the 3 Cay and Xi Dach scenes only logs Unity's
 * missing-scene error and stays in scene 1 with Tai Xiu open. It also checks the number formatting
 * printed at start and on each click, and how AbbreviateNumber picks its unit.
 */
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class OtherTests : GameTest
    {
        public OtherTests(ServerFixture server) : base(server)
        {
        }

        [Theory]
        [InlineData("loadGamePlay3Cay", "ThreeTrees")]
        [InlineData("loadGamePlayXiZach", "XiDach")]
        public void OtherGames_AreNotInTheBuild(string method, string scene)
        {
            EnterGame();
            Run("DoProgress " + method);
            Frames(5);
            // Exactly one error line per request shows the load was tried once and failed without
            // a retry.
            Assert.Equal(1, Count("Error: Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings."));
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Active("allGamePlayTaiXiu"));
        }

        [Fact]
        public void FormatString_DropsADigitPerClick()
        {
            EnterGame();
            // Carriage returns are dropped so the check holds for either line ending.
            Assert.Contains("123456789\n123456789\nTrue\n", Log.Replace("\r", ""));
            // Each down-up pair drops one digit: 123456789 becomes 12,345,678, then 1,234,567.
            Run("mouse 10 10 down", "mouse 10 10 up", "mouse 10 10 down", "mouse 10 10 up");
            Assert.Equal(1, Count("12,345,678"));
            Assert.Equal(1, Count("1,234,567"));
        }

        [Theory]
        [InlineData(999, "999")]
        [InlineData(1500, "1K")]
        [InlineData(1500000, "1M")]
        [InlineData(2000000000, "2B")]
        public void AbbreviateNumber_UsesTheLargestUnit(float number, string shown)
        {
            Assert.Equal(shown, DoProgress.AbbrevationUtility.AbbreviateNumber(number));
        }

        [Theory]
        [InlineData(0, "0")]
        [InlineData(-999, "-999")]
        [InlineData(-2000000, "-2M")]
        public void AbbreviateNumber_BelowAThousandAndNegative(float number, string shown)
        {
            Assert.Equal(shown, DoProgress.AbbrevationUtility.AbbreviateNumber(number));
        }
    }
}
