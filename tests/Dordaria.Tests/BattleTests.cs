using System;
using System.Collections.Generic;
using System.Linq;
using Dordaria.AI;
using Dordaria.Core;
using Dordaria.Core._Tile;
using Dordaria.Struct;
using Dordaria._Selector;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Dordaria.Tests
{
    // The battle against the computer: a stage scene per AI stage, played through the selector, the battle buttons and
    // the AI's turns.
    [Collection("Game")]
    public class BattleTests
    {
        static Grid G => Grid.Current;

        // The player may act: the game started, it is our turn, nothing plays and no page or dialogue is up.
        static bool MyTurn() => G != null && G.Nbturn > 0 && Selector.Current != null && !Selector.Current.Ignore && !Over();

        static bool Over() => G != null && G.Hero != null && G.Ehero != null && (G.Hero.Current_HP <= 0 || G.Ehero.Current_HP <= 0);

        static bool Shown(string text) => Player.Execute("screen").Contains(text);

        static void LogIn()
        {
            Game.Begin();
            Game.Login("battle_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Assert.True(Game.Reach("mainscene"));
            Player.Run(8);
        }

        // Logs in and loads the stage's scene, as its menu button or the deck selector does.
        static void Enter(string stage)
        {
            LogIn();
            SceneManager.LoadScene(stage);
            Assert.True(Game.Reach(stage));
        }

        [Fact]
        public void TheFirstStageIsWonByPuttingASoldierAndEndingTheTurn()
        {
            LogIn();
            Game.Do("click Tutorial", "click level0_1");
            Assert.True(Player.RunUntil(() => Shown("召唤随从1"), 60));
            Game.Do("click close");
            Assert.True(Player.RunUntil(MyTurn, 10));
            Game.Do("drag soldier(Clone) General_Tile(Clone)3_1");
            Assert.Equal("soldier", G.Tilelist[3, 1].Piece?.Piecename);
            Assert.True(Player.RunUntil(() => Shown("回合结束1"), 10));
            Game.Do("click close", "click endturn");
            Assert.True(Player.RunUntil(() => Shown("finish [finish]"), 30));
            Assert.Equal(0, G.Ehero.Current_HP);
            Assert.Contains("下一关", Player.Execute("screen"));
            Game.Do("click main");
            Assert.True(Game.Reach("mainscene"));
        }

        [Fact]
        public void SurrenderShowsTheLostResultAndItsRetryReloadsTheStage()
        {
            Enter("level0_1");
            Assert.True(Player.RunUntil(MyTurn, 60));
            Game.Do("click close", "click menubutton", "click surrender");
            Assert.True(Player.RunUntil(() => Shown("finish [finish]"), 30));
            Assert.Contains("再试一次", Player.Execute("screen"));
            Assert.Equal(1, G.Ehero.Current_HP);
            var lost = G;
            Game.Do("click next");
            Assert.True(Player.RunUntil(() => G != null && G != lost && MyTurn(), 60));
            Assert.Equal("level0_1", Game.Scene);
        }

        public static IEnumerable<object[]> Stages() =>
            typeof(AIplayer).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(AIplayer)) && !t.IsAbstract)
                .Select(t => t.Name.Split('_'))
                .Select(p => new object[] { (p[0] == "AIStory" ? "story" : "level") + p[1] + "_" + p[2] });

        // Each stage loads its decks, heroes and map, plays its opening (pages closed, dialogue continued) and the turn
        // goes to the computer and back (or the battle ends), with no error logged.
        [Theory]
        [MemberData(nameof(Stages))]
        public void EveryStageLoadsAndPlaysItsFirstTurns(string stage)
        {
            Enter(stage);
            var errors = Game.Errors(() =>
            {
                int ended = 0;
                for (float t = 0; t < 120 && ended < 2 && !Over(); t += 0.5f)
                {
                    if (MyTurn())
                    {
                        Game.Do("click endturn");
                        ended++;
                    }
                    else if (Player.Execute("click bg/close") != "" && Player.Execute("click Continue") != "")
                        Player.Run(0.5f);
                }
                Assert.True(Player.RunUntil(() => MyTurn() || Over(), 60), "the turn never came back to the player");
                if (Over())
                    Assert.True(Player.RunUntil(() => Shown("finish [finish]"), 30), "the battle ended without its result");
                else
                    Assert.True(G.Nbturn >= 5);
                Assert.Equal(49, G.Tilelist.Cast<Tile>().Count(x => x != null));
                Assert.NotNull(G.Hero);
                Assert.NotNull(G.Ehero);
                Assert.True(G.Deck.Current_Number + G.Hand.Current_Number + G.Edeck.Current_Number + G.Ehand.Current_Number > 0
                    || G.Tilelist.Cast<Tile>().Any(x => x.Piece != null));
            });
            Assert.DoesNotContain(errors, e => !e.StartsWith("Game_Over: Game Over\n"));
        }

        // Notes the abilities that act.
        class Applied : Dordaria._GridEvent.IGridEventListener
        {
            public List<string> Names = new List<string>();
            public void BeforeEvent(Dordaria._GridEvent.GridEvent e) { }
            public void AfterEvent(Dordaria._GridEvent.GridEvent e) => Names.Add(((Dordaria._GridEvent.GridEvent_Apply_Ability)e).TheAbility.GetType().Name);
        }

        // Each lesson's card carries the ability its lesson teaches: played as the lesson asks, the ability acts and
        // the lesson is won.
        [Theory]
        [InlineData("level0_3")]
        [InlineData("level0_6")]
        [InlineData("level0_7")]
        [InlineData("level0_8")]
        [InlineData("level0_9")]
        [InlineData("level0_12")]
        public void EachLessonsCardCarriesTheAbilityItsLessonTeaches(string stage)
        {
            Enter(stage);
            Assert.True(Player.RunUntil(MyTurn, 60));
            Game.Do("click close");
            var applied = new Applied();
            Dordaria._GridEvent.GridEvent_Apply_Ability.instance.RegisterAfter(applied);
            try
            {
                switch (stage)
                {
                    case "level0_3":   // Sneak: the lancer acts as it is put, and its line strikes the archer dead
                        Game.Do("drag lancer(Clone) General_Tile(Clone)3_5");
                        Assert.Contains("Sneak", applied.Names);
                        break;
                    case "level0_6":   // Valor: +1 attack for each of the two archers beside the marshal
                        Game.Do("drag marshal(Clone) General_Tile(Clone)3_3");
                        Assert.Equal(5, G[3, 3].Current_Attack);
                        break;
                    case "level0_7":   // Transposition: the maid swaps with the soldier, which comes in reach of both archers
                        Game.Do("drag normal_maid(Clone) General_Tile(Clone)4_4", "click soldier(Clone)");
                        Assert.Equal("soldier", G[4, 4]?.Piecename);
                        break;
                    case "level0_8":   // Focus: +1 attack at the turn's start
                        Game.Do("drag silent_warrior(Clone) General_Tile(Clone)3_4");
                        break;
                    case "level0_9":   // Stealthy: the troll can't be chosen until it attacks, so the dark elf strikes the soldier
                        Game.Do("drag dark_elf(Clone) General_Tile(Clone)3_5");
                        Assert.Equal(new[] { "soldier" }, ((List<Piece>)G[3, 5].SelectEnemys(UseMyRange: true)).Select(p => p.Piecename));
                        break;
                    case "level0_12":  // Resonate: each flask thrown makes the elf strike a recruit beside it
                        int thrown = 0;
                        foreach (var (x, y) in new[] { (2, 2), (2, 2), (4, 4), (4, 4) })
                            if (!Over() && G[x, y] != null)
                            {
                                Game.Do($"drag Magichemical(Clone) General_Tile(Clone){x}_{y}/recruit(Clone)", "wait 3");
                                thrown++;
                            }
                        Assert.Equal(thrown, applied.Names.Count(n => n == "Resonate"));
                        break;
                }
                Assert.True(Player.RunUntil(() => MyTurn() || Over(), 10));
                if (!Over())
                    Game.Do("click endturn");
                Assert.True(Player.RunUntil(() => Shown("finish [finish]"), 30));
                Assert.Equal(0, G.Ehero.Current_HP);
                if (stage == "level0_8")
                    Assert.Contains("Focus", applied.Names);
            }
            finally
            {
                Dordaria._GridEvent.GridEvent_Apply_Ability.instance.DisregisterAfter(applied);
            }
        }

        [Fact]
        public void APieceIsPutOnlyOnAFreeTileAndThenNoCrystalIsLeftToDraw()
        {
            Enter("level0_2");
            Assert.True(Player.RunUntil(MyTurn, 60));
            Game.Do("click close");
            Assert.Equal("lancer", G.Tilelist[3, 3].Piece?.Piecename);
            Game.Do("drag soldier(Clone) General_Tile(Clone)3_3");
            Assert.Equal("lancer", G.Tilelist[3, 3].Piece.Piecename);
            Assert.Equal(1, G.Hand.Current_Number);
            Assert.Equal(1, G.Count_Mana(0));
            Game.Do("drag soldier(Clone) General_Tile(Clone)2_3");
            Assert.Equal("soldier", G.Tilelist[2, 3].Piece?.Piecename);
            Assert.Equal(0, G.Hand.Current_Number);
            Assert.Equal(0, G.Count_Mana(0));
            Game.Do("click draw");
            Assert.Equal(0, G.Hand.Current_Number);
            Assert.Equal(1, G.Deck.Current_Number);
        }

        [Fact]
        public void ACardCostingMoreThanTheCrystalsStaysInTheHand()
        {
            Enter("story0_2");
            Assert.True(Player.RunUntil(MyTurn, 60));
            var card = G.Hand.All_Card.First(c => c.Cost > G.Count_Mana(0));
            int hand = G.Hand.Current_Number, mana = G.Count_Mana(0);
            Game.Do($"drag Hand/{card.transform.parent.name}/{card.name} General_Tile(Clone)3_1");
            Assert.Null(G.Tilelist[3, 1].Piece);
            Assert.Equal(hand, G.Hand.Current_Number);
            Assert.Equal(mana, G.Count_Mana(0));
        }

        [Fact]
        public void DrawingManuallySpendsACrystalForTheDecksNextCard()
        {
            Enter("level0_1");
            Assert.True(Player.RunUntil(MyTurn, 60));
            Game.Do("click close", "click draw");
            Assert.True(Player.RunUntil(MyTurn, 10));
            Assert.Equal(new[] { "soldier", "recruit" }, G.Hand.All_Card.Select(c => c.CardName));
            Assert.Equal(0, G.Deck.Current_Number);
            Assert.Equal(0, G.Count_Mana(0));
        }

        // Opens story1_1 from the menu (a new player has it on easy) with the player's first deck, hero Alicia; plays
        // until the player's turn, reading the stage's dialogue and closing its pages, or until the battle is over.
        static void EnterStoryOneOne()
        {
            LogIn();
            while (GlobalConstants.PlayerSetting.Difficulty != Difficulty.Easy)
                Game.Do("click Difficulty");
            Game.Do("click Story", "click story1_1");
            Assert.True(Player.RunUntil(() => Shown("\"test1\""), 10));
            Game.Do("click deck0", "click start");
            Assert.True(Game.Reach("story1_1"));
            AwaitMyTurn();
        }

        static void AwaitMyTurn()
        {
            for (float t = 0; !(MyTurn() && G.Current_acting_side == G.Side) && !Over(); t += 0.5f)
            {
                Assert.True(t < 90, "the turn never came back to the player");
                Player.Execute("click bg/close");
                Player.Execute("click Continue");
                Player.Run(0.5f);
            }
        }

        // The boss shares the enemy hero's health: archers two tiles away shoot it down, the game is finished once and
        // its one report (the chapter's reward and the statistics) counts one win on the server.
        [Fact]
        public void AStoryBossKilledFinishesTheGameOnce()
        {
            var setting = GlobalConstants.PlayerSetting;
            try
            {
                EnterStoryOneOne();
                var tiles = G.Tilelist.Cast<Tile>();
                static int Far(Tile a, Tile b) => Math.Max(Math.Abs(a.X - b.X), Math.Abs(a.Y - b.Y));
                for (int turn = 0; !Over(); turn++)
                {
                    Assert.True(turn < 8, "the boss still stands");
                    var archer = G.Hand.All_Card.FirstOrDefault(c => c.CardName == "archer");
                    // A free tile two from the boss (on 3,3), the farthest from the other enemy pieces.
                    var tile = tiles.Where(t => t.Piece == null && Far(t, G.Tilelist[3, 3]) == 2)
                        .OrderBy(t => tiles.Count(o => o.Piece?.Side == 1 && Far(o, t) <= 2)).First();
                    if (archer != null)
                        Game.Do($"drag Hand/{archer.transform.parent.name}/{archer.name} {tile.name}");
                    Game.Do("click endturn");
                    AwaitMyTurn();
                }
                Assert.True(Player.RunUntil(() => Shown("下一关"), 30));
                Player.Run(2);
                var token = GlobalConstants.access_token;
                Assert.Equal(1, Api.Get($"/statistics/update?access_token={token}").GetProperty("statistics").GetProperty("win").GetInt32());
                Assert.Contains("EP1_2", Api.Get($"/chapter/getChapters?access_token={token}").GetProperty("chapters").EnumerateArray().Select(c => c.GetString()));
            }
            finally { GlobalConstants.PlayerSetting = setting; }
        }

        // The crystal maximum grows by one each turn: on their third turn the player, having spent nothing, holds three
        // crystals and casts the hero's Pioneer (cost 3), which summons Alicia.
        [Fact]
        public void TheCrystalMaximumGrowsSoAHeroSkillCostingThreeIsCastOnTheThirdTurn()
        {
            var setting = GlobalConstants.PlayerSetting;
            try
            {
                EnterStoryOneOne();
                for (int turn = 1; turn < 3; turn++)
                {
                    Game.Do("click endturn");
                    AwaitMyTurn();
                }
                Assert.Equal(5, G.Nbturn);
                Assert.Equal(3, G.Count_Mana(0));
                var tile = G.Tilelist.Cast<Tile>().First(t => t.Piece == null);
                Game.Do("click herocase/Alicia(Clone)", $"drag Pioneer(Clone) {tile.name}");
                Assert.True(Player.RunUntil(() => tile.Piece?.Piecename == "Alicia", 10));
                Assert.Equal(0, G.Count_Mana(0));
            }
            finally { GlobalConstants.PlayerSetting = setting; }
        }

        [Fact]
        public void TheTurnPassesToTheComputerWhichPlaysItsScriptedOpeningAndBack()
        {
            Enter("story0_1");
            Assert.True(Player.RunUntil(() => G != null && G.Fungusing, 60));
            Game.Do("click Continue");
            Assert.True(Player.RunUntil(MyTurn, 30));
            Game.Do("click endturn");
            Assert.True(Player.RunUntil(() => G.Current_acting_side == 1, 10));
            Assert.True(Player.RunUntil(MyTurn, 30));
            Assert.Equal(3, G.Nbturn);
            Assert.Equal("soldier", G.Tilelist[4, 3].Piece?.Piecename);
            Assert.Equal(1, G.Tilelist[4, 3].Piece.Side);
        }
    }
}
