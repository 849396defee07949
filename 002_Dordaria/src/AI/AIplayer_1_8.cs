/*
 * Sets up a puzzle whose whole deck is merchants and a dragon_lancer; PreSetGrid places a shielder
 * and eight soldiers, adjusts the player hero and returns puzzle scoring.
 */
using System.Collections;
using static Dordaria.Core.Grid;
using Dordaria.Struct;
using Dordaria.Core;
using System.Collections.Generic;
using TMPro;

namespace Dordaria.AI
{
    public class AIplayer_1_8 : AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string> { "merchants", "dragon_lancer" };
            GameDeckInfo info = new GameDeckInfo { pk_hero = "nohero", deck_name = "puzzle1_8", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 8 };
            yield return StartCoroutine(Current.SetMyDeck(info));
        }

        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "1 - 8";

            // The shielder takes 0 and 0, while the eight soldiers take 1 and 13, 104 in total.
            // Six of the soldiers fill x = 5 from y = 1 to y = 6.
            Preput(2, 5, -1, "shielder", 0, -1, -1, 0, null);
            Preput(3, 4, -1, "soldier", 1, -1, -1, 13, null);
            Preput(2, 4, -1, "soldier", 1, -1, -1, 13, null);
            Preput(5, 1, -1, "soldier", 1, -1, -1, 13, null);
            Preput(5, 2, -1, "soldier", 1, -1, -1, 13, null);
            Preput(5, 3, -1, "soldier", 1, -1, -1, 13, null);
            Preput(5, 4, -1, "soldier", 1, -1, -1, 13, null);
            Preput(5, 5, -1, "soldier", 1, -1, -1, 13, null);
            Preput(5, 6, -1, "soldier", 1, -1, -1, 13, null);
            // Passes Original_Hp − 50, the largest amount here apart from 1_9; an Original_Hp
            // below 50 gives a negative value.
            g.Hero.MoinsHp(g.Hero.Original_Hp - 50, 0);
            return new Game_Setting(Score_Rule.Puzzle);
        }
    }
}
