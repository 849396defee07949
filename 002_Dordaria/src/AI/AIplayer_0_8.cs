/*
 * Builds a puzzle level around an unshuffled silent warrior and recruit for the player and an
 * empty enemy deck, always on the "General" map. PreSetGrid sets the id labels, calls Preput for
 * one soldier, calls the hero's MoinsHp, subscribes to the game-start event and returns Puzzle
 * settings with Draw_Number_Initial_M at 0. The event brings up tutorial text, and OnDestroy ends
 * the subscription.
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
    public class AIplayer_0_8: AIplayer
    {

        public override IEnumerator Askdeck(int n)
        {
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"silent_warrior", "recruit"};
			GameDeckInfo info = new GameDeckInfo(){pk_hero = "nohero", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1};
			yield return StartCoroutine(Grid.Current.SetMyDeck(info));
        }
        protected override IEnumerator SetAIDeck()
        {
            // The enemy list is empty, so an empty id list goes into the enemy deck info.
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
                // The tutorial call is handed to the UI performance via Adds and is not run
                // directly inside the event callback.
                Animation.UIAnimation.Performance.Adds(this.Tmp(()=>{
                    TutorialHolder.Current.Show(new Multiple_Language_String("能力发动时机1").Value);
                }));
            }
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "0 - 8";
			Preput(3, 3, -1,"soldier",1,-1,-1,100);
			GridEvent_Game_Start.instance.RegisterAfter(this);
			// The amount passed is Original_Hp minus 5; for example, 40 yields 35.
			Gnl.g.Hero.MoinsHp(Gnl.g.Hero.Original_Hp-5,0);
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
