/*
 * Sets up a puzzle level with an unshuffled shielder and recruit as the player deck and an empty
 * enemy deck, each handed to Grid and awaited, on the fixed "General" map. PreSetGrid writes the
 * id labels, calls Preput for one soldier and two recruits, calls the hero's MoinsHp and returns
 * Puzzle settings with Draw_Number_Initial_M at 0. It also subscribes to game start, which shows
 * tutorial text, and OnDestroy unsubscribes.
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
    public class AIplayer_0_5: AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"shielder", "recruit"};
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
        public override void AfterEvent(GridEvent e)
        {
            if(e is GridEvent_Game_Start)
            {
                Animation.UIAnimation.Performance.Adds(this.Tmp(()=>{
                    TutorialHolder.Current.Show(new Multiple_Language_String("目标选择1").Value);
                }));
            }
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "0 - 5";
			Preput(3, 3, -1,"soldier",1,-1,-1,100);
			// The two recruits use different trailing arguments from the soldier above them: 0 in
			// place of 1 and 100.
			Preput(3, 2, -1,"recruit",0,-1,-1,0);
			Preput(3, 4, -1,"recruit",0,-1,-1,0);
			GridEvent_Game_Start.instance.RegisterAfter(this);
			// The argument is Original_Hp minus 5; for example, 18 gives 13.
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
