/*
 * Sets up a puzzle level whose unshuffled player deck is a lycan assaulter and two soldiers.
 * SetAIDeck and AskMap are not overridden, so the AIplayer versions supply the enemy deck and the
 * map.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Struct;

namespace Dordaria.AI
{
    public class AIplayer_1_10: AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"lycan_assaulter", "soldier", "soldier"};
			GameDeckInfo info = new GameDeckInfo(){pk_hero = "nohero", deck_name = "puzzle1_10", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 10};
			yield return StartCoroutine(Grid.Current.SetMyDeck(info));
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "1 - 10";
			Preput(3, 3, -1,"archer",1,-1,-1,34);
			Preput(2, 4, -1,"lancer",1,-1,-1,34);
			Preput(4, 2, -1,"lancer",1,-1,-1,34);
			// Original_Hp minus 5 is passed; for example, 20 gives 15.
			Gnl.g.Hero.MoinsHp(Gnl.g.Hero.Original_Hp-5,0);
            return new Grid.Game_Setting(Grid.Score_Rule.Puzzle);
        }
    }
}
