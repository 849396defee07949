/*
 * Sets up a puzzle whose deck is a sneaker, a shielder and a silent_warrior; PreSetGrid places
 * nine pieces, each of a different kind, and adjusts the player hero before returning puzzle
 * scoring.
 */
using System.Collections;
using static Dordaria.Core.Grid;
using Dordaria.Struct;
using Dordaria.Core;
using System.Collections.Generic;
using TMPro;

namespace Dordaria.AI
{
    public class AIplayer_1_9 : AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string> { "sneaker", "shielder", "silent_warrior" };
            GameDeckInfo info = new GameDeckInfo { pk_hero = "nohero", deck_name = "puzzle1_9", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 9 };
            yield return StartCoroutine(Current.SetMyDeck(info));
        }

        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "1 - 9";


            // The archer at (3, 3) and the soldier at (3, 2) take 0 and 0; the other seven take 1
            // and 15, 105 in total.
            Preput(3, 3, -1, "archer", 0, -1, -1, 0, null);
            Preput(2, 1, -1, "lancer", 1, -1, -1, 15, null);
            Preput(3, 2, -1, "soldier", 0, -1, -1, 0, null);
            Preput(5, 3, -1, "priest", 1, -1, -1, 15, null);
            Preput(4, 1, -1, "merchants", 1, -1, -1, 15, null);
            Preput(3, 0, -1, "thundercontroller", 1, -1, -1, 15, null);
            Preput(5, 5, -1, "berserker", 1, -1, -1, 15, null);
            Preput(6, 2, -1, "lycan_assaulter", 1, -1, -1, 15, null);
            Preput(4, 5, -1, "mage", 1, -1, -1, 15, null);
            // Passes Original_Hp − 50, as in 1_8; for example, 60 gives 10.
            g.Hero.MoinsHp(g.Hero.Original_Hp - 50, 0);
            return new Game_Setting(Score_Rule.Puzzle);
        }
    }
}
