/*
 * Defines a puzzle level whose player deck is an unshuffled lancer and recruit and whose enemy
 * deck is empty, with both passed to Grid through awaited coroutines and the map fixed to
 * "General". PreSetGrid writes the id labels, calls Preput for a soldier and an archer, and calls
 * the hero's MoinsHp. It then subscribes to the game-start event and returns Puzzle settings with
 * Draw_Number_Initial_M at 0, and OnDestroy removes the subscription.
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
    public class AIplayer_0_3: AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"lancer", "recruit"};
			GameDeckInfo info = new GameDeckInfo(){pk_hero = "nohero", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1};
			// Yielding on the started coroutine means Askdeck finishes only after SetMyDeck does.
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
            if(e is GridEvent_Game_Start)
            {
                Animation.UIAnimation.Performance.Adds(this.Tmp(()=>{
                    TutorialHolder.Current.Show(new Multiple_Language_String("随从能力1").Value);
                }));
            }
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "0 - 3";
			Preput(3, 4, -1,"soldier",1,-1,-1,50);
			Preput(3, 3, -1,"archer",1,-1,-1,50);
			GridEvent_Game_Start.instance.RegisterAfter(this);
			// Original_Hp minus 5 is passed; for example, 25 becomes 20.
			Gnl.g.Hero.MoinsHp(Gnl.g.Hero.Original_Hp-5,0);
            var GS = new Grid.Game_Setting(Grid.Score_Rule.Puzzle);
            GS.Draw_Number_Initial_M = 0;
            return GS;
        }
        private void OnDestroy()
        {
            // OnDestroy is Unity's teardown message, so the subscription is dropped when this
            // component is destroyed.
            GridEvent_Game_Start.instance.DisregisterAfter(this);
        }
    }
}
