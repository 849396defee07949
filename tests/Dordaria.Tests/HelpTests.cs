/*
 * Checks help pages by running scenes through Game and Player and searching the text that the
 * "screen" command prints for object names and texts. NewRun clears Tutorial_Auto_Starter's static
 * done list by reflection, so the next visit reads it again as a new run of the program would. The
 * story menu test logs a new user in first, while the level0_2 tests begin that scene directly.
 * The English test changes the static GlobalConstants.Language and sets it back in finally.
 */
using System.Reflection;
using Dordaria.Core;
using Dordaria.Tutorial;
using UnityEngine;
using Xunit;

namespace Dordaria.Tests
{
    // Help pages: shown by the battles and the menus, the card board opened by holding a card, and its keyword links.
    [Collection("Game")]
    public class HelpTests
    {
        /// <summary>
        /// Each read prints the whole screen again, so RunUntil can poll it.
        /// </summary>
        static string Screen => Player.Execute("screen");

        // The done list is read from PlayerPrefs once a run; a new run of the program starts without it.
        static void NewRun() =>
            typeof(Tutorial_Auto_Starter).GetField("done", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        [Fact]
        public void TheStoryMenusHelpShowsTheFirstTimeOnly()
        {
            NewRun();
            Game.Begin();
            // Eight characters of a GUID keep the user new on a server that other tests share.
            Game.Login("help_" + System.Guid.NewGuid().ToString("N").Substring(0, 8));
            Assert.True(Game.Reach("mainscene"));
            Assert.True(Player.RunUntil(() => Screen.Contains("MainMenu"), 30));
            Game.Do("click Story");
            Assert.True(Player.RunUntil(() => Screen.Contains("剧情模式_keyword(Clone)"), 5));

            // Closing the page stores it as seen; clearing the done list again then shows that the
            // stored state, not the statics, keeps it from coming back.
            Game.Do("click 剧情模式_keyword(Clone)/bg/close", "click StoryMenu/Back");
            NewRun();
            Game.Do("click Story");
            // This is a fixed wait rather than RunUntil, because the check is for an absence.
            Player.Run(2);
            Assert.DoesNotContain("剧情模式_keyword(Clone)", Screen);
        }

        // level0_2 opens on its help page, with an enemy lancer bearing a last word (亡语) at 3,3.
        static void BeginLevel0_2()
        {
            Game.Begin("level0_2");
            Assert.True(Player.RunUntil(() => Screen.Contains("lancer(Clone)"), 30));
            Player.Run(15);
        }

        [Fact]
        public void HoldingACardOpensItsBoardWhoseKeywordLinkOpensTheKeywordPage()
        {
            BeginLevel0_2();
            // A plain click on the lancer opens no board (02(Clone)); only the held press below
            // does.
            Game.Do("click 攻击范围1(Clone)/bg/close", "click lancer(Clone)");
            Assert.DoesNotContain("02(Clone)", Screen);

            Game.Do("press lancer(Clone)");
            Player.Run(2);
            Game.Do("release lancer(Clone)");
            var board = Screen;
            Assert.Contains("name \"lancer\"", board);
            // The keyword comes wrapped in a link with an empty id, which describe follows.
            Assert.Contains("<link=\"\"><u><b>亡语</b></u></link>：对己方英雄造成100点伤害", board);

            Game.Do("click describe");
            Assert.True(Player.RunUntil(() => Screen.Contains("随从_keyword(Clone)"), 5));
            Assert.Contains("page \"随从\"", Screen);
            Game.Do("click 02(Clone)/trans/close");
            Assert.True(Player.RunUntil(() => !Screen.Contains("02(Clone)"), 3));
        }

        [Fact]
        public void InEnglishTheTextsWrittenOnlyInChineseAreLeftOut()
        {
            BeginLevel0_2();
            Assert.Contains("攻击范围1(Clone)", Screen);
            GlobalConstants.Language = GlobalConstants.LanguageSetting.EN;
            try
            {
                BeginLevel0_2();
                // A line indented under TutorialHolder would be a child page, so none is left to
                // show in English.
                Assert.DoesNotContain("攻击范围1(Clone)", Screen);
                Assert.DoesNotContain("TutorialHolder(Clone)\n  ", Screen);
            }
            finally
            {
                // Language is static and would carry into the next test of the collection.
                GlobalConstants.Language = GlobalConstants.LanguageSetting.CN;
            }
        }
    }
}
