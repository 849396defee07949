/*
 * Tests the battle's debug keys by sending console commands through Game.Do and reading the text
 * dump that Player.Execute("screen") returns; one test starts the game bare, the other on stage
 * level0_2.
 */
using Dordaria.Core;
using UnityEngine;
using Xunit;

namespace Dordaria.Tests
{
    // The battle's debug keys: F4 opens the cheat panel (its Apply puts the picked card into the hand), F7 wins; the
    // log panel that F2 shows while held.
    [Collection("Game")]
    public class DebugToolTests
    {
        /// <summary>
        /// Dumps the screen afresh on each read, so every assertion sees the state after the
        /// previous command.
        /// </summary>
        static string Screen => Player.Execute("screen");

        [Fact]
        public void HoldingF2ShowsTheLog()
        {
            Game.Begin();
            GlobalConstants.log.Add("a warning\n\n");
            Game.Do("press F2");
            Assert.Contains("a warning", Screen);
            // Once F2 is released the text must be gone, so the log shows only while the key is
            // held.
            Game.Do("release F2");
            Assert.DoesNotContain("a warning", Screen);
        }

        [Fact]
        public void F4OpensTheCheatPanelThatAddsACardAndF7WinsTheGame()
        {
            Game.Begin("level0_2");
            Assert.True(Player.RunUntil(() => Screen.Contains("攻击范围1(Clone)"), 30));
            Game.Do("click 攻击范围1(Clone)/bg/close");
            // Slot 1 holds no soldier before the cheat, so the later match shows that Apply added
            // it.
            Assert.DoesNotContain("Slot1\n      soldier(Clone)", Screen);
            try
            {
                Game.Do("key F4");
                Assert.Contains("GridCheater(Clone)", Screen);
                Game.Do("click GridCheater(Clone)/apply");
                Assert.True(Player.RunUntil(() => Screen.Contains("Slot1\n      soldier(Clone) [soldier]"), 3));

                Game.Do("key F7");
                Assert.True(Player.RunUntil(() => Screen.Contains("finish [finish]"), 10));
            }
            finally
            {
                // Set back in finally, so later tests in the Game collection start with debug off
                // even if an assertion fails.
                GlobalConstants.debug = false;
            }
        }
    }
}
