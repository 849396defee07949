/*
 * Configures one fixed puzzle level on top of AIplayer. An unshuffled two-card player deck and an
 * empty enemy deck go to Grid through awaited coroutines, and the map is always "General".
 * PreSetGrid sets the player and enemy id labels, calls Preput for a lancer, calls the hero's
 * MoinsHp and returns Puzzle-scored settings. It also registers for the game-start event, which
 * shows tutorial text, and OnDestroy removes that registration.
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
    public class AIplayer_0_2: AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
			// The shuffle flag is global static state, so it stays false after this level unless
			// other code sets it back.
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"soldier", "recruit"};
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
                    TutorialHolder.Current.Show(new Multiple_Language_String("攻击范围1").Value);
                }));
            }
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "0 - 2";
			Preput(3, 3, -1,"lancer",1,-1,-1,100);
			GridEvent_Game_Start.instance.RegisterAfter(this);
			// The amount comes from the hero's own Original_Hp; for example, 30 passes 25.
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
