using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using Dordaria.Core;
using Dordaria.DeckCreator;
using UnityEngine;
using Xunit;

namespace Dordaria.Tests
{
    // The deck selector (a stage's button on the main menu → Scenemanager.LoadDeckSelector) and the deck creator
    // (DeckCreatorVer1), online against the server stand-in and in local mode on the player's files. A new player
    // has the decks test1..test4 (test1: 25 points; test2 holds long_archer, test1 doesn't), 3 of each starting card
    // and no dust.
    [Collection("Game")]
    public class DeckTests
    {
        string user;

        void Login()
        {
            Game.Begin();
            Game.Login(user = "decks_" + System.Guid.NewGuid().ToString("N").Substring(0, 8));
            MainMenu();
        }

        // The main menu, once its buttons are shown.
        static void MainMenu() => Assert.True(Game.Reach("mainscene") && Player.RunUntil(() => Screen().Contains("  MainMenu"), 10));

        static string Screen() => Player.Execute("screen");

        // The story stage story1_1 picks the player's deck; it opens on the easy difficulty.
        static string OpenSelector()
        {
            for (int i = 0; i < 4 && GlobalConstants.PlayerSetting.Difficulty != Dordaria.Struct.Difficulty.Easy; i++)
                Game.Do("click Difficulty");
            Game.Do("click Story", "click story1_1");
            // Shown once the decks have arrived: the first slot names a deck or the new one.
            Assert.True(Player.RunUntil(() => Regex.IsMatch(Screen(), "deck0 \\[deckslot\\]\n +Text \"[^\"]"), 10));
            return Screen();
        }

        static string OpenCreator(params string[] commands)
        {
            Game.Do(commands);
            Assert.True(Game.Reach("DeckCreatorVer1"));
            Player.Run(10);
            var screen = Screen();
            Assert.DoesNotContain("Fatal Error", screen);
            return screen;
        }

        // Picks deck n in the selector, goes back and opens the deck creator on it from the main menu.
        static string EditDeck(int n)
        {
            OpenSelector();
            Game.Do($"click deck{n}", "click back");
            Assert.True(Player.RunUntil(() => !Screen().Contains("decksel(Clone)"), 10));
            MainMenu();
            return OpenCreator("click DeckCreator");
        }

        // Finds the card by its name and drags it down onto the deck.
        static void Drag(string card, int times = 1)
        {
            Game.Do($"type Filter/Keyword {card}", "click Sort");
            for (int i = 0; i < times; i++) Game.Do($"drag Cards/Content/DeckCardRoot(Clone)/Cage/{card}(Clone) Deck");
        }

        // The cards shown in the deck bar or in the collection (a filtered-out card is moved far above the screen).
        static System.Collections.Generic.IEnumerable<DeckCardRoot> ShownCards(bool inDeck) =>
            Object.FindObjectsOfType<DeckCardRoot>().Where(r => r.IsInDeck == inDeck && r.transform.position.y < 10000);

        static string Points() => Screen().Split('\n').First(l => l.Trim().StartsWith("Points")).Trim();

        JsonElement Server(string path)
        {
            using var http = new HttpClient();
            var sep = path.Contains('?') ? "&" : "?";
            return JsonDocument.Parse(http.GetStringAsync($"http://127.0.0.1:8080{path}{sep}access_token={GlobalConstants.access_token}").Result).RootElement;
        }

        int Dust() => Server($"/user/login.json?user_id={user}&password=pw").GetProperty("user").GetProperty("dust").GetInt32();

        int Owned(string pk) => Server("/card/getAllCards").GetProperty("allcards").EnumerateArray()
            .Where(c => c.GetProperty("pk_card").GetString() == pk).Select(c => c.GetProperty("quantity").GetInt32()).FirstOrDefault();

        [Fact]
        public void ChoosingADeckInTheSelectorStartsItsStageWithThatDeck()
        {
            Login();
            var selector = OpenSelector();
            Assert.Contains("Text \"test2\"", selector);
            Assert.Contains("Text \"创建新卡组\"", selector);
            Game.Do("click deck1", "click start");
            Assert.True(Game.Reach("story1_1"));
            Assert.True(Player.RunUntil(() => Grid.Current != null && Grid.Current.Hand.All_Card.Count > 0, 30));
            var cards = Grid.Current.Deck.All_Card.Concat(Grid.Current.Hand.All_Card).Select(c => c.CardName).ToList();
            Assert.Contains("long_archer", cards);
        }

        [Fact]
        public void TheEmptySlotOpensTheCreatorAndASaved30PointDeckReachesTheServerAndTheSelector()
        {
            Login();
            OpenSelector();
            var creator = OpenCreator("click deck4", "click start");
            Assert.Contains("TagMenu", creator);
            Game.Do("click Human", "type DeckName mydeck", "click NextHero");
            // Only the heroes the player owns are offered.
            var heroes = Object.FindObjectsOfType<DeckHeroRoot>().Where(h => h.transform.position.y < 10000).Select(h => h.pk_hero);
            Assert.Equal(new[] { "Alicia", "Freya", "Lotiel", "Willamette" }, heroes.OrderBy(h => h));
            foreach (var card in new[] { "thundercontroller", "sneaker", "dribbler", "lycan_assaulter", "light_lancer" })
                Drag(card, 3);
            Assert.Equal("Points \"30 / 30\"", Points());
            Game.Do("click Confirm");
            Assert.Contains("Text \"上传卡组成功\"", Screen());

            var decks = Server("/card/getAllDecks").GetProperty("alldecks").EnumerateArray().ToList();
            Assert.Equal(5, decks.Count);
            Assert.Equal("mydeck", decks[4].GetProperty("deck_name").GetString());
            Assert.Equal(15, decks[4].GetProperty("deck").GetString().Trim().Split(' ').Length);
            Assert.Equal("h002", decks[4].GetProperty("pk_hero").GetString()); // Freya, the hero after Alicia

            Game.Do("click Ok", "click Back");
            MainMenu();
            Assert.Contains("Text \"mydeck\"", OpenSelector());
        }

        [Fact]
        public void TheDeckTakesThreeCopiesAndThirtyPointsAtMostAndSavesOnlyAtThirty()
        {
            Login();
            EditDeck(0);
            var before = Server("/card/getAllDecks").GetRawText();
            Assert.Equal("Points \"25 / 30\"", Points());
            Drag("archer");               // all 3 archers are in test1 already
            Assert.Equal("Points \"25 / 30\"", Points());
            Game.Do("click Confirm");
            Assert.Contains("Text \"卡组数量不正确\"", Screen());
            Assert.DoesNotContain("上传卡组成功", Screen());
            Drag("thundercontroller", 3); // 2 points each: the third would make 31
            Assert.Equal("Points \"29 / 30\"", Points());
            Assert.Equal(before, Server("/card/getAllDecks").GetRawText());
        }

        // The console's drag moves as a hand does, down onto the deck bar or up off it, from any column.
        [Fact]
        public void ADragAddsACardFromAnyColumnAndTakesOutAnyCardOfTheDeck()
        {
            Login();
            OpenCreator("click DeckCreator");
            bool NotFirst(string card, bool inDeck)
            {
                var shown = ShownCards(inDeck).ToList();
                return shown.First(r => r.Card.CardName == card).transform.position.x > shown.Min(r => r.transform.position.x);
            }
            Assert.True(NotFirst("thundercontroller", false));
            Game.Do("drag Cards/Content/DeckCardRoot(Clone)/Cage/thundercontroller(Clone) Deck");
            Assert.Equal("Points \"27 / 30\"", Points());
            Assert.True(NotFirst("thief", true));
            Game.Do("drag Deck/Content/DeckCardRoot(Clone)/Cage/thief(Clone) Cards");
            Assert.Equal("Points \"26 / 30\"", Points());
        }

        [Fact]
        public void DestroyingACardGivesDustAndCreatingOneSpendsIt()
        {
            Login();
            Game.Do("click Mail", "click MailPrefab(Clone)/receive", "click Back"); // the welcome gift: 300 dust
            Assert.Equal(300, Dust());
            OpenCreator("click DeckCreator");
            Game.Do("click Cards/Content/DeckCardRoot(Clone)/Cage/militia(Clone)", "click Destroy");
            Assert.Equal(320, Dust());
            Assert.Equal(2, Owned("p017"));
            Game.Do("click Create");
            Assert.Equal(220, Dust());
            Assert.Equal(3, Owned("p017"));
        }

        [Fact]
        public void WithoutEnoughDustNoCardIsCreated()
        {
            Login();
            OpenCreator("click DeckCreator");
            Game.Do("click Cards/Content/DeckCardRoot(Clone)/Cage/militia(Clone)", "click Destroy", "click Create");
            Assert.Contains("Text \"not_enough_dust\"", Screen());
            Assert.Equal(20, Dust());
            Assert.Equal(2, Owned("p017"));
        }

        [Fact]
        public void TheKeywordFilterShowsOnlyTheCardsThatNameIt()
        {
            Login();
            OpenCreator("click DeckCreator");
            Game.Do("type Filter/Keyword lancer", "click Sort");
            var shown = ShownCards(false).Select(r => r.Card.CardName).OrderBy(n => n);
            Assert.Equal(new[] { "dragon_lancer", "lancer", "light_lancer" }, shown);
        }

        // The filter's options (cost, rarity, side, owned count) and the sort's choice change the collection's cards
        // shown and their order (by column, the upper row first).
        [Fact]
        public void TheFilterOptionsAndTheSortChoiceChangeTheCardsShown()
        {
            Game.Begin();
            MainMenu();
            OpenCreator("click DeckCreator");
            System.Collections.Generic.List<DeckCardRoot> Shown(params string[] commands)
            {
                Game.Do(commands.Append("click Sort").ToArray());
                return ShownCards(false).OrderBy(r => r.transform.position.x).ThenByDescending(r => r.transform.position.y).ToList();
            }
            var all = Shown();
            void Only(System.Func<DeckCardRoot, bool> kept, params string[] commands)
            {
                var shown = Shown(commands);
                Assert.InRange(shown.Count, 1, all.Count - 1);
                Assert.Equal(all.Where(kept), shown);
            }
            Assert.DoesNotContain(all, r => r.Own == 0);
            Only(r => r.Card.Cost == 2, "click Cost/2");
            Only(r => r.Card.Rarity == 2, "click Cost/2", "click Rarity/2");
            Only(r => r.Card.Tags.Contains(PieceTag.Human), "click Rarity/2", "click Side/Neutral"); // the deck's side
            var sorted = Shown("click Side/Neutral", "click Own/0", "click SortBy/稀有度");
            Assert.Contains(sorted, r => r.Own == 0);
            Assert.Equal(sorted.Select(r => r.Card.Rarity).OrderBy(x => x), sorted.Select(r => r.Card.Rarity));
            Assert.NotEqual(all.Select(r => r.Card.Rarity).OrderBy(x => x), all.Select(r => r.Card.Rarity));
        }

        // The collection shows every card, the enforcer too, whose Player_Piece shares its HP with its side's hero:
        // outside a battle there is none, and the creator opens and closes without an error.
        [Fact]
        public void TheCreatorShowsACardSharingItsHerosHPAndClosesWithoutAnError()
        {
            Login();
            Assert.Empty(Game.Errors(() =>
            {
                OpenCreator("click DeckCreator");
                Assert.Contains(Object.FindObjectsOfType<DeckCardRoot>(), r => r.Card.CardName == "enforcer");
                Game.Do("click Back");
                MainMenu();
            }));
        }

        // The server gone after the login: the cards come back empty and the creator says so.
        [Fact]
        public void WithTheServerGoneTheCreatorShowsTheError()
        {
            Login();
            Game.WithoutServer(() => Assert.Contains("Text \"GetCardFailed\"", OpenCreator("click DeckCreator")));
        }

        [Fact]
        public void InLocalModeTheSelectorAndTheCreatorWorkOnThePlayersFiles()
        {
            Game.Begin();
            MainMenu();
            EditDeck(0);
            Assert.Equal("Points \"25 / 30\"", Points());
            Drag("thundercontroller", 2);
            Drag("militia");
            Game.Do("type DeckName local1", "click Confirm");
            Assert.Contains("Text \"上传卡组成功\"", Screen());
            Assert.Contains("local1", File.ReadAllText(Application.persistentDataPath + "/PlayerDecks"));
            Game.Do("click Ok", "click Back");
            MainMenu();
            Assert.Contains("Text \"local1\"", OpenSelector());

            // The empty slot's new deck is added to the file.
            OpenCreator("click deck4", "click start");
            Game.Do("click Human", "type DeckName local2", "click NextHero");
            foreach (var card in new[] { "thundercontroller", "sneaker", "dribbler", "lycan_assaulter", "light_lancer" })
                Drag(card, 3);
            Game.Do("click Confirm", "click Ok", "click Back");
            MainMenu();
            Assert.Contains("Text \"local2\"", OpenSelector());
        }
    }
}
