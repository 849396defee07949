using System.Text.RegularExpressions;
using Dordaria._Selector;
using Dordaria.Core;
using UnityEngine;
using Xunit;

namespace Dordaria.Tests
{
    // The story scene: the initialiser loads the characters and backgrounds, the flowchart shows them with its first
    // line, and its end goes on to the first story battle, whose own dialogue holds the game until it is read.
    [Collection("Game")]
    public class StoryTests
    {
        static string Screen => Player.Execute("screen");

        // Whether the piece stands on the tile: it is among the tile's children on the screen.
        static bool OnTile(string tile, string piece) =>
            Regex.IsMatch(Screen, @"\)" + tile + @" \[General_Tile\]\n( {8,}.*\n)*? {8}" + Regex.Escape(piece) + " ");

        [Fact]
        public void ThePrologueShowsItsFirstLineThenGoesOnToItsBattle()
        {
            Game.Begin("prologue");
            Assert.True(Player.RunUntil(() => Screen.Contains("Say \"……\""), 10));
            var shown = Screen;
            Assert.Contains("Prologue(Clone) [Prologue]", shown);
            Assert.Contains("face [Gurland_face]", shown);

            Game.Do("click Continue");
            Assert.True(Game.Reach("story0_1"));
            Assert.True(Player.RunUntil(() => Screen.Contains("Dialogue"), 30));
        }

        [Fact]
        public void TheBattleWaitsForItsDialogueToBeRead()
        {
            Game.Begin("story0_1");
            Assert.True(Player.RunUntil(() => Screen.Contains("Dialogue"), 30));
            Game.Do("drag Hand/Slot0/soldier(Clone) General_Tile(Clone)3_1");
            Player.Run(2);
            Assert.False(OnTile("3_1", "soldier(Clone)"));

            Game.Do("click Continue", "drag Hand/Slot0/soldier(Clone) General_Tile(Clone)3_1");
            Assert.True(Player.RunUntil(() => OnTile("3_1", "soldier(Clone)"), 5));
        }

        // On easy, with the lesson on: its hint lines show, the computer plays its scripted moves, and the soldier and
        // lancer the lesson asks for win the battle, whose next button goes on to the second story battle.
        [Fact]
        public void TheFirstStoryBattleIsWonByFollowingItsLessonAndGoesOnToTheNext()
        {
            var original = GlobalConstants.PlayerSetting;
            var setting = original;
            setting.SkipTutorial = false;
            setting.Difficulty = Dordaria.Struct.Difficulty.Easy;
            GlobalConstants.PlayerSetting = setting;
            try
            {
                Game.Begin("story0_1");
                Assert.True(Player.RunUntil(() => Screen.Contains("Dialogue"), 30));
                var g = Grid.Current;
                bool MyTurn(int turn) => g.Nbturn == turn && !Selector.Current.Ignore;
                Game.Do("click Continue");
                Assert.True(Player.RunUntil(() => Screen.Contains("Helper1\n      Line \"……\""), 2) && Player.RunUntil(() => MyTurn(1), 5));

                Game.Do("drag Hand/Slot0/soldier(Clone) General_Tile(Clone)3_3");
                Assert.True(Player.RunUntil(() => MyTurn(1), 5));
                Game.Do("click endturn");
                Assert.True(Player.RunUntil(() => MyTurn(3), 30));
                Assert.Equal("soldier", g.Tilelist[4, 3].Piece?.Piecename);
                Game.Do("drag Hand/Slot0/lancer(Clone) General_Tile(Clone)4_4");
                Assert.True(Player.RunUntil(() => MyTurn(3), 5));
                Game.Do("click endturn");
                Assert.True(Player.RunUntil(() => Screen.Contains("finish [finish]"), 60));
                Assert.Equal("archer", g.Tilelist[2, 5].Piece?.Piecename);
                Assert.Equal(0, g.Ehero.Current_HP);
                Assert.Contains("下一关", Screen);

                Game.Do("click next");
                Assert.True(Game.Reach("story0_2"));
                Assert.True(Player.RunUntil(() => Grid.Current != null && Grid.Current != g && Grid.Current.Ehero?.Hero_Name == "Yunis", 30));
            }
            finally
            {
                GlobalConstants.PlayerSetting = original;
            }
        }
    }
}
