using System.Text.RegularExpressions;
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
  }
}
