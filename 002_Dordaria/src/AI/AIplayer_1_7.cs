/*
 * Sets up a puzzle whose deck is two lancers; PreSetGrid places a lancer with four soldiers beside
 * it and adjusts the player hero, then returns puzzle scoring.
 */
using System.Collections;
using static Dordaria.Core.Grid;
using Dordaria.Struct;
using Dordaria.Core;
using System.Collections.Generic;
using TMPro;

namespace Dordaria.AI
{
    public class AIplayer_1_7 : AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string> { "lancer", "lancer" };
            GameDeckInfo info = new GameDeckInfo { pk_hero = "nohero", deck_name = "puzzle1_7", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 7 };
            yield return StartCoroutine(Current.SetMyDeck(info));
        }

        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "1 - 7";

            // The lancer at (4, 4) takes 0 and 0. The four soldiers take 1 and 25: two share its x
            // (y 3 and 2) and two share its y (x 3 and 2).
            Preput(4, 4, -1, "lancer", 0, -1, -1, 0, null);
            Preput(4, 3, -1, "soldier", 1, -1, -1, 25, null);
            Preput(4, 2, -1, "soldier", 1, -1, -1, 25, null);
            Preput(3, 4, -1, "soldier", 1, -1, -1, 25, null);
            Preput(2, 4, -1, "soldier", 1, -1, -1, 25, null);
            // Passes Original_Hp − 20; for example, 30 gives 10.
            g.Hero.MoinsHp(g.Hero.Original_Hp - 20, 0);
            return new Game_Setting(Score_Rule.Puzzle);
        }
    }
}
