/*
 * Sets up a puzzle level in which the player gets an unshuffled dark elf and recruit, the enemy
 * gets an empty deck, and the map is always "General". PreSetGrid writes the id labels, calls
 * Preput for a soldier and a troll, and calls the hero's MoinsHp. It then returns Puzzle settings
 * with Draw_Number_Initial_M at 0 after registering for game start, which shows tutorial text, and
 * OnDestroy removes that registration.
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
    public class AIplayer_0_9: AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"dark_elf", "recruit"};
			GameDeckInfo info = new GameDeckInfo(){pk_hero = "nohero", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1};
			yield return StartCoroutine(Grid.Current.SetMyDeck(info));
        }
        protected override IEnumerator SetAIDeck()
        {
            // No cards are named for the enemy, so only the puzzleboss hero and pk_deck of -1
            // distinguish this deck info.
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
                    TutorialHolder.Current.Show(new Multiple_Language_String("潜行1").Value);
                }));
            }
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "0 - 9";
			Preput(4, 3, -1,"soldier",1,-1,-1,100);
			Preput(2, 3, -1,"troll",1,-1,-1,100);
			GridEvent_Game_Start.instance.RegisterAfter(this);
			// Passes Original_Hp minus 5; an Original_Hp of 15 gives 10.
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
