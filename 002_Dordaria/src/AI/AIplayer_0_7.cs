/*
 * Defines a puzzle level with an unshuffled normal maid and recruit as the player deck and an
 * empty puzzleboss enemy deck, both passed to Grid by awaited coroutine, and the map fixed to
 * "General". PreSetGrid writes the id labels, calls Preput for a soldier and two archers, and
 * calls the hero's MoinsHp. It then registers for game start and returns Puzzle settings with
 * Draw_Number_Initial_M at 0, and OnDestroy drops the registration.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Struct;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria.Tutorial;
using Dordaria.Animation;
using Dordaria._GridEvent;

namespace Dordaria.AI
{
    public class AIplayer_0_7: AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"normal_maid", "recruit"};
			GameDeckInfo info = new GameDeckInfo(){pk_hero = "nohero", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1};
			// Anything waiting on Askdeck resumes only after the SetMyDeck coroutine ends.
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
        public override void AfterEvent(GridEvent e)
        {
            // Only the game-start event triggers the tutorial text.
            if(e is GridEvent_Game_Start)
            {
                Animation.UIAnimation.Performance.Adds(this.Tmp(()=>{
                    TutorialHolder.Current.Show(new Multiple_Language_String("战吼2").Value);
                }));
            }
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "0 - 8";
			Preput(5, 3, -1,"soldier",1,-1,-1,100);
			Preput(2, 4, -1,"archer",0,-1,-1,0);
			Preput(2, 2, -1,"archer",0,-1,-1,0);
			GridEvent_Game_Start.instance.RegisterAfter(this);
			// Original_Hp minus 2 is passed; with 10 that is 8.
			Gnl.g.Hero.MoinsHp(Gnl.g.Hero.Original_Hp-2,0);
            var GS = new Grid.Game_Setting(Grid.Score_Rule.Puzzle);
            GS.Draw_Number_Initial_M = 0;
            return GS;
        }
        private void OnDestroy()
        {
            GridEvent_Game_Start.instance.DisregisterAfter(this);
        }
    }
}
