using System;
using Object = UnityEngine.Object;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Dordaria.Core;
using Dordaria.Other;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Dordaria.Tests
{
    // The server stand-in's answers, read as another client would (the tests' look at the server's state).
    static class Api
    {
        static readonly HttpClient http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080") };

        public static JsonElement Get(string pathAndQuery) =>
            JsonDocument.Parse(http.GetStringAsync(pathAndQuery).Result).RootElement;

        // The user's info as the server holds it (gold, rank, dust...).
        public static JsonElement User(string user) => Get($"/user/login.json?user_id={user}&password=pw").GetProperty("user");
    }

    static class Menu
    {
        public static string NewUser(string job) => job + "_" + Guid.NewGuid().ToString("N").Substring(0, 8);

        // Logs a new user in from the title and waits until the main menu shows the player's state.
        public static void LoginAs(string user)
        {
            Game.Begin();
            Game.Login(user);
            Assert.True(Game.Reach("mainscene"));
            Loaded();
        }

        // The main menu entered again (as on coming back from another scene).
        public static void Reload()
        {
            SceneManager.LoadScene("mainscene");
            Player.Step();
            Loaded();
        }

        public static void Loaded()
        {
            Assert.True(Player.RunUntil(() => Object.FindObjectOfType<MainSceneButtonManager>()?.gold.text != "", 10));
            Player.Run(1);
        }

        public static string Screen => Player.Execute("screen");
    }

    [Collection("Game")]
    public class MainMenuTests
    {
        // The puzzle stages open by the chapters the server holds: level1_9 needs PZ1_9, which a new player lacks.
        [Fact]
        public void ChapterButtonsFollowTheServersChapters()
        {
            var user = Menu.NewUser("chap");
            Menu.LoginAs(user);
            Game.Do("click Puzzle", "click level1_9");
            Player.Run(3);
            Assert.Equal("mainscene", Game.Scene);

            Api.Get($"/chapter/getRewards?access_token={GlobalConstants.access_token}&chapter=PZ1_9");
            Menu.Reload();
            Game.Do("click Puzzle", "click level1_9");
            Assert.True(Game.Reach("level1_9"));
        }

        // A story stage asks for its chapter at the chosen difficulty: EP1_1_E opens story1_1 on Easy only.
        [Fact]
        public void StoryButtonsFollowTheDifficulty()
        {
            var setting = GlobalConstants.PlayerSetting;
            try
            {
                Menu.LoginAs(Menu.NewUser("diff"));
                Assert.Contains("Text \"普通\"", Menu.Screen);
                Game.Do("click Story", "click story1_1");
                Player.Run(2);
                Assert.DoesNotContain("decksel", Menu.Screen);

                Game.Do("click StoryMenu/Back", "click Difficulty", "click Difficulty", "click Difficulty");
                Assert.True(Player.RunUntil(() => !LoadingManager.IsLoadind, 10));
                Assert.Contains("Text \"简单\"", Menu.Screen);
                Game.Do("click Story", "click story1_1");
                Assert.True(Player.RunUntil(() => Menu.Screen.Contains("decksel"), 10));
            }
            finally { GlobalConstants.PlayerSetting = setting; }
        }

        // Confirming the settings keeps them (saved), and keeps the difficulty and match mode chosen on the menu.
        [Fact]
        public void SettingsConfirmKeepsDifficultyAndMatchMode()
        {
            var setting = GlobalConstants.PlayerSetting;
            try
            {
                Menu.LoginAs(Menu.NewUser("set"));
                Game.Do("click Difficulty", "click Online", "click MatchMode");
                Assert.Contains("Text \"天梯\"", Menu.Screen);
                Game.Do("click OnlineMenu/Back", "click Settings", "click SkipTutorial/Right", "click Confirm",
                                "click SkipTutorial/Left", "click Cancel");
                Assert.Contains("Text \"是\"", Menu.Screen.Split("SkipTutorial")[1]);
                Assert.True(GlobalConstants.PlayerSetting.SkipTutorial);

                Menu.Reload();
                Assert.Contains("Text \"困难\"", Menu.Screen);
                Game.Do("click Online");
                Assert.Contains("Text \"天梯\"", Menu.Screen);
            }
            finally { GlobalConstants.PlayerSetting = setting; }
        }

        [Fact]
        public void RankingListShowsTheServersRows()
        {
            var user = Menu.NewUser("rank");
            Menu.LoginAs(user);
            var rows = Api.Get($"/user/rankingList.json?access_token={GlobalConstants.access_token}&minRanking=1&maxRanking=1000")
                .GetProperty("data").EnumerateArray().ToList();
            int mine = rows.First(r => r.GetProperty("name").GetString() == user).GetProperty("ranking").GetInt32();

            Game.Do("click Ranking", $"type Min {mine}", $"type Max {mine + 1}", "click Search");
            Player.Run(1);
            var screen = Menu.Screen;
            Assert.Contains($"name \"{user}\"", screen);
            Assert.Contains($"ranking \"{mine}\"", screen);
            Assert.DoesNotContain($"ranking \"{mine + 2}\"", screen);
            Assert.DoesNotContain("Fatal Error", screen);
        }

        // A min above the max: the max field is corrected to the min and the search asks for that place, the second.
        [Fact]
        public void RankingSearchAsksForTheCorrectedBounds()
        {
            Api.Get($"/user/register.json?user_id={Menu.NewUser("first")}&password=pw");
            Menu.LoginAs(Menu.NewUser("rank"));
            var second = Api.Get($"/user/rankingList.json?access_token={GlobalConstants.access_token}&minRanking=2&maxRanking=2")
                .GetProperty("data")[0].GetProperty("name").GetString();

            Game.Do("click Ranking", "type Min 2", "type Max 1", "click Search");
            Player.Run(1);
            var screen = Menu.Screen;
            Assert.Contains("Max \"2\"", screen);
            Assert.Contains($"name \"{second}\"", screen);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "ranking \""));
        }

        // Opening a sub-menu slides its entries in from the right, one after another.
        [Fact]
        public void SubMenuSlidesIn()
        {
            Menu.LoginAs(Menu.NewUser("slide"));
            Player.Execute("click Tutorial");
            var menu = Object.FindObjectsOfType<MainMenuScroller>().Single(m => m.name == "TutorialMenu").transform;
            Player.Run(0.05f);
            Assert.Equal(10f, menu.GetChild(menu.childCount - 1).position.x, 2);
            Player.Run(4);
            Assert.All(Enumerable.Range(0, menu.childCount), i => Assert.Equal(0f, menu.GetChild(i).position.x, 2));
        }
    }
}
