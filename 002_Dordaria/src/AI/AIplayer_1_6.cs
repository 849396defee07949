/*
 * Sets up a puzzle whose deck is one lycan_assaulter and two soldiers; PreSetGrid places an archer
 * and three lancers and adjusts the player hero before returning puzzle scoring.
 */
using System.Collections;
using static Dordaria.Core.Grid;
using Dordaria.Struct;
using Dordaria.Core;
using System.Collections.Generic;
using TMPro;

namespace Dordaria.AI
{
    public class AIplayer_1_6 : AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string> { "lycan_assaulter", "soldier", "soldier" };
            GameDeckInfo info = new GameDeckInfo { pk_hero = "nohero", deck_name = "puzzle1_6", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 6 };
            yield return StartCoroutine(Current.SetMyDeck(info));
        }

        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "1 - 6";

            // All four pieces take 1 and 25 as the fifth and eighth arguments, 100 in total;
            // unlike the neighbouring puzzles, none takes 0.
            Preput(3, 3, -1, "archer", 1, -1, -1, 25, null);
            Preput(2, 4, -1, "lancer", 1, -1, -1, 25, null);
            Preput(4, 2, -1, "lancer", 1, -1, -1, 25, null);
            Preput(2, 2, -1, "lancer", 1, -1, -1, 25, null);
            // Passes Original_Hp − 7; for example, 30 gives 23.
            g.Hero.MoinsHp(g.Hero.Original_Hp - 7, 0);
            return new Game_Setting(Score_Rule.Puzzle);
        }
    }
}
