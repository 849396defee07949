using System.Linq;
using Dordaria._GridEvent;
using Dordaria.Core;
using Dordaria.NetCommunication.Quest;
using UnityEngine;
using Xunit;

namespace Dordaria.Tests
{
    // The main menu's mail box (MailManager, MailObject) and quests (QuestManager, QuestObject), against the server's
    // mail and quests of a new player: a gift of 100 gold and 300 dust, a card; three daily quests, one to win a battle
    // for 100 gold.
    [Collection("Game")]
    public class MailQuestTests
    {
        [Fact]
        public void ReceivingAMailGivesItsRewards()
        {
            var user = Menu.NewUser("mail");
            Menu.LoginAs(user);
            Game.Do("click Mail", "click receive");
            Player.Run(1);
            Assert.Contains("Text \"已领取\"", Menu.Screen);
            Assert.Equal(100, Api.User(user).GetProperty("gold").GetInt32());
            Assert.Equal(300, Api.User(user).GetProperty("dust").GetInt32());

            Menu.LoginAs(user);
            Assert.Contains("Gold \"100\"", Menu.Screen);
        }

        [Fact]
        public void DeletingAMailRemovesIt()
        {
            Menu.LoginAs(Menu.NewUser("del"));
            Game.Do("click Mail", "click delete");
            Player.Run(1);
            var screen = Menu.Screen;
            Assert.DoesNotContain("新手礼物", screen);
            Assert.Contains("新卡", screen);
            var mails = Api.Get("/mail/get?access_token=" + GlobalConstants.access_token).GetProperty("mails");
            Assert.Equal(1, mails.GetArrayLength());
        }

        // A won battle reports its statistics as Gridnetwork.Finishgame does; the won quest then pays on claim.
        [Fact]
        public void ACompletedQuestClaimsItsReward()
        {
            var user = Menu.NewUser("quest");
            Menu.LoginAs(user);
            Grid_Statistic.Clear();
            Grid_Statistic.Update("win", 1);
            AssetBundleLoader.Current.StartCoroutine(GlobalConstants.DataBase.UpdateStatistic(s => { }));
            Object.FindObjectOfType<QuestManager>().CheckQuest();
            Player.Run(1);
            Game.Do("click Quest");
            Assert.Contains("progress \"1/1\"", Menu.Screen);
            // The three folded entries stack 100 high with a gap of 10.
            var tops = Object.FindObjectsOfType<QuestObject>().Select(q => q.GetComponent<RectTransform>().anchoredPosition.y);
            Assert.Equal(new[] { -50f, -160f, -270f }, tops.OrderByDescending(y => y));
            Assert.DoesNotContain("alreadyReceived", Menu.Screen);

            Game.Do("click receive");
            Player.Run(1);
            Assert.Contains("alreadyReceived [received]", Menu.Screen);
            Assert.Equal(100, Api.User(user).GetProperty("gold").GetInt32());
        }

        [Fact]
        public void ClaimingWithNoQuestCompletedGivesNothing()
        {
            var user = Menu.NewUser("noquest");
            Menu.LoginAs(user);
            Game.Do("click Quest", "click receive");
            Player.Run(1);
            Assert.DoesNotContain("alreadyReceived", Menu.Screen);
            Assert.Equal(0, Api.User(user).GetProperty("gold").GetInt32());
        }
    }
}
