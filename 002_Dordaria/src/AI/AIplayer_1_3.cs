/*
 * Sets up a puzzle: the player's whole deck is a priest and a lancer, and PreSetGrid places six
 * soldiers and adjusts the player hero before returning puzzle scoring.
 */
using System.Collections;
using static Dordaria.Core.Grid;
using Dordaria.Struct;
using Dordaria.Core;
using System.Collections.Generic;
using TMPro;

namespace Dordaria.AI
{
    public class AIplayer_1_3 : AIplayer
    {
        /// <summary>
        /// Ignores n; pk_deck matches the number in deck_name, as in the other puzzle classes.
        /// </summary>
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string> { "priest", "lancer" };
            GameDeckInfo info = new GameDeckInfo { pk_hero = "nohero", deck_name = "puzzle1_3", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 3 };
            yield return StartCoroutine(Current.SetMyDeck(info));
        }
        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "1 - 3";

            // Four soldiers take 1 as the fifth argument and 25 as the eighth, 100 in total; the
            // two taking 0 have 0 in the eighth as well.
            Preput(5, 4, -1, "soldier", 0, -1, -1, 0, null);
            Preput(4, 4, -1, "soldier", 1, -1, -1, 25, null);
            Preput(1, 2, -1, "soldier", 1, -1, -1, 25, null);
            Preput(2, 2, -1, "soldier", 0, -1, -1, 0, null);
            Preput(5, 1, -1, "soldier", 1, -1, -1, 25, null);
            Preput(6, 1, -1, "soldier", 1, -1, -1, 25, null);
            // The amount is tied to Original_Hp: a hero with 30 passes 15 and one with 40 passes
            // 25, always 15 short of the original.
            g.Hero.MoinsHp(g.Hero.Original_Hp - 15, 0);
            return new Game_Setting(Score_Rule.Puzzle);
        }

        void Start()
        {

        }
    }
}
