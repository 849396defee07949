/*
 * Configures a puzzle level with an unshuffled soldier, lancer and archer as the player deck, an
 * empty enemy deck and the "General" map. PreSetGrid sets the id labels, calls Preput for three
 * units, calls the hero's MoinsHp and returns Puzzle-scored settings. No event registration or
 * tutorial text is involved.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Struct;

namespace Dordaria.AI
{
    public class AIplayer_1_1: AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"soldier", "lancer", "archer"};
			GameDeckInfo info = new GameDeckInfo(){pk_hero = "nohero", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1};
			yield return StartCoroutine(Grid.Current.SetMyDeck(info));
        }
        protected override IEnumerator SetAIDeck()
        {
            List<string> deckset = new List<string>(){};
            yield return StartCoroutine(Grid.Current.SetMyEnemy(new GameDeckInfo(){pk_hero = "puzzleboss", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = -1}));
        }
        public override void AskMap(System.Action<string> callback)
        {
            callback("General");
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "1 - 1";
			Preput(5, 5, -1,"soldier",1,-1,-1,34);
			Preput(1, 1, -1,"lancer",1,-1,-1,34);
			Preput(3, 3, -1,"archer",1,-1,-1,34);
			// The amount is Original_Hp minus 15, so 30 passes 15.
			Gnl.g.Hero.MoinsHp(Gnl.g.Hero.Original_Hp-15,0);
            // Draw_Number_Initial_M is left at whatever Game_Setting's constructor gives it.
            return new Grid.Game_Setting(Grid.Score_Rule.Puzzle);
        }
    }
}
