/*
 * Sets up a puzzle whose deck is two lycan_assaulter cards; PreSetGrid places two mages and
 * adjusts the player hero, then returns puzzle scoring.
 */
using System.Collections;
using static Dordaria.Core.Grid;
using Dordaria.Struct;
using Dordaria.Core;
using System.Collections.Generic;
using TMPro;

namespace Dordaria.AI
{
    public class AIplayer_1_4 : AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string> { "lycan_assaulter", "lycan_assaulter" };
            GameDeckInfo info = new GameDeckInfo { pk_hero = "nohero", deck_name = "puzzle1_4", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 4 };
            yield return StartCoroutine(Current.SetMyDeck(info));
        }
        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "1 - 4";

            // Both mages take 1 and 50 as the fifth and eighth arguments, 100 in total.
            Preput(3, 4, -1, "mage", 1, -1, -1, 50, null);
            Preput(4, 4, -1, "mage", 1, -1, -1, 50, null);
            // Passes Original_Hp − 5; for example, 30 gives 25.
            g.Hero.MoinsHp(g.Hero.Original_Hp - 5, 0);
            return new Game_Setting(Score_Rule.Puzzle);
        }

        void Start()
        {

        }
    }
}
