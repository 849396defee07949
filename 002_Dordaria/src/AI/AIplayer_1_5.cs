/*
 * Sets up a puzzle whose whole deck is a shielder and a lycan_assaulter; PreSetGrid places four
 * pieces and adjusts the player hero before returning puzzle scoring.
 */
using System.Collections;
using static Dordaria.Core.Grid;
using Dordaria.Struct;
using Dordaria.Core;
using System.Collections.Generic;
using TMPro;

namespace Dordaria.AI
{
    public class AIplayer_1_5 : AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string> { "shielder", "lycan_assaulter" };
            GameDeckInfo info = new GameDeckInfo { pk_hero = "nohero", deck_name = "puzzle1_5", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 5 };
            yield return StartCoroutine(Current.SetMyDeck(info));
        }

        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "1 - 5";

            // Three pieces take 1 and 34 as the fifth and eighth arguments, 102 in total; the
            // soldier at (3, 3) takes 0 and 0.
            Preput(4, 4, -1, "mage", 1, -1, -1, 34, null);
            Preput(3, 3, -1, "soldier", 0, -1, -1, 0, null);
            Preput(4, 2, -1, "mage", 1, -1, -1, 34, null);
            Preput(2, 3, -1, "lancer", 1, -1, -1, 34, null);
            // Passes Original_Hp − 20; for example, 30 gives 10.
            g.Hero.MoinsHp(g.Hero.Original_Hp - 20, 0);
            return new Game_Setting(Score_Rule.Puzzle);
        }
    }
}
