/*
 * Defines a puzzle level with an unshuffled lancer, archer and soldier deck for the player. The
 * enemy deck and the map come from the AIplayer base, since neither method is overridden here.
 * PreSetGrid calls Preput for three units and calls the hero's MoinsHp.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Struct;

namespace Dordaria.AI
{
    public class AIplayer_1_2: AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"lancer", "archer", "soldier"};
			GameDeckInfo info = new GameDeckInfo(){pk_hero = "nohero", deck_name = "puzzle1_2", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 2};
			yield return StartCoroutine(Grid.Current.SetMyDeck(info));
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "1 - 2";
			Preput(6, 6, -1,"archer",1,-1,-1,34);
			Preput(5, 6, -1,"soldier",1,-1,-1,34);
			Preput(6, 5, -1,"lancer",1,-1,-1,34);
			// Passes Original_Hp minus 20; for example, 25 gives 5.
			Gnl.g.Hero.MoinsHp(Gnl.g.Hero.Original_Hp-20,0);
            return new Grid.Game_Setting(Grid.Score_Rule.Puzzle);
        }
		void Start()
		{
			
		}
    }
}
