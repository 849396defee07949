/*
 * Two title-screen checks: a login under a fresh name reaches the main menu, which then shows
 * Gold, and with no login the menu is still reached within the timeout.
 */
using UnityEngine;
using Xunit;

namespace Dordaria.Tests
{
    [Collection("Game")]
    public class TitleTests
    {
        [Fact]
        public void LoginReachesTheMainMenuWithTheServersGold()
        {
            Game.Begin();
            // The GUID's first eight hex digits give a new name on each run.
            Game.Login("title_" + System.Guid.NewGuid().ToString("N").Substring(0, 8));
            Assert.True(Game.Reach("mainscene"));
            Player.Run(2);
            Assert.Contains("Gold", Player.Execute("screen"));
        }

        [Fact]
        public void WithoutLoginTheTimeoutGoesOnToTheMainMenu()
        {
            Game.Begin();
            Assert.True(Game.Reach("mainscene", 10));
        }
    }
}
